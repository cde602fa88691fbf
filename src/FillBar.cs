using UnityEngine;

/// <summary>
/// A bar that shows a value from 0 to 1 by scaling its fill along x.
/// </summary>
public class FillBar : MonoBehaviour
{
    public Transform fill;

    public void SetHorizBarAtValue(float value, bool animate)
    {
        Vector3 scale = fill.localScale;
        scale.x = Mathf.Clamp01(value);
        fill.localScale = scale;
    }
}
