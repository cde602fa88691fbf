/*
 * Represents one row of the upgrade menu and performs the purchase that row stands for. Initialise
 * binds the panel to either a standard or a general upgrade type, and sets isGeneralUpgrade to
 * pick which enum the other methods read. It fills in the icon, description, cost and bought count
 * from the owning menu and GameState, and stores the matching purchase delegate.
 * UpdatePanelButtons shows the active or inactive button by affordability and records it in
 * upgradeButton, which the menu compares against tapped transforms. Each purchase delegate raises
 * a stat in GameState, doubles the cost and counts the purchase, and standard ones act on the
 * menu's current character.
 */
using UnityEngine;

public class UpgradePanel : MonoBehaviour
{
	#region References
	/// <summary>
	/// Must be assigned before Initialise, which reads icons, descriptions and costs through it.
	/// Standard upgrades also read the menu's current character through it.
	/// </summary>
	public UpgradeMenu upgradeMenu;
	/// <summary>
	/// Decides whether CanAffordUpgrade and GetUpgradeCost switch on upgradeType or on
	/// generalUpgradeType. Only the field that matches is meaningful.
	/// </summary>
	public bool isGeneralUpgrade;

	public UpgradeType upgradeType;
	public GeneralUpgradeType generalUpgradeType;
	
	public MeshRenderer upgradePanelIcon;
	public TextMesh upgradeDescription;

	/// <summary>
	/// Not set by hand. UpdatePanelButtons points it at the active or inactive button's transform,
	/// and the menu matches taps against it.
	/// </summary>
	public Transform upgradeButton;
	public GameObject upgradeActiveButton;
	public GameObject upgradeInactiveButton;
	public GameObject upgradePremiumButton;
	public TextMesh upgradeCostText;
	public TextMesh upgradeTimesBoughtText;
	public TextMesh upgradeAltText;
	#endregion
	
	// the function specific to the upgrade.
	public System.Action upgradeAction = null;
	
	#region Upgrade Panel Initialisation
	/// <summary>
	/// Runs again after each purchase or character switch, since the cost, count and affordability
	/// all change. The cost text uses the menu's cost lookup, which reads the current character.
	/// </summary>
	public void Initialise(UpgradeType type)
	{
		isGeneralUpgrade = false;

		upgradeType = type;
		
		upgradePanelIcon.sharedMaterial = upgradeMenu.GetUpgradeIcon(type);
		upgradeDescription.text = upgradeMenu.GetUpgradeDescription(type);

		upgradeCostText.text = string.Format("{0}", upgradeMenu.GetUpgradeCost(type));

		upgradeAction = GetUpgradeAction(type);
		
		upgradeAltText.text = string.Empty;

		int timesBought = GetTimesBought(type);
		upgradeTimesBoughtText.text = timesBought > 0 ? timesBought.ToString() : string.Empty;

		UpdatePanelButtons();
	}
	
	/// <summary>
	/// Same as the standard version but for a shared upgrade, so its cost and count do not depend
	/// on the selected character.
	/// </summary>
	public void Initialise(GeneralUpgradeType type)
	{
		isGeneralUpgrade = true;
		
		generalUpgradeType = type;
		upgradePanelIcon.sharedMaterial = upgradeMenu.GetUpgradeIcon(type);
		upgradeDescription.text = upgradeMenu.GetUpgradeDescription(type);

		upgradeAction = GetUpgradeAction(type);

		upgradeCostText.text = string.Format("{0}", upgradeMenu.GetUpgradeCost(type));
		
		upgradeAltText.text = string.Empty;

		int timesBought = GetTimesBought(type);
		upgradeTimesBoughtText.text = timesBought > 0 ? timesBought.ToString() : string.Empty;

		UpdatePanelButtons();
	}
	
	/// <summary>
	/// Only one of the three buttons is visible at a time, and the premium button is always hidden
	/// here. This must run after the type fields are set, because affordability reads them.
	/// </summary>
	public void UpdatePanelButtons()
	{
		if(CanAffordUpgrade())
		{
			upgradeButton = upgradeActiveButton.transform;
			
			upgradeActiveButton.SetActive(true);
			upgradeInactiveButton.SetActive(false);
			upgradePremiumButton.SetActive(false);
		}
		else
		{
			upgradeButton = upgradeInactiveButton.transform;
			
			upgradeActiveButton.SetActive(false);
			upgradeInactiveButton.SetActive(true);
			upgradePremiumButton.SetActive(false);
		}
	}
	
