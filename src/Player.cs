/*
 * Drives a digging player made of three swappable characters. Each frame Update counts down
 * timers, decays the depth multiplier and moves the active character according to PlayerMode. Tap
 * handlers such as Mine and Dynamite report dug depth to the game manager, spend stamina kept in
 * GameState, and fire particles and sounds. ChangeState only records the wanted mode and enters
 * Traveling; Update then animates the descent or climb and commits nextPlayerMode on arrival.
 * Spine completion events call CheckAnimation, which keeps alternating dig clips while taps keep
 * arriving, and SwitchCharacter starts a timed swap that Update interpolates.
 */
using UnityEngine;

/// <summary>
/// Makes the editor's Scene view select this object when one of its child characters is clicked.
/// </summary>
[SelectionBase]
public class Player : MonoBehaviour
{
    #region Public Components

    public InputManager inputManager;
    public GameManager gameManager;
    public GameCamera gameCamera;
    public LevelGenerator levelGenerator;
    /// <summary>
    /// Both emitters are stepped by Update rather than by themselves, and Update moves both to the
    /// active character at the end of each frame.
    /// </summary>
    public CarrotParticleEmitter carrotParticles;
    public TextParticleEmitter textParticles;

    #endregion

    #region Public Fields

    /// <summary>
    /// Backing field for the PlayerMode property; writing it directly skips the OnPlayerModeChanged
    /// notification.
    /// </summary>
    public PlayerMode playerMode = PlayerMode.IdleMode;

    /// <summary>
    /// Chooses the setup Start does; only MainMenu also resets the multiplier text.
    /// </summary>
    public PlayerScene curScene;
    /// <summary>
    /// The mode ChangeState asked for, which Update's Traveling branch commits once the character
    /// reaches its target height.
    /// </summary>
    public PlayerMode nextPlayerMode;

    /// <summary>
    /// Raised by the PlayerMode setter on every assignment, even when the value does not change.
    /// </summary>
    public System.Action<PlayerMode> OnPlayerModeChanged;

    #endregion

    #region Private Fields

    /// <summary>
    /// Fractional feet dug but not yet shown; each whole foot goes into a text particle and the
    /// remainder is kept for later taps.
    /// </summary>
    private float lastDepthTextParticle = 0f;
    /// <summary>
    /// Seconds until a dig clip may flip sides; set to mineTimer on each flip and counted down by
    /// Update.
    /// </summary>
    private float curMineTimer = 0f;

    #region Characters

    /// <summary>
    /// Selects which character every per-character switch uses for stamina, transform and
    /// animation; InitCharacters reads it to place that character at the tunnel start.
    /// </summary>
    public PlayerCharacter curCharacter;
    private PlayerCharacter prevCharacter;
    /// <summary>
    /// While true, Mine ignores taps and SwitchCharacter refuses a new swap, until Update finishes
    /// the swap timer.
    /// </summary>
    private bool isSwitchingCharacter;
    private float curTimeToSwitchCharacter;
    /// <summary>
    /// Endpoints of a swap in DigMode: the dig spot of the outgoing character and a point 8 units
    /// above it.
    /// </summary>
    private Vector3 curDigPosition;
    private Vector3 exitDigPosition;
    /// <summary>
    /// Position of the outgoing character when a swap starts in IdleMode; the incoming character
    /// ends there.
    /// </summary>
    private Vector3 beforeDigPosition;

    #region Small Character

    [Space( 10f )]
    [Header( "Small Character" )]
    public GameObject smallCharacter;
    public Transform smallCharacterIdle;
    public Spine.Unity.SkeletonAnimation smallSkeletonAnimation;

    /// <summary>
    /// Last type passed to ChangeAnimation for this character, read by GetCurrentPlayerAnim; it is
    /// a record, not a query of Spine.
    /// </summary>
    private PlayerAnimType smallCurAnimation;
    [Space( 10f )]
    [Header( "Animation Stuff" )]
    private string smallIdleAnimationName = "idle";
    private string smallLeftMineAnimationName = "digLeft";
    private string smallRightMineAnimationName = "digRight";
    private string smallJumpAnimationName = "jump";

    /// <summary>
    /// Filled by InitCharacters from the skeleton animation; ChangeAnimation calls SetAnimation on
    /// it.
    /// </summary>
    public Spine.AnimationState smallSpineAnimationState;
    public Spine.Skeleton smallSkeleton;

    /// <summary>
    /// Shown by Mine when this character's stamina falls below 0.1, and hidden again by the next
    /// tap above it.
    /// </summary>
    public GameObject smallSweatDropsObject;

    #endregion

    #region Medium Character

    [Space( 10f )]
    [Header( "Medium Character" )]
    public GameObject mediumCharacter;
    public Transform mediumCharacterIdle;
    public Spine.Unity.SkeletonAnimation mediumSkeletonAnimation;

    private PlayerAnimType mediumCurAnimation;
    private string mediumIdleAnimationName = "idle";
    private string mediumLeftMineAnimationName = "digLeft";
    private string mediumRightMineAnimationName = "digRight";
    /// <summary>
    /// The medium character's Jump type plays this clip.
    /// </summary>
    private string mediumJumpAnimationName = "eyebrowWaggle";

    public Spine.AnimationState mediumSpineAnimationState;
    public Spine.Skeleton mediumSkeleton;

    public GameObject mediumSweatDropsObject;

    #endregion

    #region Large Character

    [Space( 10f )]
    [Header( "Large Character" )]
    public GameObject largeCharacter;
    public Transform largeCharacterIdle;
    public Spine.Unity.SkeletonAnimation largeSkeletonAnimation;

    private PlayerAnimType largeCurAnimation;
    private string largeIdleAnimationName = "idle";
    private string largeLeftMineAnimationName = "digLeft";
    private string largeRightMineAnimationName = "digRight";
    /// <summary>
    /// The large character's Jump type plays this clip.
    /// </summary>
    private string largeJumpAnimationName = "idle2";

    public Spine.AnimationState largeSpineAnimationState;
    public Spine.Skeleton largeSkeleton;

    public GameObject largeSweatDropsObject;

    #endregion

    #endregion

    #region Main Scene Stuff

    [Space( 10f )]
    [Header( "Main Scene Stuff" )]
    public ParticleSystem dirtParticleSystem;
    public ParticleSystem stoneParticleSystem;
    public ParticleSystem sandParticleSystem;

