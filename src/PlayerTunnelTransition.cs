using UnityEngine;

/// <summary>
/// The passage between the cell and the tunnel: its cover shows while the player rests in
/// IdleMode and is hidden while the player travels or digs.
/// </summary>
public class PlayerTunnelTransition : MonoBehaviour
{
    public Player player;
    public GameObject cover;

    public void UpdateFrame()
    {
        bool showCover = player.PlayerMode == PlayerMode.IdleMode;

        if (cover.activeSelf != showCover)
        {
            cover.SetActive(showCover);
        }
    }
}