	/// <summary>
	/// Compares the live carrot balance with the same cost that GetUpgradeCost would return, so a
	/// purchase needs carrots at least equal to the cost: 100 carrots afford a cost of 100. Types
	/// not listed are never affordable.
	/// </summary>
	public bool CanAffordUpgrade()
	{
		if(!isGeneralUpgrade)
		{
			switch(upgradeType)
			{
				case UpgradeType.PlayerDepthPerTap: return GameState.Carrots >= GameState.GetUpgradeDigPerTapCost(upgradeMenu.curCharacterUpgrading);
				case UpgradeType.StaminaRecovery: return GameState.Carrots >= GameState.GetUpgradeStaminaRechargeCost(upgradeMenu.curCharacterUpgrading);									
				case UpgradeType.StaminaUse: return GameState.Carrots >= GameState.GetUpgradeStaminaUsedCost(upgradeMenu.curCharacterUpgrading);									
			}
		}
		else
		{
			switch(generalUpgradeType)
			{	
				case GeneralUpgradeType.PlayerDepthPerTap: return GameState.Carrots >= GameState.GeneralUpgradeDigPerTapCost;									
				case GeneralUpgradeType.CarrotsPerFoot: return GameState.Carrots >= GameState.GeneralUpgradeCarrotsPerFootCost;									
				case GeneralUpgradeType.DigMultiplier: return GameState.Carrots >= GameState.GeneralUpgradeDigMultiplierMaxCost;									
				case GeneralUpgradeType.DynamiteMined: return GameState.Carrots >= GameState.GeneralUpgradeDynamiteMinedCost;									
				case GeneralUpgradeType.DrillMined: return GameState.Carrots >= GameState.GeneralUpgradeDrillMinePerSecondCost;									
				case GeneralUpgradeType.DrillTime: return GameState.Carrots >= GameState.GeneralUpgradeDrillTimeCost;									
			}
		}
		
		
		return false;
	}
	
	/// <summary>
	/// The menu uses this to deduct carrots, so it must be read before upgradeAction doubles the
	/// cost. Types not listed return 0.
	/// </summary>
	public int GetUpgradeCost()
	{
		if(!isGeneralUpgrade)
		{
			switch(upgradeType)
			{
				case UpgradeType.PlayerDepthPerTap: return GameState.GetUpgradeDigPerTapCost(upgradeMenu.curCharacterUpgrading);
				case UpgradeType.StaminaRecovery: return GameState.GetUpgradeStaminaRechargeCost(upgradeMenu.curCharacterUpgrading);									
				case UpgradeType.StaminaUse: return GameState.GetUpgradeStaminaUsedCost(upgradeMenu.curCharacterUpgrading);									
				default: return 0;
			}
		}
		else
		{
			switch(generalUpgradeType)
			{	
				case GeneralUpgradeType.PlayerDepthPerTap: return GameState.GeneralUpgradeDigPerTapCost;									
				case GeneralUpgradeType.CarrotsPerFoot: return GameState.GeneralUpgradeCarrotsPerFootCost;																		
				case GeneralUpgradeType.DigMultiplier: return GameState.GeneralUpgradeDigMultiplierMaxCost;																		
				case GeneralUpgradeType.DynamiteMined: return GameState.GeneralUpgradeDynamiteMinedCost;									
				case GeneralUpgradeType.DrillMined: return GameState.GeneralUpgradeDrillMinePerSecondCost;												
				case GeneralUpgradeType.DrillTime: return GameState.GeneralUpgradeDrillTimeCost;									
			}
		}
		
		// don't show the cost
		return 0;
	}
	
	/// <summary>
	/// Maps a type to the method the menu invokes on purchase. It returns null for types not
	/// listed, and the menu ignores taps on panels that have no action.
	/// </summary>
	private System.Action GetUpgradeAction(UpgradeType type)
	{
		switch(type)
		{
			case UpgradeType.PlayerDepthPerTap: return DepthPerTapOnHit;
			case UpgradeType.StaminaRecovery: return StaminaRestoreOnHit;									
			case UpgradeType.StaminaUse: return StaminaUsedOnHit;									
		}
		
		return null;
	}
	
