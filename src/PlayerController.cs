/*
 * Drives a 2D platformer character through Unity callbacks. Update reads one player's input into
 * per-frame flags and a short jump-press history. FixedUpdate turns those flags into a Rigidbody2D
 * velocity on each physics step. While a jump runs, vertical speed is the height change along
 * jumpHeightCurve between two timer samples; spring jumps, pillar launches and antigrav rescale
 * those heights, and after the jump ends speed falls by a fixed step. Collision callbacks,
 * raycasts and short coroutines keep grounded, terrain contact and the coyote-jump window current.
 * GameManager and LevelController events add or clear equipment and socks and switch physics
 * simulation on; the handlers subscribed in Awake and Start are removed in OnDestroy and
 * OnDisable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;
using SuperFunctions;
using BrariZo;

public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// Sorting orders for the sock in front (3) and the sock behind (-2). The facingRight setter
    /// swaps them between the two socks, and it scales the rear sock's colour by dimmedColor.
    /// </summary>
    private int leftSockOrderInLayer = 3;
    private int rightSockOrderInLayer = -2;
    private float dimmedColor = 0.8f;

    /// <summary>
    /// Written in several places: FixedUpdate, the collision callbacks, the Timer built in Start,
    /// OnGroundCheck and the shuttle methods. Whichever writes last wins until the next FixedUpdate
    /// recomputes it.
    /// </summary>
    public bool grounded
    {
        get;
        set;
    }
    private bool groundedLastFrame;

	[HideInInspector]
	public PlayerReference playerData = new PlayerReference();

    /// <summary>
    /// jumping is true while jumpHeightCurve drives vertical speed. It is cleared when the
    /// jump-ending rule in FixedUpdate fires, on a ceiling hit, or on landing.
    /// </summary>
    private bool jumping;
    private bool jumpedLastFrame;
    private bool jumpedThisFrame;
    private bool falling;
    /// <summary>
    /// When set, the upward cap after a jump is ceilingBumpSpeed instead of
    /// maxJumpSpeedAfterLaunch. Landing clears it.
    /// </summary>
    private bool fallingDueToCeilingHit;
    private bool turning;
    private bool ducking;
    private bool duckedThisFrame;
    private bool duckedLastFrame;
	private bool landing;
	private bool landedThisFrame;
    private bool landedLastFrame;
    /// <summary>
    /// While true, isAirborne reports false and clears isSpringJumping, so timeSpentAirborne resets
    /// each step.
    /// </summary>
    public bool onALift;
    [HideInInspector]
    public bool stunned;

    [Header("Anatomy")]
    public GameObject bodySpritesParent;
    /// <summary>
    /// Captured in Awake before any flip. Every flip writes either (x, y, 1) or (-x, y, 1) from
    /// this value, so the sprite's size never drifts from repeated flips.
    /// </summary>
    protected Vector3 baseSpritesObjectSize;
    private Rigidbody2D body;
    [SerializeField] private GameObject body_nosatchel;
    [SerializeField] private GameObject bodySprite;

    [Header("Feet")]
    [SerializeField] private GameObject leftFoot;
    [SerializeField] private SpriteRenderer leftSock;
    [SerializeField] private SpriteRenderer leftBoot;
    [SerializeField] private GameObject rightFoot;
    [SerializeField] private SpriteRenderer rightSock;
    [SerializeField] private SpriteRenderer rightBoot;

    [Header("Physics")]
    public LayerMask groundedLayers;

    [Header("Input")]
    public int playerID;
    /// <summary>
    /// Copied from inputVector.x each physics step. This is the speed that SmoothDamp eases toward.
    /// </summary>
    private float targetHorizontalSpeed;
    [NonSerialized]
    public float currentHorizontalSpeed;
    [NonSerialized]
    public float currentHorizontalAcceleration;
    [NonSerialized]
    public bool beltVelocityAfterEffectInEffect;
    [NonSerialized]
    public bool pillarVelocityModifyAfterEffect;
    /// <summary>
    /// The x component is already a speed: raw axis × maxSpeed × speedMultipliers[tier]. For
    /// example, an axis of 1, maxSpeed 10 and a multiplier of 0.8 give 8. The y component is always
    /// 0.
    /// </summary>
    private Vector2 inputVector = Vector2.zero;

    [Header("Horizontal Movement")]
    public float maxSpeed = 10.0f;
    public float speedAccel = 4.0f;
    public float decelerationBonus = 1.0f;
    /// <summary>
    /// Indexed by currentWeightTierInt, so it needs an entry for every tier
    /// GameManager.satchelWeightInt can report. The same holds for jumpHeights,
    /// jumpSpeedMultipiliers and antiGravJumpBoosts.
    /// </summary>
    [SerializeField] private float[] speedMultipliers = new float[7];
    [NonSerialized]
    public Vector2 beltVelocityModify = Vector2.zero;
    [NonSerialized]
    public Vector2 liftVelocityModify = Vector2.zero;
    [NonSerialized]
    public Vector2 landingVelocityModify = Vector2.zero;
    private bool facingRightLastFrame = true;
    [NonSerialized]
    public bool _facingRight = true;
    /// <summary>
    /// Every assignment reruns the full layout, even if the value is unchanged. It moves the socks
    /// to the matching feet, swaps their sorting orders, dims the rear sock, mirrors the key card
    /// and flips the body sprites. The Timer created in Start reassigns this property to itself for
    /// that reason.
    /// </summary>
    public bool facingRight
    {
        get { return _facingRight; }
        set
        {
            _facingRight = value;
            satchelRight.enabled = value;
            satchelLeft.enabled = !value;
            // Facing right, the left sock sits in front at full white and the right sock sits
            // behind, dimmed.
            if (value == true)
            {
                keyCard.transform.localScale = Vector2.one;
                leftSock.transform.parent = leftFoot.transform;
                leftSock.sortingOrder = leftSockOrderInLayer;
                rightSock.transform.parent = rightFoot.transform;
                rightSock.sortingOrder = rightSockOrderInLayer;

                leftSock.color = Color.white;
                // Multiplying a Color scales alpha as well, so white × 0.8 would leave the sock
                // 80% opaque. The alpha is put back afterwards.
                rightSock.color = Color.white * dimmedColor;
                // Keep alpha at 1
                Color tmpRightSockColor = rightSock.color;
                tmpRightSockColor.a = 1f;
                rightSock.color = tmpRightSockColor;

                // Flip the body.
                bodySpritesParent.transform.localScale = new Vector3(baseSpritesObjectSize.x, baseSpritesObjectSize.y, 1f);
            }
            else
            {
                // Mirrored case. Each sock is moved onto the opposite foot, so the left-sock
                // renderer rides the right foot and keeps the front sorting order.
                keyCard.transform.localScale = new Vector2(-1, 1);
                leftSock.transform.parent = rightFoot.transform;
                leftSock.sortingOrder = rightSockOrderInLayer;
                rightSock.transform.parent = leftFoot.transform;
                rightSock.sortingOrder = leftSockOrderInLayer;

                leftSock.color = Color.white * dimmedColor;
                rightSock.color = Color.white;
                // Keep alpha at 1
                Color tmpLeftSockColor = leftSock.color;
                tmpLeftSockColor.a = 1f;
                leftSock.color = tmpLeftSockColor;

                // Flip the body.
                bodySpritesParent.transform.localScale = new Vector3(-baseSpritesObjectSize.x, baseSpritesObjectSize.y, 1f);
            }

            // Assigning transform.parent keeps the world pose. Zeroing the local position,
            // rotation and scale snaps each sock onto its new foot's origin.
            leftSock.transform.localPosition = Vector2.zero;
            leftSock.transform.localEulerAngles = Vector2.zero;
            leftSock.transform.localScale = Vector3.one;

            rightSock.transform.localPosition = Vector2.zero;
            rightSock.transform.localEulerAngles = Vector2.zero;
            rightSock.transform.localScale = Vector3.one;
        }
    }

    [Header("Jump")]
    [SerializeField] private AnimationCurve jumpHeightCurve;
	[NonSerialized]
	public float currentVerticalSpeed;
    [NonSerialized]
    public float previousVerticalSpeed;
    public Vector2 finalVelocity;
    /// <summary>
    /// Subtracted once per physics step, not scaled by the step time. With previous speed 4 and a
    /// value of 2, the speed goes 2, 0, -2… until it reaches -maxFallSpeed.
    /// </summary>
    [SerializeField] private float fallAcceleration = 2.0f;
    /// <summary>
    /// Multiplies the curve's value for each weight tier. Entry 0 is also the baseline in the
    /// timer-speed formula in FixedUpdate. Awake publishes this array through the static
    /// JumpHeights.
    /// </summary>
    [SerializeField] private float[] jumpHeights = new float[7];
    [SerializeField] private float[] jumpSpeedMultipiliers = new float[7];
    public float maxFallSpeed = 5.0f;
    [Tooltip("When the player has let go of the jump button, this is the maximum speed Sprocket can ascend.")]
    [SerializeField] private float maxJumpSpeedAfterLaunch = 10.0f;
    /// <summary>
    /// Used twice: as the vertical speed set on a ceiling hit, and as the upward cap while
    /// fallingDueToCeilingHit is true.
    /// </summary>
    [SerializeField] private float ceilingBumpSpeed = 2.0f;
    public static float[] JumpHeights;
    [Tooltip("Flattens the lower jumping time at higher weights. The jumping time is based on the first height divided by the current height.")]
    [SerializeField] private float jumpSpeedFlattener = 5.0f;
    private float jumpTimer;
    /// <summary>
    /// Counts the yields in CoyoteJumpCheck, which are rendered frames rather than physics steps.
    /// </summary>
    [SerializeField] private int coyoteJumpFrames = 3;
    private bool canCoyoteJump;
    /// <summary>
    /// The maximum number of entries kept in pressedJumpButtonBufferFrames. Update adds one entry
    /// per rendered frame. With a limit of 0 the list is emptied right after each add.
    /// </summary>
    public int jumpBufferFrameLimit;
    [HideInInspector]
    public List<bool> pressedJumpButtonBufferFrames = new List<bool>();
    private bool pressedJumpButtonInBufferFrame;
    /// <summary>
    /// hasPillarLaunchCharge is set by PillarLaunch. isPillarLaunching selects the success heights,
    /// and failedPillarLaunching selects the weaker heights while a late jump press can still
    /// upgrade them.
    /// </summary>
    private bool hasPillarLaunchCharge;
    private bool isPillarLaunching;
    private bool failedPillarLaunching;
    [Header("Pillar Launch")]
    [SerializeField] private float pillarLaunchFailureMultiplier = 0.2f;
    [SerializeField] private float pillarLaunchFailureAddition = 9.0f;
    [SerializeField] private float pillarLaunchSuccessMultiplier = 0.2f;
    [SerializeField] private float pillarLaunchSuccessAddition = 13.0f;
    [SerializeField] private float pillarLaunchFailureTimeMultiplier = 1.0f;
    [SerializeField] private float pillarLaunchSuccessTimeMultiplier = 1.0f;
    /// <summary>
    /// The number of physics steps in a failed pillar launch during which the charge stays, so a
    /// jump press can still turn it into a full launch.
    /// </summary>
    [SerializeField] private int failedPillarLaunchBuffer = 3;
    private int failedPillarLaunchCheckFrameCounter;
    /// <summary>
    /// Supplied by PillarLaunch, it scales the pillar "addition" height terms. It is reset to 1 on
    /// landing.
    /// </summary>
    private float pillarLaunchMultiplier = 1.0f;

    [Header("Attack")]
    public WrenchAttackController attackController;
    public UnarmedAttackController swatController;
    public Animator attackAnimator;
    public float attackCooldown = 1.0f;
    /// <summary>
    /// One entry is added per physics step, stamped with Time.time. At most one old entry is
    /// dropped per step, once it is older than 0.06 seconds. NewAttackInput reads it to decide
    /// whether a press is fresh.
    /// </summary>
    public List<AttackBufferFrame> attackBuffer = new List<AttackBufferFrame>();
    private bool newAttackThisFrame;

    [Header("Duck / Magnet")]
    public MagnetController magnetController;
    public float duckCooldown = 0.33f;
    /// <summary>
    /// Only 0 or 1 in this class. finalVelocity.x is multiplied by (1 - it), so ducking zeroes the
    /// player's own horizontal speed.
    /// </summary>
    private float duckSlowPercentage;
    private float duckSlowdownVelocity;
    private float duckSlowdownTime = 0.2f;

    [Header("Sound Effects")]
    public AudioSource soundJumpLight;
    public AudioSource soundJumpMedium;
    public AudioSource soundJumpHeavy;
    public AudioSource soundLand;
    public AudioSource soundRoll;
    public AudioSource soundDooking;
    public List<AudioClip> dookingClips;

    [Header("Doohickey — Wrench")]
    public GameObject wrench_attackObject;
    public GameObject wrench_armedHand;
    public GameObject wrench_unarmedHand;
    [NonSerialized]
    public bool ownWrench;

    [Header("Doohickey — Antigrav")]
    public SpriteRenderer satchelRight;
    public SpriteRenderer satchelLeft;
    public GameObject anitgravObject;
    [NonSerialized]
    public bool ownAntigrav;
    /// <summary>
    /// Per-tier extra curve height added while the antigrav is owned. It is added on top of any
    /// spring or pillar variant.
    /// </summary>
    public float[] antiGravJumpBoosts = new float[7];

    [NonSerialized]
    [Header("Doohickey — Boots")]
    public bool ownBoots;
    /// <summary>
    /// On a successful spring jump, the tier height is multiplied by springJumpMultiplier and then
    /// curve × springJumpAddition is added. springJumpTimeMultiplier scales how fast the timer
    /// advances.
    /// </summary>
    [SerializeField] private float springJumpMultiplier = 1.5f;
    [SerializeField] private float springJumpAddition = 2.0f;
    [SerializeField] private float springJumpTimeMultiplier = 0.5f;
    [Tooltip("Gives the player this number of frames to input a spring jump after they've techncally failed.")]
    [SerializeField] private int failedSpringJumpBuffer = 2;
    [SerializeField] private float failedSpringJumpTimeMultiplier = 1.0f;
    /// <summary>
    /// Replaces the tier height in a failed spring jump, so weight does not change its height. The
    /// timer speed still depends on weight.
    /// </summary>
    [SerializeField] private float failedSpringJumpHeight = 1.0f;
    public AnimationCurve springVelocity;
    private bool hasSpringInputCharge;
    private bool isSpringJumping;
    private bool failedSpringJumping;
    /// <summary>
    /// Kept as a field because the height samples read jumpTimer - jumpTimerDeltaIncrement as the
    /// previous point on the curve.
    /// </summary>
    private float jumpTimerDeltaIncrement;

    private int failedSpringJumpCheckFrameCounter;

    [Header("Doohickey — Key")]
    public GameObject keyCard;
    [NonSerialized]
    public bool ownKey;

    [Header("Doohickey — Magnet")]
    public GameObject leftArmEmpty;
    public GameObject leftArmMagnet;
    public GameObject leftArmNoSatchel;
    [NonSerialized]
    public bool ownMagnet;

    [Header("Pausing")]
    [Header("Knockback")]
    public float knockbackSpeed;
    public float knockbackDecayRate;
    public float knockbackControlThreshold;
    /// <summary>
    /// Set by AddKnockback and decayed each physics step. Any nonzero magnitude blocks turning.
    /// Above knockbackControlThreshold it also overrides movement and blocks jumping.
    /// </summary>
    Vector2 currentKnockbackVector = Vector2.zero;
    /// <summary>
    /// Scales the size of new knockback. SmoothDamp eases it toward 1 on every physics step, with a
    /// one-second smooth time.
    /// </summary>
    float knockability;
    float knockabilityChangeRate;
    float knockabilityChangeTime = 1.0f;
    public float spikeKnockbackAmount;
    public SpriteAlphaFlash bodyFlash;
    float stunnedTimeLeft;

    [Header("Stunned")]
    public float stunnedDuration = 1.5f;

    [Header("Decoration")]
    public FeetParticlesController feetParticlesController;
    private Animator animator;
    /// <summary>
    /// The last state passed to animator.Play. It stops the same state from being replayed, and
    /// canDuck and CanAttackNow check it.
    /// </summary>
    private string animationStateName = "";

    public bool controlsEnabled = true;

    private float groundedRayLength = 0.1f;
    /// <summary>
    /// Set and cleared by RemoveSatchel and AddSatchel. While true, canDuck refuses.
    /// </summary>
    private bool satchelRemoved;

    private bool jumpInputPressedThisFrame;
    private bool jumpInputHeldThisFrame;
    private bool swatInputPressedThisFrame;
    private bool swatInputPressedLastFrame;
    private bool swatInputHeldThisFrame;
    private bool duckInputHeldThisFrame;
    private bool duckCancelledThisFrame;

    public SatchelController satchelController;
    public Transform satchelTransform;

    /// <summary>
    /// GameManager.satchelWeightInt, or 0 while the weightless debug flag is on. It selects the
    /// per-tier entry in every weight-indexed array.
    /// </summary>
    private int currentWeightTierInt;

    [NonSerialized]
    public float timeSpentAirborne;

    private bool notGroundedButCanJumpAnyway;

    /// <summary>
    /// Assigned by TriggerSpringJump and dereferenced on every spring-jumping step to award
    /// mischief for that bot.
    /// </summary>
    private BotController botBeingHoppedOn;

    /// <summary>
    /// Set by the collision callbacks. isGrounded skips its raycasts and returns false while this
    /// is false.
    /// </summary>
    private bool inContactWithTerrain;

    /// <summary>
    /// body must be fetched before exitSimulation, which turns the Rigidbody2D off until
    /// LevelController.onSceneStarted calls enterSimulation. The sprite scale is captured here so
    /// later flips can start from it.
    /// </summary>
    void Awake()
    {
        GameManager.onAwardDoohickey += new GameManager.OnAwardDoohickey(applyDoohickey);
        GameManager.onClearDoohickeys += new WidgetSatchelEvent(clearDoohickeys);
        body = GetComponent<Rigidbody2D>();

        exitSimulation();
        LevelController.onSceneStarted += new WidgetSatchelEvent(enterSimulation);
        satchelController = GetComponentInChildren<SatchelController>();
        satchelTransform = satchelController.gameObject.transform;
        attackController.playerID = this.playerID;
        // The static array is shared by every instance, so with several players the last Awake to
        // run decides what it points to.
        JumpHeights = jumpHeights;

        baseSpritesObjectSize = bodySpritesParent.transform.localScale;
    }

    void OnDestroy()
    {
        // The unsubscriptions must match Awake (and Start's onCollectSocks) so that destroyed
        // heroes do not receive game events.
        GameManager.onAwardDoohickey -= new GameManager.OnAwardDoohickey(applyDoohickey);
        GameManager.onCollectSocks -= new GameManager.OnSocksEvent(collectSocksHandler);
        GameManager.onClearDoohickeys -= new WidgetSatchelEvent(clearDoohickeys);
        LevelController.onSceneStarted -= new WidgetSatchelEvent(enterSimulation);
    }

    /// <summary>
    /// The sock handlers are subscribed here rather than in Awake. OnDisable removes the equip and
    /// lose handlers, and OnDestroy removes the collect handler.
    /// </summary>
    void Start()
    {
        GameManager.onCollectSocks += new GameManager.OnSocksEvent(collectSocksHandler);
        GameManager.onEquipSocks += new GameManager.OnSocksEvent(changeSocks);
		GameManager.onLoseSocks += new GameManager.OnSocksEvent(removeSocks);
		ProCamera2D.Instance.AddCameraTarget(gameObject.transform, 1.0f, 1.0f, 0.0f, default(Vector2));
		animator = GetComponent<Animator>();

        // An equipped-sock id of 0 means no socks, so the renderers are hidden. Any other id loads
        // that pair's sprites.
        if(GameManager.currentGameData.currentEquippedSocks == 0)
            removeSocks(0);
        else
            changeSocks(GameManager.currentGameData.currentEquippedSocks);

        // Starts the timer at the end of the curve, so no jump is in progress at spawn.
        jumpTimer = jumpHeightCurve.keys[jumpHeightCurve.keys.Length - 1].time;

        // Each time this Timer fires, it recomputes grounded and reassigns facingRight to itself,
        // which reruns the setter's sock and sprite layout.
        Timer checkGroundedTimer = new Timer(50, () => {
            grounded = isGrounded();
            facingRight = facingRight;
        });
        checkGroundedTimer.start(true);
    }

    void OnDisable()
    {
        GameManager.onEquipSocks -= new GameManager.OnSocksEvent(changeSocks);
		GameManager.onLoseSocks -= new GameManager.OnSocksEvent(removeSocks);
    }

    /// <summary>
    /// A Static body ignores forces and collisions response. The layer change moves the player onto
    /// the DEBUG physics layer while noclip is on.
    /// </summary>
    public void toggleNoclip(bool value)
    {
        if(value)
        {
            body.bodyType = RigidbodyType2D.Static;
            gameObject.layer = PhysicsLayer.DEBUG;
        }
        else
        {
            body.bodyType = RigidbodyType2D.Dynamic;
            gameObject.layer = PhysicsLayer.PLAYER;
        }
    }

    /// <summary>
    /// Samples input here because button-down states are per rendered frame. The results are flags
    /// that FixedUpdate reads on the next physics step.
    /// </summary>
    void Update()
    {
        if(controlsEnabled)
        {
            if(WidgetSatchelDebug.weightless)
            {
                currentWeightTierInt = 0;
            }
            else
            {
                currentWeightTierInt = GameManager.satchelWeightInt;
            }

            // The axis is scaled into a target speed now, so a weight change takes effect on the
            // next frame.
            inputVector = new Vector2(ControllerManager.getAxisRaw(WidgetSatchelAction.MOVE, playerID) * maxSpeed * speedMultipliers[currentWeightTierInt], 0);
            
            jumpInputPressedThisFrame = ControllerManager.getButtonDown(WidgetSatchelAction.JUMP, playerID);
            jumpInputHeldThisFrame = ControllerManager.getButton(WidgetSatchelAction.JUMP, playerID);
            swatInputPressedThisFrame = ControllerManager.getButtonDown(WidgetSatchelAction.SWAT, playerID);
            swatInputHeldThisFrame = ControllerManager.getButton(WidgetSatchelAction.SWAT, playerID);

            duckInputHeldThisFrame = ControllerManager.getButton(WidgetSatchelAction.DUCK, playerID);

            // Keeps a sliding window of the last jumpBufferFrameLimit frames. With a limit of 3,
            // [F, T, F] plus a new F becomes [T, F, F], so the earlier press still counts.
            pressedJumpButtonBufferFrames.Add(jumpInputPressedThisFrame);
            if (pressedJumpButtonBufferFrames.Count > jumpBufferFrameLimit)
            {
                pressedJumpButtonBufferFrames.RemoveAt(0);
            }
        }
        else
        {
            // With controls off, all flags are zeroed so FixedUpdate sees no input. The jump
            // history is left as it is.
            inputVector = Vector2.zero;
            jumpInputPressedThisFrame = false;
            jumpInputHeldThisFrame = false;
            swatInputPressedThisFrame = false;
            swatInputHeldThisFrame = false;
            duckInputHeldThisFrame = false;
            duckCancelledThisFrame = false;
        }
    }

    /// <summary>
    /// Runs one physics step in a fixed order: ground and stun update, horizontal easing, ducking
    /// and turning, jump start and advance, vertical speed, knockback, velocity write, landing,
    /// attacks, animation, then saving last-frame flags.
    /// </summary>
    void FixedUpdate()
    {
        if(WidgetSatchelDebug.noclip)
        {
            // Debug noclip moves the transform directly by the axes ÷ 1.25 each step and skips the
            // rest of the method.
            var inputVector = new Vector3(
                ControllerManager.getAxisRaw(WidgetSatchelAction.HORIZONTAL, WidgetSatchelPlayer.PLAYER1) / 1.25f, 
                ControllerManager.getAxisRaw(WidgetSatchelAction.VERTICAL, WidgetSatchelPlayer.PLAYER1) / 1.25f
            );

            transform.position += inputVector;
            return;
        }
        grounded = isGrounded();
        // Knockback check
        if(stunnedTimeLeft > 0.0f)
        {
            stunnedTimeLeft -= Time.fixedDeltaTime;
            if(stunnedTimeLeft <= 0.0f)
            {
                bodyFlash.setFlashing(false);
                stunned = false;
                gameObject.layer = PhysicsLayer.PLAYER;
            }
        }

        targetHorizontalSpeed = inputVector.x;

        // Smooth time is 0.5 / speedAccel; speedAccel 4 gives 0.125 seconds to approach the
        // target.
        currentHorizontalSpeed = Mathf.SmoothDamp(currentHorizontalSpeed, targetHorizontalSpeed, ref currentHorizontalAcceleration, 0.5f / speedAccel);

        // A product of zero or less means no input or input against the current motion. In that
        // case SFClass.DecayFloat with decelerationBonus is applied on top of the easing.
        if(currentHorizontalSpeed * inputVector.x <= 0)
        {
            currentHorizontalSpeed = SFClass.DecayFloat(currentHorizontalSpeed, decelerationBonus, Time.fixedDeltaTime);
        }

        // Fix the buggy trembling at low speed around 0
        if(Mathf.Abs(currentHorizontalSpeed) < 0.75f)
            currentHorizontalSpeed = 0;

        // The ducking flag is only off on the first step of a duck, so the duck counter and the
        // magnet start fire once per duck.
        if(duckInputHeldThisFrame && canDuck())
        {
            if(!ducking)
            {
                duckedThisFrame = true;
                if(ownMagnet)
                {
                    // The magnet's direction comes from the sign of the body sprite's x scale, not
                    // from facingRight. The two can differ during a turn.
                    magnetController.startPressingButtonHandler(bodySpritesParent.transform.localScale.x > 0 ? true : false);
                }

                GameManager.currentGameData.totalDucks += 1;
            }

            ducking = true;
        }

        if(ducking)
        {
            // Releasing the button or leaving the ground ends the duck. The cancel flag makes the
            // animation section play "Prone (up)".
            if(!duckInputHeldThisFrame || !grounded)
            {
                ducking = false;
                duckCancelledThisFrame = true;
                turning = false;
                if(ownMagnet)
                {
                    magnetController.releaseButtonHandler();
                }
            }
        }

        if(ducking)
        {
            duckSlowPercentage = 1.0f;
        }
        else
        {
            duckSlowPercentage = 0.0f;
        }

        // Facing changes only outside knockback and when no turn is in progress. Speeds within
        // ±0.1 leave facing as it was.
        if(canTurn())
        {
            facingRightLastFrame = facingRight;
            if(currentHorizontalSpeed < -0.1f)
            {
                facingRight = false;
            }
            else if (currentHorizontalSpeed > 0.1f)
            {
                facingRight = true;
            }
        }

        // The setter has already flipped the body, and this puts the sprites back to the old side.
        // While ducking, turning stays true so "Prone (turn)" plays, and completeTurn later
        // applies facingRight.
        if(canTurn() && facingRight != facingRightLastFrame)
        {
            turning = true;
            setBodySpritesDirectionOpposite();

            if(!ducking)
            {
                turning = false;
            }
        }

        // Jump buffering, a lot of this shit isn't as efficient as it could be.
        for (int i=0; i < pressedJumpButtonBufferFrames.Count; i++)
        {
            // True if any buffered frame holds a press while not ducking. If the list is empty,
            // the flag keeps its value from the previous step.
            if(pressedJumpButtonBufferFrames[i] && ducking == false)
            {
                pressedJumpButtonInBufferFrame = true;
                break;
            }
            else
            {
                pressedJumpButtonInBufferFrame = false;
            }
        }
        // Takes precedence over spring check
        if(pressedJumpButtonInBufferFrame && (CanJump() || (failedSpringJumping && hasSpringInputCharge == true || (failedPillarLaunching && hasPillarLaunchCharge == true))))
        {
            timeSpentAirborne = 0;
            jumping = true;
            jumpedThisFrame = true;
            notGroundedButCanJumpAnyway = false;

            // Start the jump timer. Essentially moves through time via Curve
            jumpTimer = 0.0f;
            currentJumpSound().Play();
            GameManager.currentGameData.totalJumps += 1;

            if(failedSpringJumping && hasSpringInputCharge)
            {
                isSpringJumping = true;
                Rumble.set(playerID, 0.3f, 0.1f, RumbleType.BOT_HOP, true);
            }
            hasSpringInputCharge = false;
            failedSpringJumping = false;

            if(failedPillarLaunching && hasPillarLaunchCharge)
            {
                isPillarLaunching = true;
            }
            hasPillarLaunchCharge = false;
            failedPillarLaunching = false;

            // Remove all buffered jump inputs.
            for (int i=0; i < pressedJumpButtonBufferFrames.Count; i++)
            {
                pressedJumpButtonBufferFrames[i] = false;
            }
        }
        // but if not, check for jumping off of a spring. Start a failed spring jump.
        else if((!pressedJumpButtonInBufferFrame || !jumpInputHeldThisFrame) && hasSpringInputCharge && !failedSpringJumping)
        {
            jumping = true;
            jumpTimer = 0.0f;
            currentJumpSound().Play();
            isSpringJumping = false;
            failedSpringJumping = true;
            failedSpringJumpCheckFrameCounter = 0;
            Rumble.set(playerID, 0.1f, 0.1f, RumbleType.BOT_HOP_FAIL, false);
        }

        else if(!pressedJumpButtonInBufferFrame && hasPillarLaunchCharge && !failedPillarLaunching)
        {
            jumping = true;
            jumpTimer = 0.0f;
            isPillarLaunching = false;
            failedPillarLaunching = true;
        }

        jumpTimerDeltaIncrement = Time.fixedDeltaTime;
        if(jumping)
        {
            // Advance the jumpTimer based on the weight modifier. Accelerate down based off of weight.
            jumpTimerDeltaIncrement = Time.fixedDeltaTime * (1 + (jumpHeights[0] - jumpHeights[currentWeightTierInt]) / jumpHeights[0] / jumpSpeedFlattener) * jumpSpeedMultipiliers[currentWeightTierInt];
            if(isSpringJumping)
            {
                // Marks the bot on the first spring-jumping step, so its mischief points are
                // awarded once per bot.
                if(botBeingHoppedOn.status.springJumpedOffOf == false)
                {
                    botBeingHoppedOn.status.springJumpedOffOf = true;
                    MischiefManager.awardMischief(botBeingHoppedOn.pointsForSpringJumping, false);
                }
                jumpTimerDeltaIncrement *= springJumpTimeMultiplier;
            }
            else if (failedSpringJumping)
            {
                jumpTimerDeltaIncrement *= failedSpringJumpTimeMultiplier;

                // Counts physics steps since the failed spring jump began. Past
                // failedSpringJumpBuffer, the charge is dropped and a press can no longer upgrade
                // it.
                failedSpringJumpCheckFrameCounter += 1;
                // If the amount of frames that have passed is greater than the time allowed to buffer an input, set hasSpringInputCharge to false.
                if(failedSpringJumpCheckFrameCounter > failedSpringJumpBuffer)
                {
                    hasSpringInputCharge = false;
                }
            }

            else if(isPillarLaunching)
            {
                jumpTimerDeltaIncrement *= pillarLaunchSuccessTimeMultiplier;
            }

            else if(failedPillarLaunching)
            {
                jumpTimerDeltaIncrement *= pillarLaunchFailureTimeMultiplier;

                failedPillarLaunchCheckFrameCounter += 1;
                // If the amount of frames that have passed is greater than the time allowed to buffer an input, set hasPillarLaunchCharge to false.
                if(failedPillarLaunchCheckFrameCounter > failedPillarLaunchBuffer)
                {
                    hasPillarLaunchCharge = false;
                }
            }

            jumpTimer += jumpTimerDeltaIncrement;

            // End the jump if the max time has passed / jump button is let go or if failed spring jumping
            if((!jumpInputHeldThisFrame && !failedSpringJumping && !failedPillarLaunching && !isPillarLaunching) || (jumpTimer > jumpHeightCurve.keys[jumpHeightCurve.keys.Length - 1].time))
            {
                jumping = false;
            }
        }

        // Height is sampled at the previous and current timer values, and their difference over
        // the step is the speed. For example, 1.0 to 1.2 with dt 0.02 gives 10 units per second.
        if(!grounded || jumping)
        {
            float heightAtLastFrame;
            float heightAtThisFrame;

            if(failedSpringJumping)
            {
                heightAtLastFrame = jumpHeightCurve.Evaluate(jumpTimer - jumpTimerDeltaIncrement) * failedSpringJumpHeight;
                heightAtThisFrame = jumpHeightCurve.Evaluate(jumpTimer) * failedSpringJumpHeight;
            }
            else
            {
                heightAtLastFrame = jumpHeightCurve.Evaluate(jumpTimer - jumpTimerDeltaIncrement) * jumpHeights[currentWeightTierInt];
                heightAtThisFrame = jumpHeightCurve.Evaluate(jumpTimer) * jumpHeights[currentWeightTierInt];
            }

            // Only one of the spring or pillar variants applies. Each multiplies the base height
            // and then adds the curve times its own addition; the pillar terms also scale by
            // pillarLaunchMultiplier.
            if(isSpringJumping)
            {
                heightAtLastFrame *= springJumpMultiplier;
                heightAtThisFrame *= springJumpMultiplier;

                heightAtLastFrame += jumpHeightCurve.Evaluate(jumpTimer - jumpTimerDeltaIncrement) * springJumpAddition;
                heightAtThisFrame +=  jumpHeightCurve.Evaluate(jumpTimer) * springJumpAddition;
            }
            
            else if(isPillarLaunching)
            {
                heightAtLastFrame *= pillarLaunchSuccessMultiplier;
                heightAtThisFrame *= pillarLaunchSuccessMultiplier;

                heightAtLastFrame += jumpHeightCurve.Evaluate(jumpTimer - jumpTimerDeltaIncrement) * pillarLaunchSuccessAddition * pillarLaunchMultiplier;
                heightAtThisFrame +=  jumpHeightCurve.Evaluate(jumpTimer) * pillarLaunchSuccessAddition * pillarLaunchMultiplier;
            }

            else if(failedPillarLaunching)
            {
                heightAtLastFrame *= pillarLaunchFailureMultiplier;
                heightAtThisFrame *= pillarLaunchFailureMultiplier;

                heightAtLastFrame += jumpHeightCurve.Evaluate(jumpTimer - jumpTimerDeltaIncrement) * pillarLaunchFailureAddition * pillarLaunchMultiplier;
                heightAtThisFrame +=  jumpHeightCurve.Evaluate(jumpTimer) * pillarLaunchFailureAddition * pillarLaunchMultiplier;
            }

            if(ownAntigrav)
            {
                heightAtLastFrame += jumpHeightCurve.Evaluate(jumpTimer - jumpTimerDeltaIncrement) * antiGravJumpBoosts[currentWeightTierInt];
                heightAtThisFrame +=  jumpHeightCurve.Evaluate(jumpTimer) * antiGravJumpBoosts[currentWeightTierInt];
            }

            // Set our velocity to the difference between heights. You've been moving at this speed since the last frame.
            currentVerticalSpeed = (heightAtThisFrame - heightAtLastFrame) / Time.fixedDeltaTime;
            // After the jump ends, the curve result is discarded. Speed is the previous speed
            // minus fallAcceleration, clamped. For example, previous 12, fallAcceleration 2 and a
            // cap of 10 give 10. While grounded and not jumping, this block is skipped and the
            // speed keeps its old value.
            if(!jumping)
            {
                float maximumJumpSpeed = !fallingDueToCeilingHit ? maxJumpSpeedAfterLaunch : ceilingBumpSpeed;
                currentVerticalSpeed = Mathf.Clamp((previousVerticalSpeed - fallAcceleration), -maxFallSpeed, maximumJumpSpeed);
            }
        }

        // Knockback application
        if(currentKnockbackVector.magnitude > knockbackControlThreshold)
        {
            currentHorizontalSpeed = currentKnockbackVector.x * Time.fixedDeltaTime;
            currentVerticalSpeed = Mathf.Min((currentKnockbackVector.y * (Time.fixedDeltaTime)), currentVerticalSpeed + (currentKnockbackVector.y * (Time.fixedDeltaTime)));
        }
        else
        {
            currentHorizontalSpeed += currentKnockbackVector.x * Time.fixedDeltaTime;
            currentVerticalSpeed += currentKnockbackVector.y * Time.fixedDeltaTime;
        }
        currentKnockbackVector *= SFClass.DecayFloat(1.0f, knockbackDecayRate, Time.fixedDeltaTime);

        knockability = Mathf.SmoothDamp(knockability, 1, ref knockabilityChangeRate, knockabilityChangeTime);

        // Below the threshold the vector is zeroed, so canTurn, which needs a magnitude of exactly
        // 0, allows turning again.
        if(currentKnockbackVector.magnitude < knockbackControlThreshold)
        {
            currentKnockbackVector = Vector2.zero;
        }

        finalVelocity.x = currentHorizontalSpeed * (1.0f - duckSlowPercentage);
        finalVelocity.y = currentVerticalSpeed;

        // Conveyor belt / Wind modify
        finalVelocity += beltVelocityModify + liftVelocityModify + landingVelocityModify;

        // Max out fall speed
        if(finalVelocity.y < -maxFallSpeed)
        {
            finalVelocity.y = -maxFallSpeed;
        }

        body.velocity = finalVelocity;

        // Update feet particles
        feetParticlesController.UpdateScamperParticles(grounded, Mathf.Abs(finalVelocity.x - beltVelocityModify.x - liftVelocityModify.x));

        if(beltVelocityAfterEffectInEffect && grounded)
        {
            cancelBeltVelocityAfterEffect();
        }

        if(isAirborne())
        {
            timeSpentAirborne += Time.fixedDeltaTime;
        }
        else
        {
            timeSpentAirborne = 0;
        }

        // We've landed this frame
        if(grounded && !landedLastFrame && currentVerticalSpeed < 0)
        {
            landedThisFrame = true;
        }
        landedLastFrame = landedThisFrame;

		if (landedThisFrame)
		{
			landedThisFrame = false;
            landing = true;

            // Heavier loads lower the pitch and raise the volume. For weight 2: pitch 1 - 0.12 =
            // 0.88, volume 0.1, rumble 0.025 × 1 × 3 = 0.075.
            soundLand.pitch = 1 - (0.02f * (GameManager.satchelWeightInt * 3));
            soundLand.volume = 0.0f + (0.025f * (GameManager.satchelWeightInt*2));
            soundLand.Play();

            Rumble.set(playerID, 0.025f * Mathf.Max(0, GameManager.satchelWeightInt - 1) * 3, 0.1f, RumbleType.LAND, true);

			// Landing clears every jump, spring and pillar state, and parks the timer at the
			// curve's end.
			jumping = false;
            isSpringJumping = false;
            failedSpringJumping = false;
            hasSpringInputCharge = false;
            failedSpringJumpCheckFrameCounter = 0;
            isPillarLaunching = false;
            failedPillarLaunching = false;
            hasPillarLaunchCharge = false;
            failedPillarLaunchCheckFrameCounter = 0;
            pillarLaunchMultiplier = 1.0f;
            fallingDueToCeilingHit = false;
            jumpTimer = jumpHeightCurve.keys[jumpHeightCurve.keys.Length - 1].time;
            currentVerticalSpeed = 0;
		}

        // Swat controls
        if(wrench_attackObject.activeSelf)
        {
            // With the wrench active, "pressed" becomes the held state. NewAttackInput still needs
            // a released frame in the last 0.06 seconds and no recent attack.
            swatInputPressedThisFrame = ControllerManager.getButton(WidgetSatchelAction.SWAT, playerID);
        }

        if(NewAttackInput() && CanAttackNow())
        {
            StartAttack();
        }

		if (wrench_unarmedHand.activeSelf && !ducking && swatInputHeldThisFrame)
		{
            startSwat();
		}

        // Add new attack to buffer
        AttackBufferFrame.InputStatus attackBufferStatus = AttackBufferFrame.InputStatus.NotPressed;

        if(swatInputPressedThisFrame)
            attackBufferStatus = AttackBufferFrame.InputStatus.Pressed;

        if(newAttackThisFrame)
            attackBufferStatus = AttackBufferFrame.InputStatus.NewAttack;

        attackBuffer.Add(new AttackBufferFrame(attackBufferStatus, Time.time));
        if(Time.time - attackBuffer[0].time > 0.06f)
        {
            attackBuffer.RemoveAt(0);
        }
        newAttackThisFrame = false;

        // Animation stuff
        if(ducking == true)
        {
            if(turning == true)
            {
                playAnimation("Prone (turn)", false);
            }
            else if(duckedThisFrame == true)
            {
				playAnimation("Prone (down)", true);
            }
        }
        else if(duckCancelledThisFrame == true)
        {
			playAnimation("Prone (up)", true);
        }
        else if(jumpedThisFrame || Mathf.Abs(currentVerticalSpeed) > 0.5f) 
        {
            playAnimation("Jump", true);
		}
		else if (landedLastFrame)
		{
            // Rolled! Play roll sound
			if (Mathf.Abs(currentHorizontalSpeed) > 6)
			{
				playAnimation("Land", true);
                Rumble.set(playerID, 0, 0.1f, RumbleType.ROLL, false);

                if (GameManager.satchelWeightInt > 3)
                {
                    soundRoll.Play();
                }
                soundDooking.Stop();
                soundDooking.PlayOneShot(dookingClips[WidgetSatchelUtilities.randomRumber.Next(0, dookingClips.Count)]);
			}
			else
			{
                walkOrIdle(false);
			}

		}
		else if (grounded && !landing)
		{
            walkOrIdle(false);
		}

        // Now that we're past the animation section, we can save this frame as groundedLastFrame
        groundedLastFrame = grounded;
		jumpedLastFrame = jumpedThisFrame;
		duckedLastFrame = duckedThisFrame;
        // Saved so the next step's fall speed is computed from this step's result.
        previousVerticalSpeed = currentVerticalSpeed;

        // Reset frame rise/fall/jump toggles
        jumpedThisFrame = false;
        duckedThisFrame = false;
        duckCancelledThisFrame = false;
    }

    void checkAirborneState()
    {
        // Under 0.005, vertical speed counts as settled and the walk or idle animation is chosen.
        if(Mathf.Abs(currentVerticalSpeed) <= 0.005f)
        {
            walkOrIdle(false);
        }
    }

    /// <summary>
    /// Sets the sprites to the side opposite facingRight. FixedUpdate uses it to hold the old side
    /// while a turn animation plays.
    /// </summary>
    public void setBodySpritesDirectionOpposite()
    {
        if(facingRight == false)
        {
            bodySpritesParent.transform.localScale = new Vector3(baseSpritesObjectSize.x, baseSpritesObjectSize.y, 1f);
        }
        else
        {
            bodySpritesParent.transform.localScale = new Vector3(-baseSpritesObjectSize.x, baseSpritesObjectSize.y, 1f);
        }
    }

    public void setBodySpritesDirection()
    {
        if(facingRight == true)
        {
            bodySpritesParent.transform.localScale = new Vector3(baseSpritesObjectSize.x, baseSpritesObjectSize.y, 1f);
        }
        else
        {
            bodySpritesParent.transform.localScale = new Vector3(-baseSpritesObjectSize.x, baseSpritesObjectSize.y, 1f);
        }
    }

    /// <summary>
    /// Passes override=true, so it can replace "Prone (up)", which playAnimation otherwise
    /// protects.
    /// </summary>
    private void standUp()
    {
        walkOrIdle(true);
    }

    /// <summary>
    /// Uses a 0.1 speed threshold. Clearing landing lets the grounded branch in FixedUpdate choose
    /// animations again.
    /// </summary>
    private void walkOrIdle(bool overrideAnimation = false)
    {
        if(Mathf.Abs(currentHorizontalSpeed) > 0.1f)
        {
            playAnimation("Walk", overrideAnimation);
        }
        else
        {
            playAnimation("Idle", overrideAnimation);
        }

        landing = false;
    }

	/// <summary>
	/// The push stays in beltVelocityModify until FixedUpdate sees the player grounded, or until a
	/// spring jump begins.
	/// </summary>
	public void applyBeltVelocityAfterEffect(Vector2 velocityAfterEffectVector)
	{
        beltVelocityAfterEffectInEffect = true;
        beltVelocityModify =  velocityAfterEffectVector;
	}

    public void cancelBeltVelocityAfterEffect()
    {
        beltVelocityAfterEffectInEffect = false;
        beltVelocityModify = Vector2.zero;
    }

    /// <summary>
    /// Turns off physics simulation, forces facing right and sets the tilt's reverse flag. Idle
    /// prompts stay off until getOutOfShuttle.
    /// </summary>
    public void getIntoShuttlePosition(bool dontReverseTilt = false)
    {
        grounded = true;
		playAnimation("Idle", false);
        body.simulated = false;
        facingRight = true;
        GetComponentInChildren<SubmarineTilt>().reverse = !dontReverseTilt;
        bodySpritesParent.transform.localScale = new Vector3(baseSpritesObjectSize.x, baseSpritesObjectSize.y, 1f);
        HudController.allowIdlePrompts(false);
    }

    public void getOutOfShuttle()
    {
        grounded = isGrounded();
        GetComponentInChildren<SubmarineTilt>().reverse = true;
        GetComponent<SpriteAlphaFlash>().setSpriteLayer("Player");
        GetComponent<SpriteAlphaFlash>().setMaskInteraction(SpriteMaskInteraction.None);
        transform.localEulerAngles = Vector3.zero;
        body.simulated = true;
        HudController.allowIdlePrompts(true);
    }

    /// <summary>
    /// Skips a state that is already playing. While "Prone (up)" is current, only override=true can
    /// replace it; for example, walkOrIdle(false) is ignored but standUp() succeeds.
    /// </summary>
    private void playAnimation(string _animationStateName = "", bool overrideAnimation = false)
    {
		if(animationStateName != _animationStateName && (animationStateName != "Prone (up)" || overrideAnimation))
		{
			animationStateName = _animationStateName;
			animator.Play(_animationStateName);
		}
    }

    private void animationTrigger(string trigger)
    {
    }

    /// <summary>
    /// Toggles turn animation off. Then sets the body sprites back to the current scale based on whether it's facing right.
    /// </summary>
    public void completeTurn()
    {
        turning = false;
        setBodySpritesDirection();
        if(ducking)
        {
            TransitionToHoldingDuckAnimation();
        }
    }

    /// <summary>
    /// Any leftover knockback, or a turn in progress, blocks turning.
    /// </summary>
    private bool canTurn()
    {
        if(currentKnockbackVector.magnitude > 0)
        {
            return false;
        }

        if(turning == true)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Weight tiers 0–3 use the light sound, tier 4 the medium one, and anything higher the heavy
    /// one.
    /// </summary>
    private AudioSource currentJumpSound()
    {
        if(GameManager.satchelWeightInt <= 3)
            return soundJumpLight;
        if(GameManager.satchelWeightInt <= 4)
            return soundJumpMedium;
        return soundJumpHeavy;
    }

    /// <summary>
    /// Besides answering, it clears isSpringJumping when on a lift. Any nonzero vertical speed
    /// counts as airborne.
    /// </summary>
    public bool isAirborne()
    {
        if(onALift)
        {
            isSpringJumping = false;
            return false;
        }

        return Mathf.Abs(currentVerticalSpeed) > 0;
    }

    /// <summary>
    /// Checks run in order: blockers first (jumping, ducking, strong knockback), then the
    /// permissions (grounded, flag, coyote window, held spring charge with boots, pillar charge).
    /// </summary>
    private bool CanJump()
    {
        // Abort if we're already jumping or ducking or in some knockback.
        if(jumping)
        {
            return false;
        }
        if(ducking)
        {
            return false;
        }
        if(currentKnockbackVector.magnitude > knockbackControlThreshold)
        {
            return false;
        }
        // Base jump case.
        if(grounded)
        {
            return true;
        }
        // Trying to spring jump.
        if(notGroundedButCanJumpAnyway)
        {
            return true;
        }

        // Coyote jump time.
        if(canCoyoteJump)
        {
            return true;
        }

        // Spring input charge
        if(ownBoots && hasSpringInputCharge && jumpInputHeldThisFrame)
        {
            return true;
        }

        if(hasPillarLaunchCharge)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Arms the spring charge and ends any current jump. The next FixedUpdate either starts a full
    /// spring jump from a buffered press or starts the failed one.
    /// </summary>
    public void TriggerSpringJump(BotController bot)
    {
        hasSpringInputCharge = true;
        isSpringJumping = true;
        jumping = false;
        failedSpringJumping = false;
        botBeingHoppedOn = bot;
        timeSpentAirborne = 0;
        // If the player was on a belt, immediately turn off
        if(beltVelocityAfterEffectInEffect)
        {
            cancelBeltVelocityAfterEffect();
        }
    }

    /// <summary>
    /// Plays "Attack" on every step the button is held. The swat counter only grows when
    /// NewAttackInput reports a fresh press.
    /// </summary>
    void startSwat()
    {
        swatController.facingRight = this.facingRight;
        attackAnimator.Play("Attack");

        if(NewAttackInput())
        {
            GameManager.currentGameData.totalSwats += 1;
        }
    }

    /// <summary>
    /// An attack aims by the raw move axis first, and falls back to facingRight when the axis is
    /// zero.
    /// </summary>
    void StartAttack()
    {
        if(ControllerManager.getAxis(WidgetSatchelAction.MOVE, playerID) > 0)
        {
            attackController.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }
        else if(ControllerManager.getAxis(WidgetSatchelAction.MOVE, playerID) < 0)
        {
            attackController.transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
        }
        else
        {
            if(facingRight)
            {
                attackController.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            }
            else
            {
                attackController.transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
            }
        }

        newAttackThisFrame = true;
        attackController.startAttack();
		attackAnimator.Play("Attack");
        GameManager.currentGameData.totalSwats += 1;
    }

    /// <summary>
    /// Returns true only when swat is pressed now, the buffer holds at least one NotPressed entry
    /// and no NewAttack entry. A button held for the whole 0.06-second window, or an empty buffer,
    /// gives false.
    /// </summary>
    bool NewAttackInput()
    {
        // If the current swat input is pressed.
        bool attackInputStatus = false;

        if(swatInputPressedThisFrame)
        {
            for(int i = 0; i < attackBuffer.Count; ++i)
            {
                // Do not allow a new attack if one occurred in the buffer already.
                if(attackBuffer[i].inputStatus == AttackBufferFrame.InputStatus.NewAttack)
                {
                    return false;
                }

                if(attackBuffer[i].inputStatus == AttackBufferFrame.InputStatus.NotPressed)
                {
                    attackInputStatus = true;
                }
            }
        }

        return attackInputStatus;
    }

    /// <summary>
    /// Blocks attacks while ducking or during any prone animation state, and while the wrench
    /// controller reports it cannot swing.
    /// </summary>
    bool CanAttackNow()
    {
        if(attackController.canSwingNow == false)
        {
            return false;
        }
        if(animationStateName == "Prone (down)")
        {
            return false;
        }
        if(animationStateName == "Prone (up)")
        {
            return false;
        }
        if(animationStateName == "Prone (hold)")
        {
            return false;
        }
        if(animationStateName == "Prone (Magnet)")
        {
            return false;
        }
        if(ducking)
        {
            return false;
        }

        return true;
    }

	public void TransitionToHoldingDuckAnimation()
	{
		if (ownMagnet)
		{
			playAnimation("Prone (Magnet)", false);
		}
		else
		{
			playAnimation("Prone (hold)", false);
		}
	}

    /// <summary>
    /// Ducking needs the ground, no jump or land animation, no current duck and the satchel in
    /// place.
    /// </summary>
    bool canDuck()
    {
        if(ducking || animationStateName == "Jump" || animationStateName == "Land" || !grounded || satchelRemoved)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Boots show both boots and a fixed "Sock 40" pair, and set the equipped-sock id to 0. The
    /// Satchel type turns on the antigrav object and its jump boost.
    /// </summary>
    public void applyDoohickey(DoohickeyType doohickeyType)
    {
        if(doohickeyType == DoohickeyType.Wrench)
        {
            wrench_attackObject.SetActive(true);
            wrench_armedHand.SetActive(true);
            wrench_unarmedHand.SetActive(false);
            ownWrench = true;
        }
        else if (doohickeyType == DoohickeyType.Boots)
        {
            leftBoot.enabled = true;
            rightBoot.enabled = true;

            leftSock.enabled = true;
            rightSock.enabled = true;
            leftSock.sprite = WidgetSatchelUtilities.getSpriteAsset("Collectables", "Socks.png", "Sock 40 L");
            rightSock.sprite = WidgetSatchelUtilities.getSpriteAsset("Collectables", "Socks.png", "Sock 40 R");
            GameManager.currentGameData.currentEquippedSocks = 0;

            ownBoots = true;
        }
        else if (doohickeyType == DoohickeyType.Magnet)
        {
            leftArmEmpty.SetActive(false);
            leftArmMagnet.SetActive(true);
            ownMagnet = true;
        }
        else if (doohickeyType == DoohickeyType.Key)
        {
			keyCard.SetActive(true);
            ownKey = true;
        }
		else if (doohickeyType == DoohickeyType.Satchel)
		{
			anitgravObject.SetActive(true);
            ownAntigrav = true;
		}
    }

    /// <summary>
    /// Returns all five equipment items to their unowned visuals and flags, and hides the socks.
    /// </summary>
    public void clearDoohickeys()
    {
        wrench_attackObject.SetActive(false);
        wrench_armedHand.SetActive(false);
        wrench_unarmedHand.SetActive(true);
        ownWrench = false;

        leftBoot.enabled = false;
        rightBoot.enabled = false;

        leftSock.enabled = false;
        rightSock.enabled = false;
        GameManager.currentGameData.currentEquippedSocks = 0;
        ownBoots = false;

        leftArmEmpty.SetActive(true);
        leftArmMagnet.SetActive(false);
        ownMagnet = false;

        keyCard.SetActive(false);
        ownKey = false;

        anitgravObject.SetActive(false);
        ownAntigrav = false;
    }

    /// <summary>
    /// Replaces, rather than adds to, any current knockback. For example, (-5, 0) becomes (-1, 0) +
    /// (0, 1) = (-1, 1), then × knockbackSpeed × knockability. A zero vector normalises to zero,
    /// which leaves a straight-up push.
    /// </summary>
    public void AddKnockback(Vector2 newKnockbackVec, bool stunPlayer = true)
    {
        // Adding knockback now gives a standard amount of knockback in the right direction ofthe knockback + the up vec. All knockback should then be scaled to the same level.
        Vector2 scaledKnockbackVector = (newKnockbackVec.normalized + Vector2.up);
        // Scaling the new knockback
        scaledKnockbackVector *= knockbackSpeed * knockability;

        currentKnockbackVector = scaledKnockbackVector;

        // Switching the magnet off here means a hit ends any magnet use, stunned or not.
        magnetController.isOn = false;

        if(stunPlayer)
        {
            bodyFlash.setFlashing(true);
            stunned = true;
            gameObject.layer = PhysicsLayer.PLAYER_STUNNED;
            stunnedTimeLeft = stunnedDuration;
        }
    }

    public void RemoveSatchel()
    {
        satchelRemoved = true;
        satchelLeft.gameObject.SetActive(false);
        satchelRight.gameObject.SetActive(false);
        body_nosatchel.SetActive(true);
        bodySprite.SetActive(false);
        leftArmEmpty.SetActive(false);
        leftArmNoSatchel.SetActive(true);
    }

    public void AddSatchel()
    {
        satchelRemoved = false;
        satchelLeft.gameObject.SetActive(true);
        satchelRight.gameObject.SetActive(true);
        body_nosatchel.SetActive(false);
        bodySprite.SetActive(true);
        leftArmEmpty.SetActive(true);
        leftArmNoSatchel.SetActive(false);
    }

    /// <summary>
    /// The id is ignored. The signature matches GameManager.OnSocksEvent so this can be subscribed
    /// to onLoseSocks.
    /// </summary>
    public void removeSocks(int id = 0)
    {
        leftSock.enabled = false;
        rightSock.enabled = false;
        GameManager.currentGameData.currentEquippedSocks = 0;
    }

    /// <summary>
    /// Equips collected socks only when none are worn. The sprites are then loaded by changeSocks.
    /// </summary>
    void collectSocksHandler(int id)
    {
        if(GameManager.currentGameData.currentEquippedSocks == 0)
        {
            GameManager.currentGameData.currentEquippedSocks = id;
            changeSocks(id);
        }
    }

    void changeSocks(int id)
    {
        MischiefManager.triedOnSocks(id);
        leftSock.enabled = true;
        rightSock.enabled = true;

        // The socks swap feet when facing changes, so the sprite suffix flips too. Facing right,
        // the left renderer gets " L" and the right renderer " R".
        string reverseDirectionForSprite = facingRight ? " R" : " L";
        string directionForSprite = facingRight ? " L" : " R";
        leftSock.sprite = WidgetSatchelUtilities.getSpriteAsset("Collectables", "Socks.png", "Sock " + id + directionForSprite);
        rightSock.sprite = WidgetSatchelUtilities.getSpriteAsset("Collectables", "Socks.png", "Sock " + id + reverseDirectionForSprite);
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        // Terrain counts only when its object's position is no higher than 0.1 above the player's
        // pivot. This compares transform positions, not contact points. Objects tagged "Special
        // Platform" count wherever they are.
        if((other.collider.gameObject.layer == PhysicsLayer.TERRAIN && other.collider.gameObject.transform.position.y <= transform.position.y + 0.1f) || other.collider.gameObject.tag == "Special Platform")
        {
            inContactWithTerrain = true;
        }

        if(other.otherCollider.enabled)
            grounded = isGrounded();

        // A ceiling hit stops the jump and sets a small upward speed. The flag then caps rising at
        // ceilingBumpSpeed until landing.
        if(HitCeiling() && other.otherCollider.enabled)
        {
            jumping = false;
            currentVerticalSpeed = ceilingBumpSpeed;
            fallingDueToCeilingHit = true;
        }

        // A spike at or below the player's height pushes the player away horizontally without a
        // stun. If the x positions are equal, a random side is chosen.
        if(other.gameObject.tag == "Wedge")
        {
            WedgeController wedge = other.gameObject.GetComponent<WedgeController>();
            if(wedge.hasSpike)
            {
                if(wedge.spikePosition.y <= transform.position.y)
                {
                    Debug.Log("y!");
                    if(wedge.spikePosition.x > transform.position.x)
                    {
                        Debug.Log("left!");
                        // Spike knockback pushes away from the spike; AddKnockback adds the upward part.
                        AddKnockback(new Vector2(-spikeKnockbackAmount, 0), false);
                    }
                    else if(wedge.spikePosition.x < transform.position.x)
                    {
                        Debug.Log("right!");
                        AddKnockback(new Vector2(spikeKnockbackAmount, 0), false);
                    }
                    else
                    {
                        Debug.Log("random!");
                        if(WidgetSatchelUtilities.randomBool())
                        {
                            AddKnockback(new Vector2(-spikeKnockbackAmount, 0), false);
                        }
                        else
                        {
                            AddKnockback(new Vector2(spikeKnockbackAmount, 0), false);
                        }
                    }
                }
            }
        }
    }

    void OnCollisionStay2D(Collision2D other)
    {
        if((other.collider.gameObject.layer == PhysicsLayer.TERRAIN && other.collider.gameObject.transform.position.y <= transform.position.y + 0.1f) || other.collider.gameObject.tag == "Special Platform")
        {
            inContactWithTerrain = true;
        }
    }

    /// <summary>
    /// Losing contact starts OnGroundCheck, which watches for a few frames instead of clearing
    /// grounded at once.
    /// </summary>
    void OnCollisionExit2D(Collision2D other)
    {
        if((other.collider.gameObject.layer == PhysicsLayer.TERRAIN && other.collider.gameObject.transform.position.y <= transform.position.y + 0.1f) || other.collider.gameObject.tag == "Special Platform")
        {
            inContactWithTerrain = false;
        }

        if(other.otherCollider.enabled)
            StartCoroutine(OnGroundCheck());
    }

    /// <summary>
    /// Casts two vertical lines at x = pivot ± 0.225, from 0.1 above to groundedRayLength below.
    /// With the pivot at (0, 0): (-0.225, 0.1)→(-0.225, -0.1), and the same at +0.225. The first
    /// hit decides the result.
    /// </summary>
    private bool isGrounded()
    {
        // Early exit from not touching terrain
        if(!inContactWithTerrain)
        {
            return false;
        }

        float collisionWidth = 0.45f;

        Vector2 pivotPoint = gameObject.transform.position;

        Vector2 leftMostPosition = pivotPoint + new Vector2(-collisionWidth / 2.0f, 0);

        for(int i = 0; i < 2; ++i)
        {
            Vector2 vectorDelta = new Vector2(collisionWidth * i, 0.1f);
            Vector2 beginningPoint = leftMostPosition + vectorDelta;
            Vector2 endingPoint = leftMostPosition + new Vector2(collisionWidth * i, -groundedRayLength);

            Debug.DrawLine(beginningPoint, endingPoint, Color.white, 1.0f);

            var raycast = Physics2D.Linecast(beginningPoint, endingPoint, groundedLayers);
            if(raycast)
            {
                if(raycast.collider.gameObject.tag == "Wedge")
                {
                    // If the wedge is flipped, player can't be grounded.
                    if(raycast.collider.gameObject.transform.localScale.y < 0)
                    {
                        StartCoroutine(CoyoteJumpCheck());
                        return false;
                    }
                    else
                        return true;
                }
                else
                    return true;
            }
        }

        // This call happens while grounded still holds the previous result, so CanJump in the
        // coroutine reflects whether the player was grounded on the last check.
        StartCoroutine(CoyoteJumpCheck());
        return false;
    }

    /// <summary>
    /// Checks for up to 4 frames. The first failed check clears grounded and opens the coyote
    /// window.
    /// </summary>
    IEnumerator OnGroundCheck()
    {
        int numberOfFramesInCheck = 4;
        for(int i = 0; i < numberOfFramesInCheck; ++i)
        {
            if(!isGrounded())
            {
                grounded = false;
                StartCoroutine(CoyoteJumpCheck());
                yield break;
            }

            yield return null;
        }
    }

    /// <summary>
    /// The window opens only if a jump was possible when it started. It lasts coyoteJumpFrames
    /// frames, or until jumping, ducking or strong knockback ends it. Overlapping runs may clear
    /// the flag early.
    /// </summary>
    IEnumerator CoyoteJumpCheck()
    {
        if(!CanJump())
        {
            yield break;
        }

        canCoyoteJump = true;
        for(int i = 0; i < coyoteJumpFrames; ++i)
        {
            if(!CanJump())
            {
                // Ran out of time
                break;
            }

            yield return null;
        }
        canCoyoteJump = false;
    }
    
    /// <summary>
    /// Casts two lines at x = pivot ± 0.15, from 1.28 to 1.405 above the pivot, on the terrain
    /// layer only. One-way platforms and wedges are not treated as ceilings.
    /// </summary>
    private bool HitCeiling()
    {
        float collisionWidth = 0.3f;

        Vector2 pivotPoint = gameObject.transform.position;

        Vector2 leftMostPosition = pivotPoint + new Vector2(-collisionWidth / 2.0f, 1.38f);

        for(int i = 0; i < 2; ++i)
        {
            Vector2 vectorDelta = new Vector2(collisionWidth * i, -0.1f);
            Vector2 beginningPoint = leftMostPosition + vectorDelta;
            Vector2 endingPoint = leftMostPosition + new Vector2(collisionWidth * i, 0.025f);

            Debug.DrawLine(beginningPoint, endingPoint, Color.white, 1.0f);

            var raycast = Physics2D.Linecast(beginningPoint, endingPoint, 1 << PhysicsLayer.TERRAIN);
            if(raycast)
            {
                if(raycast.collider.gameObject.tag != "One-way Platform" && raycast.collider.gameObject.tag != "Wedge")
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Arms a successful launch. If no jump press is buffered on the next step, FixedUpdate
    /// downgrades it to the failed variant, which a press can still upgrade within
    /// failedPillarLaunchBuffer steps.
    /// </summary>
    public void PillarLaunch(float launchMultiplier)
    {
        hasPillarLaunchCharge = true;
        isPillarLaunching = true;
        failedPillarLaunching = false;
        pillarLaunchMultiplier = launchMultiplier;
    }

    public void exitSimulation()
    {
        body.simulated = false;
    }

    public void enterSimulation()
    {
        body.simulated = true;
    }
}