    /// <summary>
    /// Set to jumpAnimTime when a Jump clip starts; Traveling waits for it to reach 0 before moving
    /// the character.
    /// </summary>
    private float curJumpAnimTime;

    /// <summary>
    /// Minimum seconds between dig side flips.
    /// </summary>
    private float mineTimer = 0.25f;

    /// <summary>
    /// HitGroundPlaySound plays only when this is at or below 0, then sets it to hitSoundCooldown;
    /// Update counts it down.
    /// </summary>
    private float curHitSoundCooldown = 0;

    public AudioSource dirtHitSound;
    public AudioSource stoneHitSound;
    public AudioSource sandstoneHitSound;
    public AudioSource magmaHitSound;
    public AudioSource explosionSound;

    /// <summary>
    /// Height added to the tunnel markers so characters stand above them.
    /// </summary>
    private float characterYOffset = 0.5f;
    /// <summary>
    /// Depth that SetPlayerZCoords forces on every character after it moves.
    /// </summary>
    private float characterZPos = 8f;

    /// <summary>
    /// Swap durations in seconds, in DigMode and in IdleMode.
    /// </summary>
    private float timeToSwitchCharacterDig = 1f;
    private float timeToSwitchCharacterCell = 1f;
    private float jumpAnimTime = 0.45f;
    private float hitSoundCooldown = 0.05f;

    public GroundType lastRockMining;
    /// <summary>
    /// Picks the particles, the sound and the HitGroundModifier; lastRockMining keeps the ground to
    /// go back to when the player leaves a rock trigger.
    /// </summary>
    public GroundType curRockMining;

    /// <summary>
    /// Side of the last dig clip, copied after each Mine; CheckMineAnimation plays the opposite
    /// side next.
    /// </summary>
    private PlayerAnimType lastDigAnim = PlayerAnimType.DigRight;

    /// <summary>
    /// Set by CheckMineAnimation and cleared by CheckAnimation on every Spine callback, so a dig
    /// clip continues only if a tap came since the last callback.
    /// </summary>
    private bool hasMinedThisAnim = false;

    public Transform tunnelEnd;
    public Transform tunnelStart;
    /// <summary>
    /// With characterYOffset, the dig target is tunnelEnd.y - 1 + 0.5, which is half a unit below
    /// the marker.
    /// </summary>
    private float tunnelEndYOffset = -1f;

    public float speed = 5f;
    /// <summary>
    /// Descent speed; ChangeState resets it to speed, and Traveling adds 8 units per second each
    /// second.
    /// </summary>
    private float downVelocity = 5f;

    /// <summary>
    /// While true, Update returns at once, so timers, particles, the multiplier and all movement
    /// freeze.
    /// </summary>
    private bool lockPlayerMovement = false;

    [Space( 10f )]
    public Transform multiplierPanel;
    public TextMesh depthMultiplierText;

    /// <summary>
    /// Scales each tap's depth; at least 1, raised per tap up to the maximum and decayed by Update.
    /// </summary>
    private float curDepthMultiplier = 1f;

    private float multiplierTimeToMove = 0.5f;
    /// <summary>
    /// Seconds left in the panel slide; above 0 means the panel is moving.
    /// </summary>
    private float curMultiplierTimeToMove = 0f;

    private Vector3 activeMultiplierPosition;
    /// <summary>
    /// The active slot comes from the layout in Start; the inactive slot is 10 units to its left.
    /// </summary>
    private Vector3 inactiveMultiplierPosition;

    /// <summary>
    /// Direction of the panel slide: true slides it in, false slides it out.
    /// </summary>
    private bool isMultiplierShowing;

    [Space( 10f )]
    private bool isEndGame;
    private float endGameTimer = 0.5f;
    private float curEndGameTimer;
    /// <summary>
    /// The end sequence turns the character half a turn about the view axis.
    /// </summary>
    private Quaternion endGameRotation = Quaternion.AngleAxis( 180, Vector3.forward );
    private Vector3 endGamePosition;

    #endregion Main Scene Stuff

    #endregion Private Fields

    /// <summary>
    /// Runs once: it focuses the camera, caches the Spine states, readies the particles, parks the
    /// multiplier panel off-screen, hides the sweat drops and sets the idle animation for known
    /// scenes.
    /// </summary>
    void Start()
    {
        gameCamera.FocusOnAnObject( GetPlayerTransform(), true );

        // Must come before any ChangeAnimation call, because ChangeAnimation drives the Spine
        // states cached here, which are null until then.
        InitCharacters();

        carrotParticles.InitParticles();
        textParticles.InitParticles();

        // Anchors the panel 0.5 and 1.5 from the camera's top-left corner; the local position this
        // gives becomes the on-screen slot.
        Utils.SetTransformRelativeToCorner( GUICorner.CORNER_TOP_LEFT, 0.5f, 1.5f, multiplierPanel, gameCamera.attachedCamera );
        activeMultiplierPosition = multiplierPanel.transform.localPosition;
        inactiveMultiplierPosition = activeMultiplierPosition + Vector3.left * 10f;
        // The panel starts hidden, and Update slides it in once a tap raises the multiplier above
        // 1.
        multiplierPanel.transform.localPosition = inactiveMultiplierPosition;

        smallSweatDropsObject.SetActive( false );
        mediumSweatDropsObject.SetActive( false );
        largeSweatDropsObject.SetActive( false );

        // For any other scene the looping idle clip set in InitCharacters keeps playing and the
        // recorded animation types keep their defaults.
        if( curScene == PlayerScene.MainMenu )
        {
            ChangeAnimation( PlayerAnimType.Idle );
            curDepthMultiplier = 1;
            depthMultiplierText.text = "x1.0";
        }
        else if( curScene == PlayerScene.Yard )
        {
            ChangeAnimation( PlayerAnimType.Idle );
        }
        else if( curScene == PlayerScene.Workshop )
        {
            ChangeAnimation( PlayerAnimType.Idle );
        }
    }