	private System.Action GetUpgradeAction(GeneralUpgradeType type)
	{
		switch(type)
		{	
			case GeneralUpgradeType.PlayerDepthPerTap: return GeneralDepthPerTapOnHit;
			case GeneralUpgradeType.CarrotsPerFoot: return GeneralCarrotsPerFootOnHit;
			case GeneralUpgradeType.DigMultiplier: return GeneralDigMultiplier;
			case GeneralUpgradeType.DynamiteMined: return GeneralDynamiteMined;
			case GeneralUpgradeType.DrillMined: return GeneralDrillMined;
			case GeneralUpgradeType.DrillTime: return GeneralDrillTime;
		}
		
		return null;
	}
	
	/// <summary>
	/// Standard counts are kept per character, so the number shown changes when the tab switches.
	/// General counts, in the overload below, are shared.
	/// </summary>
	public int GetTimesBought(UpgradeType type)
	{
		switch(type)
		{
			case UpgradeType.PlayerDepthPerTap: return GameState.GetUpgradeDigPerTapTimesBought(upgradeMenu.curCharacterUpgrading);
			case UpgradeType.StaminaRecovery: return GameState.GetUpgradeStaminaRechargeTimesBought(upgradeMenu.curCharacterUpgrading);									
			case UpgradeType.StaminaUse: return GameState.GetUpgradeStaminaUsedTimesBought(upgradeMenu.curCharacterUpgrading);									
		}
		
		return 0;
	}
	
	public int GetTimesBought(GeneralUpgradeType type)
	{
		switch(type)
		{	
			case GeneralUpgradeType.PlayerDepthPerTap: return GameState.GeneralUpgradeDigPerTapBought;
			case GeneralUpgradeType.CarrotsPerFoot: return GameState.GeneralUpgradeCarrotsPerFootTimesBought;
			case GeneralUpgradeType.DigMultiplier: return GameState.GeneralUpgradeDigMultiplierMaxTimesBought;
			case GeneralUpgradeType.DynamiteMined: return GameState.GeneralUpgradeDynamiteMinedTimesBought;
			case GeneralUpgradeType.DrillMined: return GameState.GeneralUpgradeDrillMinePerSecondTimesBought;
			case GeneralUpgradeType.DrillTime: return GameState.GeneralUpgradeDrillTimeTimesBought;
		}
		
		return 0;
	}
	#endregion
	
	#region General upgrade panel button actions
	/// <summary>
	/// Each general action adds its fixed step to a shared stat, doubles its cost and counts one
	/// purchase, so a cost of 50 becomes 100 and then 200.
	/// </summary>
	private void GeneralDepthPerTapOnHit()
	{
		// All Character's Depth Per Tap, increments from all upgrades.
		GameState.GeneralDigPerTap += GameState.GeneralUpgradeDigPerTap;
		GameState.GeneralUpgradeDigPerTapCost *= 2;
		GameState.GeneralUpgradeDigPerTapBought++;
		
		Debug.Log("General Upgrade Depth Per Hit");
	}
	
	private void GeneralCarrotsPerFootOnHit()
	{
		// Base Carrots per foot for all characters.
		GameState.GeneralCarrotsPerFoot += GameState.GeneralUpgradeCarrotsPerFoot;
		GameState.GeneralUpgradeCarrotsPerFootTimesBought++;
		GameState.GeneralUpgradeCarrotsPerFootCost *= 2;
		
		Debug.Log("General Carrots Per Tap");
	}
	
	private void GeneralDigMultiplier()
	{
		// Upper limit for Dig Multiplier.
		GameState.GeneralMaxMultiplier += GameState.GeneralUpgradeDigMultiplierMax;
		GameState.GeneralUpgradeDigMultiplierMaxCost *= 2;
		GameState.GeneralUpgradeDigMultiplierMaxTimesBought++;
		
		Debug.Log("General Dig Multiplier");
	}
	
	private void GeneralDynamiteMined()
	{
		GameState.GeneralDynamiteMined += GameState.GeneralUpgradeDynamiteMine;
		GameState.GeneralUpgradeDynamiteMinedCost *= 2;
		GameState.GeneralUpgradeDynamiteMinedTimesBought++;
		
		Debug.Log("General Upgrade Dynamite Mined");
	}
	
	private void GeneralDrillMined()
	{
		// base amount of damage per second. Shared for all characters.
		GameState.GeneralDrillMinePerSecond += GameState.GeneralUpgradeDrillMinePerSecond;
		GameState.GeneralUpgradeDrillMinePerSecondCost *= 2;
		GameState.GeneralUpgradeDrillMinePerSecondTimesBought++;
		
		Debug.Log("General Upgrade Drill Mine Per Second");
	}
	
