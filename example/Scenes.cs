/*
 * Builds each scene the game loads, object by object, from the game's own components, and fills
 * their public fields with the objects made beside them so that those components find each other
 * without scene files. Build picks one of four builders by scene name. Each builder makes a
 * camera, an InputManager and the scene's manager, then hands them out, so an object must exist
 * before the field that holds it is assigned. Make underlies every helper: MakeButton, MakeText,
 * MakeBar and the rest add one or two components to the object it returns. Between builds, this
 * class keeps only the food names.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// The engine's part for the scenes the game loads by name: builds each one from the game's real
/// classes, wired as their fields expect. Objects are named after the fields that hold them; art is
/// blank placeholders. Buttons carry a BoxCollider. Each camera looks along +z from z = -10.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Index order matters: the kitchen pairs each name with the icon prefab and the button at the
    /// same index, and lowercases it for the button's name, so "Steak" gives the icon prefab
    /// "Steak" and the button "steakButton".
    /// </summary>
    public static readonly string[] FoodNames = { "Steak", "Veges", "Juice" };

    /// <summary>
    /// Called with the name of the scene being loaded. An unknown name throws ArgumentException
    /// rather than building an empty scene, so "SceneMain" runs BuildMain and any other unlisted
    /// name fails.
    /// </summary>
    public static void Build(string sceneName)
    {
        switch (sceneName)
        {
            case "SceneMain": BuildMain(); break;
            case "SceneYard": BuildYard(); break;
            case "SceneWorkshop": BuildWorkshop(); break;
            case "SceneKitchen": BuildKitchen(); break;
            default: throw new System.ArgumentException("No scene named " + sceneName);
        }
    }

    static void BuildMain()
    {
        // The camera's own transform becomes the HUD parent below, so anything placed under hud
        // keeps its place on screen when the camera moves.
        GameCamera gameCamera = MakeCamera("gameCamera", 0f, 0f);
        Transform hud = gameCamera.transform;
        GameManager gameManager = Make("gameManager").AddComponent<GameManager>();
        InputManager inputManager = Make("inputManager").AddComponent<InputManager>();
        // The main scene uses mode NONE, and the other scenes get Yard, Workshop or Kitchen
        // through MakeInputManager. Only this InputManager receives the cell, HUD and shop button
        // fields set at the end of this method.
        inputManager.curMode = InputManagerMode.NONE;
        inputManager.inputCamera = gameCamera.attachedCamera;

        // Both tunnel ends start at the same point, half a unit below the origin. tunnelMiddle is
        // later parented to tunnelStart, so it follows it.
        Transform tunnelStart = Make("tunnelStart", null, 0f, -0.5f).transform;
        Transform tunnelEnd = Make("tunnelEnd", null, 0f, -0.5f).transform;
        LevelGenerator levelGenerator = Make("levelGenerator").AddComponent<LevelGenerator>();
        levelGenerator.tunnelStart = tunnelStart;
        // The player is made before the GameManager's fields are filled because MakePlayer needs
        // the GameManager. The level generator is handed to the player just after.
        Player player = MakePlayer(PlayerScene.MainMenu, gameManager, gameCamera, inputManager, tunnelStart, tunnelEnd);
        player.levelGenerator = levelGenerator;

        gameManager.player = player;
        gameManager.gameCamera = gameCamera;
        gameManager.inputManager = inputManager;
        gameManager.levelGenerator = levelGenerator;
        gameManager.tunnelStart = tunnelStart;
        gameManager.tunnelEnd = tunnelEnd;
        gameManager.tunnelMiddle = Make("tunnelMiddle", tunnelStart).AddComponent<VerticalScaler>();
        gameManager.drillRobot = Make("drillRobot").AddComponent<DrillRobot>();
        gameManager.drillRobot.gameManager = gameManager;
        gameManager.gameAudioMixer = new AudioMixer { name = "gameAudioMixer" };
        gameManager.arrowIconMaterial = new Material("arrowIcon");
        PlayerTunnelTransition transition = Make("playerTunnelTransition").AddComponent<PlayerTunnelTransition>();
        transition.player = player;
        // The cover is a child of the transition object at local z -0.5, so it sits half a unit
        // nearer the camera than its parent.
        transition.cover = Make("cover", transition.transform, 0f, -0.5f);

        // The HUD rides on the game camera, in front of the scene (world z = -1).
        gameManager.UITopbar = Make("UITopbar", hud, 0f, 0f, 9f);
        gameManager.carrotObject = Make("carrotObject", hud, 0f, 0f, 9f).transform;
        // Each count text sits 0.5 to the right of its anchor object, so moving the anchor moves
        // the count with it.
        gameManager.carrotText = MakeText("carrotText", gameManager.carrotObject, 0.5f, 0f);
        gameManager.cabbageObject = Make("cabbageObject", hud, 0f, 0f, 9f).transform;
        gameManager.cabbageText = MakeText("cabbageText", gameManager.cabbageObject, 0.5f, 0f);
        gameManager.depthText = MakeText("depthText", gameManager.UITopbar.transform, -0.5f, 0f);
        gameManager.depthPerSecondText = MakeText("depthPerSecondText", gameManager.UITopbar.transform, 0.8f, 0f);
        // Show prints this bar's fill x scale with three decimals; for example, a fill scaled to
        // 0.25 prints "progressBar: 0.250".
        gameManager.progressBar = MakeBar<FillBar>("progressBar", gameManager.UITopbar.transform, 0f, -0.4f);
        // The mute and unmute buttons, and the research, dynamite and drill buttons below, all sit
        // at the camera's centre. Because Tap presses at an object's screen position, a tap on any
        // of them presses the same screen point.
        gameManager.audioOffObject = MakeButton("muteButton", hud, 0f, 0f, 9f);
        gameManager.audioOnObject = MakeButton("unmuteButton", hud, 0f, 0f, 9f);
        gameManager.optionsButtonObject = MakeButton("optionsButton", hud, -2f, 4f, 9f);
        gameManager.researchButton = MakeButton("researchButton", hud, 0f, 0f, 9f);
        // The "!" is a child of the research button, up and to the left and 0.1 nearer the camera,
        // so activating or deactivating the button does the same to it.
        gameManager.researchNotification = MakeText("researchNotification", gameManager.researchButton.transform, -0.4f, 0.4f, -0.1f, "!").gameObject;
        // Each stamina bar is handed over twice, as its RadialFillBar and as its GameObject, and
        // both fields name the same object.
        gameManager.staminaBarSmall = MakeBar<RadialFillBar>("staminaBarSmall", hud, 0f, 0f, 9f);
        gameManager.staminaBarMedium = MakeBar<RadialFillBar>("staminaBarMedium", hud, 0f, 0f, 9f);
        gameManager.staminaBarLarge = MakeBar<RadialFillBar>("staminaBarLarge", hud, 0f, 0f, 9f);
        gameManager.staminaBarSmallObject = gameManager.staminaBarSmall.gameObject;
        gameManager.staminaBarMediumObject = gameManager.staminaBarMedium.gameObject;
        gameManager.staminaBarLargeObject = gameManager.staminaBarLarge.gameObject;
        gameManager.dynamiteButtonObject = MakeButton("dynamiteButton", hud, 0f, 0f, 9f);
        gameManager.drillButtonObject = MakeButton("drillButton", hud, 0f, 0f, 9f);
        gameManager.jackHammerButtonObject = MakeButton("jackHammerButton", hud, 1f, -4.25f, 9f);
        gameManager.dynamiteTimerTracker = MakeTimerTracker("dynamiteTimerTracker", gameManager.dynamiteButtonObject.transform, TimerType.DynamiteTimer);
        gameManager.drillTimerTracker = MakeTimerTracker("drillTimerTracker", gameManager.drillButtonObject.transform, TimerType.DrillTimer);
        gameManager.jackHammerTracker = MakeTimerTracker("jackHammerTracker", gameManager.jackHammerButtonObject.transform, TimerType.JackHammerTimer);
        gameManager.staminaRechargeObject = Make("staminaRechargeObject", hud, 0f, 0f, 9f);
        // The recharge button is a child of staminaRechargeObject, so deactivating that object
        // takes the button off screen too; Tap skips objects that are not active in the hierarchy.
        GameObject staminaRechargeButton = MakeButton("staminaRechargeButton", gameManager.staminaRechargeObject.transform, 0f, 0f);
        GameObject escapeDigButton = MakeButton("escapeDigButton", hud, 0f, -1.5f, 9f);
        // The GameManager gets this button's MeshRenderer, and the InputManager gets its transform
        // further down.
        gameManager.escapeDigButton = escapeDigButton.GetComponent<MeshRenderer>();
        gameManager.endingText = MakeText("endingText", hud, 0f, 1f, 9f, "You escaped!").gameObject;

        // The cell: the doors to the yard, the workshop and the kitchen, and a lamp drawn from a sprite sheet.
        GameObject directToYardButton = MakeButton("directToYardButton", null, -1.8f, 2.5f);
        // These doors, with the yard door above, are 1.8 apart at y 2.5 and have no parent, so
        // unlike the HUD they stay fixed in the world.
        GameObject directToWorkshopButton = MakeButton("directToWorkshopButton", null, 0f, 2.5f);
        GameObject directToKitchenButton = MakeButton("directToKitchenButton", null, 1.8f, 2.5f);
        // The lamp stands one unit behind the scene plane at z = 1. It gets a MeshFilter, a
        // MeshRenderer carrying the sheet material, and an AnimatingObject that plays frames 0 to
        // 3 from the start.
        GameObject prop = Make("animatedProp", null, 1.8f, 1f, 1f);
        prop.AddComponent<MeshFilter>();
        prop.AddComponent<MeshRenderer>().sharedMaterial = new Material("propSheet");
        AnimatingObject animatingObject = prop.AddComponent<AnimatingObject>();
        animatingObject.autoPlay = true;
        animatingObject.animationFrames = new int[] { 0, 1, 2, 3 };

        // The three character buttons form a column on the HUD's left, 1.2 apart, at y 0.5, -0.7
        // and -1.9.
        GameObject changeCharacterSmall = MakeButton("changeCharacterSmall", hud, -2.2f, 0.5f, 9f);
        GameObject changeCharacterMedium = MakeButton("changeCharacterMedium", hud, -2.2f, -0.7f, 9f);
        GameObject changeCharacterLarge = MakeButton("changeCharacterLarge", hud, -2.2f, -1.9f, 9f);

        UpgradeMenu upgradeMenu = MakeUpgradeMenu(gameManager, inputManager);
        gameManager.upgradeMenu = upgradeMenu;

        // Every button the main InputManager reacts to is passed as a transform. Several fields
        // differ from the object's name; for example, muteButton is the GameManager's
        // audioOffObject.
        inputManager.upgradeMenu = upgradeMenu;
        inputManager.escapeDigButton = escapeDigButton.transform;
        inputManager.researchButton = gameManager.researchButton.transform;
        inputManager.directToYardButton = directToYardButton.transform;
        inputManager.directToWorkshopButton = directToWorkshopButton.transform;
        inputManager.directToKitchenButton = directToKitchenButton.transform;
        inputManager.changeCharacterSmall = changeCharacterSmall.transform;
        inputManager.changeCharacterMedium = changeCharacterMedium.transform;
        inputManager.changeCharacterLarge = changeCharacterLarge.transform;
        inputManager.dynamiteButton = gameManager.dynamiteButtonObject.transform;
        inputManager.drillButton = gameManager.drillButtonObject.transform;
        inputManager.jackHammerButton = gameManager.jackHammerButtonObject.transform;
        inputManager.staminaRechargeButton = staminaRechargeButton.transform;
        inputManager.optionsButton = gameManager.optionsButtonObject.transform;
        inputManager.muteButton = gameManager.audioOffObject.transform;
        inputManager.unmuteButton = gameManager.audioOnObject.transform;
    }

    /// <summary>The shop sits away from the cell (y = 100), seen by its own menu and scroll cameras.</summary>
    static UpgradeMenu MakeUpgradeMenu(GameManager gameManager, InputManager inputManager)
    {
        // Both shop cameras start at y 100, the shop's height, so they see the shop and not the
        // cell around y 0. They are untagged, yet Commands.Cameras still includes them when they
        // are active and enabled, so Tap can reach shop buttons through them.
        Camera menuCamera = Make("menuCamera", null, 0f, 100f, -10f).AddComponent<Camera>();
        GameObject scrollObject = Make("scrollMenuCamera", null, 0f, 100f, -10f);
        Camera scrollCamera = scrollObject.AddComponent<Camera>();
        ScrollMenuCamera scrollMenuCamera = scrollObject.AddComponent<ScrollMenuCamera>();
        scrollMenuCamera.inputManager = inputManager;
        // The scroll camera's bounds are 99 and 100: its starting height and one unit below it.
        scrollMenuCamera.minY = 99f;
        scrollMenuCamera.maxY = 100f;
        inputManager.menuCamera = menuCamera;
        inputManager.scrollMenuCamera = scrollCamera;

        // The menu's children are placed relative to it, so a tab at local y 3.8 stands at world y
        // 103.8.
        GameObject menu = Make("upgradeMenu", null, 0f, 100f);
        UpgradeMenu upgradeMenu = menu.AddComponent<UpgradeMenu>();
        upgradeMenu.gameManager = gameManager;
        upgradeMenu.scrollCamera = scrollMenuCamera;
        upgradeMenu.upgradePanelParent = Make("upgradePanelParent", menu.transform, 0f, 1f).transform;
        upgradeMenu.upgradeMenuBackground = Make("upgradeMenuBackground", menu.transform, 0f, 0f, 1f);
        upgradeMenu.upgradeMenuBackgroundSpecial = Make("upgradeMenuBackgroundSpecial", menu.transform, 0f, 0f, 1f);
        upgradeMenu.upgradeMenuMidground = Make("upgradeMenuMidground", menu.transform, 0f, 0f, 0.5f);
        string[] tabNames = { "Small", "Medium", "Large" };
        upgradeMenu.activeTabObjects = new GameObject[3];
        upgradeMenu.inactiveTabObjects = new GameObject[3];
        // Tabs step 1.2 along x from -2: Small at -2, Medium at -0.8 and Large at 0.4, and the
        // General tab continues the step at 1.6. Each active tab shares its spot with its inactive
        // twin, and only the inactive one is a button with a collider, for example "tabSmall"
        // beside "tabSmallActive".
        for (int i = 0; i < 3; i++)
        {
            upgradeMenu.activeTabObjects[i] = Make("tab" + tabNames[i] + "Active", menu.transform, -2f + i * 1.2f, 3.8f);
            upgradeMenu.inactiveTabObjects[i] = MakeButton("tab" + tabNames[i], menu.transform, -2f + i * 1.2f, 3.8f);
        }
        upgradeMenu.activeGeneralTabObject = Make("tabGeneralActive", menu.transform, 1.6f, 3.8f);
        upgradeMenu.inactiveGeneralTabObject = MakeButton("tabGeneral", menu.transform, 1.6f, 3.8f);
        // Quit and reset sit in the menu's top corners, mirrored at x 2.2 and -2.2.
        inputManager.researchPanelQuit = MakeButton("researchPanelQuit", menu.transform, 2.2f, 4.6f).transform;
        inputManager.researchPanelReset = MakeButton("researchPanelReset", menu.transform, -2.2f, 4.6f).transform;

        upgradeMenu.PlayerDepthPerTapIcon = new Material("PlayerDepthPerTapIcon");
        upgradeMenu.PlayerCarrotsperTapIcon = new Material("PlayerCarrotsperTapIcon");
        upgradeMenu.PlayerDigMultiplierIcon = new Material("PlayerDigMultiplierIcon");
        upgradeMenu.PlayerStaminaRecoveryIcon = new Material("PlayerStaminaRecoveryIcon");
        upgradeMenu.PlayerStaminaUsedIcon = new Material("PlayerStaminaUsedIcon");
        upgradeMenu.PlayerDynamiteMinedIcon = new Material("PlayerDynamiteMinedIcon");
        upgradeMenu.PlayerDrillMinedIcon = new Material("PlayerDrillMinedIcon");
        upgradeMenu.PlayerDrillTimeIcon = new Material("PlayerDrillTimeIcon");

        // One row of the shop; its fields point at its own children.
        GameObject panelObject = Make("upgradePanel");
        UpgradePanel panel = panelObject.AddComponent<UpgradePanel>();
        panel.upgradePanelIcon = Make("upgradePanelIcon", panelObject.transform, -2f, 0f).AddComponent<MeshRenderer>();
        panel.upgradeDescription = MakeText("upgradeDescription", panelObject.transform, -1.4f, 0.15f);
        panel.upgradeTimesBoughtText = MakeText("upgradeTimesBoughtText", panelObject.transform, -1.4f, -0.25f);
        panel.upgradeAltText = MakeText("upgradeAltText", panelObject.transform, 0.5f, -0.25f);
        // The active and inactive buttons share a spot and a 1.2 by 0.8 collider, wider and
        // shorter than the default 0.9 square. The premium button at the same spot is made with
        // Make, so it has neither a renderer nor a collider.
        panel.upgradeActiveButton = MakeButton("upgradeActiveButton", panelObject.transform, 1.8f, 0f, 0f, 1.2f, 0.8f);
        panel.upgradeInactiveButton = MakeButton("upgradeInactiveButton", panelObject.transform, 1.8f, 0f, 0f, 1.2f, 0.8f);
        panel.upgradePremiumButton = Make("upgradePremiumButton", panelObject.transform, 1.8f, 0f);
        // The cost text sits 0.2 nearer the camera than the buttons it labels.
        panel.upgradeCostText = MakeText("upgradeCostText", panelObject.transform, 1.8f, 0f, -0.2f);
        panel.upgradeButton = panel.upgradeActiveButton.transform;
        // The panel built above is the object passed to MakePrefab, and the result becomes the
        // menu's panel prefab.
        upgradeMenu.upgradePanelPrefab = panelObject.MakePrefab();
        return upgradeMenu;
    }

    static void BuildYard()
    {
        GameCamera gameCamera = MakeCamera("gameCamera", 0f, 0f);
        InputManager inputManager = MakeInputManager(InputManagerMode.Yard, gameCamera);
        // The yard's player comes with a disabled GameManager of its own; see MakeRestingPlayer.
        Player player = MakeRestingPlayer(PlayerScene.Yard, gameCamera, inputManager);

        YardManager yardManager = Make("yardManager").AddComponent<YardManager>();
        yardManager.gameCamera = gameCamera;
        yardManager.inputManager = inputManager;
        yardManager.player = player;
        // MakeBar accepts ProgressBar only because it derives from FillBar, and Show finds it
        // through GetComponent<FillBar>, which also returns derived components.
        yardManager.weightsProgressBar = MakeBar<ProgressBar>("weightsProgressBar", null, 0f, 0f);
        yardManager.yardMessageText = MakeText("yardMessageText", null, 0f, 2f);
        yardManager.yardTimer = MakeText("yardTimer", null, 0f, 3.5f);
        yardManager.carrotObject = Make("carrotObject").transform;
        yardManager.carrotText = MakeText("carrotText", yardManager.carrotObject, 0.5f, 0f);
        // The two grunt clips are created by name and share a single AudioSource to play them.
        yardManager.gruntSounds = new AudioClip[] { new AudioClip { name = "grunt1" }, new AudioClip { name = "grunt2" } };
        yardManager.gruntSFX = Make("gruntSFX").AddComponent<AudioSource>();
    }

    /// <summary>The workshop as the yard, without a game: its input with the back button, and the player.</summary>
    static void BuildWorkshop()
    {
        GameCamera gameCamera = MakeCamera("gameCamera", 0f, 0f);
        InputManager inputManager = MakeInputManager(InputManagerMode.Workshop, gameCamera);
        MakeRestingPlayer(PlayerScene.Workshop, gameCamera, inputManager);
        // The WorkshopManager receives only the InputManager.
        Make("workshopManager").AddComponent<WorkshopManager>().inputManager = inputManager;
    }

    /// <summary>The player outside the cell. Its idle update sets the stamina bars through its GameManager, which stays off here.</summary>
    static Player MakeRestingPlayer(PlayerScene scene, GameCamera gameCamera, InputManager inputManager)
    {
        GameObject managerObject = Make("gameManager");
        // AddComponent's result is used for the enabled assignment, so the component is fetched
        // again just below to fill its fields.
        managerObject.AddComponent<GameManager>().enabled = false;
        GameManager gameManager = managerObject.GetComponent<GameManager>();
        // The three stamina bars stack on the camera's right side, one unit apart at y 2.2, 1.2
        // and 0.2. They are the only GameManager fields set here.
        gameManager.staminaBarSmall = MakeBar<RadialFillBar>("staminaBarSmall", gameCamera.transform, 2.3f, 2.2f, 9f);
        gameManager.staminaBarMedium = MakeBar<RadialFillBar>("staminaBarMedium", gameCamera.transform, 2.3f, 1.2f, 9f);
        gameManager.staminaBarLarge = MakeBar<RadialFillBar>("staminaBarLarge", gameCamera.transform, 2.3f, 0.2f, 9f);
        Transform tunnelStart = Make("tunnelStart", null, 0f, -0.5f).transform;
        // A single tunnelStart is passed as both tunnel start and tunnel end, so both ends are the
        // same point.
        return MakePlayer(scene, gameManager, gameCamera, inputManager, tunnelStart, tunnelStart);
    }

    static void BuildKitchen()
    {
        GameCamera gameCamera = MakeCamera("gameCamera", 0f, 0f);
        InputManager inputManager = MakeInputManager(InputManagerMode.Kitchen, gameCamera);
        KitchenManager kitchenManager = Make("kitchenManager").AddComponent<KitchenManager>();
        kitchenManager.gameCamera = gameCamera;
        kitchenManager.inputManager = inputManager;
        // The kitchen has its own carrot emitter, separate from the ones MakePlayer makes for the
        // other scenes.
        kitchenManager.carrotParticles = MakeCarrotEmitter();
        kitchenManager.angryMeter = MakeBar<FillBar>("angryMeter", null, 0f, 3f);
        kitchenManager.carrotObject = Make("carrotObject");
        kitchenManager.carrotText = MakeText("carrotText", kitchenManager.carrotObject.transform, 0.5f, 0f);
        kitchenManager.messageText = MakeText("messageText", null, 0f, 2f);
        kitchenManager.comboText = MakeText("comboText", null, 0f, 1.4f);

        // The two prisoners stand at x 4 and -4, one unit behind the scene plane.
        kitchenManager.prisonerA = Make("prisonerA", null, 4f, 0f, 1f).transform;
        kitchenManager.prisonerB = Make("prisonerB", null, -4f, 0f, 1f).transform;
        // Each bubble pivot is a child of its prisoner, so A's pivot lands at world (3.7, 1.2,
        // 0.5) and B's at (-4.3, 1.2, 0.5). Show lists the icons parented to either pivot from
        // left to right.
        kitchenManager.textBubblePivotA = Make("textBubblePivotA", kitchenManager.prisonerA, -0.3f, 1.2f, -0.5f).transform;
        kitchenManager.textBubblePivotB = Make("textBubblePivotB", kitchenManager.prisonerB, -0.3f, 1.2f, -0.5f).transform;
        // The move references share the prisoners' depth and line up at x -4, 0 and 4, so the
        // start is B's spot and the end is A's.
        kitchenManager.prisonerMoveStartReference = Make("prisonerMoveStartReference", null, -4f, 0f, 1f).transform;
        kitchenManager.prisonerMoveMiddleReference = Make("prisonerMoveMiddleReference", null, 0f, 0f, 1f).transform;
        kitchenManager.prisonerMoveEndReference = Make("prisonerMoveEndReference", null, 4f, 0f, 1f).transform;

        // One food button per food icon, at the same index.
        kitchenManager.foodIconBackPrefab = MakePrefabQuad("foodIconBack");
        kitchenManager.foodItemIconPrefabs = new GameObject[FoodNames.Length];
        kitchenManager.foodItemButtons = new Transform[FoodNames.Length];
        // Show leaves out objects whose names begin with the back prefab's name and strips
        // "(Clone)" from the rest, so an icon named "Steak(Clone)" prints as Steak.
        for (int i = 0; i < FoodNames.Length; i++)
        {
            kitchenManager.foodItemIconPrefabs[i] = MakePrefabQuad(FoodNames[i]);
            kitchenManager.foodItemButtons[i] = MakeButton(FoodNames[i].ToLowerInvariant() + "Button", null, 0f, 0f).transform;
        }
        // The InputManager gets the same array object, not a copy, so a change to an element of
        // kitchenManager.foodItemButtons shows in both.
        inputManager.foodItemButtons = kitchenManager.foodItemButtons;
    }

    /// <summary>
    /// Wires a player to the given scene, managers and tunnel ends, and gives it its own carrot
    /// emitter, text emitter, three characters, particle systems and sounds.
    /// </summary>
    static Player MakePlayer(PlayerScene scene, GameManager gameManager, GameCamera gameCamera, InputManager inputManager, Transform tunnelStart, Transform tunnelEnd)
    {
        GameObject playerObject = Make("player");
        Player player = playerObject.AddComponent<Player>();
        player.curScene = scene;
        player.gameManager = gameManager;
        player.gameCamera = gameCamera;
        player.inputManager = inputManager;
        player.tunnelStart = tunnelStart;
        player.tunnelEnd = tunnelEnd;
        player.carrotParticles = MakeCarrotEmitter();
        player.textParticles = Make("textParticles").AddComponent<TextParticleEmitter>();
        GameObject textPrefab = Make("depthTextParticle");
        textPrefab.AddComponent<TextMesh>();
        // The text emitter's prefab is an object carrying only a TextMesh, passed through
        // MakePrefab.
        player.textParticles.textPrefab = textPrefab.MakePrefab();
        // The multiplier panel rides on the camera at z 9, like the HUD.
        player.multiplierPanel = Make("multiplierPanel", gameCamera.transform, 0f, 0f, 9f).transform;
        player.depthMultiplierText = MakeText("depthMultiplierText", player.multiplierPanel, 0f, 0f);

        // Names and durations pair by index, so "idle" lasts 1.0 and "digLeft" 0.3. All three
        // characters share this one asset.
        SkeletonDataAsset skeletonData = new SkeletonDataAsset
        {
            name = "prisonerSkeletonData",
            animationNames = new string[] { "idle", "digLeft", "digRight", "jump", "eyebrowWaggle", "idle2" },
            animationDurations = new float[] { 1.0f, 0.3f, 0.3f, 0.5f, 0.5f, 0.5f }
        };
        // Each call fills the player's skeleton animation and sweat-drop fields through its out
        // parameters.
        player.smallCharacter = MakeCharacter("smallCharacter", playerObject.transform, skeletonData, out player.smallSkeletonAnimation, out player.smallSweatDropsObject);
        player.mediumCharacter = MakeCharacter("mediumCharacter", playerObject.transform, skeletonData, out player.mediumSkeletonAnimation, out player.mediumSweatDropsObject);
        player.largeCharacter = MakeCharacter("largeCharacter", playerObject.transform, skeletonData, out player.largeSkeletonAnimation, out player.largeSweatDropsObject);
        // The idle markers are root objects at x -1.2, 0.9 and 1.9, not children of the player, so
        // they stay where they are when the player moves.
        player.smallCharacterIdle = Make("smallCharacterIdle", null, -1.2f, 0f).transform;
        player.mediumCharacterIdle = Make("mediumCharacterIdle", null, 0.9f, 0f).transform;
        player.largeCharacterIdle = Make("largeCharacterIdle", null, 1.9f, 0f).transform;

        // The particle systems and sounds are children of the player, so they follow it.
        player.dirtParticleSystem = Make("dirtParticleSystem", playerObject.transform).AddComponent<ParticleSystem>();
        player.stoneParticleSystem = Make("stoneParticleSystem", playerObject.transform).AddComponent<ParticleSystem>();
        player.sandParticleSystem = Make("sandParticleSystem", playerObject.transform).AddComponent<ParticleSystem>();
        player.dirtHitSound = Make("dirtHitSound", playerObject.transform).AddComponent<AudioSource>();
        player.stoneHitSound = Make("stoneHitSound", playerObject.transform).AddComponent<AudioSource>();
        player.sandstoneHitSound = Make("sandstoneHitSound", playerObject.transform).AddComponent<AudioSource>();
        player.magmaHitSound = Make("magmaHitSound", playerObject.transform).AddComponent<AudioSource>();
        player.explosionSound = Make("explosionSound", playerObject.transform).AddComponent<AudioSource>();
        return player;
    }

    static GameObject MakeCharacter(string name, Transform parent, SkeletonDataAsset skeletonData, out SkeletonAnimation skeletonAnimation, out GameObject sweatDrops)
    {
        // Each character gets a 0.8 by 1 BoxCollider2D and a SkeletonAnimation using the shared
        // data. Its sweat drops are a child 0.6 above it, named after it, for example
        // "smallCharacterSweatDrops".
        GameObject character = Make(name, parent);
        character.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 1f);
        skeletonAnimation = character.AddComponent<SkeletonAnimation>();
        skeletonAnimation.skeletonDataAsset = skeletonData;
        sweatDrops = Make(name + "SweatDrops", character.transform, 0f, 0.6f);
        return character;
    }

    static CarrotParticleEmitter MakeCarrotEmitter()
    {
        // Every emitter is named "carrotParticles". Its particlePrefab is set here because
        // InitParticles passes it to InitPool along with poolSize, which is 20 unless changed.
        CarrotParticleEmitter emitter = Make("carrotParticles").AddComponent<CarrotParticleEmitter>();
        emitter.particlePrefab = MakePrefabQuad("carrotParticle");
        return emitter;
    }

    static InputManager MakeInputManager(InputManagerMode mode, GameCamera gameCamera)
    {
        // Every scene except the main one gets its input this way, with a back button at world z
        // -1, one unit nearer the camera than the scene plane.
        InputManager inputManager = Make("inputManager").AddComponent<InputManager>();
        inputManager.curMode = mode;
        inputManager.inputCamera = gameCamera.attachedCamera;
        inputManager.backToMainMenuButton = MakeButton("backToMainMenuButton", null, 0f, 0f, -1f).transform;
        return inputManager;
    }

    static GameCamera MakeCamera(string name, float x, float y)
    {
        GameObject cameraObject = Make(name, null, x, y, -10f);
        // Only the game cameras get the MainCamera tag, which Camera.main searches for; the shop
        // cameras don't have it.
        cameraObject.tag = "MainCamera";
        GameCamera gameCamera = cameraObject.AddComponent<GameCamera>();
        gameCamera.attachedCamera = cameraObject.AddComponent<Camera>();
        return gameCamera;
    }

    static TimerTracker MakeTimerTracker(string name, Transform button, TimerType timerType)
    {
        // The tracker sits 0.1 in front of its button. Its cooldown bar is named after it with
        // "Bar" added, for example "dynamiteTimerTrackerBar", and hangs 0.5 below it.
        TimerTracker tracker = Make(name, button, 0f, 0f, -0.1f).AddComponent<TimerTracker>();
        tracker.timerType = timerType;
        tracker.cooldownBar = MakeBar<FillBar>(name + "Bar", tracker.transform, 0f, -0.5f);
        return tracker;
    }

    static T MakeBar<T>(string name, Transform parent, float x, float y, float z = 0f) where T : FillBar
    {
        // Every bar gets a child named "fill" at its own origin, and Show reads that child's x
        // scale. Because every bar's child has the same name, Tap needs the parent form:
        // "progressBar/fill" matches only the fill whose parent is named progressBar.
        T bar = Make(name, parent, x, y, z).AddComponent<T>();
        bar.fill = Make("fill", bar.transform).transform;
        return bar;
    }

    static TextMesh MakeText(string name, Transform parent, float x, float y, float z = 0f, string text = "")
    {
        TextMesh textMesh = Make(name, parent, x, y, z).AddComponent<TextMesh>();
        // The text starts as given and is empty unless set, as with the "!" on the research
        // notification.
        textMesh.text = text;
        return textMesh;
    }

    static GameObject MakeButton(string name, Transform parent, float x, float y, float z = 0f, float width = 0.9f, float height = 0.9f)
    {
        // A button has a MeshRenderer and a BoxCollider of the given width and height, 0.2 deep
        // and 0.9 square unless set. Commands.GroundPoint only picks screen points whose rays from
        // the cameras hit no collider, so a button's collider keeps those points off it.
        GameObject button = Make(name, parent, x, y, z);
        button.AddComponent<MeshRenderer>();
        button.AddComponent<BoxCollider>().size = new Vector3(width, height, 0.2f);
        return button;
    }

    static GameObject MakePrefabQuad(string name)
    {
        // A prefab quad is an object with only a MeshRenderer, returned in the form MakePrefab
        // gives back.
        GameObject quad = Make(name);
        quad.AddComponent<MeshRenderer>();
        return quad.MakePrefab();
    }

    static GameObject Make(string name, Transform parent = null, float x = 0f, float y = 0f, float z = 0f)
    {
        // Coordinates are local to the parent, or world coordinates when the parent is null. For
        // example, the dynamite tracker at local z -0.1 under its button at camera-local z 9 ends
        // at world z -1.1 when the camera is at -10.
        GameObject gameObject = new GameObject(name);
        gameObject.transform.SetParent(parent, false);
        gameObject.transform.localPosition = new Vector3(x, y, z);
        return gameObject;
    }
}
