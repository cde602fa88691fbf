/*
 * Holds the game's tuning values and progress as static fields, and persists them through Unity
 * PlayerPrefs. The constants named init_* give the starting values, and the static fields start
 * from them. SaveGameState writes the fields to PlayerPrefs. LoadGameState reads them back and
 * keeps a field's current value when its key is absent. Upgrade increments, costs and purchase
 * counts are not fields: their accessors read or write PlayerPrefs on every call, falling back to
 * an init_* constant or to 0. ResetUpgrades restores the per-character and weights values,
 * rewrites the per-character upgrade keys, then saves.
 */
using UnityEngine;

/// <summary>
/// Every member is static, so callers reach the state through the class itself and no attached
/// instance is needed for any of it.
/// </summary>
public class GameState : MonoBehaviour 
{
	// Objective: a player at a depth
	public static float FinishDepth = 100f;
	public static float FinishDepthMultiplier = 5f;
	/// <summary>
	/// Starts at 0 and changes here only when LoadGameState finds a saved JB_Depth.
	/// </summary>
	public static float Depth;

	// General Upgrades (which can always be bought by a player)
	public static float GeneralDigPerTap;
	public static float GeneralCarrotsPerFoot;

	// Weight machine upgrade
	// NB slow downs as you move faster
	public const float init_Stamina = 1f;
	/// <summary>
	/// Both literals are floats, so this is float division: 2f / 100f gives 0.02 rather than the 0
	/// that integer division would give.
	/// </summary>
	public const float init_playerDigPerTap = 2f / 100f;	
	public const float init_CarrotsPerFoot = 1.5f;
	/// <summary>
	/// 4f / 1000f evaluates to 0.004.
	/// </summary>
	public const float init_StaminaLostPerTap = 4f / 1000f;
	/// <summary>
	/// 7.5f / 1000f evaluates to 0.0075. The three fields initialised from it are saved under keys
	/// containing "PerTap", not "PerSecond".
	/// </summary>
	public const float init_StaminaRecoveryPerSecond = 7.5f / 1000f;
	// Multiply by anim speed
	public const float MultiplierPerTap = 2f / 100f;
	// this is really just a capacitor now. a multiplier
	public const float MultiplierCooldownPerSecond = 1f / 10f;
	/// <summary>
	/// This reads a constant declared further down. Constants are compile-time values, so their
	/// declaration order does not matter here, which would not hold if init_MaxMultiplier were a
	/// static field.
	/// </summary>
	public static float GeneralMaxMultiplier = init_MaxMultiplier;
	
	/// <summary>
	/// Each stat is kept as a small/medium/large trio, one per PlayerCharacter value, and all three
	/// copies of a trio start equal.
	/// </summary>
	public static float smallStamina = init_Stamina;
	public static float mediumStamina = init_Stamina;
	public static float largeStamina = init_Stamina;

	/// <summary>
	/// This trio, with the carrots, stamina-lost and recovery trios below, is what ResetUpgrades
	/// sets back to its init_* value.
	/// </summary>
	public static float smallPlayerDigPerTap = init_playerDigPerTap;
	public static float mediumPlayerDigPerTap = init_playerDigPerTap;
	public static float largePlayerDigPerTap = init_playerDigPerTap;
	
	public static float smallCarrotsPerFoot = init_CarrotsPerFoot;
	public static float mediumCarrotsPerFoot = init_CarrotsPerFoot;
	public static float largeCarrotsPerFoot = init_CarrotsPerFoot;
	
	public static float smallStaminaLostPerTap = init_StaminaLostPerTap;
	public static float mediumStaminaLostPerTap = init_StaminaLostPerTap;
	public static float largeStaminaLostPerTap = init_StaminaLostPerTap;

	public static float smallStaminaRecoveryPerSecond = init_StaminaRecoveryPerSecond;
	public static float mediumStaminaRecoveryPerSecond = init_StaminaRecoveryPerSecond;
	public static float largeStaminaRecoveryPerSecond = init_StaminaRecoveryPerSecond;
	
	// General Upgrades (which can always be bought by a player)
	public static float GeneralDynamiteMined = init_DynamiteMined;
	
	/// <summary>
	/// Saved and loaded under JB_DrillMinePerSecond and JB_DrillTime; ResetUpgrades leaves these
	/// and GeneralDynamiteMined as they are.
	/// </summary>
	public static float GeneralDrillMinePerSecond = init_DrillMinePerSecond;
	public static float GeneralDrillTime = init_DrillTime;
	public const float init_MaxMultiplier = 1.5f;

	public const float init_DynamiteMined = 5f;
	
	public const float init_DrillMinePerSecond = 2.5f;
	public const float init_DrillTime = 3f;

	// Weight Equipment
	public static int Carrots;
	/// <summary>
	/// Carrots and Cabbages are ints and start at 0. They are saved and loaded with SetInt/GetInt,
	/// and ResetUpgrades leaves them unchanged.
	/// </summary>
	public static int Cabbages;
	
	/// <summary>
	/// YardTime and the three strength fields below are reset by ResetUpgrades along with the
	/// per-character trios.
	/// </summary>
	public static float YardTime = init_YardTime;

