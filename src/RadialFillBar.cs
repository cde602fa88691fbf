using UnityEngine;

/// <summary>
/// The round stamina bar of a digger; shows its value as a FillBar does.
/// </summary>
public class RadialFillBar : FillBar
{
}