    /// <summary>
    /// Caches each character's Spine state and skeleton, routes their events to CheckAnimation,
    /// starts a looping idle on track 0, and places the active character at the tunnel start with
    /// the others at their idle markers.
    /// </summary>
    private void InitCharacters()
    {
        smallSpineAnimationState = smallSkeletonAnimation.AnimationState;
        smallSkeleton = smallSkeletonAnimation.Skeleton;

        // CheckAnimation runs when a clip finishes a cycle and when its track entry ends, and all
        // three characters feed the same handler.
        smallSpineAnimationState.Complete += CheckAnimation;
        smallSpineAnimationState.End += CheckAnimation;

        // Clears track 0 before starting the looping idle, so no earlier entry mixes into it.
        smallSpineAnimationState.SetEmptyAnimations( 0 );
        smallSpineAnimationState.SetAnimation( 0, smallIdleAnimationName, true );

        mediumSpineAnimationState = mediumSkeletonAnimation.AnimationState;
        mediumSkeleton = mediumSkeletonAnimation.Skeleton;

        mediumSpineAnimationState.Complete += CheckAnimation;
        mediumSpineAnimationState.End += CheckAnimation;

        mediumSpineAnimationState.SetEmptyAnimations( 0 );
        mediumSpineAnimationState.SetAnimation( 0, mediumIdleAnimationName, true );

        largeSpineAnimationState = largeSkeletonAnimation.AnimationState;
        largeSkeleton = largeSkeletonAnimation.Skeleton;

        largeSpineAnimationState.Complete += CheckAnimation;
        largeSpineAnimationState.End += CheckAnimation;

        largeSpineAnimationState.SetEmptyAnimations( 0 );
        largeSpineAnimationState.SetAnimation( 0, largeIdleAnimationName, true );

        // Gives the idle markers the shared depth, so positions later copied from them already
        // have it.
        smallCharacterIdle.transform.position = new Vector3( smallCharacterIdle.transform.position.x, smallCharacterIdle.transform.position.y, characterZPos );
        mediumCharacterIdle.transform.position = new Vector3( mediumCharacterIdle.transform.position.x, mediumCharacterIdle.transform.position.y, characterZPos );
        largeCharacterIdle.transform.position = new Vector3( largeCharacterIdle.transform.position.x, largeCharacterIdle.transform.position.y, characterZPos );

        // The active character starts at the height Traveling climbs to for IdleMode; a value
        // outside the three cases moves no character.
        switch( curCharacter )
        {
            case PlayerCharacter.Small:
                smallCharacter.transform.position = tunnelStart.position + Vector3.up * characterYOffset;
                mediumCharacter.transform.position = mediumCharacterIdle.transform.position;
                largeCharacter.transform.position = largeCharacterIdle.transform.position;

                break;
            case PlayerCharacter.Medium:
                smallCharacter.transform.position = smallCharacterIdle.transform.position;
                mediumCharacter.transform.position = tunnelStart.position + Vector3.up * characterYOffset;
                largeCharacter.transform.position = largeCharacterIdle.transform.position;
                break;
            case PlayerCharacter.Large:
                smallCharacter.transform.position = smallCharacterIdle.transform.position;
                mediumCharacter.transform.position = mediumCharacterIdle.transform.position;
                largeCharacter.transform.position = tunnelStart.position + Vector3.up * characterYOffset;
                break;

        }

        SetPlayerZCoords();
    }

    /// <summary>
    /// Every assignment through this setter notifies listeners; Update and ChangeState change the
    /// mode only through it.
    /// </summary>
    public PlayerMode PlayerMode
    {
        get => playerMode;
        private set
        {
            playerMode = value;
            OnPlayerModeChanged?.Invoke( value );
        }
    }

    /// <summary>
    /// Records the target and, for IdleMode or DigMode, enters Traveling so that Update moves the
    /// character before committing the target. Any other value is stored but leaves the mode as it
    /// is.
    /// </summary>
    public void ChangeState( PlayerMode newPlayerMode )
    {
        nextPlayerMode = newPlayerMode;

        switch( newPlayerMode )
        {
            case PlayerMode.IdleMode:
                PlayerMode = PlayerMode.Traveling;
                break;
            case PlayerMode.DigMode:
                PlayerMode = PlayerMode.Traveling;
                // Each descent starts at speed and then accelerates from there.
                downVelocity = speed;
                break;
        }
    }

    /// <summary>
    /// Emits numParticles from the system for the current ground; a ground outside the four cases
    /// emits nothing.
    /// </summary>
    public void HitGroundParticles( int numParticles )
    {
        switch( curRockMining )
        {
            case GroundType.Dirt:
                dirtParticleSystem.Emit( numParticles );
                break;

            case GroundType.Sandstone:
                sandParticleSystem.Emit( numParticles );
                break;

            case GroundType.Stone:
                stoneParticleSystem.Emit( numParticles );
                break;

            case GroundType.Magma:
                stoneParticleSystem.Emit( numParticles );
                break;
        }
    }

    /// <summary>
    /// Plays the current ground's hit sound only when the cooldown has run out, then sets the
    /// cooldown to 0.05 s; taps in between are silent. A ground outside the four cases neither
    /// plays nor resets the cooldown.
    /// </summary>
    public void HitGroundPlaySound()
    {
        switch( curRockMining )
        {
            case GroundType.Dirt:
                if( curHitSoundCooldown <= 0 )
                {
                    dirtHitSound.Play();
                    curHitSoundCooldown = hitSoundCooldown;
                }

                break;
            case GroundType.Sandstone:
                if( curHitSoundCooldown <= 0 )
                {
                    sandstoneHitSound.Play();
                    curHitSoundCooldown = hitSoundCooldown;
                }

                break;
            case GroundType.Stone:
                if( curHitSoundCooldown <= 0 )
                {
                    stoneHitSound.Play();
                    curHitSoundCooldown = hitSoundCooldown;
                }

                break;
            case GroundType.Magma:
                if( curHitSoundCooldown <= 0 )
                {
                    magmaHitSound.Play();
                    curHitSoundCooldown = hitSoundCooldown;
                }

                break;
        }
    }

    /// <summary>
    /// Scales a character's dig per tap by ground: Dirt 1, Sandstone 0.5, Stone 0.25, Magma 0.1,
    /// and 1 for anything else. For example a dig of 2 on stone becomes 0.5 before Mine adds the
    /// general dig.
    /// </summary>
    public float HitGroundModifier()
    {
        float mod = 1f;

        switch( curRockMining )
        {
            case GroundType.Dirt:
                break;

            case GroundType.Sandstone:
                mod = 0.5f;
                break;

            case GroundType.Stone:
                mod = 0.25f;
                break;

            case GroundType.Magma:
                mod = 0.1f;
                break;
        }

        return mod;
    }