	// multiplied by strength (and weight of weight) to decide speed
	public const float init_YardTime = 30f;
	/// <summary>
	/// 1f / 20f evaluates to 0.05.
	/// </summary>
	public static float StrengthPerTap = init_StrengthPerTap;

	// lifted weight * strength = speed of falloff of available strength
	public const float init_StrengthPerTap = 1f / 20f;
	/// <summary>
	/// Starts at 0.98, just under 1.
	/// </summary>
	public static float StrengthLostPerRep = init_StrengthLostPerRep;

	// This kind of restores a bit per rep?
	public const float init_StrengthLostPerRep = 0.98f;
	public static float WeightsFalloff = init_WeightsFalloff;

	// when a player reaches some falloff
	public const float init_WeightsFalloff = 0.15f;
	
	/// <summary>
	/// Saved and loaded as an int, but ResetUpgrades does not restore it to
	/// init_WeightUpgradeThreshold.
	/// </summary>
	public static int WeightUpgradeThreshold = init_WeightUpgradeThreshold;
	
	public const int init_WeightUpgradeThreshold = 10;
	
	// Workshop Upgrades
	public const float init_WorkshopTime = 60f;
	
	// gameplay stuff
	public static float WorkshopTime = init_WorkshopTime;
	/// <summary>
	/// Both distances are saved and loaded but not reset by ResetUpgrades. Their starting values
	/// are 0.1 and 0.4.
	/// </summary>
	public static float GreatBeatDistance = init_GreatBeatDistance;
	public static float OkayBeatDistance = init_OkayBeatDistance;

	// between 0.25 and 0.1f
	public const float init_GreatBeatDistance = 0.1f;

	// between 1f and 0.8f
	public const float init_OkayBeatDistance = 0.4f;
	
	// Kitchen Upgrades
	public const float init_KitchenTime = 60f;
	/// <summary>
	/// Starting prep times are 2 for steak, 1 for vegetables and 0.5 for juice. Each pairs with a
	/// static field below that is saved and loaded under its own key.
	/// </summary>
	public const float init_steakPrepTime = 2f;
	public const float init_vegesPrepTime = 1f;
	public const float init_juicePrepTime = 0.5f;
	public const float init_prepPerTap = 0.1f;
	public const int init_maxServings = 10;
	
	// gameplay stuff
	public static float KitchenTime = init_KitchenTime;
	public static float SteakPrepTime = init_steakPrepTime;
	public static float VegesPrepTime = init_vegesPrepTime;
	public static float JuicePrepTime = init_juicePrepTime;
	/// <summary>
	/// Starts at 0.1 and, like the prep times, is saved and loaded but not touched by
	/// ResetUpgrades.
	/// </summary>
	public static float PrepPerTap = init_prepPerTap;
	/// <summary>
	/// MaxServings is not saved, loaded or reset.
	/// </summary>
	public static int MaxServings = init_maxServings;
	
	// UPGRADE BUYING

	public const float init_UpgradeDigPerTap = 1f / 100f;
	/// <summary>
	/// Each per-character upgrade constant below serves twice: ResetUpgrades writes it back, and
	/// the matching Get accessor returns it when no key exists yet.
	/// </summary>
	public const int init_UpgradeDigPerTapCost = 10;

	/// <summary>
	/// 3.75f / 1000f is 0.00375, half of init_StaminaRecoveryPerSecond (0.0075).
	/// </summary>
	public const float init_UpgradeStaminaRecharge = 3.75f / 1000f;
	public const int init_UpgradeStaminaRechargeCost = 10;

	/// <summary>
	/// Unlike the other increments, this one is 0.75, not a small fraction.
	/// </summary>
	public const float init_UpgradeStaminaUsed = 0.75f;
	public const int init_UpgradeStaminaUsedCost = 10;
	
	
	// GENERAL UPGRADES
	
	public const float init_GeneralUpgradeDigPerTap = 1f / 100f;	
	/// <summary>
	/// Every General upgrade starts with a cost of 25, while the per-character upgrades start at
	/// 10.
	/// </summary>
	public const int init_GeneralUpgradeDigPerTapCost = 25;
	
	public const float init_GeneralUpgradeCarrotsPerFoot = 0.05f;
	public const int init_GeneralUpgradeCarrotsPerFootCost = 25;
	
	public const float init_GeneralUpgradeDigMultiplierMax = 0.1f;
	public const int init_GeneralUpgradeDigMultiplierMaxCost = 25;
	
	public const float init_GeneralUpgradeDynamiteMined = 5f;
	public const int init_GeneralUpgradeDynamiteMinedCost = 25;
	
	public const float init_GeneralUpgradeDrillMinePerSecond = 2f;
	public const int init_GeneralUpgradeDrillMinePerSecondCost = 25;
	
	public const float init_GeneralUpgradeDrillTime = 1f;
	public const int init_GeneralUpgradeDrillTimeCost = 25;
	
