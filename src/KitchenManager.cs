/*
 * Runs a serving minigame. A prisoner's bubble shows a random sequence of food icons, and the
 * player taps food buttons to repeat it in order before a timer drains. The first tap, on a food
 * button or on empty space through `OnMiss`, calls `StartGame`. That starts a prisoner walk-in,
 * whose end calls `GenerateNewSequence` and refills the timer. `FoodItemSelect` checks each tap
 * against `currentFoodSequence`. A finished sequence pays carrots by how much timer is left; a
 * wrong tap drains a quarter of the timer and resets progress. When a sequence is finished or the
 * timer runs out, the two prisoners swap through another move. `Update` also drives
 * `InputManager.UpdateInput`, so this component must be active for any input to reach its
 * callbacks.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class KitchenManager : MonoBehaviour
{
    public GameCamera gameCamera;
    public InputManager inputManager;
    public Player player;
    public CarrotParticleEmitter carrotParticles;

    /// <summary>
    /// Only `StartGame` changes this in the shown code, moving from the start screen to `GamePlay`.
    /// </summary>
    KitchenState curState;
    public FillBar angryMeter;

    public GameObject carrotObject;
    public TextMesh messageText;
    public TextMesh comboText;
    public TextMesh carrotText;
    public TextMesh timerText;

    /// <summary>
    /// Rises by one per sequence finished with more than half the timer left. It resets to zero on
    /// a slow finish, a wrong tap or a timeout.
    /// </summary>
    int combo;

    public GameObject foodIconBackPrefab;
    public GameObject[] foodItemIconPrefabs;

    public Transform[] foodItemButtons;

    /// <summary>
    /// Picks which prisoner is arriving and which bubble pivot gets the icons. True uses
    /// `prisonerA` and `textBubblePivotA`; false uses `prisonerB` and `textBubblePivotB`. It flips
    /// each time a move starts.
    /// </summary>
    bool usingOtherPrisoner;
    public Transform textBubblePivotA;
    public Transform textBubblePivotB;
    /// <summary>
    /// Indexed `[food, copy]`. The two copies let one food appear up to twice in a sequence.
    /// </summary>
    GameObject[,] foodItemIcons;
    GameObject[] foodItemIconBackings;

    float curTextShowTime;

    public Transform prisonerA;
    public Transform prisonerB;
    public Transform prisonerMoveStartReference;
    public Transform prisonerMoveMiddleReference;
    public Transform prisonerMoveEndReference;

    bool prisonerMoveDirection;

    /// <summary>
    /// Counts down from `prisonerMoveTime` while prisoners walk. Taps are ignored while it is above
    /// zero.
    /// </summary>
    float curPrisonerMoveTime;

    int[] currentFoodSequence;
    int nextFoodItemIndex;

    int currentSequenceLength = 4;

    int buttonsPerRow = 3;

    bool firstPrisonerMove = true;

    float textBubbleIconOffset = 0.2f;

    float textShowTime = 2.2f;
    /// <summary>
    /// Starts at 3 so the bar has a value before the first sequence. `GenerateNewSequence` refills
    /// it to `prisonerAngryTimer`.
    /// </summary>
    float curPrisonerAngryTimer = 3.0f;
    float prisonerAngryTimer = 10.0f;
    float prisonerMoveTime = 0.25f;
    // Use this for initialization
    void Start()
    {
        LayoutButtons();

        carrotParticles.InitParticles();

        // Pins the carrot counter 0.5 and 1.0 units from the top-left corner of the game camera.
        Utils.SetTransformRelativeToCorner(GUICorner.CORNER_TOP_LEFT, 0.5f, 1.0f, carrotObject.transform, gameCamera.attachedCamera);

        carrotText.text = GameState.Carrots.ToString();
        comboText.text = string.Empty;

        //create food item icons
        foodItemIcons = new GameObject[foodItemIconPrefabs.Length, 2];//two sets of objects for the items so we can reuse them if they lay within the same sequence
        for (int i = 0; i < foodItemIconPrefabs.Length; i++)
        {
            foodItemIcons[i,0] = Instantiate(foodItemIconPrefabs[i]);
            foodItemIcons[i, 0].SetActive(false);
            foodItemIcons[i, 1] = Instantiate(foodItemIconPrefabs[i]);
            foodItemIcons[i, 1].SetActive(false);
        }
        //generate first sequence
        currentFoodSequence = new int[currentSequenceLength];
        //create backing icons
        foodItemIconBackings = new GameObject[currentSequenceLength];
        for (int i = 0; i < currentSequenceLength; i++)
        {
            foodItemIconBackings[i] = Instantiate(foodIconBackPrefab);
            foodItemIconBackings[i].SetActive(false);
        }

        messageText.text = "Match the\nsequence";
        messageText.gameObject.SetActive(true);
        curTextShowTime = textShowTime;
    }

    /// <summary>
    /// Spreads the buttons over the camera's bottom screen edge in columns of `buttonsPerRow`,
    /// centring each in its column. Example: a view 6 units wide starting at x = -3 gives columns 2
    /// wide. Buttons 0, 1 and 2 land at x = -2, 0 and 2, one unit above the bottom edge. Button 3
    /// starts the next row, 1.5 higher, at x = -2. Each button keeps its z.
    /// </summary>
    void LayoutButtons()
    {
        Vector3 bottomLeft = gameCamera.attachedCamera.ScreenToWorldPoint(new Vector3(0, 0, gameCamera.attachedCamera.nearClipPlane));
        Vector3 bottomRight = gameCamera.attachedCamera.ScreenToWorldPoint(new Vector3(Screen.width, 0, gameCamera.attachedCamera.nearClipPlane));

        float screenWidth = bottomRight.x - bottomLeft.x;
        float screenStartX = bottomLeft.x;
        float btnOffsetX = screenWidth / buttonsPerRow;
        float btnOffsetXHalf = btnOffsetX / 2.0f;
        float btnStartY = bottomLeft.y;
        float rowOffsetY = 1.5f;
        for (int i = 0; i < foodItemButtons.Length; i++)
        {
            Vector3 curPos = foodItemButtons[i].position;

            // `(col + 1) * w - w / 2` equals `(col + 0.5) * w`, the centre of the column.
            float curPosX = screenStartX + ((i % buttonsPerRow) + 1) * btnOffsetX - btnOffsetXHalf;

            int curRow = i / buttonsPerRow;
            foodItemButtons[i].position = new Vector3(curPosX, btnStartY + (rowOffsetY * curRow) + 1, curPos.z);
        }
    }

    /// <summary>
    /// Every slot is filled, so each food's two copies must cover the sequence length. With fewer
    /// than 2 prefabs the slot search below never ends. The method must run after `Start` has
    /// created the icons.
    /// </summary>
    void GenerateNewSequence()
    {
        for (int i = 0; i < foodItemIconPrefabs.Length; i++)
        {
            foodItemIcons[i, 0].SetActive(false);
            foodItemIcons[i, 1].SetActive(false);
        }
        for (int i = 0; i < currentSequenceLength; i++)
        {
            foodItemIconBackings[i].SetActive(false);
        }
        int randomIcon = Random.Range(0, foodItemIconPrefabs.Length);
        for (int i = 0; i < currentSequenceLength;)
        {
            // When both copies of the drawn food are in use, the search steps to the next food,
            // wrapping around, instead of drawing again.
            if (foodItemIcons[randomIcon,0].activeSelf && foodItemIcons[randomIcon, 1].activeSelf)
            {
                //try the next icon
                randomIcon = (randomIcon + 1) % foodItemIconPrefabs.Length;
            }
            else
            {
                currentFoodSequence[i] = randomIcon;
                if(foodItemIcons[randomIcon, 0].activeSelf == false)
                {
                    foodItemIcons[randomIcon, 0].SetActive(true);
                    if (usingOtherPrisoner)
                    {
                        foodItemIcons[randomIcon, 0].transform.SetParent(textBubblePivotA);
                        // Icons are spaced `textBubbleIconOffset` apart. Slot 2, for example, sits
                        // 0.4 units right of the pivot.
                        foodItemIcons[randomIcon, 0].transform.localPosition = i * Vector3.right * textBubbleIconOffset;
                    }
                    else
                    {
                        foodItemIcons[randomIcon, 0].transform.SetParent(textBubblePivotB);
                        foodItemIcons[randomIcon, 0].transform.localPosition = i * Vector3.right * textBubbleIconOffset;
                    }
                }
                else
                {
                    foodItemIcons[randomIcon, 1].SetActive(true);
                    if (usingOtherPrisoner)
                    {
                        foodItemIcons[randomIcon, 1].transform.SetParent(textBubblePivotA);
                        foodItemIcons[randomIcon, 1].transform.localPosition = i * Vector3.right * textBubbleIconOffset;
                    }
                    else
                    {
                        foodItemIcons[randomIcon, 1].transform.SetParent(textBubblePivotB);
                        foodItemIcons[randomIcon, 1].transform.localPosition = i * Vector3.right * textBubbleIconOffset;
                    }
                }
                i++;
                // A new random draw is taken for each slot, so the wrap-around search only applies
                // after a full collision.
                randomIcon = Random.Range(0, foodItemIconPrefabs.Length);
            }
        }
        // A fresh sequence refills the timer and restarts tap progress from slot 0.
        curPrisonerAngryTimer = prisonerAngryTimer;
        nextFoodItemIndex = 0;
    }

    /// <summary>
    /// `OnMiss` is subscribed only before play begins. `StartGame` removes it, and `OnDisable`
    /// mirrors these checks, so each `+=` is matched by a `-=`.
    /// </summary>
    void OnEnable()
    {
        if(curState == KitchenState.StartGame)
        {
            inputManager.OnMiss += this.StartGame;
        }
        inputManager.backToMainMenuButtonOnHit += this.DirectToMainMenu;
        inputManager.foodItemButtonsOnHit += this.FoodItemSelect;
    }

    void OnDisable()
    {
        if (curState == KitchenState.StartGame)
        {
            inputManager.OnMiss -= this.StartGame;
        }
        inputManager.backToMainMenuButtonOnHit -= this.DirectToMainMenu;
        inputManager.foodItemButtonsOnHit -= this.FoodItemSelect;
    }

    // Update is called once per frame
    void Update()
    {
        // Dispatches this frame's press, which can call `FoodItemSelect` or `StartGame` before the
        // state switch below.
        inputManager.UpdateInput();
        carrotParticles.UpdateCarrotParticles();

        switch (curState)
        {
            case KitchenState.StartGame:
                break;
            case KitchenState.GamePlay:
                if (curTextShowTime > 0)
                {
                    curTextShowTime -= Time.deltaTime;
                    if (curTextShowTime <= 0)
                    {
                        messageText.gameObject.SetActive(false);
                    }
                }
                if (curPrisonerMoveTime > 0)
                {
                    // The fraction is taken before subtracting, so the lerp lags one frame. With a
                    // 0.25 s move, the first frame draws t = 0, and after 0.05 s has passed the
                    // next frame draws t = 0.2.
                    float prevMove = curPrisonerMoveTime / prisonerMoveTime;
                    curPrisonerMoveTime -= Time.deltaTime;
                    Vector3 newPositionA;
                    Vector3 newPositionB;
                    if (curPrisonerMoveTime > 0)
                    {
                        // The A path, start to middle, is the arriving prisoner. The B path,
                        // middle to end, is the leaving one.
                        newPositionA = Vector3.Lerp(prisonerMoveStartReference.transform.position, prisonerMoveMiddleReference.transform.position, (1.0f - prevMove));
                        newPositionB = Vector3.Lerp(prisonerMoveMiddleReference.transform.position, prisonerMoveEndReference.transform.position, (1.0f - prevMove));
                    }
                    else
                    {
                        newPositionA = prisonerMoveMiddleReference.transform.position;
                        newPositionB = prisonerMoveEndReference.transform.position;
                        firstPrisonerMove = false;
                        prisonerMoveDirection = false;
                        // The new sequence appears only once the arriving prisoner reaches the
                        // middle. This also refills the timer that the last move may have left at
                        // zero.
                        GenerateNewSequence();
                    }
                    if (usingOtherPrisoner)
                    {
                        prisonerA.transform.position = newPositionA;
                        // On the first move there is no leaving prisoner yet, so only the arriving
                        // one is placed.
                        if (!firstPrisonerMove)
                        {
                            prisonerB.transform.position = newPositionB;
                        }
                    }
                    else
                    {
                        prisonerB.transform.position = newPositionA;
                        if (!firstPrisonerMove)
                        {
                            prisonerA.transform.position = newPositionB;
                        }
                    }
                }
                if (curPrisonerAngryTimer > 0)
                {
                    curPrisonerAngryTimer -= Time.deltaTime;
                    float angryBarPercent = curPrisonerAngryTimer / prisonerAngryTimer;
                    // A timeout pays nothing, clears the combo and sends the next prisoner in. The
                    // timer stays at or below zero, so this branch runs once until the next
                    // sequence refills it.
                    if(curPrisonerAngryTimer <= 0)
                    {
                        angryBarPercent = 0;
                        combo = 0;
                        curPrisonerMoveTime = prisonerMoveTime;
                        usingOtherPrisoner = !usingOtherPrisoner;
                    }
                    angryMeter.SetHorizBarAtValue(angryBarPercent, false);
                }
                break;
            case KitchenState.Breakdown:
                // This state keeps the move timer pinned at full, which also blocks
                // `FoodItemSelect` from accepting taps.
                curPrisonerMoveTime = prisonerMoveTime;
                break;
            default:
                break;
        }
    }

    void FoodItemSelect(int foodIndex)
    {
        if (curState == KitchenState.StartGame)
        {
            StartGame();
        }
        else if (curState == KitchenState.GamePlay && curPrisonerMoveTime <= 0)
        {
            // Taps while a prisoner moves are ignored, so the sequence is always the one
            // GenerateNewSequence made when the move ended.
            if (foodIndex == currentFoodSequence[nextFoodItemIndex])
            {
                foodItemIconBackings[nextFoodItemIndex].SetActive(true);
                if (usingOtherPrisoner)
                {
                    foodItemIconBackings[nextFoodItemIndex].transform.SetParent(textBubblePivotA);
                    // The backing marks a matched slot at the same horizontal spacing as the
                    // icons, offset 0.02 along local forward.
                    foodItemIconBackings[nextFoodItemIndex].transform.localPosition = nextFoodItemIndex * Vector3.right * textBubbleIconOffset + Vector3.forward * 0.02f;
                }
                else
                {
                    foodItemIconBackings[nextFoodItemIndex].transform.SetParent(textBubblePivotB);
                    foodItemIconBackings[nextFoodItemIndex].transform.localPosition = nextFoodItemIndex * Vector3.right * textBubbleIconOffset + Vector3.forward * 0.02f;
                }
                nextFoodItemIndex++;
                if (nextFoodItemIndex >= currentSequenceLength)
                {
                    messageText.gameObject.SetActive(true);
                    curTextShowTime = textShowTime;
                    // The ratio is of time left. With a 10 s timer, finishing with 8 s left gives
                    // 0.8, which counts as Excellent. At that level the combo goes, say, from 1 to
                    // 2 and pays 2 + 3 = 5 carrots.
                    float angryBarPercent = curPrisonerAngryTimer / prisonerAngryTimer;
                    if (angryBarPercent > 0.75)
                    {//excellent
                        combo++;
                        carrotParticles.FireCarrotParticles(combo + 3);
                        GameState.Carrots += combo + 3;
                        messageText.text = "Excellent";
                    }
                    else if (angryBarPercent > 0.5)
                    {//good
                        combo++;
                        carrotParticles.FireCarrotParticles(combo);
                        GameState.Carrots += combo;
                        messageText.text = "Good";
                    }
                    else
                    {
                        // A slow finish pays nothing: the combo is zeroed before being paid out.
                        combo = 0;
                        carrotParticles.FireCarrotParticles(combo);
                        GameState.Carrots += combo;
                        messageText.text = string.Empty;
                    }
                    if (combo > 0)
                    {
                        comboText.text = string.Format("+{0}", combo);
                    }
                    else
                    {
                        comboText.text = string.Empty;
                    }
                    carrotText.text = GameState.Carrots.ToString();
                    curPrisonerMoveTime = prisonerMoveTime;
                    usingOtherPrisoner = !usingOtherPrisoner;
                }
            }
            else
            {
                //player lost combo
                messageText.text = "Wrong";
                messageText.gameObject.SetActive(true);
                curTextShowTime = textShowTime * 0.5f;
                // A wrong tap costs a quarter of the full timer, 2.5 s at the default 10. Four
                // misses drain a full bar.
                curPrisonerAngryTimer -= (prisonerAngryTimer * 0.25f);
                if (curPrisonerAngryTimer <= 0)
                {
                    // When the penalty ends the round, the combo still held is paid out before
                    // being cleared. This differs from a plain timeout, which pays nothing.
                    carrotParticles.FireCarrotParticles(combo);
                    GameState.Carrots += combo;
                    messageText.text = string.Empty;
                    combo = 0;
                    comboText.text = string.Empty;
                    curPrisonerMoveTime = prisonerMoveTime;
                    usingOtherPrisoner = !usingOtherPrisoner;
                }
                combo = 0;
                // Any wrong tap resets the sequence progress to its first slot and hides all
                // backings.
                for (int i = 0; i < currentSequenceLength; i++)
                {
                    foodItemIconBackings[i].SetActive(false);
                }
                nextFoodItemIndex = 0;
            }
        }
    }

    void StartGame()
    {
        // Both the miss callback and a food tap can call this, so the guard makes repeat calls do
        // nothing. Starting the first move leads to `GenerateNewSequence` once the move ends.
        if(curState != KitchenState.GamePlay)
        {
            curState = KitchenState.GamePlay;
            messageText.text = "SERVE!";
            curTextShowTime = textShowTime;
            curPrisonerMoveTime = prisonerMoveTime;
            inputManager.OnMiss -= this.StartGame;
        }
    }

    void DirectToMainMenu()
    {
        // Progress is saved before the scene is replaced.
        GameState.SaveGameState();
        SceneManager.LoadScene("SceneMain");
    }
}