    /// <summary>
    /// A blast digs GeneralDynamiteMined times the multiplier at once; it spends no stamina and
    /// does not check the mode.
    /// </summary>
    public void Dynamite()
    {
        HitGroundParticles( 500 );

        // Varies the pitch between 0.9 and 1.1 so repeated blasts sound different.
        explosionSound.pitch = 1 + UnityEngine.Random.Range( -0.1f, 0.1f );
        explosionSound.Play();

        gameManager.MineAmount( GameState.GeneralDynamiteMined * curDepthMultiplier );

        lastDepthTextParticle += GameState.GeneralDynamiteMined * curDepthMultiplier;

        // Moves the text emitter down by the blast depth; Update moves it back onto the character
        // at the end of the frame.
        textParticles.transform.position += Vector3.down * GameState.GeneralDynamiteMined * curDepthMultiplier;

        if( lastDepthTextParticle > 1f )
        {
            int depthInt = ( int ) lastDepthTextParticle;
            lastDepthTextParticle -= depthInt;
            textParticles.FireTextParticle( string.Format( "{0}ft", depthInt ) );
        }
    }

    /// <summary>
    /// Handles one tap: in DigMode it works out the depth from character stats, ground and stamina,
    /// scales it by the rising multiplier, reports it, and steps the dig animation.
    /// </summary>
    public void Mine()
    {
        // Taps during a swap are dropped, which also keeps stamina and the multiplier unchanged.
        if( isSwitchingCharacter ) return;

        float digPerTap = 0f;
        float staminaPerTap = 0f;
        float maxMultiplier = 0f;

        // Per-character stats; all three share GeneralMaxMultiplier.
        switch( curCharacter )
        {
            case PlayerCharacter.Small:
                digPerTap = GameState.smallPlayerDigPerTap;
                staminaPerTap = GameState.smallStaminaLostPerTap;
                maxMultiplier = GameState.GeneralMaxMultiplier;
                break;
            case PlayerCharacter.Medium:
                digPerTap = GameState.mediumPlayerDigPerTap;
                staminaPerTap = GameState.mediumStaminaLostPerTap;
                maxMultiplier = GameState.GeneralMaxMultiplier;
                break;
            case PlayerCharacter.Large:
                digPerTap = GameState.largePlayerDigPerTap;
                staminaPerTap = GameState.largeStaminaLostPerTap;
                maxMultiplier = GameState.GeneralMaxMultiplier;
                break;
        }

        // In any other mode the tap has no effect.
        if( PlayerMode == PlayerMode.DigMode )
        {
            float mod = digPerTap;

            mod *= HitGroundModifier();
            // The depth before the multiplier is digPerTap times the ground modifier plus the
            // general dig; with 2 on sandstone and a general dig of 1 it is 2 × 0.5 + 1 = 2.
            mod += GameState.GeneralDigPerTap;

            HitGroundParticles( 5 );

            HitGroundPlaySound();

            // When stamina cannot cover a tap, the tap still digs at a tenth of the depth and no
            // stamina is spent; 2 becomes 0.2.
            if( GetPlayerStamina() < staminaPerTap )
            {
                mod *= 0.1f;
            }
            else
            {
                SetPlayerStamina( GetPlayerStamina() - staminaPerTap );
            }

            // Only the active character's sweat drops change, and the 0.1 threshold is checked
            // after this tap's cost.
            if( GetPlayerStamina() < 0.1f )
            {
                if( curCharacter == PlayerCharacter.Small && !smallSweatDropsObject.activeSelf )
                {
                    smallSweatDropsObject.SetActive( true );
                }
                else if( curCharacter == PlayerCharacter.Medium && !mediumSweatDropsObject.activeSelf )
                {
                    mediumSweatDropsObject.SetActive( true );
                }
                else if( curCharacter == PlayerCharacter.Large && !largeSweatDropsObject.activeSelf )
                {
                    largeSweatDropsObject.SetActive( true );
                }
            }
            else
            {
                if( curCharacter == PlayerCharacter.Small && smallSweatDropsObject.activeSelf )
                {
                    smallSweatDropsObject.SetActive( false );
                }
                else if( curCharacter == PlayerCharacter.Medium && mediumSweatDropsObject.activeSelf )
                {
                    mediumSweatDropsObject.SetActive( false );
                }
                else if( curCharacter == PlayerCharacter.Large && largeSweatDropsObject.activeSelf )
                {
                    largeSweatDropsObject.SetActive( false );
                }
            }

            // Raises the multiplier by MultiplierPerTap, capped at the maximum.
            curDepthMultiplier = Mathf.Min( curDepthMultiplier + GameState.MultiplierPerTap, maxMultiplier );

            // Within 0.2 of the cap the text shows the cap itself; with a cap of 3, a value of
            // 2.85 reads x3.
            if( curDepthMultiplier > maxMultiplier - 0.2f )
            {
                depthMultiplierText.text = string.Format( "x{0}", maxMultiplier );
            }
            else
            {
                // Truncates to two decimals: 1.237 becomes 123, then 1.23.
                depthMultiplierText.text = string.Format( "x{0}", ( int ) ( curDepthMultiplier * 100 ) / 100f );
            }

            // The first tap that lifts the multiplier above 1 starts the slide-in; the flag keeps
            // later taps from restarting it.
            if( curDepthMultiplier > 1f && !isMultiplierShowing )
            {
                isMultiplierShowing = true;
                curMultiplierTimeToMove = multiplierTimeToMove;
            }

            gameManager.MineAmount( mod * curDepthMultiplier );

            lastDepthTextParticle += mod * curDepthMultiplier;

            // Puts the emitter at the character so the text appears there.
            textParticles.transform.position = GetPlayerTransform().position;

            // Only more than a whole foot fires; 0.7 then 0.6 gives 1.3, which fires 1ft and keeps
            // 0.3.
            if( lastDepthTextParticle > 1f )
            {
                int depthInt = ( int ) lastDepthTextParticle;
                lastDepthTextParticle -= depthInt;
                textParticles.FireTextParticle( string.Format( "{0}ft", depthInt ) );
            }

            // Steps the dig clip, then stores its side so the next flip goes the other way.
            CheckMineAnimation();

            switch( curCharacter )
            {
                case PlayerCharacter.Small:
                    lastDigAnim = smallCurAnimation;
                    break;
                case PlayerCharacter.Medium:
                    lastDigAnim = mediumCurAnimation;
                    break;
                case PlayerCharacter.Large:
                    lastDigAnim = largeCurAnimation;
                    break;
            }
        }
    }

