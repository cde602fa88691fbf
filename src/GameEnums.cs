/*
 * Shared game enumerations: timer kinds, general upgrade stats, player character sizes, and the
 * scenes a player can be in.
 */
using UnityEngine;


#region Enumerations

public enum TimerType
{
	WeightsTimer,
	WorkshopTimer,
	KitchenTimer,
	DynamiteTimer,
	DrillTimer,
	JackHammerTimer
}

public enum GeneralUpgradeType
{
    PlayerDepthPerTap,
    CarrotsPerFoot,
    DigMultiplier,
    DynamiteMined,
    DrillMined,
    DrillTime
}

public enum PlayerCharacter
{
	Small,
	Medium,
	Large
}

public enum PlayerScene
{
	MainMenu,
	Yard,
	Workshop,
	Kitchen
}



#endregion
