/// <summary>
/// Upgradeable player stats: depth per tap, stamina recovery and stamina use.
/// </summary>
public enum UpgradeType
{
	PlayerDepthPerTap,
	StaminaRecovery,
	StaminaUse
}