    /// <summary>
    /// Returns the type last passed to ChangeAnimation for the active character, or Idle for a
    /// value outside the three cases.
    /// </summary>
    public PlayerAnimType GetCurrentPlayerAnim()
    {
        PlayerAnimType animType = PlayerAnimType.Idle;

        switch( curCharacter )
        {
            case PlayerCharacter.Small:
                animType = smallCurAnimation;
                break;
            case PlayerCharacter.Medium:
                animType = mediumCurAnimation;
                break;
            case PlayerCharacter.Large:
                animType = largeCurAnimation;
                break;
        }

        return animType;
    }

    /// <summary>
    /// Gets the current controlled player's stamina.
    /// </summary>
    /// <returns>The player stamina.</returns>
    public float GetPlayerStamina()
    {
        return GetPlayerStamina( curCharacter );
    }

    /// <summary>
    /// Gets the specified character's player stamina.
    /// </summary>
    /// <returns>The player stamina.</returns>
    /// <param name="playerCharacter">Player character.</param>
    public float GetPlayerStamina( PlayerCharacter playerCharacter )
    {
        // Stamina lives in static GameState, so it carries across instances of this component; a
        // value outside the three cases reads as 0.
        switch( playerCharacter )
        {
            case PlayerCharacter.Small:
                return GameState.smallStamina;
            case PlayerCharacter.Medium:
                return GameState.mediumStamina;
            case PlayerCharacter.Large:
                return GameState.largeStamina;
        }

        return 0;
    }

    public void SetPlayerStamina( float value )
    {
        SetPlayerStamina( curCharacter, value );
    }

    /// <summary>
    /// Stores the value as given and redraws the matching bar. Update adds recovery only while a
    /// value is at or below 1, so stamina can end slightly above 1.
    /// </summary>
    public void SetPlayerStamina( PlayerCharacter playerCharacter, float value )
    {
        switch( playerCharacter )
        {
            case PlayerCharacter.Small:
                GameState.smallStamina = value;
                gameManager.staminaBarSmall.SetHorizBarAtValue( value, false );
                break;
            case PlayerCharacter.Medium:
                GameState.mediumStamina = value;
                gameManager.staminaBarMedium.SetHorizBarAtValue( value, false );
                break;
            case PlayerCharacter.Large:
                GameState.largeStamina = value;
                gameManager.staminaBarLarge.SetHorizBarAtValue( value, false );
                break;
        }
    }

    /// <summary>
    /// Gets the player's transform.
    /// </summary>
    /// <returns>The player transform.</returns>
    public Transform GetPlayerTransform()
    {
        return GetPlayerTransform( curCharacter );
    }

    /// <summary>
    /// Gets the specified character's transform.
    /// </summary>
    /// <returns>The player transform.</returns>
    /// <param name="playerCharacter">Player character.</param>
    public Transform GetPlayerTransform( PlayerCharacter playerCharacter )
    {
        // Returns null for a value outside the three cases.
        Transform playerTransform = null;

        switch( playerCharacter )
        {
            case PlayerCharacter.Small:
                playerTransform = smallCharacter.transform;
                break;
            case PlayerCharacter.Medium:
                playerTransform = mediumCharacter.transform;
                break;
            case PlayerCharacter.Large:
                playerTransform = largeCharacter.transform;
                break;
        }

        return playerTransform;
    }

    /// <summary>
    /// Returns the idle marker for the character, or null for a value outside the three cases.
    /// </summary>
    public Transform GetPlayerIdlePosition( PlayerCharacter playerCharacter )
    {
        Transform idlePosition = null;

        switch( playerCharacter )
        {
            case PlayerCharacter.Small:
                idlePosition = smallCharacterIdle;
                break;
            case PlayerCharacter.Medium:
                idlePosition = mediumCharacterIdle;
                break;
            case PlayerCharacter.Large:
                idlePosition = largeCharacterIdle;
                break;
        }

        return idlePosition;
    }

    /// <summary>
    /// Starts a timed swap of the active character; Update moves both characters and finishes the
    /// swap.
    /// </summary>
    public void SwitchCharacter( PlayerCharacter toCharacter )
    {
        // A swap is ignored if it targets the current character, if a swap is already running, or
        // while Traveling.
        if( curCharacter == toCharacter || isSwitchingCharacter || PlayerMode == PlayerMode.Traveling ) return;

        prevCharacter = curCharacter;
        curCharacter = toCharacter;
        isSwitchingCharacter = true;

        // In DigMode the outgoing character rises from its dig spot to 8 units above while the
        // incoming one comes down to the spot, with the camera held still.
        if( PlayerMode == PlayerMode.DigMode )
        {
            curDigPosition = GetPlayerTransform( prevCharacter ).transform.position;
            exitDigPosition = curDigPosition + Vector3.up * 8f;
            gameCamera.LockCamera();
            curTimeToSwitchCharacter = timeToSwitchCharacterDig;
        }
        else if( PlayerMode == PlayerMode.IdleMode )
        {
            gameCamera.LockCamera();
            curTimeToSwitchCharacter = timeToSwitchCharacterCell;
            beforeDigPosition = GetPlayerTransform( prevCharacter ).transform.position;
        }
    }

    /// <summary>
    /// From Idle or Jump it starts DigLeft at once. While digging it flips from lastDigAnim only
    /// after mineTimer has run out, and otherwise lets the clip play on.
    /// </summary>
    public void CheckMineAnimation()
    {
        PlayerAnimType lastAnimType = GetCurrentPlayerAnim();

        // This test reads the recorded current animation, while the flip tests read lastDigAnim.
        if( lastAnimType == PlayerAnimType.Idle || lastAnimType == PlayerAnimType.Jump )
        {
            ChangeAnimation( PlayerAnimType.DigLeft );
            curMineTimer = mineTimer;
        }
        else if( lastDigAnim == PlayerAnimType.DigLeft && curMineTimer <= 0 )
        {
            ChangeAnimation( PlayerAnimType.DigRight );
            curMineTimer = mineTimer;
        }
        else if( lastDigAnim == PlayerAnimType.DigRight && curMineTimer <= 0 )
        {
            ChangeAnimation( PlayerAnimType.DigLeft );
            curMineTimer = mineTimer;
        }

        // Tells CheckAnimation a tap arrived during this clip, so the dig continues when the clip
        // ends.
        hasMinedThisAnim = true;
    }