	// save
	public static void SaveGameState()
	{
		// Values go to PlayerPrefs, which Unity writes to disk on application quit or when
		// PlayerPrefs.Save is called; nothing here calls Save.
		PlayerPrefs.SetFloat("JB_Depth", Depth);
		PlayerPrefs.SetFloat("JB_MaxDepth", FinishDepth);
		PlayerPrefs.SetFloat("JB_FinishDepthMultiplier", FinishDepthMultiplier);
		PlayerPrefs.SetInt("JB_Carrots", Carrots);
		PlayerPrefs.SetInt("JB_Cabbages", Cabbages);
		PlayerPrefs.SetFloat("JB_DynamiteMined", GeneralDynamiteMined);	
		PlayerPrefs.SetFloat("JB_DrillMinePerSecond", GeneralDrillMinePerSecond);
		PlayerPrefs.SetFloat("JB_DrillTime", GeneralDrillTime);
		
		// player character stats
		PlayerPrefs.SetFloat(string.Format("JB_PlayerStamina{0}", (int)PlayerCharacter.Small), smallStamina);
		PlayerPrefs.SetFloat(string.Format("JB_PlayerStamina{0}", (int)PlayerCharacter.Medium), mediumStamina);
		PlayerPrefs.SetFloat(string.Format("JB_PlayerStamina{0}", (int)PlayerCharacter.Large), largeStamina);
		
		PlayerPrefs.SetFloat(string.Format("JB_PlayerDigPerTap{0}", (int)PlayerCharacter.Small), smallPlayerDigPerTap);
		PlayerPrefs.SetFloat(string.Format("JB_PlayerDigPerTap{0}", (int)PlayerCharacter.Medium), mediumPlayerDigPerTap);
		PlayerPrefs.SetFloat(string.Format("JB_PlayerDigPerTap{0}", (int)PlayerCharacter.Large), largePlayerDigPerTap);
		
		PlayerPrefs.SetFloat(string.Format("JB_CarrotsPerFoot{0}", (int)PlayerCharacter.Small), smallCarrotsPerFoot);
		PlayerPrefs.SetFloat(string.Format("JB_CarrotsPerFoot{0}", (int)PlayerCharacter.Medium), mediumCarrotsPerFoot);
		PlayerPrefs.SetFloat(string.Format("JB_CarrotsPerFoot{0}", (int)PlayerCharacter.Large), largeCarrotsPerFoot);
		
		PlayerPrefs.SetFloat(string.Format("JB_StaminaLostPerTap{0}", (int)PlayerCharacter.Small), smallStaminaLostPerTap);
		PlayerPrefs.SetFloat(string.Format("JB_StaminaLostPerTap{0}", (int)PlayerCharacter.Medium), mediumStaminaLostPerTap);
		PlayerPrefs.SetFloat(string.Format("JB_StaminaLostPerTap{0}", (int)PlayerCharacter.Large), largeStaminaLostPerTap);

		// The recovery fields are written under "JB_StaminaRecoveryPerTap" keys. LoadGameState
		// reads the same strings, so a rename here must be made there too.
		PlayerPrefs.SetFloat(string.Format("JB_StaminaRecoveryPerTap{0}", (int)PlayerCharacter.Small), smallStaminaRecoveryPerSecond);
		PlayerPrefs.SetFloat(string.Format("JB_StaminaRecoveryPerTap{0}", (int)PlayerCharacter.Medium), mediumStaminaRecoveryPerSecond);
		PlayerPrefs.SetFloat(string.Format("JB_StaminaRecoveryPerTap{0}", (int)PlayerCharacter.Large), largeStaminaRecoveryPerSecond);
		
		// player upgrades
		PlayerPrefs.SetFloat("JB_GeneralDigPerTap", GeneralDigPerTap);
		// The carrots-per-foot bonus is stored under a "PerTap" key; LoadGameState reads the same one.
		PlayerPrefs.SetFloat("JB_GeneralCarrotsPerTap", GeneralCarrotsPerFoot);
		// Only the General dig, carrots and max-multiplier fields are saved here. The General
		// upgrade increments, costs and counts live directly in PlayerPrefs through the properties
		// further down.
		PlayerPrefs.SetFloat("JB_GeneralMaxMultiplier", GeneralMaxMultiplier);
		
		// yard / weights options
		PlayerPrefs.SetFloat("JB_YardTime", YardTime);
		
		// WeightUpgradeThreshold is written with SetInt, matching the GetInt in LoadGameState.
		PlayerPrefs.SetFloat("JB_StrengthPerTap", StrengthPerTap);
		PlayerPrefs.SetFloat("JB_StrengthLostPerRep", StrengthLostPerRep);
		PlayerPrefs.SetFloat("JB_WeightsFalloff", WeightsFalloff);
		PlayerPrefs.SetInt("JB_WeightUpgradeThreshold", WeightUpgradeThreshold);
		
		// Workshop Options
		
		PlayerPrefs.SetFloat("JB_WorkshopTime", WorkshopTime);
		// The beat distances are saved straight after WorkshopTime.
		PlayerPrefs.SetFloat("JB_GreatBeatDistance", GreatBeatDistance);
		PlayerPrefs.SetFloat("JB_OkayBeatDistance", OkayBeatDistance);
		
		// Kitchen Options
		PlayerPrefs.SetFloat("JB_KitchenTime", KitchenTime);
		
		// MaxServings is not among the kitchen values written here.
		PlayerPrefs.SetFloat("JB_SteakPrepTime", SteakPrepTime);
		PlayerPrefs.SetFloat("JB_VegesPrepTime", VegesPrepTime);
		PlayerPrefs.SetFloat("JB_JuicePrepTime", JuicePrepTime);
		PlayerPrefs.SetFloat("JB_PrepPerTap", PrepPerTap);
		
	}
	
