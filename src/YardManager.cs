/*
 * Runs the yard weight-lifting minigame as a state machine over YardState, swapping which method
 * listens to inputManager.OnMiss as the state changes. The first tap calls StartGame, and Update
 * counts down a "Ready" delay, then a session timer taken from GameState.YardTime. Each
 * RegisterTap adds strength that Update drains every frame; filling the bar to 1 scores a rep,
 * pays carrots and starts a short cooloff. When time runs out, Breakdown leaves after endGameTimer
 * seconds or on a tap after the cooloff, saving GameState and loading "SceneMain".
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class YardManager : MonoBehaviour
{
	[SerializeField]
	float gruntCooldown = 0.25f;
	[SerializeField]
	float startTimer = 1.5f;
	[SerializeField]
	float curStartTimer = 1.5f;
    [SerializeField]
    float cooloffTimer = 0.5f;
    [SerializeField]
    float endGameTimer = 3.0f;
    [SerializeField]
    public GameCamera gameCamera = null;
    [SerializeField]
    public InputManager inputManager = null;
    [SerializeField]
    public Player player = null;
	[SerializeField]
	public ProgressBar weightsProgressBar = null;
    [SerializeField]
    public YardState curState = YardState.StartGame;
	[SerializeField]
	public TextMesh yardMessageText = null;
    [SerializeField]
    public TextMesh yardTimer = null;
    [SerializeField]
    public TextMesh carrotText = null;
    [SerializeField]
    public Transform carrotObject = null;

	float curGruntCooldown = 0f;
	[SerializeField]
	public AudioClip[] gruntSounds = null;
    [SerializeField]
    public AudioSource gruntSFX = null;

    bool startedGame = false;
    float curGameTimer = 0f;
    int repsAchieved = 0;
    float currentStrength = 0f;
    /// <summary>
    /// Bar fill for the current rep: RegisterTap raises it, Update drains it, and reaching 1 scores
    /// a rep.
    /// </summary>
    float weightsStrength = 0f;
    float curCooloffTimer = 0f;
    float playerUpgradeLevel = 0f;

	// Start is called before the first frame update
	void Start()
    {
        // GameState must be loaded first, because the lines below read Carrots and StrengthPerTap
        // from it.
        GameState.LoadGameState();
        Utils.SetTransformRelativeToCorner(GUICorner.CORNER_TOP_LEFT, 1f, 1f, carrotObject, gameCamera.attachedCamera);
        Utils.SetTransformToCenter(weightsProgressBar.gameObject.transform, gameCamera.attachedCamera);
        weightsProgressBar.gameObject.transform.position += Vector3.up*1f;
		weightsProgressBar.SetProgressBar(0f);

		yardMessageText.text = "Tap to start \npumping iron!";
        carrotText.text = string.Format("{0}", GameState.Carrots);
        currentStrength = GameState.StrengthPerTap;

		// The bar stays hidden until StartGame and the timer until the countdown ends.
		weightsProgressBar.gameObject.SetActive(false);
        yardTimer.gameObject.SetActive(false);
    }

    void OnEnable()
    {
        // Only the current state's handler is subscribed here; Update and StartGame swap handlers
        // as the state moves on.
        if(curState == YardState.StartGame)
        {

            inputManager.OnMiss += StartGame;
        }
        else if(curState == YardState.GamePlay)
		{
            inputManager.OnMiss += RegisterTap;
        }
        else if(curState == YardState.Breakdown)
        {
            inputManager.OnMiss += EndGame;
        }

        inputManager.backToMainMenuButtonOnHit += DirectToMainMenu;
    }

	void OnDisable()
    {
        // Removing a delegate that is not subscribed leaves the event unchanged, so the GamePlay
        // branch can drop both possible handlers.
        if (curState == YardState.StartGame)
        {
            inputManager.OnMiss -= StartGame;
        }
        else if (curState == YardState.GamePlay)
        {
            // During the countdown StartGame is still the handler.
            inputManager.OnMiss -= StartGame;
            inputManager.OnMiss -= RegisterTap;
        }
        else if (curState == YardState.Breakdown)
        {
            inputManager.OnMiss -= EndGame;
        }

        inputManager.backToMainMenuButtonOnHit -= DirectToMainMenu;
    }

    void OnApplicationPause(bool state)
    {
        // Pausing saves progress and resuming reloads it from storage.
        if(state)
        {
            GameState.SaveGameState();
        }
        else
        {
            GameState.LoadGameState();
        }
    }

    void OnApplicationQuit()
    {
        GameState.SaveGameState();
    }

    // Update is called once per frame
    void Update()
    {
        // Input is polled first, so tap handlers run inside this frame before the state logic
        // below.
        inputManager.UpdateInput();
        if(curState == YardState.StartGame)
        {
            
        }
        else if (curState == YardState.GamePlay)
		{
            if (startedGame)
            {
                // For example, 75.4 seconds gives minutes 1 and seconds 15, shown as "01:15".
                float minutes = Mathf.FloorToInt(curGameTimer / 60f);
                float seconds = Mathf.FloorToInt(curGameTimer % 60f);
                yardTimer.text = string.Format("{0}:{1}", (minutes >= 10) ? minutes.ToString() : string.Format("0"+minutes), (seconds >= 10) ? seconds.ToString() : string.Format("0" + seconds));

                // At time-up the tap handler changes from RegisterTap to EndGame, and the cooloff
                // starts so that an immediate tap does not skip the result.
                if (curGameTimer <= 0)
                {
                    curCooloffTimer = cooloffTimer;
                    curState = YardState.Breakdown;
                    inputManager.OnMiss -= RegisterTap;
                    inputManager.OnMiss += EndGame;
                    yardMessageText.text = string.Format("Times up \n{0}", repsAchieved);
                    yardTimer.gameObject.SetActive(false);
                    weightsProgressBar.gameObject.SetActive(false);
					if (repsAchieved >= GameState.WeightUpgradeThreshold)
					{
						yardMessageText.text = string.Format("UPGRADED!\n{0}", repsAchieved);
                        // Each upgrade raises the next threshold by 5, for example from 10 to 15
                        // reps.
                        GameState.WeightUpgradeThreshold = GameState.WeightUpgradeThreshold + 5;

                        Debug.Log("General Player Per tap earned");
					}
                }
                else
                {
                    curGameTimer -= Time.deltaTime;
                }
            }
            else
            {
                // Ready countdown: when it reaches zero, taps switch from StartGame to RegisterTap
                // and the session clock starts.
                if (curStartTimer > 0)
				{
                    curStartTimer -= Time.deltaTime;
					if (!startedGame && curStartTimer <= 0f)
					{
						startedGame = true;
                        curStartTimer = startTimer*0.5f;
                        inputManager.OnMiss -= StartGame;
                        inputManager.OnMiss += RegisterTap;
						curGameTimer = GameState.YardTime;
                        yardTimer.gameObject.SetActive(true);

                        yardMessageText.text = "LIFT";
					}
				}
            }
			if (curGruntCooldown > 0)
			{
				curGruntCooldown -= Time.deltaTime;
			}
			// During the cooloff the bar drains from full to empty; the animation gets the ratio
			// plus 0.5, so halfway gives a bar of 0.5 and an animation value of 1.0.
			if (curCooloffTimer > 0)
			{
				curCooloffTimer -= Time.deltaTime;
				weightsProgressBar.SetProgressBar(Mathf.Max(0f, curCooloffTimer / cooloffTimer));
                player.SetWeightsAnim(curCooloffTimer/cooloffTimer+0.5f);
			}
			else
			{
                // Strength decays at WeightsFalloff per second and is clamped at 0; for example,
                // 0.3 with a falloff of 0.5 reaches 0 within a second.
                if (weightsStrength > 0)
				{
					weightsStrength -= GameState.WeightsFalloff * Time.deltaTime;
                    weightsStrength = Mathf.Max(weightsStrength, 0f);
				}
				weightsProgressBar.SetProgressBar(weightsStrength);
                player.SetWeightsAnim(weightsStrength);
			}
        }
        else if(curState == YardState.Breakdown)
        {
			if (curCooloffTimer > 0)
			{
				curCooloffTimer -= Time.deltaTime;
			}
            // After endGameTimer runs out, EndGame is tried every frame and succeeds once the
            // cooloff is over.
            if(endGameTimer <= 0)
            {
                EndGame();
            }
            else
            {
                endGameTimer -= Time.deltaTime;
            }

		}
    }

    public void StartGame()
    {
        // StartGame stays subscribed during the countdown, so this check stops repeated taps from
        // restarting it.
        if (curState != YardState.GamePlay)
		{
            curState = YardState.GamePlay;
            
            weightsProgressBar.gameObject.SetActive(true);
            curStartTimer = startTimer;
            yardMessageText.text = "Ready";
		}
    }

    public void PlayGrunt()
    {
        if(curGruntCooldown <= 0)
        {
            curGruntCooldown = gruntCooldown;
            // The integer Random.Range excludes its maximum, so the index falls between 0 and
            // Length-1.
            int rand = Random.Range(0, gruntSounds.Length);
            gruntSFX.clip = gruntSounds[rand];
            gruntSFX.Play();
        }
    }

    public void RegisterTap()
    {
        curStartTimer = 0f;
        if (curCooloffTimer <= 0)
        {
            // With a strength of 0.1 per tap, about ten quick taps fill the bar before falloff.
            weightsStrength += (currentStrength + playerUpgradeLevel*2.5f);
            if (weightsStrength >= 1)
            {
                curCooloffTimer = cooloffTimer;
                repsAchieved += 1;
                yardMessageText.text = string.Format("{0}", repsAchieved);
                weightsStrength = 0;
                // The payout grows with each rep (1, then 2, then 3), so three reps give 6
                // carrots; particles use integer division, giving 0 for the first rep.
                GameState.Carrots += (repsAchieved);
                carrotText.text = string.Format("{0}", GameState.Carrots);
                player.carrotParticles.FireCarrotParticles(repsAchieved / 2);
                PlayGrunt();
                // Each rep keeps StrengthLostPerRep of the strength per tap, e.g. 0.98 turns 0.1
                // into 0.098.
                currentStrength *= GameState.StrengthLostPerRep;
            }

            
        }
    }

    public void DirectToMainMenu()
    {
        GameState.SaveGameState();
        SceneManager.LoadScene("SceneMain");
    }

	public void EndGame()
	{
        // Leaving waits for the cooloff so that a tap right at time-up still shows the result
        // message.
        if (curCooloffTimer <= 0)
        {
            GameState.SaveGameState();
            SceneManager.LoadScene("SceneMain");
        }
	}

}

/// <summary>
/// Phases of the yard minigame, in the order YardManager moves through them.
/// </summary>
public enum YardState
{
	StartGame,
	GamePlay,
	Breakdown
}