    /// <summary>
    /// Update then turns the character half a turn over endGameTimer and afterwards moves it right
    /// by 1 unit per second.
    /// </summary>
    public void StartEndSequence()
    {
        curEndGameTimer = endGameTimer;
        isEndGame = true;
    }

    #region Player Movement Toggle

    /// <summary>
    /// Freezes all of Update until UnlockPlayerMovement is called.
    /// </summary>
    public void LockPlayerMovement()
    {
        lockPlayerMovement = true;
    }

    public void UnlockPlayerMovement()
    {
        lockPlayerMovement = false;
    }

    #endregion

    /// <summary>
    /// Per frame it advances the emitters and cooldowns, decays the multiplier, runs either the end
    /// sequence or the current mode's movement, slides the panel and puts the emitters on the
    /// character.
    /// </summary>
    void Update()
    {
        // Returning here also stops the timers, so they resume where they stopped.
        if( lockPlayerMovement )
        {
            return;
        }

        carrotParticles.UpdateCarrotParticles();
        textParticles.UpdateTextParticles();

        if( curHitSoundCooldown > 0 )
        {
            curHitSoundCooldown -= Time.deltaTime;
        }

        // Decays the multiplier at MultiplierCooldownPerSecond; from 2 at 0.5 per second it
        // reaches 1 after 2 seconds. The showing flag keeps this running at 1 so the panel can
        // still be hidden.
        if( curDepthMultiplier > 1f || isMultiplierShowing )
        {
            curDepthMultiplier -= GameState.MultiplierCooldownPerSecond * Time.deltaTime;

            depthMultiplierText.text = string.Format( "x{0}", ( int ) ( curDepthMultiplier * 100 ) / 100f );

            // Clamps the multiplier at 1, since decay can overshoot below it within a frame.
            if( curDepthMultiplier <= 1f )
            {
                curDepthMultiplier = 1f;
                depthMultiplierText.text = "x1.0";

                // The panel is hidden only when it is not already sliding, or the slide direction
                // would flip partway through; while it slides in, this is tried again each frame.
                if( isMultiplierShowing && curMultiplierTimeToMove <= 0f )
                {
                    isMultiplierShowing = false;
                    curMultiplierTimeToMove = multiplierTimeToMove;
                }
            }
        }

        if( isEndGame )
        {
            if( curEndGameTimer > 0 )
            {
                // percent falls from 1 to 0, so the turn goes forward; with 0.25 s left of 0.5 it
                // is halfway, a quarter turn.
                float percent = curEndGameTimer / endGameTimer;

                GetPlayerTransform().rotation = Quaternion.Slerp( Quaternion.identity, endGameRotation, 1f - percent );

                curEndGameTimer -= Time.deltaTime;

                // Snaps to the exact final rotation when the timer overshoots.
                if( curEndGameTimer < 0 )
                {
                    curEndGameTimer = 0;
                    GetPlayerTransform().rotation = endGameRotation;
                }
            }
            else
            {
                GetPlayerTransform().position += Vector3.right * Time.deltaTime;
                SetPlayerZCoords();
            }
        }
        else
        {
            switch( PlayerMode )
            {
                case PlayerMode.DigMode:
                    if( isSwitchingCharacter )
                    {
                        // t rises from 0 to 1 as the timer runs out; halfway through, both
                        // characters are 4 units above the dig spot, passing each other.
                        float t = 1f - ( curTimeToSwitchCharacter / timeToSwitchCharacterDig );

                        curTimeToSwitchCharacter -= Time.deltaTime;

                        // On completion the incoming character takes the dig spot, the outgoing
                        // one returns to its idle marker and the camera follows the new character.
                        if( curTimeToSwitchCharacter <= 0 )
                        {
                            isSwitchingCharacter = false;
                            GetPlayerTransform( curCharacter ).transform.position = curDigPosition;
                            GetPlayerTransform( prevCharacter ).transform.position = GetPlayerIdlePosition( prevCharacter ).position;
                            SetPlayerZCoords();
                            gameCamera.FocusOnAnObject( GetPlayerTransform( curCharacter ).transform, true );
                            gameCamera.UnlockCamera();
                        }
                        else
                        {
                            GetPlayerTransform( curCharacter ).transform.position = Vector3.Lerp( curDigPosition, exitDigPosition, 1f - t );
                            GetPlayerTransform( prevCharacter ).transform.position = Vector3.Lerp( curDigPosition, exitDigPosition, t );
                            SetPlayerZCoords();
                        }
                    }
                    else
                    {
                        // Adopts the ground under the character's height for Dirt, Sandstone and
                        // Magma; Stone tiles are skipped here, so Stone comes only from rock
                        // triggers.
                        GroundTile groundTile = levelGenerator.YPosToTile( GetPlayerTransform().position.y );

                        if( groundTile != null )
                        {
                            if( groundTile.type == GroundType.Dirt || groundTile.type == GroundType.Sandstone || groundTile.type == GroundType.Magma )
                            {
                                curRockMining = groundTile.type;
                            }
                        }

                        Vector3 endTile = tunnelEnd.transform.position + Vector3.up * tunnelEndYOffset + Vector3.up * characterYOffset;
                        endTile.z = GetPlayerTransform().position.z;

                        // Closes 80% of the remaining gap each frame, not each second; a gap of 10
                        // becomes 2, then 0.4.
                        endTile = Vector3.Lerp( GetPlayerTransform().position, endTile, 0.8f );

                        GetPlayerTransform().position = endTile;
                    }

                    // In DigMode only the characters on the bench recover, and each only while at
                    // or below 1.
                    if( curCharacter != PlayerCharacter.Small && GetPlayerStamina( PlayerCharacter.Small ) <= 1f )
                        SetPlayerStamina( PlayerCharacter.Small, GetPlayerStamina( PlayerCharacter.Small ) + GameState.smallStaminaRecoveryPerSecond * Time.deltaTime );
                    if( curCharacter != PlayerCharacter.Medium && GetPlayerStamina( PlayerCharacter.Medium ) <= 1f )
                        SetPlayerStamina( PlayerCharacter.Medium, GetPlayerStamina( PlayerCharacter.Medium ) + GameState.mediumStaminaRecoveryPerSecond * Time.deltaTime );
                    if( curCharacter != PlayerCharacter.Large && GetPlayerStamina( PlayerCharacter.Large ) <= 1f )
                        SetPlayerStamina( PlayerCharacter.Large, GetPlayerStamina( PlayerCharacter.Large ) + GameState.largeStaminaRecoveryPerSecond * Time.deltaTime );
                    break;

                case PlayerMode.IdleMode:
                    if( isSwitchingCharacter )
                    {
                        // Same timing as the dig swap, but the incoming character travels from its
                        // idle marker to beforeDigPosition and the outgoing one the other way.
                        float t = 1f - ( curTimeToSwitchCharacter / timeToSwitchCharacterCell );
                        curTimeToSwitchCharacter -= Time.deltaTime;

                        if( curTimeToSwitchCharacter <= 0 )
                        {
                            isSwitchingCharacter = false;
                            GetPlayerTransform( curCharacter ).transform.position = beforeDigPosition;
                            GetPlayerTransform( prevCharacter ).transform.position = GetPlayerIdlePosition( prevCharacter ).position;

                            gameCamera.FocusOnAnObject( GetPlayerTransform( curCharacter ).transform, true );
                            gameCamera.UnlockCamera();
                            SetPlayerZCoords();
                        }
                        else
                        {
                            GetPlayerTransform( curCharacter ).transform.position = Vector3.Lerp( beforeDigPosition, GetPlayerIdlePosition( curCharacter ).position, 1f - t );
                            GetPlayerTransform( prevCharacter ).transform.position = Vector3.Lerp( beforeDigPosition, GetPlayerIdlePosition( prevCharacter ).position, t );
                            SetPlayerZCoords();
                        }
                    }

                    // In IdleMode all three recover, including the active one.
                    if( GetPlayerStamina( PlayerCharacter.Small ) <= 1f )
                        SetPlayerStamina( PlayerCharacter.Small, GetPlayerStamina( PlayerCharacter.Small ) + GameState.smallStaminaRecoveryPerSecond * Time.deltaTime );
                    if( GetPlayerStamina( PlayerCharacter.Medium ) <= 1f )
                        SetPlayerStamina( PlayerCharacter.Medium, GetPlayerStamina( PlayerCharacter.Medium ) + GameState.mediumStaminaRecoveryPerSecond * Time.deltaTime );
                    if( GetPlayerStamina( PlayerCharacter.Large ) <= 1f )
                        SetPlayerStamina( PlayerCharacter.Large, GetPlayerStamina( PlayerCharacter.Large ) + GameState.largeStaminaRecoveryPerSecond * Time.deltaTime );
                    break;

                case PlayerMode.Traveling:
                    Transform playerTransform = GetPlayerTransform();

                    if( nextPlayerMode == PlayerMode.DigMode )
                    {
                        // Waits for the jump clip's time to run out before moving.
                        if( curJumpAnimTime > 0 )
                        {
                            curJumpAnimTime -= Time.deltaTime;
                        }
                        else
                        {
                            // A positive diff means the character is above the dig target; it
                            // falls faster and faster, starting at speed and gaining 8 units per
                            // second each second.
                            float diff = playerTransform.position.y - ( tunnelEnd.position.y + tunnelEndYOffset + characterYOffset );

                            if( diff > 0 )
                            {
                                playerTransform.position += Vector3.down * downVelocity * Time.deltaTime;
                                downVelocity += 8f * Time.deltaTime;
                            }
                            else
                            {
                                // Snaps exactly onto the target, commits the mode and puffs dirt.
                                playerTransform.position = new Vector3( playerTransform.position.x, tunnelEnd.position.y + tunnelEndYOffset + characterYOffset, playerTransform.position.z );
                                PlayerMode = nextPlayerMode;
                                dirtParticleSystem.Emit( 5 );
                            }
                        }
                    }
                    else if( nextPlayerMode == PlayerMode.IdleMode )
                    {
                        if( curJumpAnimTime > 0 )
                        {
                            curJumpAnimTime -= Time.deltaTime;
                        }
                        else
                        {
                            // Climbs at constant speed until it reaches the tunnel-start height,
                            // then snaps to it and commits.
                            float diff = ( tunnelStart.position.y + characterYOffset ) - playerTransform.position.y;

                            if( diff > 0 )
                            {
                                playerTransform.position += Vector3.up * speed * Time.deltaTime;
                            }
                            else
                            {
                                playerTransform.position = new Vector3( playerTransform.position.x, tunnelStart.position.y + characterYOffset, playerTransform.position.z );
                                PlayerMode = nextPlayerMode;
                            }
                        }
                    }

                    SetPlayerZCoords();
                    break;
            }
        }

        // t falls from 1 to 0 and is forced to 0 on the last step so the panel lands exactly. With
        // 0.25 s left of 0.5, the panel is halfway either way.
        if( curMultiplierTimeToMove > 0f )
        {
            float t = curMultiplierTimeToMove / multiplierTimeToMove;
            curMultiplierTimeToMove -= Time.deltaTime;
            if( curMultiplierTimeToMove <= 0 ) t = 0f;

            if( isMultiplierShowing )
            {
                multiplierPanel.transform.localPosition = Vector3.Lerp( inactiveMultiplierPosition, activeMultiplierPosition, 1f - t );
            }
            else
            {
                multiplierPanel.transform.localPosition = Vector3.Lerp( inactiveMultiplierPosition, activeMultiplierPosition, t );
            }
        }

        if( curMineTimer > 0 )
        {
            curMineTimer -= Time.deltaTime;
        }

        // Runs after all movement this frame, so the emitters follow the character's final
        // position and drop any offset Dynamite gave them.
        carrotParticles.transform.position = GetPlayerTransform().position;
        textParticles.transform.position = GetPlayerTransform().position;
    }