	/// <summary>
	/// Every read passes the field's current value as the default. A missing key therefore leaves
	/// the field as it was, so loading before any save keeps the init_* starting values.
	/// </summary>
	public static void LoadGameState()
	{
		// For example, on a first run with no JB_Depth key, Depth stays 0 and FinishDepth stays
		// 100.
		Depth = PlayerPrefs.GetFloat("JB_Depth", Depth);
		FinishDepth = PlayerPrefs.GetFloat("JB_MaxDepth", FinishDepth);		
		FinishDepthMultiplier = PlayerPrefs.GetFloat("JB_FinishDepthMultiplier", FinishDepthMultiplier);		
		// The currencies are read with GetInt to match the SetInt calls in SaveGameState.
		Carrots = PlayerPrefs.GetInt("JB_Carrots", Carrots);			
		Cabbages = PlayerPrefs.GetInt("JB_Cabbages", Cabbages);
		
		// The three General dynamite and drill fields are restored from the keys SaveGameState
		// writes.
		GeneralDynamiteMined = PlayerPrefs.GetFloat("JB_DynamiteMined", GeneralDynamiteMined);	
		GeneralDrillMinePerSecond = PlayerPrefs.GetFloat("JB_DrillMinePerSecond", GeneralDrillMinePerSecond);
		GeneralDrillTime = PlayerPrefs.GetFloat("JB_DrillTime", GeneralDrillTime);
				
		// player character stats
		smallStamina = PlayerPrefs.GetFloat(string.Format("JB_PlayerStamina{0}", (int)PlayerCharacter.Small), smallStamina);
		// These key strings must stay identical to the ones in SaveGameState, or loading will fall
		// back to the in-memory value.
		mediumStamina = PlayerPrefs.GetFloat(string.Format("JB_PlayerStamina{0}", (int)PlayerCharacter.Medium), mediumStamina);
		largeStamina = PlayerPrefs.GetFloat(string.Format("JB_PlayerStamina{0}", (int)PlayerCharacter.Large), largeStamina);
		
		smallPlayerDigPerTap = PlayerPrefs.GetFloat(string.Format("JB_PlayerDigPerTap{0}", (int)PlayerCharacter.Small), smallPlayerDigPerTap);
		mediumPlayerDigPerTap = PlayerPrefs.GetFloat(string.Format("JB_PlayerDigPerTap{0}", (int)PlayerCharacter.Medium), mediumPlayerDigPerTap);
		largePlayerDigPerTap = PlayerPrefs.GetFloat(string.Format("JB_PlayerDigPerTap{0}", (int)PlayerCharacter.Large), largePlayerDigPerTap);
		
		smallCarrotsPerFoot = PlayerPrefs.GetFloat(string.Format("JB_CarrotsPerFoot{0}", (int)PlayerCharacter.Small), smallCarrotsPerFoot);
		mediumCarrotsPerFoot = PlayerPrefs.GetFloat(string.Format("JB_CarrotsPerFoot{0}", (int)PlayerCharacter.Medium), mediumCarrotsPerFoot);
		largeCarrotsPerFoot = PlayerPrefs.GetFloat(string.Format("JB_CarrotsPerFoot{0}", (int)PlayerCharacter.Large), largeCarrotsPerFoot);
		
		smallStaminaLostPerTap = PlayerPrefs.GetFloat(string.Format("JB_StaminaLostPerTap{0}", (int)PlayerCharacter.Small), smallStaminaLostPerTap);
		mediumStaminaLostPerTap = PlayerPrefs.GetFloat(string.Format("JB_StaminaLostPerTap{0}", (int)PlayerCharacter.Medium), mediumStaminaLostPerTap);
		largeStaminaLostPerTap = PlayerPrefs.GetFloat(string.Format("JB_StaminaLostPerTap{0}", (int)PlayerCharacter.Large), largeStaminaLostPerTap);

		// These reads use the same "PerTap" key names that SaveGameState writes for the per-second
		// recovery fields.
		smallStaminaRecoveryPerSecond = PlayerPrefs.GetFloat(string.Format("JB_StaminaRecoveryPerTap{0}", (int)PlayerCharacter.Small), smallStaminaRecoveryPerSecond);
		mediumStaminaRecoveryPerSecond = PlayerPrefs.GetFloat(string.Format("JB_StaminaRecoveryPerTap{0}", (int)PlayerCharacter.Medium), mediumStaminaRecoveryPerSecond);
		largeStaminaRecoveryPerSecond = PlayerPrefs.GetFloat(string.Format("JB_StaminaRecoveryPerTap{0}", (int)PlayerCharacter.Large), largeStaminaRecoveryPerSecond);
		
		// player upgrades
		GeneralDigPerTap = PlayerPrefs.GetFloat("JB_GeneralDigPerTap", GeneralDigPerTap);
		// Reads the "JB_GeneralCarrotsPerTap" key, matching what SaveGameState writes for this
		// field.
		GeneralCarrotsPerFoot = PlayerPrefs.GetFloat("JB_GeneralCarrotsPerTap", GeneralCarrotsPerFoot);
		// GeneralMaxMultiplier keeps its init_MaxMultiplier value of 1.5 if no key is found.
		GeneralMaxMultiplier = PlayerPrefs.GetFloat("JB_GeneralMaxMultiplier", GeneralMaxMultiplier);
		
		// yard / weights options
		YardTime = PlayerPrefs.GetFloat("JB_YardTime", YardTime);
		
		// Strength values are restored after YardTime in the same order SaveGameState writes them.
		StrengthPerTap = PlayerPrefs.GetFloat("JB_StrengthPerTap", StrengthPerTap);
		StrengthLostPerRep = PlayerPrefs.GetFloat("JB_StrengthLostPerRep", StrengthLostPerRep);
		WeightsFalloff = PlayerPrefs.GetFloat("JB_WeightsFalloff", WeightsFalloff);
		// Read with GetInt because SaveGameState stores it with SetInt.
		WeightUpgradeThreshold = PlayerPrefs.GetInt("JB_WeightUpgradeThreshold", WeightUpgradeThreshold);
		
		// Workshop Options
		
		WorkshopTime = PlayerPrefs.GetFloat("JB_WorkshopTime", WorkshopTime);
		// Beat distances keep their current values when no saved keys exist.
		GreatBeatDistance = PlayerPrefs.GetFloat("JB_GreatBeatDistance", GreatBeatDistance);
		OkayBeatDistance = PlayerPrefs.GetFloat("JB_OkayBeatDistance", OkayBeatDistance);
		
		// Kitchen Options
		KitchenTime = PlayerPrefs.GetFloat("JB_KitchenTime", KitchenTime);
		
		// Prep values load last, and MaxServings has no key to load from.
		SteakPrepTime = PlayerPrefs.GetFloat("JB_SteakPrepTime", SteakPrepTime);
		VegesPrepTime = PlayerPrefs.GetFloat("JB_VegesPrepTime", VegesPrepTime);
		JuicePrepTime = PlayerPrefs.GetFloat("JB_JuicePrepTime", JuicePrepTime);
		PrepPerTap = PlayerPrefs.GetFloat("JB_PrepPerTap", PrepPerTap);
	}


