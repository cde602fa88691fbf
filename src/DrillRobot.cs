using UnityEngine;

/// <summary>
/// The drill power-up: once activated it digs GameState.GeneralDrillMinePerSecond feet a second
/// for GameState.GeneralDrillTime seconds.
/// </summary>
public class DrillRobot : MonoBehaviour
{
    public GameManager gameManager;

    private float timeLeft;

    public void Activate()
    {
        timeLeft = GameState.GeneralDrillTime;
    }

    /// <summary>
    /// Called by GameManager each frame; digs while the drill runs.
    /// </summary>
    public void UpdateDrill()
    {
        if (timeLeft > 0f)
        {
            gameManager.MineAmount(GameState.GeneralDrillMinePerSecond * Time.deltaTime);
            timeLeft -= Time.deltaTime;
        }
    }
}