    /// <summary>
    /// Plays an animation type on the active character's track 0: Idle loops, while digs and Jump
    /// play once, and Jump also starts the travel delay. LiftWeights, Lever and LeverHard are only
    /// recorded, and the call needs the Spine states cached by InitCharacters.
    /// </summary>
    public void ChangeAnimation( PlayerAnimType animType )
    {
        Spine.Unity.SkeletonAnimation skeletonAnimation = null;
        Spine.AnimationState spineAnimationState = null;
        Spine.Skeleton skeleton = null;

        string idleAnimationName = string.Empty;
        string leftMineAnimationName = string.Empty;
        string rightMineAnimationName = string.Empty;
        string jumpAnimationName = string.Empty;

        switch( curCharacter )
        {
            case PlayerCharacter.Small:
                skeletonAnimation = smallSkeletonAnimation;
                spineAnimationState = smallSpineAnimationState;
                skeleton = smallSkeleton;
                // The type is recorded before playing, so a callback raised by SetAnimation
                // already sees it.
                smallCurAnimation = animType;

                idleAnimationName = smallIdleAnimationName;
                leftMineAnimationName = smallLeftMineAnimationName;
                rightMineAnimationName = smallRightMineAnimationName;
                jumpAnimationName = smallJumpAnimationName;

                break;
            case PlayerCharacter.Medium:
                skeletonAnimation = mediumSkeletonAnimation;
                spineAnimationState = mediumSpineAnimationState;
                skeleton = mediumSkeleton;
                mediumCurAnimation = animType;

                idleAnimationName = mediumIdleAnimationName;
                leftMineAnimationName = mediumLeftMineAnimationName;
                rightMineAnimationName = mediumRightMineAnimationName;
                jumpAnimationName = mediumJumpAnimationName;

                break;
            case PlayerCharacter.Large:
                skeletonAnimation = largeSkeletonAnimation;
                spineAnimationState = largeSpineAnimationState;
                skeleton = largeSkeleton;
                largeCurAnimation = animType;

                idleAnimationName = largeIdleAnimationName;
                leftMineAnimationName = largeLeftMineAnimationName;
                rightMineAnimationName = largeRightMineAnimationName;
                jumpAnimationName = largeJumpAnimationName;
                break;
        }

        switch( animType )
        {
            case PlayerAnimType.Idle:
                spineAnimationState.SetAnimation( 0, idleAnimationName, true );
                break;
            case PlayerAnimType.DigLeft:
                spineAnimationState.SetAnimation( 0, leftMineAnimationName, false );
                break;
            case PlayerAnimType.DigRight:
                spineAnimationState.SetAnimation( 0, rightMineAnimationName, false );
                break;
            case PlayerAnimType.Jump:
                spineAnimationState.SetAnimation( 0, jumpAnimationName, false );
                curJumpAnimTime = jumpAnimTime;
                break;
            case PlayerAnimType.LiftWeights:
                break;
            case PlayerAnimType.Lever:
                break;
            case PlayerAnimType.LeverHard:
                break;
        }
    }