	/// <summary>
	/// Stamina, Depth, FinishDepth, the currencies, the General fields and the kitchen and workshop
	/// values are not reset here.
	/// </summary>
	public static void ResetUpgrades()
	{
		// The per-character dig, carrots, stamina-lost and recovery trios go back to their init_*
		// values.
		smallPlayerDigPerTap = init_playerDigPerTap;
		mediumPlayerDigPerTap = init_playerDigPerTap;
		largePlayerDigPerTap = init_playerDigPerTap;

		smallCarrotsPerFoot = init_CarrotsPerFoot;
		mediumCarrotsPerFoot = init_CarrotsPerFoot;
		largeCarrotsPerFoot = init_CarrotsPerFoot;

		smallStaminaLostPerTap = init_StaminaLostPerTap;
		mediumStaminaLostPerTap = init_StaminaLostPerTap;
		largeStaminaLostPerTap = init_StaminaLostPerTap;

		smallStaminaRecoveryPerSecond = init_StaminaRecoveryPerSecond;
		mediumStaminaRecoveryPerSecond = init_StaminaRecoveryPerSecond;
		largeStaminaRecoveryPerSecond = init_StaminaRecoveryPerSecond;

		// YardTime and the three strength fields go back to their starting values;
		// WeightUpgradeThreshold does not.
		YardTime = init_YardTime;
		StrengthPerTap = init_StrengthPerTap;
		StrengthLostPerRep = init_StrengthLostPerRep;
		WeightsFalloff = init_WeightsFalloff;

		// The setters write to PlayerPrefs at once, so the per-character upgrade increments, costs
		// and counts are reset in storage rather than in fields.
		SetUpgradeDigPerTap(PlayerCharacter.Small, init_UpgradeDigPerTap);
		SetUpgradeDigPerTap(PlayerCharacter.Medium, init_UpgradeDigPerTap);
		SetUpgradeDigPerTap(PlayerCharacter.Large, init_UpgradeDigPerTap);

		SetUpgradeDigPerTapCost(PlayerCharacter.Small, init_UpgradeDigPerTapCost);
		SetUpgradeDigPerTapCost(PlayerCharacter.Medium, init_UpgradeDigPerTapCost);
		SetUpgradeDigPerTapCost(PlayerCharacter.Large, init_UpgradeDigPerTapCost);

		// A count of 0 matches what the getter returns when no key exists.
		SetUpgradeDigPerTapTimesBought(PlayerCharacter.Small, 0);
		SetUpgradeDigPerTapTimesBought(PlayerCharacter.Medium, 0);
		SetUpgradeDigPerTapTimesBought(PlayerCharacter.Large, 0);

		// The stamina-recharge increment, cost and count are reset for each character in the same
		// pattern as dig per tap.
		SetUpgradeStaminaRecharge(PlayerCharacter.Small, init_UpgradeStaminaRecharge);
		SetUpgradeStaminaRecharge(PlayerCharacter.Medium, init_UpgradeStaminaRecharge);
		SetUpgradeStaminaRecharge(PlayerCharacter.Large, init_UpgradeStaminaRecharge);

		SetUpgradeStaminaRechargeCost(PlayerCharacter.Small, init_UpgradeStaminaRechargeCost);
		SetUpgradeStaminaRechargeCost(PlayerCharacter.Medium, init_UpgradeStaminaRechargeCost);
		SetUpgradeStaminaRechargeCost(PlayerCharacter.Large, init_UpgradeStaminaRechargeCost);

		SetUpgradeStaminaRechargeTimesBought(PlayerCharacter.Small, 0);
		SetUpgradeStaminaRechargeTimesBought(PlayerCharacter.Medium, 0);
		SetUpgradeStaminaRechargeTimesBought(PlayerCharacter.Large, 0);

		// The stamina-used increment, cost and count are reset last.
		SetUpgradeStaminaUsed(PlayerCharacter.Small, init_UpgradeStaminaUsed);
		SetUpgradeStaminaUsed(PlayerCharacter.Medium, init_UpgradeStaminaUsed);
		SetUpgradeStaminaUsed(PlayerCharacter.Large, init_UpgradeStaminaUsed);

		SetUpgradeStaminaUsedCost(PlayerCharacter.Small, init_UpgradeStaminaUsedCost);
		SetUpgradeStaminaUsedCost(PlayerCharacter.Medium, init_UpgradeStaminaUsedCost);
		SetUpgradeStaminaUsedCost(PlayerCharacter.Large, init_UpgradeStaminaUsedCost);

		SetUpgradeStaminaUsedTimesBought(PlayerCharacter.Small, 0);
		SetUpgradeStaminaUsedTimesBought(PlayerCharacter.Medium, 0);
		SetUpgradeStaminaUsedTimesBought(PlayerCharacter.Large, 0);
		
		// Without this save, the old upgraded field values would still sit in PlayerPrefs, and the
		// next LoadGameState would bring them back.
		SaveGameState();
	}
	
