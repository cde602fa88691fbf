using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The workshop scene's script: polls the input each frame and takes the back button to
/// "SceneMain", as the yard does.
/// </summary>
public class WorkshopManager : MonoBehaviour
{
    [SerializeField]
    public InputManager inputManager = null;

    void OnEnable()
    {
        inputManager.backToMainMenuButtonOnHit += DirectToMainMenu;
    }

    void OnDisable()
    {
        inputManager.backToMainMenuButtonOnHit -= DirectToMainMenu;
    }

    void Update()
    {
        inputManager.UpdateInput();
    }

    public void DirectToMainMenu()
    {
        GameState.SaveGameState();
        SceneManager.LoadScene("SceneMain");
    }
}