    /// <summary>
    /// Records LiftWeights for the active character unless it is already recorded; no clip is
    /// played.
    /// </summary>
    public void SetWeightsAnim( float strengthValue )
    {
        if( GetCurrentPlayerAnim() != PlayerAnimType.LiftWeights )
        {
            ChangeAnimation( PlayerAnimType.LiftWeights );
        }

        strengthValue = Mathf.Min( 1f, strengthValue );
    }

    /// <summary>
    /// Spine callback for every character's state, but it acts on the active character's recorded
    /// animation. An ended dig continues on the other side if a tap came during it and mineTimer
    /// has run out, or returns to Idle; Jump returns to Idle.
    /// </summary>
    void CheckAnimation( Spine.TrackEntry trackEntry )
    {
        switch( GetCurrentPlayerAnim() )
        {
            case PlayerAnimType.Idle:
                break;
            case PlayerAnimType.DigLeft:
                // While mineTimer is still running the dig clip is left as it is, even without a
                // new tap.
                if( curMineTimer <= 0 )
                {
                    if( hasMinedThisAnim )
                    {
                        ChangeAnimation( PlayerAnimType.DigRight );
                        curMineTimer = mineTimer;
                    }
                    else
                    {
                        ChangeAnimation( PlayerAnimType.Idle );
                    }
                }
                break;
            case PlayerAnimType.DigRight:
                if( curMineTimer <= 0 )
                {
                    if( hasMinedThisAnim )
                    {
                        ChangeAnimation( PlayerAnimType.DigLeft );
                        curMineTimer = mineTimer;
                    }
                    else
                    {
                        ChangeAnimation( PlayerAnimType.Idle );
                    }
                }
                break;
            case PlayerAnimType.Lever:
            case PlayerAnimType.LeverHard:
                break;
            case PlayerAnimType.Jump:
                ChangeAnimation( PlayerAnimType.Idle );
                break;
            case PlayerAnimType.LiftWeights:
                break;
        }

        // Cleared on every callback, so each continuation needs a new tap.
        hasMinedThisAnim = false;
    }

    /// <summary>
    /// The previous ground type is saved before the rock's type replaces it, so leaving the rock
    /// restores it. A second digger entering while on stone (as two diggers cross in a switch)
    /// keeps the ground saved before the stone.
    /// </summary>
    void OnTriggerEnter2D( Collider2D other )
    {
        if( curRockMining != GroundType.Stone )
        {
            lastRockMining = curRockMining;
        }

        // Only colliders tagged Rock change the ground, which is taken from their GroundTile.
        if( other.tag == "Rock" )
        {
            GroundTile groundTile = other.GetComponent<GroundTile>();

            Debug.Log( "Started Mining Stone" );
            curRockMining = groundTile.type;
        }
    }

    /// <summary>
    /// Leaving a rock brings back the ground saved when it was entered.
    /// </summary>
    void OnTriggerExit2D( Collider2D other )
    {
        if( other.tag == "Rock" )
        {
            curRockMining = lastRockMining;
            Debug.Log( "Stopped Mining Stone" );
        }
    }

    /// <summary>
    /// Forces the shared depth on all three characters while keeping x and y, because positions
    /// taken from markers and interpolation can carry other depths.
    /// </summary>
    void SetPlayerZCoords()
    {
        smallCharacter.transform.position = new Vector3( smallCharacter.transform.position.x, smallCharacter.transform.position.y, characterZPos );
        mediumCharacter.transform.position = new Vector3( mediumCharacter.transform.position.x, mediumCharacter.transform.position.y, characterZPos );
        largeCharacter.transform.position = new Vector3( largeCharacter.transform.position.x, largeCharacter.transform.position.y, characterZPos );
    }
}
