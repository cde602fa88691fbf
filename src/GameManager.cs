/*
 * Runs the main digging scene. On Start it restores saved progress, credits stamina recovered
 * while away, places the HUD around the camera, and then each frame drives input, timers, the
 * drill robot and the HUD slide animations. Button and player events arrive through delegates
 * added in OnEnable and removed in OnDisable. MineAmount turns dug distance into depth through
 * SetDepth and pays out carrots per foot. Reaching FinishDepth in dig mode starts a timed ending
 * that raises the target depth, clears carrots and upgrades, saves, and reloads the scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;

public class GameManager : MonoBehaviour {
    public Player player;
    public GameCamera gameCamera;
    public InputManager inputManager;
    public LevelGenerator levelGenerator;
    public UpgradeMenu upgradeMenu;

    public FillBar progressBar;
    public DrillRobot drillRobot;
    public GameObject staminaBarSmallObject;
    public GameObject staminaBarMediumObject;
    public GameObject staminaBarLargeObject;
    public GameObject dynamiteButtonObject;
    public GameObject drillButtonObject;
    public GameObject jackHammerButtonObject;
    public GameObject optionsButtonObject;
    public GameObject audioOnObject;
    public GameObject audioOffObject;

    private bool arePowerupButtonsActive;
    /// <summary>
    /// Remaining slide time per powerup button, indexed 0 dynamite, 1 drill, 2 jackhammer; the
    /// slide runs only while index 0 is above zero.
    /// </summary>
    private float[] curTimeToMovePowerupButtons;
    private float timeToMovePowerupButtons = 0.5f;
    /// <summary>
    /// Filled in Start. The inactive positions sit 2 units below the active ones, off the bottom of
    /// the HUD.
    /// </summary>
    private Vector3[] activePowerUpButtonPositions;
    private Vector3[] inactivePowerUpButtonPositions;

    [Space(10)]
    public GameObject staminaRechargeObject;

    private bool isShowingStaminaRecharge;
    /// <summary>
    /// Counts down from timeToMoveStaminaObject while the recharge button slides in from 2 units
    /// left of its place.
    /// </summary>
    private float curTimeToMoveStaminaObject;
    private float timeToMoveStaminaObject = 0.5f;
    private Vector3 activeStaminaObjectPosition;
    private Vector3 inactiveStaminaObjectPosition;

    //Radial Fill Bars
    public RadialFillBar staminaBarSmall;
    public RadialFillBar staminaBarMedium;
    public RadialFillBar staminaBarLarge;


    public AudioMixer gameAudioMixer;

    public GameObject UITopbar;

    [Space(10)]
    public Transform carrotObject;
    public TextMesh carrotText;
    private float curCarrots;

    public Transform cabbageObject;
    public TextMesh cabbageText;
    private float curCabbages;

    public TextMesh depthText;
    /// <summary>
    /// Carries part-way progress toward the next carrot, so fractions of a foot from one MineAmount
    /// call count toward the next.
    /// </summary>
    private float depthSinceLastCarrot = 0.0f;

    public TextMesh depthPerSecondText;
    private float depthPerSecondTimer = 0.0f;
    /// <summary>
    /// Raw dig amounts summed since the last ft/s label refresh.
    /// </summary>
    private float depthThisSecond = 0.0f;

    [Space(10)]
    public GameObject researchButton;
    public GameObject researchNotification;

    public MeshRenderer escapeDigButton;
    public Material digIconMaterial;
    public Material arrowIconMaterial;
    [Space(10)]
    private Vector3 escapeDigButtonInitialPos = Vector3.zero;
    /// <summary>
    /// Button Y is this value minus the camera's local Y, capped at escapeDigButtonPosYTopLimit.
    /// </summary>
    private float escapeDigButtonPosYRelativeToCamera = 4.5f;
    /// <summary>
    /// In dig mode the button is shown only once the camera's local Y is at or below this value.
    /// </summary>
    private float escapeDigButtonShowIfCameraBelowY = -4.1f;
    private float escapeDigButtonPosYTopLimit = 3.0f;

    [Space(10)]
    public Transform tunnelStart;
    public Transform tunnelEnd;
    public VerticalScaler tunnelMiddle;
    public Renderer tunnelEndRenderer;
    public Material[] tunnelEndMaterials;
    private int nextTunnelEndIndex = 0;

    [Space(10)]
    public GameObject endingText;
    public GameObject endingObject;
    public bool isEndGame = false;
    private float endGameTimer = 5.0f;
    /// <summary>
    /// Counts down from endGameTimer once the ending starts. When it drops below zero, Update
    /// resets the run.
    /// </summary>
    private float curEndGameTimer;


    //Timer Trackers
    [Space(10)]
    public TimerTracker dynamiteTimerTracker;
    public TimerTracker drillTimerTracker;
    public TimerTracker jackHammerTracker;


    private PlayerTunnelTransition playerTunnelTransition;

        

    /// <summary>
    /// Looked up with FindObjectOfType on first use and then cached. Unity's overloaded == also
    /// reports a destroyed object as null, which triggers a fresh search.
    /// </summary>
    public PlayerTunnelTransition PlayerTunnelTransition {
        get {
            if (playerTunnelTransition == null)
            {
                playerTunnelTransition = FindObjectOfType<PlayerTunnelTransition>();
            }

            return playerTunnelTransition;
        }
    }


    private void Start() {

        // Ads and saved state are set up first, because the stamina catch-up and the HUD values
        // below read GameState.
        AdHelper.InitialiseAds();

        GameState.LoadGameState();

        // Offline catch-up: each stamina pool gains its per-second rate times the seconds reported
        // by the timer, capped at 1. For example, 0.2 plus 0.001/s over 600 s gives 0.8, while
        // 3000 s would give 1.0.
        float secondsPassed = Timer.GetTimePassedInSeconds(true);

        GameState.smallStamina = Mathf.Min(GameState.smallStamina + GameState.smallStaminaRecoveryPerSecond * secondsPassed, 1.0f);
        GameState.mediumStamina = Mathf.Min(GameState.mediumStamina + GameState.mediumStaminaRecoveryPerSecond * secondsPassed, 1.0f);
        GameState.largeStamina = Mathf.Min(GameState.largeStamina + GameState.largeStaminaRecoveryPerSecond * secondsPassed, 1.0f);

        Application.targetFrameRate = 60;

        // -80 dB is the Unity mixer's usual silent floor and 0 dB is full level. audioOnObject is
        // the icon shown while muted, as in MuteAudio.
        if (GlobalSettings.Mute_SFX)
        {
            gameAudioMixer.SetFloat("SFXVolume", -80.0f);
            audioOffObject.SetActive(false);
            audioOnObject.SetActive(true);
        }
        else
        {
            gameAudioMixer.SetFloat("SFXVolume", 0.0f);
            audioOffObject.SetActive(true);
            audioOnObject.SetActive(false);
        }

        if (GlobalSettings.Mute_Music)
        {
            gameAudioMixer.SetFloat("MusicVolume", -80.0f);
        }
        else
        {
            gameAudioMixer.SetFloat("MusicVolume", 0.0f);
        }
        

        //Place and move stuff in places
        Utils.SetTransformRelativeToCorner(GUICorner.CORNER_TOP, 0.0f, 0.6f, UITopbar.transform, gameCamera.attachedCamera);

        Utils.SetTransformRelativeToCorner(GUICorner.CORNER_TOP_LEFT, 0.5f, 0.35f, carrotObject.transform, gameCamera.attachedCamera);
        Utils.SetTransformRelativeToCorner(GUICorner.CORNER_TOP_LEFT, 0.5f, 0.85f, cabbageObject.transform, gameCamera.attachedCamera);

        Utils.SetTransformRelativeToCorner(GUICorner.CORNER_TOP_RIGHT, 0.5f, 0.5f, audioOnObject.transform, gameCamera.attachedCamera);
        Utils.SetTransformRelativeToCorner(GUICorner.CORNER_TOP_RIGHT, 0.5f, 0.5f, audioOffObject.transform, gameCamera.attachedCamera);
        optionsButtonObject.SetActive(false); //For release version


        Utils.SetTransformRelativeToCorner(GUICorner.CORNER_TOP_RIGHT, 0.5f, 1.75f, researchButton.transform, gameCamera.attachedCamera);

        Utils.SetTransformRelativeToCorner(GUICorner.CORNER_TOP_RIGHT, 0.5f, 2.75f, staminaBarSmallObject.transform, gameCamera.attachedCamera);
        Utils.SetTransformRelativeToCorner(GUICorner.CORNER_TOP_RIGHT, 0.5f, 3.75f, staminaBarMediumObject.transform, gameCamera.attachedCamera);
        Utils.SetTransformRelativeToCorner(GUICorner.CORNER_TOP_RIGHT, 0.5f, 4.75f, staminaBarLargeObject.transform, gameCamera.attachedCamera);

        Utils.SetTransformRelativeToCorner(GUICorner.CORNER_BOTTOM, -1.0f, 0.75f, dynamiteButtonObject.transform, gameCamera.attachedCamera);
        Utils.SetTransformRelativeToCorner(GUICorner.CORNER_BOTTOM, 2.0f, 0.75f, drillButtonObject.transform, gameCamera.attachedCamera);
        jackHammerButtonObject.SetActive(false); //For release version

        Utils.SetTransformRelativeToCorner(GUICorner.CORNER_TOP_LEFT, 0.75f, 2.75f, staminaRechargeObject.transform, gameCamera.attachedCamera);
        // The active position is read only after corner placement, and the button is then parked 2
        // units left. Update slides it back in when stamina runs low.
        activeStaminaObjectPosition = staminaRechargeObject.transform.localPosition;
        inactiveStaminaObjectPosition = activeStaminaObjectPosition + Vector3.left * 2.0f;
        staminaRechargeObject.transform.localPosition = inactiveStaminaObjectPosition;

        //Powerup Buttons
        activePowerUpButtonPositions = new Vector3[3];
        inactivePowerUpButtonPositions = new Vector3[3];
        curTimeToMovePowerupButtons = new float[3];

        // Active positions have to be captured after the corner placement above and before the
        // buttons are moved down. The jackhammer entry is still recorded even though its object is
        // hidden.
        activePowerUpButtonPositions[0] = dynamiteButtonObject.transform.localPosition;
        activePowerUpButtonPositions[1] = drillButtonObject.transform.localPosition;
        activePowerUpButtonPositions[2] = jackHammerButtonObject.transform.localPosition;
        inactivePowerUpButtonPositions[0] = activePowerUpButtonPositions[0] + Vector3.down * 2.0f;
        inactivePowerUpButtonPositions[1] = activePowerUpButtonPositions[1] + Vector3.down * 2.0f;
        inactivePowerUpButtonPositions[2] = activePowerUpButtonPositions[2] + Vector3.down * 2.0f;

        dynamiteButtonObject.transform.localPosition = inactivePowerUpButtonPositions[0];
        drillButtonObject.transform.localPosition = inactivePowerUpButtonPositions[1];
        jackHammerButtonObject.transform.localPosition = inactivePowerUpButtonPositions[2];


        // Bars are set straight to the loaded and caught-up stamina values.
        staminaBarSmall.SetHorizBarAtValue(GameState.smallStamina, false);
        staminaBarMedium.SetHorizBarAtValue(GameState.mediumStamina, false);
        staminaBarLarge.SetHorizBarAtValue(GameState.largeStamina, false);

        // Running SetDepth with the saved depth places the tunnel end, depth label, progress bar
        // and camera bound for a resumed run.
        SetDepth(GameState.Depth);

        carrotText.text = string.Format("{0}", GameState.Carrots);
        curCarrots = GameState.Carrots;

        cabbageText.text = string.Format("{0}", GameState.Cabbages);
        curCabbages = GameState.Cabbages;

        endingText.SetActive(false);
        levelGenerator.Initialise();

        //Setup escape/dig button
        escapeDigButtonInitialPos = escapeDigButton.transform.position;
        UpdateDigEscapeButtonState();
    }

    /// <summary>
    /// Each subscription here has a matching removal in OnDisable. Any handler added to one method
    /// needs the same change in the other, or it stays attached to the input manager after disable.
    /// </summary>
    private void OnEnable()
    {
        AdHelper.RegisterEventHandlers();
        inputManager.OnMiss += Mine;
        inputManager.escapeDigButtonOnHit += EscapeDigButtonOnHit;
        inputManager.researchButtonOnHit += ResearchButtonOnHit;
        inputManager.researchPanelQuitOnHit += ResearchQuitButtonOnHit;
        inputManager.optionsButtonOnHit += OptionsButtonOnHit;
        inputManager.directToYardButtonOnHit += DirectToYard;
        inputManager.directToWorkshopButtonOnHit += DirectToWorkshop;
        inputManager.directToKitchenButtonOnHit += DirectToKitchen;
        inputManager.changeCharacterSmallOnHit += SwitchToSmallCharacter;
        inputManager.changeCharacterMediumOnHit += SwitchToMediumCharacter;
        inputManager.changeCharacterLargeOnHit += SwitchToLargeCharacter;
        inputManager.dynamiteButtonOnHit += UseDynamiteItem;
        inputManager.drillButtonOnHit += UseDrillItem;
        inputManager.jackHammerButtonOnHit += UseJackHammerItem;
        inputManager.staminaRechargeButtonOnHit += ShowStaminaRechargeVideo;
        inputManager.muteButtonOnHit += MuteAudio;
        inputManager.unmuteButtonOnHit += UnmuteAudio;
        inputManager.researchPanelResetOnHit += ResetGame;
        player.OnPlayerModeChanged += PlayerModeChangedHandler;
        gameCamera.OnCameraMove += CameraMoveHandler;
    }

    private void OnDisable()
    {
        AdHelper.DeregisterEventHandlers();
        inputManager.OnMiss -= Mine;
        inputManager.escapeDigButtonOnHit -= EscapeDigButtonOnHit;
        inputManager.researchButtonOnHit -= ResearchButtonOnHit;
        inputManager.researchPanelQuitOnHit -= ResearchQuitButtonOnHit;
        inputManager.optionsButtonOnHit -= OptionsButtonOnHit;
        inputManager.directToYardButtonOnHit -= DirectToYard;
        inputManager.directToWorkshopButtonOnHit -= DirectToWorkshop;
        inputManager.directToKitchenButtonOnHit -= DirectToKitchen;
        inputManager.changeCharacterSmallOnHit -= SwitchToSmallCharacter;
        inputManager.changeCharacterMediumOnHit -= SwitchToMediumCharacter;
        inputManager.changeCharacterLargeOnHit -= SwitchToLargeCharacter;
        inputManager.dynamiteButtonOnHit -= UseDynamiteItem;
        inputManager.drillButtonOnHit -= UseDrillItem;
        inputManager.jackHammerButtonOnHit -= UseJackHammerItem;
        inputManager.staminaRechargeButtonOnHit -= ShowStaminaRechargeVideo;
        inputManager.muteButtonOnHit -= MuteAudio;
        inputManager.unmuteButtonOnHit -= UnmuteAudio;
        inputManager.researchPanelResetOnHit -= ResetGame;
        player.OnPlayerModeChanged -= PlayerModeChangedHandler;
        gameCamera.OnCameraMove -= CameraMoveHandler;
    }

    /// <summary>
    /// Saves when the app goes to the background and reloads saved state when it resumes. The
    /// offline stamina catch-up runs only in Start.
    /// </summary>
    private void OnApplicationPause(bool state)
    {
        if (state)
        {
            GameState.SaveGameState();
        }
        else
        {
            GameState.LoadGameState();
        }
    }
        
    private void OnApplicationQuit()
    {
        GameState.SaveGameState();
    }

    void StartEndSequence()
    {
        // The guard makes repeat calls harmless. SetDepth calls this whenever the finish depth is
        // reached, and without the guard each call would restart the 5 s timer.
        if (!isEndGame)
        {
            isEndGame = true;
            gameCamera.StartEndSequence();
            player.StartEndSequence();
            endingText.SetActive(true);
            curEndGameTimer = endGameTimer;
        }
    }

    /// <summary>
    /// Depth is stored as a negative number that grows downward. The label shows it as positive
    /// rounded feet, so -123.6 displays "124ft".
    /// </summary>
    void SetDepth(float newDepth)
    {
        GameState.Depth = newDepth;
        depthText.text = string.Format("{0}ft", Mathf.RoundToInt(-GameState.Depth));

        // Reaching the finish clamps depth to exactly -FinishDepth and starts the ending. This
        // happens only in dig mode.
        if (-GameState.Depth >= GameState.FinishDepth && player.playerMode == PlayerMode.DigMode) {
            GameState.Depth = -GameState.FinishDepth;
            StartEndSequence();
        }

        // The tunnel end sits Depth units below tunnelStart while keeping its own z. The middle
        // section is scaled to the positive depth.
        Vector3 newTunnelEndPos = tunnelStart.transform.position + Vector3.up * GameState.Depth;
        newTunnelEndPos.z = tunnelEnd.transform.position.z;
        tunnelEnd.transform.position = newTunnelEndPos;
        tunnelMiddle.UpdateScale(-GameState.Depth);
        // Progress is depth over the finish depth, so 50 ft of 200 ft fills the bar to 0.25.
        progressBar.SetHorizBarAtValue(-GameState.Depth / GameState.FinishDepth, false);

        // The camera's lower limit moves down with the tunnel, so the camera can follow the
        // digger.
        gameCamera.minCameraYBound = gameCamera.origMinCameraBound + GameState.Depth;
    }

    void Update() {
        // Input is polled first, so handlers it triggers in this frame take effect before timers
        // and animations update.
        inputManager.UpdateInput();
        Timer.UpdateTimers();
        PlayerTunnelTransition.UpdateFrame();
        drillRobot.UpdateDrill();

        if (isShowingStaminaRecharge)
        {
            // t falls from 1 to 0 across the slide, and the eased value (1 - t)^3 moves the button
            // from off-screen to its place. It is read before the decrement, so the first frame
            // stays at the start position. It is forced to 0 on the last frame so the button lands
            // exactly.
            if (curTimeToMoveStaminaObject > 0.0f)
            {
                float t = curTimeToMoveStaminaObject / timeToMoveStaminaObject;
                curTimeToMoveStaminaObject -= Time.deltaTime;
                if (curTimeToMoveStaminaObject <= 0.0f) { t = 0.0f; }

                staminaRechargeObject.transform.localPosition = Vector3.Lerp(inactiveStaminaObjectPosition, activeStaminaObjectPosition, Mathf.Pow(1.0f - t, 3.0f));
            }
        }
        else
        {
            CheckForShowingStaminaRecharge();
        }

        // The notification is toggled only when its state has to change, which avoids calling
        // SetActive every frame.
        if (upgradeMenu.GetIfCanAffordUpgrade())
        {
            if (!researchNotification.activeSelf)
            {
                researchNotification.SetActive(true);
            }
        }
        else if (researchNotification.activeSelf)
        {
            researchNotification.SetActive(false);
        }

        // curCarrots eases toward the stored total at twice deltaTime per frame, and the label is
        // rewritten from GameState while the two differ.
        if (curCarrots != GameState.Carrots)
        {
            curCarrots = Mathf.Lerp(curCarrots, GameState.Carrots, Time.deltaTime * 2.0f);
            carrotText.text = string.Format("{0}", GameState.Carrots);
        }

        if (curCabbages != GameState.Cabbages)
        {
            curCabbages = Mathf.Lerp(curCabbages, GameState.Cabbages, Time.deltaTime * 2.0f);
            cabbageText.text = string.Format("{0}", GameState.Cabbages);
        }

        //Update depth per second
        if (depthPerSecondTimer <= 0.0f)
        {
            depthPerSecondText.text = string.Format("{0}ft/s", Mathf.RoundToInt(depthThisSecond));
            depthThisSecond = 0.0f;
            depthPerSecondTimer = 1.0f;
        }
        else
        {
            depthPerSecondTimer -= Time.deltaTime;
        }




        // The slide runs while the dynamite button, which has the longest duration, is still
        // moving. The other two finish earlier and then hold t = 0, which staggers their arrival.
        // With 0.5 s base timing, the three take 0.5, 0.45 and 0.4 s.
        if (curTimeToMovePowerupButtons[0] > 0.0f)
        {
            float t0 = curTimeToMovePowerupButtons[0] / timeToMovePowerupButtons;
            float t1 = curTimeToMovePowerupButtons[1] / timeToMovePowerupButtons;
            float t2 = curTimeToMovePowerupButtons[2] / timeToMovePowerupButtons;
            curTimeToMovePowerupButtons[0] -= Time.deltaTime;
            curTimeToMovePowerupButtons[1] -= Time.deltaTime;
            curTimeToMovePowerupButtons[2] -= Time.deltaTime;
            if (curTimeToMovePowerupButtons[0] <= 0.0f)
            {
                t0 = 0.0f;
            }
            if (curTimeToMovePowerupButtons[1] <= 0.0f)
            {
                t1 = 0.0f;
            }
            if (curTimeToMovePowerupButtons[2] <= 0.0f)
            {
                t2 = 0.0f;
            }

            // Showing eases with (1 - t)^2 from the inactive to the active position. Hiding uses 1
            // - (1 - t)^2, which starts at the active end and ends at the inactive one.
            if (arePowerupButtonsActive)
            {
                dynamiteButtonObject.transform.localPosition = Vector3.Lerp(inactivePowerUpButtonPositions[0], activePowerUpButtonPositions[0], Mathf.Pow(1.0f - t0, 2.0f));
                drillButtonObject.transform.localPosition = Vector3.Lerp(inactivePowerUpButtonPositions[1], activePowerUpButtonPositions[1], Mathf.Pow(1.0f - t1, 2.0f));
                jackHammerButtonObject.transform.localPosition = Vector3.Lerp(inactivePowerUpButtonPositions[2], activePowerUpButtonPositions[2], Mathf.Pow(1.0f - t2, 2.0f));
            }
            else
            {
                dynamiteButtonObject.transform.localPosition = Vector3.Lerp(inactivePowerUpButtonPositions[0], activePowerUpButtonPositions[0], 1.0f - Mathf.Pow(1.0f - t0, 2.0f));
                drillButtonObject.transform.localPosition = Vector3.Lerp(inactivePowerUpButtonPositions[1], activePowerUpButtonPositions[1], 1.0f - Mathf.Pow(1.0f - t1, 2.0f));
                jackHammerButtonObject.transform.localPosition = Vector3.Lerp(inactivePowerUpButtonPositions[2], activePowerUpButtonPositions[2], 1.0f - Mathf.Pow(1.0f - t2, 2.0f));
            }
        }

        if (isEndGame)
        {
            curEndGameTimer -= Time.deltaTime;
            // When the ending runs out, the run restarts deeper: depth and carrots are cleared,
            // FinishDepth is multiplied, upgrades are reset, and the state is saved before
            // SceneMain reloads. Cabbages are kept.
            if (curEndGameTimer < 0.0f)
            {
                GameState.Depth = 0.0f;
                GameState.FinishDepth *= GameState.FinishDepthMultiplier;
                GameState.Carrots = 0;
                GameState.ResetUpgrades();
                depthSinceLastCarrot = 0.0f;
                GameState.SaveGameState();
                SceneManager.LoadScene("SceneMain");
            }
        }
    }

    /// <summary>
    /// Depth in feet divided by the player's speed, so 120 ft at speed 10 gives 12.
    /// </summary>
    public float GetPlayerTravelTime()
    {
        return -GameState.Depth / player.speed;
    }

    /// <summary>
    /// Starts the recharge button's slide-in once any stamina pool is below a quarter, but only if
    /// a rewarded video is ready. Until then, Update calls this every frame.
    /// </summary>
    public void CheckForShowingStaminaRecharge()
    {
        if (!isShowingStaminaRecharge)
        {
            if (GameState.smallStamina < 0.25f || GameState.mediumStamina < 0.25f || GameState.largeStamina < 0.25f)
            {
                if (AdHelper.IsRewardedVideoReady())
                {
                    isShowingStaminaRecharge = true;
                    curTimeToMoveStaminaObject = timeToMoveStaminaObject;
                }
            }
        }
    }

    /// <summary>
    /// Handler for the input manager's OnMiss event. It passes the tap to the player unless the
    /// ending is running.
    /// </summary>
    public void Mine()
    {
        if (!isEndGame)
        {
            player.Mine();
        }
    }

    /// <summary>
    /// Each DirectTo method starts that destination's timer and saves before LoadScene, so progress
    /// from this scene is stored when the new scene opens.
    /// </summary>
    public void DirectToYard()
    {
        Timer.InitTimer(TimerType.WeightsTimer);
        GameState.SaveGameState();
        SceneManager.LoadScene("SceneYard");
    }

    public void DirectToWorkshop()
    {
        Timer.InitTimer(TimerType.WorkshopTimer);
        GameState.SaveGameState();
        SceneManager.LoadScene("SceneWorkshop");
    }

    public void DirectToKitchen()
    {
        Timer.InitTimer(TimerType.KitchenTimer);
        GameState.SaveGameState();
        SceneManager.LoadScene("SceneKitchen");
    }

    public void SwitchToSmallCharacter()
    {
        player.SwitchCharacter(PlayerCharacter.Small);
    }

    public void SwitchToMediumCharacter()
    {
        player.SwitchCharacter(PlayerCharacter.Medium);
    }

    public void SwitchToLargeCharacter()
    {
        player.SwitchCharacter(PlayerCharacter.Large);
    }

    /// <summary>
    /// Depth gained is measured from the stored value after SetDepth, so a step clamped at the
    /// finish counts only the feet actually added. depthThisSecond takes the raw amount.
    /// </summary>
    public void MineAmount(float amount)
    {
        float oldDepth = -GameState.Depth;
        SetDepth(GameState.Depth - amount);
        depthSinceLastCarrot += -GameState.Depth - oldDepth;
        float carrotDepthThreshold = 0.0f;
        switch (player.curCharacter)
        {
            case PlayerCharacter.Small:
                // Feet needed per carrot is the inverse of the active digger's rate plus the general
                // "More Carrots" bonus. At 2 carrots per foot, one carrot is earned every 0.5 ft.
                carrotDepthThreshold = (1.0f / (GameState.smallCarrotsPerFoot + GameState.GeneralCarrotsPerFoot));
                break;
            case PlayerCharacter.Medium:
                carrotDepthThreshold = (1.0f / (GameState.mediumCarrotsPerFoot + GameState.GeneralCarrotsPerFoot));
                break;
            case PlayerCharacter.Large:
                carrotDepthThreshold = (1.0f / (GameState.largeCarrotsPerFoot + GameState.GeneralCarrotsPerFoot));
                break;
        }

        // Repeats the tunnel-end placement from SetDepth so that newTunnelEndPos is available to
        // position the carrot particles at the dig face.
        Vector3 newTunnelEndPos = tunnelStart.transform.position + Vector3.up * GameState.Depth;
        newTunnelEndPos.z = tunnelEnd.transform.position.z;
        tunnelEnd.transform.position = newTunnelEndPos;

        depthThisSecond += amount;

        player.carrotParticles.transform.position = new Vector3(newTunnelEndPos.x, newTunnelEndPos.y, player.carrotParticles.transform.position.z);

        // Pays one carrot per full threshold crossed and keeps the remainder. With a 0.5 ft
        // threshold and 1.3 ft accumulated, two carrots are paid and 0.3 ft is left. The
        // comparison is strict, so exactly 0.5 ft waits for the next dig.
        while (depthSinceLastCarrot > carrotDepthThreshold)
        {
            depthSinceLastCarrot -= carrotDepthThreshold;
            AddCarrots(1);
            player.carrotParticles.FireCarrotParticles(1);
        }
    }

    /// <summary>
    /// Updates both the stored total and the label at once. The lerp in Update only catches up
    /// curCarrots.
    /// </summary>
    public void AddCarrots(int amount)
    {
        GameState.Carrots += amount;
        carrotText.text = string.Format("{0}", GameState.Carrots);
    }

    #region GUI Event Handling Functions
    public void EscapeDigButtonOnHit()
    {
        // Toggles between idle and dig. Entering dig plays the jump animation and slides the
        // powerup buttons up; leaving dig slides them down.
        if (player.PlayerMode == PlayerMode.IdleMode)
        {
            player.ChangeState(PlayerMode.DigMode);
            player.ChangeAnimation(PlayerAnimType.Jump);
            arePowerupButtonsActive = true;
        }
        else if (player.PlayerMode == PlayerMode.DigMode)
        {
            arePowerupButtonsActive = false;
            player.ChangeState(PlayerMode.IdleMode);
        }
        // Starts the staggered button slide with durations of 1.0, 0.9 and 0.8 times the base
        // time.
        curTimeToMovePowerupButtons[0] = timeToMovePowerupButtons * 1.0f;
        curTimeToMovePowerupButtons[1] = timeToMovePowerupButtons * 0.9f;
        curTimeToMovePowerupButtons[2] = timeToMovePowerupButtons * 0.8f;

        // Hidden after the mode change, so the button stays hidden until a mode-change or
        // camera-move event runs UpdateDigEscapeButtonState again.
        escapeDigButton.gameObject.SetActive(false);
    }

    public void ResearchButtonOnHit()
    {
        upgradeMenu.ShowPanel();
    }

    public void ResearchQuitButtonOnHit()
    {
        upgradeMenu.HidePanel();
    }

    /// <summary>
    /// Deletes every saved PlayerPrefs key and reloads SceneMain. Start hides this button.
    /// </summary>
    public void OptionsButtonOnHit()
    {
        PlayerPrefs.DeleteAll();
        SceneManager.LoadScene("SceneMain");
    }

    void PlayerModeChangedHandler(PlayerMode currentPlayerMode)
    {
        UpdateDigEscapeButtonState();
    }

    /// <summary>
    /// Idle mode shows the arrow flipped 180 degrees at its starting spot. Dig mode shows it
    /// upright, and only once the camera has moved far enough down, placed relative to the camera.
    /// </summary>
    void UpdateDigEscapeButtonState()
    {
        if (player.PlayerMode == PlayerMode.IdleMode)
        {
            escapeDigButton.sharedMaterial = arrowIconMaterial;
            escapeDigButton.transform.rotation = Quaternion.AngleAxis(180, Vector3.forward);
            escapeDigButton.transform.position = escapeDigButtonInitialPos;
            escapeDigButton.gameObject.SetActive(true);
        }
        else if (player.PlayerMode == PlayerMode.DigMode)
        {
            escapeDigButton.sharedMaterial = arrowIconMaterial;
            escapeDigButton.transform.rotation = Quaternion.AngleAxis(0, Vector3.forward);

            if (gameCamera.transform.localPosition.y > escapeDigButtonShowIfCameraBelowY)
            {
                escapeDigButton.gameObject.SetActive(false);
            }
            else
            {
                escapeDigButton.gameObject.SetActive(true);
                UpdateDigEscapeButtonPos();
            }
        }
    }

    void UpdateDigEscapeButtonPos()
    {
        Vector3 currentDigEscapeButtonPosition = escapeDigButton.gameObject.transform.localPosition;
        // The Y position follows the camera inversely and is held at the top limit. A camera local
        // Y of -5 gives 9.5, which is kept at 3.0.
        float newY = escapeDigButtonPosYRelativeToCamera - gameCamera.transform.localPosition.y;
        if(newY > escapeDigButtonPosYTopLimit)
        {
            escapeDigButton.gameObject.transform.localPosition = new Vector3(currentDigEscapeButtonPosition.x, escapeDigButtonPosYTopLimit, currentDigEscapeButtonPosition.z);
        }
        else
        {
            escapeDigButton.gameObject.transform.localPosition = new Vector3(currentDigEscapeButtonPosition.x, newY, currentDigEscapeButtonPosition.z);
        }
    }

    /// <summary>
    /// Each camera move re-checks the button, so it appears as soon as the camera passes the show
    /// threshold.
    /// </summary>
    void CameraMoveHandler()
    {
        UpdateDigEscapeButtonState();
    }

    void ResetGame()
    {
        // Clears the prefs and starts over as the ending does, with the general upgrades whose
        // prices the wipe cleared, then saves that state before the reload.
        PlayerPrefs.DeleteAll();
        GameState.Depth = 0.0f;
        GameState.Carrots = 0;
        GameState.GeneralDigPerTap = 0.0f;
        GameState.GeneralCarrotsPerFoot = 0.0f;
        GameState.GeneralMaxMultiplier = GameState.init_MaxMultiplier;
        GameState.GeneralDynamiteMined = GameState.init_DynamiteMined;
        GameState.GeneralDrillMinePerSecond = GameState.init_DrillMinePerSecond;
        GameState.GeneralDrillTime = GameState.init_DrillTime;
        // Upgrades are reset before saving, so the stored state matches the fresh start that
        // SceneMain loads.
        GameState.ResetUpgrades();
        GameState.SaveGameState();
        SceneManager.LoadScene("SceneMain");
    }

    void UseDynamiteItem() {
        // Used only in dig mode, outside the ending, and after the cooldown timer is done. Using
        // it restarts the cooldown and its on-screen tracker.
        if (!isEndGame && player.playerMode == PlayerMode.DigMode && Timer.IsTimerDone(TimerType.DynamiteTimer))
        {
            player.Dynamite();
            Timer.InitTimer(TimerType.DynamiteTimer);
            dynamiteTimerTracker.Reset();
        }
    }

    void UseDrillItem()
    {
        if (!isEndGame && player.playerMode == PlayerMode.DigMode && Timer.IsTimerDone(TimerType.DrillTimer))
        {
            drillRobot.Activate();
            Timer.InitTimer(TimerType.DrillTimer);
            drillTimerTracker.Reset();
        }
    }

    /// <summary>
    /// Only logs the hit. Start hides the jackhammer button.
    /// </summary>
    void UseJackHammerItem()
    {
        Debug.Log("JackHammer Hit");
    }

    void ShowStaminaRechargeVideo()
    {
        Debug.Log("Showing Stamina Recharge Video");
        // The recharge button is parked off-screen at once. Clearing the flag lets Update offer it
        // again once stamina falls low after the video.
        isShowingStaminaRecharge = false;
        staminaRechargeObject.transform.localPosition = inactiveStaminaObjectPosition;
        // The null check keeps the finish handler from being added again on later presses.
        if (AdHelper.OnRewardedVideoFinish == null)
        {
            AdHelper.OnRewardedVideoFinish += OnRewardedVideoFinish;
        }
        AdHelper.ShowRewardedVideo();
    }

    public void MuteAudio()
    {
        GlobalSettings.Mute_Music = true;
        GlobalSettings.Mute_SFX = true;
        // Both channels go to float.MinValue here, while Start uses -80 dB for muted. In both
        // cases audioOnObject is the icon shown while muted.
        gameAudioMixer.SetFloat("SFXVolume", float.MinValue);
        gameAudioMixer.SetFloat("MusicVolume", float.MinValue);
        audioOffObject.SetActive(false);
        audioOnObject.SetActive(true);
    }

    public void UnmuteAudio()
    {
        GlobalSettings.Mute_Music = false;
        GlobalSettings.Mute_SFX = false;
        gameAudioMixer.SetFloat("SFXVolume", 0.0f);
        gameAudioMixer.SetFloat("MusicVolume", 0.0f);
        audioOffObject.SetActive(true);
        audioOnObject.SetActive(false);
    }

    void OnRewardedVideoFinish()
    {
        // The reward refills all three stamina pools, clears the sweat effects and sets the bars
        // to full.
        GameState.smallStamina = 1.0f;
        GameState.mediumStamina = 1.0f;
        GameState.largeStamina = 1.0f;
        player.smallSweatDropsObject.SetActive(false);
        player.mediumSweatDropsObject.SetActive(false);
        player.largeSweatDropsObject.SetActive(false);
        staminaBarSmall.SetHorizBarAtValue(1.0f, false);
        staminaBarMedium.SetHorizBarAtValue(1.0f, false);
        staminaBarLarge.SetHorizBarAtValue(1.0f, false);
        Debug.Log("Rewarded Video Done");
    }
    #endregion
}