	private void GeneralDrillTime()
	{
		GameState.GeneralDrillTime += GameState.GeneralUpgradeDrillTime;
		GameState.GeneralUpgradeDrillTimeCost *= 2;
		GameState.GeneralUpgradeDrillTimeTimesBought++;
		
		Debug.Log("Genral Upgrade Drill Time");
	}
	#endregion
	
	#region Standard Upgrade panel button actions
	/// <summary>
	/// Adds the current character's step to that character's dig per tap, then doubles the cost and
	/// counts the purchase for that character only.
	/// </summary>
	private void DepthPerTapOnHit()
	{
		// Additional Depth per tap for the current character that is being upgraded.
		PlayerCharacter curCharacter = upgradeMenu.curCharacterUpgrading;
		if(curCharacter == PlayerCharacter.Small)
		{
			GameState.smallPlayerDigPerTap += GameState.GetUpgradeDigPerTap(curCharacter);
		}
		else if(curCharacter == PlayerCharacter.Medium)
		{
			GameState.mediumPlayerDigPerTap += GameState.GetUpgradeDigPerTap(curCharacter);
		}
		else if(curCharacter == PlayerCharacter.Large)
		{
			GameState.largePlayerDigPerTap += GameState.GetUpgradeDigPerTap(curCharacter);
		}
		
		// The cost update reads and writes through the per-character getter and setter, so a cost
		// of 80 becomes 160.
		GameState.SetUpgradeDigPerTapCost(curCharacter, GameState.GetUpgradeDigPerTapCost(curCharacter) * 2);
		GameState.SetUpgradeDigPerTapTimesBought(curCharacter, GameState.GetUpgradeDigPerTapTimesBought(curCharacter) + 1);
		
		Debug.Log("Upgrade Depth per hit");
	}
	
	private void StaminaRestoreOnHit()
	{
		// Current character's Stamina restored per second.
		
		PlayerCharacter curCharacter = upgradeMenu.curCharacterUpgrading;
		if(curCharacter == PlayerCharacter.Small)
		{
			GameState.smallStaminaRecoveryPerSecond += GameState.GetUpgradeStaminaRecharge(curCharacter);
		}
		else if(curCharacter == PlayerCharacter.Medium)
		{
			GameState.mediumStaminaRecoveryPerSecond += GameState.GetUpgradeStaminaRecharge(curCharacter);
		}
		else if(curCharacter == PlayerCharacter.Large)
		{
			GameState.largeStaminaRecoveryPerSecond += GameState.GetUpgradeStaminaRecharge(curCharacter);
		}
		
		GameState.SetUpgradeStaminaRechargeCost(curCharacter, GameState.GetUpgradeStaminaRechargeCost(curCharacter)*2);
		GameState.SetUpgradeStaminaRechargeTimesBought(curCharacter, GameState.GetUpgradeStaminaRechargeTimesBought(curCharacter) + 1);
		
		Debug.Log("Upgrade Player Stamina Recovery");
	}
	
	private void StaminaUsedOnHit()
	{
		//Base stamina reduction for each tap for the current character.
		PlayerCharacter curCharacter = upgradeMenu.curCharacterUpgrading;
		if(curCharacter == PlayerCharacter.Small)
		{
			// Unlike the other actions, this multiplies rather than adds, so the factor from
			// GameState scales the stamina lost per tap. A factor of 0.9 turns 10 into 9, and then
			// into 8.1 on the next purchase.
			GameState.smallStaminaLostPerTap *= GameState.GetUpgradeStaminaUsed(curCharacter);
		}
		else if(curCharacter == PlayerCharacter.Medium)
		{
			GameState.mediumStaminaLostPerTap *= GameState.GetUpgradeStaminaUsed(curCharacter);
		}
		else if(curCharacter == PlayerCharacter.Large)
		{
			GameState.largeStaminaLostPerTap *= GameState.GetUpgradeStaminaUsed(curCharacter);
		}
		
		GameState.SetUpgradeStaminaUsedCost(curCharacter, GameState.GetUpgradeStaminaUsedCost(curCharacter) * 2);
		GameState.SetUpgradeStaminaUsedTimesBought(curCharacter, GameState.GetUpgradeStaminaUsedTimesBought(curCharacter) + 1);
				
		Debug.Log("Upgrade Player Stamina Used");
	}
	
	private void GeneralPlayerDepthPerTapOnHit()
	{
		Debug.Log("General Upgrade Depth per hit");
	}
	#endregion
}