	/// <summary>
	/// Nothing is cached: each call builds the key and reads PlayerPrefs. If the key was never
	/// written, init_UpgradeDigPerTap (0.01) is returned.
	/// </summary>
	public static float GetUpgradeDigPerTap(PlayerCharacter player)
	{
		return PlayerPrefs.GetFloat(string.Format("JB_UpgradeDigPerTap{0}", (int)player), init_UpgradeDigPerTap);
	}
	
	/// <summary>
	/// Writes only to PlayerPrefs; there is no field to keep in step.
	/// </summary>
	public static void SetUpgradeDigPerTap(PlayerCharacter player, float value)
	{
		PlayerPrefs.SetFloat(string.Format("JB_UpgradeDigPerTap{0}", (int)player), value);
	}
	
	/// <summary>
	/// Falls back to init_UpgradeDigPerTapCost, 10, until a cost has been stored.
	/// </summary>
	public static int GetUpgradeDigPerTapCost(PlayerCharacter player)
	{
		return PlayerPrefs.GetInt(string.Format("JB_UpgradeDigPerTapCost{0}", (int)player), init_UpgradeDigPerTapCost);
	}
	
	public static void SetUpgradeDigPerTapCost(PlayerCharacter player, int value)
	{
		PlayerPrefs.SetInt(string.Format("JB_UpgradeDigPerTapCost{0}", (int)player), value);
	}
	
	/// <summary>
	/// Returns 0 until a count is stored for that character.
	/// </summary>
	public static int GetUpgradeDigPerTapTimesBought(PlayerCharacter player)
	{
		return PlayerPrefs.GetInt(string.Format("JB_UpgradeDigPerTapTimesBought{0}", (int)player), 0);
	}
	
	/// <summary>
	/// Each character keeps its own count, because the key ends with its integer value.
	/// </summary>
	public static void SetUpgradeDigPerTapTimesBought(PlayerCharacter player, int value)
	{
		PlayerPrefs.SetInt(string.Format("JB_UpgradeDigPerTapTimesBought{0}", (int)player), value);
	}
	
	/// <summary>
	/// Falls back to init_UpgradeStaminaRecharge (0.00375) for a character with no stored value.
	/// </summary>
	public static float GetUpgradeStaminaRecharge(PlayerCharacter player)
	{
		return PlayerPrefs.GetFloat(string.Format("JB_UpgradeStaminaRecharge{0}", (int)player), init_UpgradeStaminaRecharge);
	}
	
	public static void SetUpgradeStaminaRecharge(PlayerCharacter player, float value)
	{
		PlayerPrefs.SetFloat(string.Format("JB_UpgradeStaminaRecharge{0}", (int)player), value);
	}
	
	/// <summary>
	/// Falls back to 10 until a cost is stored.
	/// </summary>
	public static int GetUpgradeStaminaRechargeCost(PlayerCharacter player)
	{
		return PlayerPrefs.GetInt(string.Format("JB_UpgradeStaminaRechargeCost{0}", (int)player), init_UpgradeStaminaRechargeCost);
	}
	
