using UnityEngine;

/// <summary>
/// The drill power-up: once activated it digs GameState.GeneralDrillMinePerSecond feet a second
/// for GameState.GeneralDrillTime seconds, while the player digs.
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
    /// Called by GameManager each frame; digs while the drill runs and the player is in DigMode,
    /// never past the drill's time.
    /// </summary>
    public void UpdateDrill()
    {
        if (timeLeft > 0f)
        {
            float time = Mathf.Min(Time.deltaTime, timeLeft);
            if (gameManager.player.playerMode == PlayerMode.DigMode)
            {
                gameManager.MineAmount(GameState.GeneralDrillMinePerSecond * time);
            }
            timeLeft -= time;
        }
    }
}
