using UnityEngine;

/// <summary>
/// The yard's weights bar: a FillBar set through SetProgressBar.
/// </summary>
public class ProgressBar : FillBar
{
    public void SetProgressBar(float value)
    {
        SetHorizBarAtValue(value, false);
    }
}