	public static void SetUpgradeStaminaRechargeCost(PlayerCharacter player, int value)
	{
		PlayerPrefs.SetInt(string.Format("JB_UpgradeStaminaRechargeCost{0}", (int)player), value);
	}
	
	/// <summary>
	/// This getter and the setter below share one key string, so any change to it must be made in
	/// both.
	/// </summary>
	public static int GetUpgradeStaminaRechargeTimesBought(PlayerCharacter player)
	{
		return PlayerPrefs.GetInt(string.Format("JB_UpgradeStaminaRechageTimesBought{0}", (int)player), 0);
	}
	
	public static void SetUpgradeStaminaRechargeTimesBought(PlayerCharacter player, int value)
	{
		PlayerPrefs.SetInt(string.Format("JB_UpgradeStaminaRechageTimesBought{0}", (int)player), value);
	}

	/// <summary>
	/// Falls back to init_UpgradeStaminaUsed (0.75). The key string here is shared with the setter
	/// below.
	/// </summary>
	public static float GetUpgradeStaminaUsed(PlayerCharacter player)
	{
		return PlayerPrefs.GetFloat(string.Format("JB_UpgradeStaminaUse{0}",(int)player), init_UpgradeStaminaUsed);
	}
	
	public static void SetUpgradeStaminaUsed(PlayerCharacter player, float value)
	{
		PlayerPrefs.SetFloat(string.Format("JB_UpgradeStaminaUse{0}",(int)player), value);
	}
	
	/// <summary>
	/// Falls back to 10 until a cost is stored for that character.
	/// </summary>
	public static int GetUpgradeStaminaUsedCost(PlayerCharacter player)
	{
		return PlayerPrefs.GetInt(string.Format("JB_UpgradeStaminaUsedCost{0}",(int)player), init_UpgradeStaminaUsedCost);
	}
	
	public static void SetUpgradeStaminaUsedCost(PlayerCharacter player, int value)
	{
		PlayerPrefs.SetInt(string.Format("JB_UpgradeStaminaUsedCost{0}",(int)player), value);
	}
	
	/// <summary>
	/// Returns 0 until a count is stored.
	/// </summary>
	public static int GetUpgradeStaminaUsedTimesBought(PlayerCharacter player)
	{
		return PlayerPrefs.GetInt(string.Format("JB_UpgradeStaminaUsedTimesBought{0}", (int)player), 0);
	}
	
	public static void SetUpgradeStaminaUsedTimesBought(PlayerCharacter player, int value)
	{
		PlayerPrefs.SetInt(string.Format("JB_UpgradeStaminaUsedTimesBought{0}", (int)player), value);
	}
	
	
	// GENERAL UPGRADES
	
	// DIG PER TAP
	
	public static float GeneralUpgradeDigPerTap
	{
		// The General upgrade properties are backed only by PlayerPrefs. They are outside
		// SaveGameState, LoadGameState and ResetUpgrades, and a missing key yields the init_*
		// constant.
		get{
			return PlayerPrefs.GetFloat("JB_GeneralUpgradePlayerDigPerTap", init_GeneralUpgradeDigPerTap);						
		}
		set{
			PlayerPrefs.SetFloat("JB_GeneralUpgradePlayerDigPerTap", value);
		}
	}
	
	public static int GeneralUpgradeDigPerTapCost
	{
		get{
			// Starts at 25 until a cost is stored.
			return PlayerPrefs.GetInt("JB_GeneralUpgradeDigPerTapCost", init_GeneralUpgradeDigPerTapCost);						
		}
		set{
			PlayerPrefs.SetInt("JB_GeneralUpgradeDigPerTapCost", value);
		}
		
	}
	
	public static int GeneralUpgradeDigPerTapBought
	{
		get{
			// Returns 0 until a purchase count is stored.
			return PlayerPrefs.GetInt("JB_GeneralUpgradeDigPerTapTimesBought", 0);
		}
		set{
			PlayerPrefs.SetInt("JB_GeneralUpgradeDigPerTapTimesBought", value);
		}
	}
	
	// CARROTS

	public static float GeneralUpgradeCarrotsPerFoot
	{
		get{
			// Falls back to 0.05 until a value is stored.
			return PlayerPrefs.GetFloat("JB_GeneralUpgradeCarrotsPerFoot", init_GeneralUpgradeCarrotsPerFoot);						
		}
		set{
			PlayerPrefs.SetFloat("JB_GeneralUpgradeCarrotsPerFoot", value);
		}
		
	}
	
	public static int GeneralUpgradeCarrotsPerFootCost
	{
		get{
			// Falls back to 25 until a cost is stored.
			return PlayerPrefs.GetInt("JB_GeneralUpgradeCarrotsPerFootCost", init_GeneralUpgradeCarrotsPerFootCost);						
		}
		set{
			PlayerPrefs.SetInt("JB_GeneralUpgradeCarrotsPerFootCost", value);
		}
		
	}
	
	public static int GeneralUpgradeCarrotsPerFootTimesBought
	{
		get{
			// Returns 0 until a count is stored.
			return PlayerPrefs.GetInt("JB_GeneralUpgradeCarrotsPerFootTimesBought", 0);
		}
		set{
			PlayerPrefs.SetInt("JB_GeneralUpgradeCarrotsPerFootTimesBought", value);
		}
	}
	
	
	
