using UnityEngine;

/// <summary>
/// Shows a power-up's cooldown on its button: full when it starts, falling with the timer, empty
/// when done.
/// </summary>
public class TimerTracker : MonoBehaviour
{
    public TimerType timerType;
    public FillBar cooldownBar;

    /// <summary>
    /// Shows the cooldown from full. Called by the game when the timer starts (not Unity's editor
    /// message).
    /// </summary>
    public void Reset()
    {
        cooldownBar.SetHorizBarAtValue(1f, false);
    }

    void Update()
    {
        cooldownBar.SetHorizBarAtValue(Timer.GetTimerShareLeft(timerType), false);
    }
}