	// DIG MULTIPLIER
	public static float GeneralUpgradeDigMultiplierMax
	{
		get{
			// Falls back to 0.1 until a value is stored.
			return PlayerPrefs.GetFloat("JB_GeneralUpgradeDigMultiplier", init_GeneralUpgradeDigMultiplierMax);						
		}
		set{
			PlayerPrefs.SetFloat("JB_GeneralUpgradeDigMultiplier", value);
		}		
	}
	
	public static int GeneralUpgradeDigMultiplierMaxCost
	{
		get{
			// Falls back to 25 until a cost is stored.
			return PlayerPrefs.GetInt("JB_GeneralUpgradeDigMultiplierCost", init_GeneralUpgradeDigMultiplierMaxCost);						
		}
		set{
			PlayerPrefs.SetInt("JB_GeneralUpgradeDigMultiplierCost", value);
		}
		
	}
	
	public static int GeneralUpgradeDigMultiplierMaxTimesBought
	{
		get{
			// Returns 0 until a count is stored.
			return PlayerPrefs.GetInt("JB_GeneralUpgradeDigMultiplierMaxTimesBought", 0);
		}
		set{
			PlayerPrefs.SetInt("JB_GeneralUpgradeDigMultiplierMaxTimesBought", value);
		}
	}

	

	public static float GeneralUpgradeDynamiteMine
	{
		get{
			// Falls back to 5 until a value is stored. The property name differs from the key,
			// which ends in "Mined".
			return PlayerPrefs.GetFloat("JB_GeneralUpgradeDynamiteMined", init_GeneralUpgradeDynamiteMined);						
		}
		set{
			PlayerPrefs.SetFloat("JB_GeneralUpgradeDynamiteMined", value);
		}
		
	}
	
	public static int GeneralUpgradeDynamiteMinedCost
	{
		get{
			// Falls back to 25 until a cost is stored.
			return PlayerPrefs.GetInt("JB_GeneralUpgradeDynamiteMinedCost", init_GeneralUpgradeDynamiteMinedCost);						
		}
		set{
			PlayerPrefs.SetInt("JB_GeneralUpgradeDynamiteMinedCost", value);
		}
		
	}
	
	public static int GeneralUpgradeDynamiteMinedTimesBought
	{
		get{
			// The getter and setter use the same key, so counts written through this property are
			// read back through it. Changing the string in only one place would reset the count to
			// 0.
			return PlayerPrefs.GetInt("JB_GeneralUpgradeDynamiteMinedMinedCost", 0);
		}
		set{
			PlayerPrefs.SetInt("JB_GeneralUpgradeDynamiteMinedMinedCost", value);
		}
	}
	
	
	
	public static float GeneralUpgradeDrillMinePerSecond
	{
		get{
			// Falls back to init_GeneralUpgradeDrillMinePerSecond, 2, until a value is stored.
			return PlayerPrefs.GetFloat("JB_GeneralUpgradeDrillMinedPerSecond", init_GeneralUpgradeDrillMinePerSecond);						
		}
		set{
			PlayerPrefs.SetFloat("JB_GeneralUpgradeDrillMinedPerSecond", value);
		}		
	}
	
	public static int GeneralUpgradeDrillMinePerSecondCost
	{
		get{
			// Falls back to 25 until a cost is stored.
			return PlayerPrefs.GetInt("JB_GeneralUpgradeDrillMinedPerSecondCost", init_GeneralUpgradeDrillMinePerSecondCost);						
		}
		set{
			PlayerPrefs.SetInt("JB_GeneralUpgradeDrillMinedPerSecondCost", value);
		}
		
	}
	
	public static int GeneralUpgradeDrillMinePerSecondTimesBought
	{
		get{
			// Returns 0 until a count is stored.
			return PlayerPrefs.GetInt("JB_GeneralUpgradeDrillMinedPerSecondTimesBought", 0);
		}
		set{
			PlayerPrefs.SetInt("JB_GeneralUpgradeDrillMinedPerSecondTimesBought", value);
		}
	}

	
	
	public static float GeneralUpgradeDrillTime
	{
		get{
			// Falls back to 1 until a value is stored.
			return PlayerPrefs.GetFloat("JB_GeneralUpgradeDrillTime", init_GeneralUpgradeDrillTime);						
		}
		set{
			PlayerPrefs.SetFloat("JB_GeneralUpgradeDrillTime", value);
		}
		
	}
	
	public static int GeneralUpgradeDrillTimeCost
	{
		get{
			// Falls back to 25 until a cost is stored.
			return PlayerPrefs.GetInt("JB_GeneralUpgradeDrillTimeCost", init_GeneralUpgradeDrillTimeCost);						
		}
		set{
			PlayerPrefs.SetInt("JB_GeneralUpgradeDrillTimeCost", value);
		}
		
	}
	
	public static int GeneralUpgradeDrillTimeTimesBought
	{
		get{
			// Returns 0 until a count is stored.
			return PlayerPrefs.GetInt("JB_GeneralUpgradeDrillTimeTimesBought", 0);
		}
		set{
			PlayerPrefs.SetInt("JB_GeneralUpgradeDrillTimeTimesBought", value);
		}
	}
	
}
