/*
 * Controls one walking bot enemy. FixedUpdate moves the bot along its facing direction while it is
 * active, and trigger callbacks and area probes decide when it flips at walls, edges and other
 * bodies, climbs low ledges, or pauses. Player contact, wrench swings, explosions and magnets
 * start stun and pause coroutines, widget or sock theft through spawned stolen-object copies, and
 * mischief awards whose point values are computed once during preprocessing. The shared flags
 * active, isGrounded, stunned, isMagnetized and inMidAir choose which branch FixedUpdate takes.
 * Start leaves the bot inactive until its ground trigger fires, and the status object carries
 * direction, position and the held widget across saves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BotController : SavableGameObject, IWidgetSatchelPreprocessable
{
    [Header("Bot Properties")]
    [Tooltip("Use this to change the Bot type.")]
    public BotObject botObject;      
    [Tooltip("If this is set to true, the bot will not move on its own.")]
    public bool holdStill;         

    [SerializeField] Direction startingDirection = Direction.RIGHT;                        
    Direction _direction = Direction.RIGHT;                         
    [Tooltip("Increase this value to have the bot be less sensitive to different platform heights.")]
    [SerializeField] float groundDetectionDistance = 0.2f;
    /// <summary>
    /// Block names this bot listens to in blockActivationCheck; with an empty list, block events
    /// never toggle it.
    /// </summary>
    [HideInInspector] public List<string> blockNames = new List <string>();

    [Header("Special Values")]
    [SerializeField] float failedWrenchingStunDuration = 0.25f;
    /// <summary>
    /// Seconds the bot stands still in tell mode after turning aggressive; the value is scaled by
    /// 1000 when it is passed to the timer.
    /// </summary>
    [SerializeField] float tellTime = 0.3f;
    /// <summary>
    /// Number of consecutive unmoved FixedUpdate steps before the bot probes ahead and, if nothing
    /// blocks it, tries to climb.
    /// </summary>
    [SerializeField] int stuckOnWallFrameCheck = 5;
    /// <summary>
    /// Number of consecutive steps with horizontal velocity above 0.1 before the bot re-probes and
    /// has its velocity zeroed.
    /// </summary>
    [SerializeField] int stuckOnBotFrameCheck = 5;
    /// <summary>
    /// Distance to the magnet inside which the bot stops accelerating and is pulled in by
    /// interpolation.
    /// </summary>
    [SerializeField] float distanceBeforeMagnetSnap = 2f;
    [Range(0f, 1f)]
    [SerializeField] float snapSpeed = 0.9f;

    /// <summary>
    /// Added to movement each physics step, scaled by fixedDeltaTime, even while the bot is stunned
    /// or holding still, so lifts keep carrying it.
    /// </summary>
    [HideInInspector] public Vector2 liftVelocityModify = Vector2.zero;
    /// <summary>
    /// Constant downward push of 4 units per second that keeps a walking bot pressed to the ground;
    /// climbWall temporarily swaps currentVerticalMovement away from it.
    /// </summary>
    Vector2 standardVerticalMovement = Vector2.down * 4;
    Vector2 currentVerticalMovement = Vector2.down * 4;

    
    [Header("Elements")]
    [SerializeField] SpriteRenderer spriteRenderer;
    /// <summary>
    /// The hurt and recover clip lengths only set the stun timing in EnemyStunned; the animator
    /// states themselves are played by name.
    /// </summary>
    [SerializeField] AnimationClip hurt;
    [SerializeField] AnimationClip recover;
    /// <summary>
    /// Template cloned by createStolenObject for each theft or return; preprocessing sets its child
    /// sprite to the bot type's widget sprite.
    /// </summary>
    [SerializeField] GameObject stolenObject;
    /// <summary>
    /// The bot's own colliders: CheckCollisions skips them, and SetColliders toggles them during a
    /// stun.
    /// </summary>
    [SerializeField] List<Collider2D> hitboxes;
    [SerializeField] public Rigidbody2D body;                              
    [SerializeField] Animator animator;                                 
    /// <summary>
    /// When set, triggers tagged Explosion are ignored in OnTriggerEnter2D.
    /// </summary>
    public bool explosionsDoNotStunThisBot;


    [Header("Colliders/Triggers")]
    [SerializeField] GameObject terrainColliders;
    /// <summary>
    /// Enabled only for Mean bots. If it is enabled at Start, its enter event makes the bot
    /// aggressive when a player comes into view.
    /// </summary>
    [SerializeField] TriggerController detectionBox;
    [SerializeField] TriggerController groundTrigger;
    [SerializeField] TriggerController wallTrigger;
    [SerializeField] TriggerController edgeTrigger;
    /// <summary>
    /// Turned on only while the bot is magnetized, so the platform it touches becomes the home
    /// platform the bot returns to after a midair release.
    /// </summary>
    [SerializeField] TriggerController magnetGroundTrigger;

    [Header("Sound Effects")] //making all of these public so players can edit them as we see fit
    public AudioSource sfxChittering;                   
    public AudioSource sfxStunned;                      
    public AudioSource sfxRecover;                      
    public AudioSource sfxYoink;                        
    public AudioSource sfxAnger;                        
    public AudioSource sfxWrenchHit;

    [Header("Visual Effects")]
    [SerializeField] SFX_PackageController aggresiveTellEffects;
    [SerializeField] SFX_PackageController stunnedEffects;
    [SerializeField] SFX_PackageController springEffects;
    [SerializeField] SFX_PackageController failedWrenchingEffects;

    [Header("Magnet Attraction")]
    public float magnetMaxSpeed;                        
    public float magnetAcceleration;                    
    /// <summary>
    /// Evaluated at the current distance and multiplied by magnetMaxSpeed to give the speed
    /// UpdateMagnetism eases toward.
    /// </summary>
    public AnimationCurve magnetTargetSpeedByDistance;  

    bool _currentlyHoldingAStolenWidget = false;                    
    /// <summary>
    /// Setting this drives the indicator light. The animation is chosen before the backing field is
    /// written, so the Eat case compares against the previous value. Setting true while already
    /// true plays Eat, going from false to true plays On, and a Steel bot always plays Take and Eat
    /// on true.
    /// </summary>
    [HideInInspector] public bool currentlyHoldingAStolenWidget {
        get {
            return _currentlyHoldingAStolenWidget;
        }
        set {
            //if bot is a steel bot, we want to skip the "wait time" between take and eat
            if (value && botObject.botType == BotType.Steel) widgetIndicatorLightAnimator.Play("Take and Eat", -1, 0f);
            else if ( _currentlyHoldingAStolenWidget &&  value == true) widgetIndicatorLightAnimator.Play("Eat", -1, 0f);
            else if (value) widgetIndicatorLightAnimator.Play("On", -1, 0f);
            else widgetIndicatorLightAnimator.Play("Off", -1, 0f);

            _currentlyHoldingAStolenWidget = value;

        }
    }
    /// <summary>
    /// Must be assigned, because every write to currentlyHoldingAStolenWidget plays a state on it.
    /// </summary>
    public Animator widgetIndicatorLightAnimator;



    /// <summary>
    /// Outside the magnet paths this mirrors active, because the active setter writes the same
    /// value into it; wall and edge flips require it.
    /// </summary>
    bool isGrounded = false;                            
    float magnetCurrentSpeed = 0;                       
    float magnetSpeedChange;                            
    /// <summary>
    /// Magnetize raises the this-frame flag and UpdateMagnetism shifts it into the last-frame flag.
    /// As a result, the one-time capture setup in Magnetize runs only when no call was seen since
    /// the previous update.
    /// </summary>
    bool wasMagnetizedLastFrame;                        
    bool wasMagnetizedThisFrame;                        
    bool isMagnetized;
    /// <summary>
    /// Once true, the bot keeps interpolating onto the magnet even if the distance grows past the
    /// snap radius; MagnetRelease clears it.
    /// </summary>
    [System.NonSerialized] public bool snappedToMagnet;               

    Vector2 magnetPosition;                             

    Vector2 magnetTargetPosition;                       

    /// <summary>
    /// Terrain below the bot, recorded by setCurrentPlatform; FindMagnetLandingPosition aims at it
    /// after a midair release.
    /// </summary>
    [System.NonSerialized] public GameObject homePlatform;          
    /// <summary>
    /// Gravity scale captured during preprocessing; ReachedSafePlatform restores it after the
    /// landing glide has zeroed it.
    /// </summary>
    float currentGravity;                               

    /// <summary>
    /// Set by MagnetRelease and consumed by MoveToSafePlatform to force one recomputation of the
    /// landing target; inMidAir stays set until the bot lands.
    /// </summary>
    bool releasedInMidAir;                              
    bool inMidAir;

    /// <summary>
    /// While true, FixedUpdate skips the walking step; SetAggression sets it and only the tell
    /// timer clears it.
    /// </summary>
    public bool isInTellMode;                 
    Vector2 targetPosition;                             

    Vector2 startingPosition;                           
    public bool _active = false;

    /// <summary>
    /// Writing it also overwrites isGrounded and starts or stops the chittering loop, so every
    /// pause, stun and landing path toggles both the sound and the grounded flag.
    /// </summary>
    public bool active  // communicates whether or not this bot is currently active/paused
    {
        get { return _active; }
        set
        {
            _active = value;
            isGrounded = value; // makes sure it moves when released (more or less, unless something goes wrong) 
            
            if (value)
            {
                sfxChittering.Play();
            }
            else
            {
                sfxChittering.Stop();
            }
        }
    }

    bool isAggressive = false;                          
    /// <summary>
    /// Widgets the bot currently carries. The amount is capped at the type's stolen widget value
    /// and reset to zero when a wrench sends them back.
    /// </summary>
    int currentWidgetHoldValue = 0;                     

    PlayerController interactingPlayer;
    /// <summary>
    /// The setter mirrors the detection box and terrain colliders by negating their x scale, so
    /// their triggers sit on the facing side; the sprite is not touched here.
    /// </summary>
    public Direction direction {
        get {
            return _direction;  //Private variable that acts as backing storage for direction
        }
        set
        {
            _direction = value; //Sets the private variable (backing storage) to a certain value
            
            //Flips bot if direction is left
            if(value == Direction.LEFT)
            {
                detectionBox.gameObject.transform.localScale = new Vector3(-1, 1, 1);
                terrainColliders.transform.localScale = new Vector3(-1, 1, 1);
            } 
            else
            {
                detectionBox.gameObject.transform.localScale = new Vector3(1, 1, 1);
                terrainColliders.transform.localScale = new Vector3(1, 1, 1);
            }
            
        }
    }

    [System.NonSerialized] public bool directionBeingExternallyEnforced;  //Can be used to turn of the BotController's ability to change direction, typically used with lift experts
    [HideInInspector] public int enforcementPriority;                   
    /// <summary>
    /// Invoked with the new direction after every flip.
    /// </summary>
    [HideInInspector] public WidgetSatchelObjectEvent onFlipDirection;  
    [HideInInspector] public WidgetSatchelEvent onHoppedUpon;           
    [HideInInspector] public WidgetSatchelEvent onWrenched;             
    [HideInInspector] public WidgetSatchelEvent onMagnetted;            
    /// <summary>
    /// While set, the walking step in FixedUpdate is skipped.
    /// </summary>
    [HideInInspector] public bool entangledAndFollowingOtherBot;        
    /// <summary>
    /// While set, the stuck-on-bot counter never advances.
    /// </summary>
    [HideInInspector] public bool entangledWithOtherBot;

    /// <summary>
    /// Local position after the last walking step; if the current position equals it, that step
    /// counts as a stuck frame.
    /// </summary>
    Vector2 previousMovingPosition;
    int stuckOnWallFrameCount;
    int stuckOnBotFrameCount;
    /// <summary>
    /// Scratch endpoints shared by all the probe methods; each probe overwrites them before use.
    /// </summary>
    Vector2 pointA;
    Vector2 pointB;

    /// <summary>
    /// Copies type data into the audio sources and animator, computes the point values as the
    /// game's base values times mischiefMultiplier, and enables the detection box only for Mean
    /// bots. It also captures the rigidbody's gravity before any later path can zero it.
    /// </summary>
    protected override void savableObjectPreprocessHandler()
    {
        base.savableObjectPreprocessHandler();
        objectType = SavableGameObjectType.BOT;

        sfxChittering.clip = botObject.sfxChitteringClip;
        sfxStunned.clip = botObject.sfxStunnedClip;
        sfxRecover.clip = botObject.sfxRecoverClip;
        sfxYoink.clip = botObject.sfxYoinkClip;
        sfxAnger.clip = botObject.sfxAngerClip;
        sfxWrenchHit.clip = botObject.sfxWrenchHitClip;
        //mischief stuff
        //pair multiplier
        mischiefMultiplier = WidgetSatchelUtilities.mischiefMultiplier(this.guid);
        //widget point score
        pointsForFirstWrench = MischiefManager.staticGameValuesObject.mischiefPointsBotFirstWrenched * mischiefMultiplier;
        pointsForSubsequentWrench = MischiefManager.staticGameValuesObject.mischiefPointsBotSubsequentlyWrenched * mischiefMultiplier;
        pointsForFailedWrench = MischiefManager.staticGameValuesObject.mischiefPointsBotFailedWrench * mischiefMultiplier;
        pointsForWidgetsRecovered = MischiefManager.staticGameValuesObject.mischiefPointsWidgetsRecoveredFromBot * mischiefMultiplier;
        pointsForHoppedUpon = MischiefManager.staticGameValuesObject.mischiefPointsBotHoppedUpon * mischiefMultiplier;
        pointsForSpringJumping = MischiefManager.staticGameValuesObject.mischiefPointsBotSpringJump * mischiefMultiplier;
        pointsForNetting = MischiefManager.staticGameValuesObject.mischiefPointsBotMagnetized * mischiefMultiplier;
        //potential
        mischiefPotential = (botObject.canBeWrenched ? pointsForFirstWrench : 0) + (botObject.canBeWrenched ? pointsForSubsequentWrench * (MischiefManager.staticGameValuesObject.mischiefBotWrenchedLimit-1) : 0) +
            pointsForFailedWrench + (botObject.canBeWrenched ? pointsForWidgetsRecovered : 0) + pointsForHoppedUpon * (MischiefManager.staticGameValuesObject.mischiefBotHoppedUponLimit) +
        pointsForSpringJumping + (botObject.canBeMagnetized ? pointsForNetting : 0);

        // Replaces only the total; the individual point values stay in place and are still
        // awarded.
        if (calculateMischief == false) mischiefPotential = 0;

        if (botObject.botType == BotType.Mean)
        {
            this.detectionBox.enabled = true;
            this.detectionBox.GetComponent<BoxCollider2D>().enabled = true;
        }
        else
        {
            this.detectionBox.enabled = false;
            this.detectionBox.GetComponent<BoxCollider2D>().enabled = false;
        }
        stolenObject.GetComponentInChildren<SpriteRenderer>(true).sprite = botObject.stolenWidgetSprite;
        currentGravity = body.gravityScale;
        animator.runtimeAnimatorController = botObject.animatorController;

        // Tints every listed particle system with the type's hover colour.
        foreach (ParticleSystem particleSystem in this.particleSystems)
        {
            ParticleSystem.MainModule mainModule = particleSystem.main;
            mainModule.startColor = botObject.hoverEffectColor;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        // Subscribed here and removed in OnDestroy; removing a fresh delegate for the same method
        // and target matches the one that was added.
        BlockController.onBlockActivation += new BlockController.OnBlockActivation(blockActivationCheck);
    }

    protected override void Start()
    {
        base.Start();
        // A restored bot keeps the direction written by getValuesFromStatusObject.
        if (!valuesFromStatusObject)
        {
            direction = startingDirection;
        }
        //add subscribers:
        if (detectionBox.enabled)
        {
            detectionBox.enter += new WidgetSatchelTrigger(detectPlayer);
        }
        groundTrigger.enter += new WidgetSatchelTrigger(touchGround);
        groundTrigger.exit += new WidgetSatchelTrigger(leaveGround);
        wallTrigger.enter += new WidgetSatchelTrigger(hitWall);
        edgeTrigger.exit += new WidgetSatchelTrigger(checkEdge);
        magnetGroundTrigger.enter += new WidgetSatchelTrigger(setCurrentPlatform);

        // The bot starts paused and silent; touchGround activates it once its ground trigger meets
        // something.
        isInTellMode = false;
        isGrounded = false;
        active = false;
    }

    protected override void getValuesFromStatusObject()
    {
        // Assigns through the direction and currentlyHoldingAStolenWidget properties so the
        // collider flip and the indicator light match the restored state.
        direction = status.currentDirection;
        transform.position = status.currentPosition;
        currentlyHoldingAStolenWidget = status.currentlyHoldingAStolenWidget;
    }

    protected override void writeValuesToStatusObject()
    {
        status.currentDirection = direction;
        status.currentPosition = transform.position;
        status.currentlyHoldingAStolenWidget = currentlyHoldingAStolenWidget;
    }
    void OnValidate()
    {

    }

    /// <summary>
    /// Reacts only to blocks in blockNames. Activation always enables the bot. Deactivation
    /// disables it only if the bot listens to a single block or the most recently entered block is
    /// not one of its own. With names A and B, if B turns off while A was entered last, the bot
    /// keeps running.
    /// </summary>
    void blockActivationCheck(bool value, string _blockName)
    {
        if (blockNames.Contains(_blockName))
        {
            if (value)
            {
                this.enabledHandler(true);
            }
            else if (blockNames.Count == 1 || !(blockNames.Contains(BlockController.mostRecentlyEnteredBlock)))
            {
                this.enabledHandler(false);
            }
        }
    }

    /// <summary>
    /// Toggles physics simulation, the active flag, the animator and this component together. On
    /// enabling, it runs CheckCollisions immediately so the bot reacts to anything already
    /// overlapping its front.
    /// </summary>
    public void enabledHandler(bool value)
    {
        body.simulated = value;
        this.active = value;
        if (animator)
        {
            animator.enabled = value;
        }
        this.enabled = value;
        if (value == true)
        {
            this.CheckCollisions();
        }
    }

    /// <summary>
    /// Runs for any collider entering the ground trigger; the platform is recorded only if it lies
    /// below the bot.
    /// </summary>
    void touchGround(Collider2D other)
    {
        this.active = true;
        setCurrentPlatform(other.gameObject);
    }

    /// <summary>
    /// Re-probes rather than trusting the exit event, so leaving one collider while still standing
    /// on another keeps the bot active; with no terrain under it, the bot pauses.
    /// </summary>
    void leaveGround(Collider2D other)
    {
        active = onGround();
    }

    /// <summary>
    /// Checks a thin area 0.05 ahead of the pivot on the terrain layer, reaching from 0.45 below
    /// the pivot down to 0.49 plus groundDetectionDistance below; a found collider converts to
    /// true.
    /// </summary>
    bool onGround()
    {
        pointA = new Vector2(transform.position.x + 0.05f * (int)direction, transform.position.y - 0.45f);
        pointB = new Vector2(transform.position.x + 0.05f * (int)direction, transform.position.y - 0.49f - groundDetectionDistance);
        Debug.DrawLine(pointA, pointB);
        return Physics2D.OverlapArea(pointA, pointB, 1 << PhysicsLayer.TERRAIN);
    }

    /// <summary>
    /// Uses the same segment as onGround but as a linecast, returning the first terrain object hit
    /// or null.
    /// </summary>
    GameObject getGround()
    {
        pointA = new Vector2(transform.position.x + 0.05f * (int)direction, transform.position.y - 0.45f);
        pointB = new Vector2(transform.position.x + 0.05f * (int)direction, transform.position.y - 0.49f - groundDetectionDistance);
        Debug.DrawLine(pointA, pointB);

        RaycastHit2D result = Physics2D.Linecast(pointA, pointB, 1 << PhysicsLayer.TERRAIN);
        if (result)
        {
            return result.collider.gameObject;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// An edge check starts only when terrain leaves the edge trigger.
    /// </summary>
    void checkEdge(Collider2D other)
    {
        if (other.gameObject.layer == PhysicsLayer.TERRAIN)
        {
            checkEdge();
        }
    }

    void checkEdge()
    {
        // Flips only when the bot is at an edge, active, grounded and not under external direction
        // control.
        if (edgeOfPlatform() && active && isGrounded && !directionBeingExternallyEnforced)
        {
            flipDirection();
        }
    }

    /// <summary>
    /// Casts down from 0.375 ahead of the pivot, from 0.35 below it to 0.5 plus
    /// groundDetectionDistance below, and reports an edge when no terrain is hit. With the default
    /// distance the ray ends 0.7 below the pivot.
    /// </summary>
    bool edgeOfPlatform()
    {
        pointA = new Vector2(transform.position.x + 0.375f * (int)direction, transform.position.y - 0.35f);
        pointB = new Vector2(transform.position.x + 0.375f * (int)direction, transform.position.y - 0.5f - groundDetectionDistance);
        Debug.DrawLine(pointA, pointB);
        RaycastHit2D[] results = Physics2D.LinecastAll(pointA, pointB, 1 << PhysicsLayer.TERRAIN);
        foreach (RaycastHit2D result in results)
        {
            if (result.collider.gameObject.layer == PhysicsLayer.TERRAIN)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// The wall top is the collider's bounds centre plus half its height. A wall counts as a step
    /// if that top is no higher than the feet line (0.5 below the pivot) raised by
    /// groundDetectionDistance, and the wall is not tagged Flipped. For a bot at y = 0 with
    /// distance 0.2, tops up to -0.3 are climbed and anything higher flips the bot.
    /// </summary>
    void hitWall(Collider2D other)
    {        
        if (other.gameObject.layer == PhysicsLayer.TERRAIN)
        {
            Vector3 topOfWall = other.bounds.center + Vector3.up * other.bounds.size.y / 2;
            if (topOfWall.y <= transform.position.y - 0.5f + groundDetectionDistance && other.gameObject.tag != "Flipped")
            {
                StartCoroutine(climbWall(topOfWall));
            }
            else
            { 
                if (active && isGrounded && !directionBeingExternallyEnforced)                
                {
                    flipDirection(other);
                }
            }
        }
    }

    /// <summary>
    /// Scans an area 0.1 to 0.5 ahead of the pivot, from just above the feet to 0.5 above the
    /// pivot, on the terrain, bot and player layers. Only the first collider that is not one of the
    /// bot's own hitboxes is handled: terrain goes through hitWall, anything else flips the bot
    /// away from it. The edge check runs either way, and the return value tells FixedUpdate whether
    /// a climb attempt is worthwhile.
    /// </summary>
    public bool CheckCollisions()
    {
        bool collisionWasDetected = false;
        pointA = new Vector2(transform.position.x + 0.1f * (int)direction, transform.position.y - 0.5f + groundDetectionDistance);
        pointB = new Vector2(transform.position.x + 0.5f * (int)direction, transform.position.y + 0.5f);
        Debug.DrawLine(pointA, pointB);
        Collider2D[] results = Physics2D.OverlapAreaAll(pointA, pointB, 1 << PhysicsLayer.TERRAIN | (1 << PhysicsLayer.BOTS) | (1 << PhysicsLayer.PLAYER));
        foreach (Collider2D result in results)
        {
            if (result != null)
            {
                if (!hitboxes.Contains(result))
                {
                    if (result.gameObject.layer == PhysicsLayer.TERRAIN)
                    {
                        hitWall(result);
                    }
                    else
                    {
                        flipDirection(result);
                    }
                    collisionWasDetected = true;
                    break;
                }
            }
        }

        checkEdge();

        return collisionWasDetected;
    }

    /// <summary>
    /// Swaps the downward push for an upward push of 2 units per second. This lasts until the feet
    /// rise above the wall top or the wall point stops being on the facing side, tested by
    /// comparing (int)direction with the sign of the horizontal offset. The push is then quartered
    /// for one frame before returning to normal. The vertical movement only takes effect through
    /// the walking step in FixedUpdate.
    /// </summary>
    IEnumerator climbWall(Vector3 topOfWall)
    {
        currentVerticalMovement = Vector2.up * 2;
        while (topOfWall.y > transform.position.y - 0.5f && (int)direction == Mathf.Sign(topOfWall.x - transform.position.x))
        {
            yield return null;
        }
        currentVerticalMovement = standardVerticalMovement / 4;
        yield return null;
        currentVerticalMovement = standardVerticalMovement;
    }

    /// <summary>
    /// With a collider, the bot faces away from it by comparing x positions instead of toggling, so
    /// repeated contacts with the same body give the same result; without one, the direction
    /// toggles. In both cases listeners receive the new direction and aggression ends.
    /// </summary>
    void flipDirection(Collider2D other = null)
    {
        if (other)
        {
            if (transform.position.x > other.transform.position.x)
            {
                direction = Direction.RIGHT;
            }
            else
            {
                direction = Direction.LEFT;
            }

        }
        else
        {
            direction = direction == Direction.LEFT ? Direction.RIGHT : Direction.LEFT;
        }
        if (onFlipDirection != null)
        {
            onFlipDirection.Invoke(direction);
        }
        SetAggression(false);
    }

    void detectPlayer(Collider2D other)
    {
        // Stunned bots ignore players entering the detection box.
        if (other.gameObject.tag == "Player" && !stunned)
        {

            SetAggression(true);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        BlockController.onBlockActivation -= new BlockController.OnBlockActivation(blockActivationCheck);
    }

    void OnEnable()
    {
        this.enabledHandler(true);
    }
    /// <summary>
    /// Branches on the shared flags: a midair glide takes precedence over the magnet pull, which
    /// takes precedence over walking. None of these branches runs while active is false.
    /// </summary>
    void FixedUpdate()
    {
        if (active) //don't move if the bot is paused by the player
        {
            if (inMidAir)
            {
                this.currentVerticalMovement = Vector2.zero;
                MoveToSafePlatform();
            }
            else if (isMagnetized) //don't move while being magnetized
            {
                UpdateMagnetism();
            }
            else
            {
                // The step combines the horizontal speed, chosen by aggression, with the vertical
                // push and any lift velocity, each scaled by fixedDeltaTime.
                if (!stunned && !isInTellMode && !entangledAndFollowingOtherBot && !holdStill)
                {
                    //normal movement, either slow (normal)  or fast (angry, roaming)
                    body.MovePosition(this.body.position + Vector2.right * (int)direction * Time.fixedDeltaTime * (isAggressive ? botObject.aggressiveMoveSpeed : botObject.regularMoveSpeed) + this.currentVerticalMovement * Time.fixedDeltaTime + this.liftVelocityModify * Time.fixedDeltaTime);  
                    //checks if can climb wall or not
                    if (previousMovingPosition == (Vector2)transform.localPosition)
                    {
                        // Counts steps in which the position did not change. After
                        // stuckOnWallFrameCheck of them (5 by default), the bot probes ahead. If
                        // nothing blocks it, it tries to climb toward a point one unit ahead and
                        // 0.425 below the pivot, and then the count restarts.
                        stuckOnWallFrameCount++;
                        if (stuckOnWallFrameCount >= stuckOnWallFrameCheck)
                        {
                            if (!this.CheckCollisions())
                            {
                                StartCoroutine(climbWall(transform.position + Vector3.down * 0.425f + Vector3.right * (int)direction));
                            }
                            stuckOnWallFrameCount = 0;
                        }
                    }
                    else
                    {
                        stuckOnWallFrameCount = 0;
                    }
                    if (!entangledWithOtherBot && Mathf.Abs(body.velocity.x) > 0.1f)
                    {
                        //checks if bot is stuck on another bot                        
                        stuckOnBotFrameCount++;
                        // The counter is not reset when it reaches the check. From then on, every
                        // step with horizontal velocity above 0.1 re-probes and zeroes the
                        // velocity, until the velocity drops and the counter resets.
                        if (stuckOnBotFrameCount >= stuckOnBotFrameCheck)
                        {
                            this.CheckCollisions();
                            this.body.velocity = Vector2.zero;
                        }
                    }
                    else
                    {
                        stuckOnBotFrameCount = 0;
                    }
                    previousMovingPosition = transform.localPosition;
                }
            }
        }
        // Stunned or holding-still bots still ride lifts: only the vertical push and lift velocity
        // are applied, and only while a lift is acting.
        if(this.stunned || this.holdStill)
        {
            if(this.liftVelocityModify != Vector2.zero)
            {
                body.MovePosition(this.body.position + this.currentVerticalMovement * Time.fixedDeltaTime + this.liftVelocityModify * Time.fixedDeltaTime);
            }
        }

    }

    /// <summary>
    /// Flags the running PauseBot to stop at its next frame without reactivating the bot.
    /// </summary>
    public void cancelPause()
    {
        _cancelPause = true;
    }

    bool _cancelPause = false;

    /// <summary>
    /// Clears any stale cancel request first so an earlier call cannot end this pause. A cancelled
    /// pause exits with active left false; a pause that runs out reactivates the bot and probes
    /// ahead.
    /// </summary>
    IEnumerator PauseBot(float pauseTime)
    {
        active = false;
        _cancelPause = false;
        float timer = 0;
        // Advances by each frame's time, as it yields once per frame.
        while (timer < pauseTime)
        {
            timer += Time.deltaTime;
            if (_cancelPause)
            {
                _cancelPause = false;
                yield break;
            }
            yield return null;
        }
        active = true;
        this.CheckCollisions();
    }

    void setCurrentPlatform(Collider2D other)
    {
        setCurrentPlatform(other.gameObject);
    }

    /// <summary>
    /// If no argument is called, this method will update the home platform for the bot when triggered by contact with terrain
    /// </summary>
    /// <param name="platform"></param>
    public void setCurrentPlatform(GameObject platform = null)
    {
        // Without an argument, the ground probe supplies the platform; if there is no ground under
        // the bot, it pauses.
        if (platform == null)
        {
            platform = getGround();
            if (platform == null)
            {
                active = false;
                return;
            }
        }


        // Compares against the platform's pivot, so that pivot must sit at least 0.45 below the
        // bot's pivot to be recorded.
        if (platform.transform.position.y <= transform.position.y - 0.45f) //checks if platform is below the bot
        {
            homePlatform = platform;
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            PlayerCollision(collision); 
        }
        // Contacts tagged Enemy flip the bot away from them only when it is grounded and not under
        // external direction control.
        if (collision.gameObject.tag == "Enemy" && isGrounded && !directionBeingExternallyEnforced)
        {
            flipDirection(collision.collider);
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Wrench Swing")
        {
            PlayerController player = other.GetComponentInParent<PlayerController>();
            // A wrench swing succeeds only on a wrenchable, unprotected, unstunned bot; anything
            // else takes the failed-wrench path with a short pause.
            if (botObject.canBeWrenched && !isProtectedFromWrenching && !stunned)
            {
                if (onWrenched != null)
                {
                    onWrenched.Invoke();
                }
                // Any successful wrench drops a carried widget, but the widget flies back to a
                // satchel only when the swing belongs to a player.
                if (currentlyHoldingAStolenWidget)
                {
                    currentlyHoldingAStolenWidget = false;
                    if (player)
                    {
                        createStolenObject(StolenObjectType.WIDGET, true, player);
                    }
                }
                StartCoroutine(EnemyStunned());
                if (player)
                {
                    Rumble.set(player.playerID, 0.4f, 0.1f, RumbleType.BOT_HIT);
                }
                status.timesWrenched++;
                Debug.Log("wrenched count: " + status.timesWrenched, this.transform);
                MischiefManager.botWrenched(status.timesWrenched);


                // Scoring depends on the total number of wrenches. With a limit of 3, the first
                // wrench scores the first-wrench value, the second and third score the subsequent
                // value, and later ones score nothing.
                if (status.timesWrenched <= 1)
                {
                    MischiefManager.awardMischief(pointsForFirstWrench);
                }
                else if (status.timesWrenched <= MischiefManager.staticGameValuesObject.mischiefBotWrenchedLimit)
                {
                    MischiefManager.awardMischief(pointsForSubsequentWrench);
                }
            }
            else
            {
                
                // Failed-wrench points are given only while the bot has never been wrenched
                // successfully.
                if (status.timesWrenched == 0) {
                    
                    MischiefManager.awardMischief(pointsForFailedWrench);
                }
                StartCoroutine(PauseBot(failedWrenchingStunDuration));
                failedWrenchingEffects.PlayAllInstant();
                if (player != null)
                {
                    Rumble.set(0, 0, 0, RumbleType.BOT_HIT_FAIL);
                }
            }
        }
        else if (other.gameObject.tag == "Explosion" && !explosionsDoNotStunThisBot)
        {
            ExternalStun();
        }
    }

    /// <summary>
    /// A booted player above the bot springs off it, and the bot takes the hop path instead of
    /// stealing. Otherwise, unless the player is stunned, Rubber bots (or the debug flag) only
    /// pause and push the player back. Other bots steal widgets if the player holds any, or else
    /// socks if any pair other than none or dog is worn, and knock the player back.
    /// </summary>
    void PlayerCollision(Collision2D collision)
    {
        PlayerController player = collision.gameObject.GetComponent<PlayerController>();
        if (player.ownBoots && player.transform.position.y > transform.position.y) //is the player on top of the bot?
        {
            player.TriggerSpringJump(this);
            hoppedUponHandler();
            if (onHoppedUpon != null)
            {
                onHoppedUpon.Invoke();
            }
            return;
        }
        if (!player.stunned)
        {
            if (botObject.botType == BotType.Rubber || WidgetSatchelDebug.botproof) //for the rubber bots
            {
                StartCoroutine(PauseBot(failedWrenchingStunDuration));
                failedWrenchingEffects.PlayAllInstant();
                player.AddKnockback((player.gameObject.transform.position - transform.position).normalized, false);

                Rumble.set(player.playerID, 0.15f, 0.1f, RumbleType.COLLIDE);
            }
            else
            {
                if (GameManager.currentGameData.widgets > 0)
                {
                    sfxYoink.Play();
                    createStolenObject(StolenObjectType.WIDGET, false, player);
                }
                else if(GameManager.currentGameData.currentEquippedSocks != (int)PlayerOutfit.none && GameManager.currentGameData.currentEquippedSocks != (int)PlayerOutfit.dog)
                {
                    sfxYoink.Play();
                    createStolenObject(StolenObjectType.SOCKS, false, player);
                }
                sfxYoink.Play();
                player.AddKnockback((player.gameObject.transform.position - transform.position).normalized, true);
                // mistake detection
                if ((player.transform.position.y + 1.2f < this.transform.position.y && Mathf.Abs(player.transform.position.x - this.transform.position.x) < 0.65f && collision.otherRigidbody.velocity.y < 0f) || releasedMereMomentsAgo)
                {
                    // Reached when the player was more than 1.2 below the bot, within 0.65
                    // horizontally, with the collision's otherRigidbody moving down, or within the
                    // short window after a magnet release.
                    MischiefManager.mistakeMake();
                }
                Rumble.set(player.playerID, 0.4f, 0.1f, RumbleType.HIT, true);
            }
            // Every contact with an unstunned player ends with the bot facing away from that
            // player and calmed.
            flipDirection(collision.collider);
            isAggressive = false;           
        }
    }

    /// <summary>
    /// Pauses for the type's bounced duration. Only the first hop is reported to the manager, but
    /// points continue up to the hop limit: with a limit of 2, hops one and two score and the third
    /// does not.
    /// </summary>
    public void hoppedUponHandler()
    {
        StartCoroutine(PauseBot(botObject.bouncedStunDuration));
        springEffects.PlayAllInstant();
        status.timesHoppedUpon++;
        if (status.timesHoppedUpon <= 1) {
            MischiefManager.botHoppedUpon(status.timesHoppedUpon);
        }
        if (status.timesHoppedUpon <= MischiefManager.staticGameValuesObject.mischiefBotHoppedUponLimit)
        {
            MischiefManager.awardMischief(pointsForHoppedUpon);
        }
    }

    public void ExternalStun()
    {
        // A type whose stun duration is not positive is immune.
        if (botObject.wrenchedStunDuration > 0f) { StartCoroutine(EnemyStunned()); }
    }

    bool _stunned = false;
    public bool stunned
    {
        get {
            return _stunned;
        }
        set {
            _stunned = value;
        }
    }

    /// <summary>
    /// Cancels any running pause first so its end cannot reactivate the bot mid-stun. The first
    /// wait is the stun duration minus both clip lengths; the recover clip's time is then split
    /// 40/60 around the recover sound. With a 2 second stun and 0.5 second clips, the waits are
    /// 1.0, 0.2 and 0.3 seconds. Colliders and movement come back only at the end, followed by a
    /// probe ahead.
    /// </summary>
    IEnumerator EnemyStunned()
    {
        stunned = true;
        sfxWrenchHit.Play();
        sfxStunned.Play();
        stunnedEffects.PlayAllInstant();
        cancelPause();
        SetColliders(false);
        SetAggression(false);
        active = false;
        animator.Play("Hurt");
        yield return new WaitForSeconds(botObject.wrenchedStunDuration - hurt.length - recover.length);
        animator.Play("Recover");
        yield return new WaitForSeconds(recover.length * 0.4f);
       
        sfxRecover.Play();
        yield return new WaitForSeconds(recover.length * 0.6f);
        SetColliders(true);
        active = true;
        stunned = false;
        animator.Play("Idle");
        this.CheckCollisions();
    }

    /// <summary>
    /// Turning aggressive happens once per calm period: it plays the anger sound, shows the tell
    /// effects and freezes walking until the tell timer clears isInTellMode. Calming hides the
    /// effects but lets any running tell finish.
    /// </summary>
    public void SetAggression(bool aggression)
    {
        if (aggression)
        {
            if (!isAggressive)
            {
                isAggressive = true;
                sfxAnger.Play();
                aggresiveTellEffects.ToggleAll(true);
                isInTellMode = true;

                
                
                BrariZo.Timer.TimerEvent changeFlag = () => { this.isInTellMode = false; };
                tellTimer = new BrariZo.Timer((tellTime * 1000), changeFlag, 1);
                tellTimer.start(true);
            }
        }
        else
        {
            isAggressive = false;
            aggresiveTellEffects.ToggleAll(false);
        }
    }
    BrariZo.Timer tellTimer;

    /// <summary>
    /// Faces left when the given x is to the right of the bot, and right otherwise, including when
    /// the x values are equal.
    /// </summary>
    void TurnAwayFromPlayer(float positionX)
    {
        if (positionX > transform.position.x)
        {
            this.direction = Direction.LEFT;
        }
        else
        {
            this.direction = Direction.RIGHT;
        }
    }

    /// <summary>
    /// On a theft the bot is the spawned copy's collector and the player its target. On a return
    /// the player's satchel is the collector and the bot the target. The copy is activated only
    /// after every field is set.
    /// </summary>
    void createStolenObject(StolenObjectType stolenObjectType, bool returnToPlayer, PlayerController player)   
    {
        GameObject newObject = Instantiate(stolenObject);

        StolenObjectController controller = newObject.GetComponent<StolenObjectController>();
        controller.collector = returnToPlayer ? player.satchelTransform.gameObject : this.gameObject;
        controller.targetHit = returnToPlayer ? this.gameObject : player.gameObject;
        controller.bot = this;
        controller.player = player;

        if (stolenObjectType == StolenObjectType.WIDGET)
        {
            controller.stolenObjectType = StolenObjectType.WIDGET;
            controller.stolenBackFromBot = returnToPlayer;
            if (!returnToPlayer)
            {
                // If the player has at least the type's value, exactly that many widgets are
                // taken. Otherwise all remaining widgets go, and the carried total is capped. With
                // a value of 5, a bot already carrying 4 and a player holding 3, the bot ends up
                // carrying 5 while the player loses 3.
                if (GameManager.currentGameData.widgets >= (int)botObject.stolenWidgetValue)
                {
                    this.currentWidgetHoldValue = (int)botObject.stolenWidgetValue;
                    controller.stolenObjectValue = (int)botObject.stolenWidgetValue;
                    GameManager.widgetIncrement(-(int)botObject.stolenWidgetValue, WidgetIncrementType.LOST_TO_BOT);
                }
                else
                {
                    this.currentWidgetHoldValue += GameManager.currentGameData.widgets;
                    this.currentWidgetHoldValue = Mathf.Clamp(this.currentWidgetHoldValue, 0, (int)botObject.stolenWidgetValue);
                    controller.stolenObjectValue = GameManager.currentGameData.widgets;
                    GameManager.widgetIncrement(-GameManager.currentGameData.widgets, WidgetIncrementType.LOST_TO_BOT);
                }
                // The bot shows as carrying only once the flying object is collected.
                controller.OnWidgetCollected += () =>
                {
                    this.currentlyHoldingAStolenWidget = true;
                };
            }
            else
            {
                // The carried value is copied into a local before being zeroed, so the collection
                // callback later credits the amount that was actually held.
                int recoveredValue = controller.stolenObjectValue = this.currentWidgetHoldValue;
                controller.OnWidgetCollected += () =>
                {
                    
                    GameManager.widgetIncrement(recoveredValue, WidgetIncrementType.RECOVERED_FROM_BOT);                   
                    Rumble.set(0, 0.05f, 0.1f, RumbleType.COLLECT);
                };
                this.currentWidgetHoldValue = 0;

                // Recovery points are given once per bot, tracked on the status object.
                if (status.recoveredAWidgetFrom == false)
                {
                    status.recoveredAWidgetFrom = true;
                    MischiefManager.awardMischief(pointsForWidgetsRecovered);
                }
            }
        }
        else if (stolenObjectType == StolenObjectType.SOCKS)
        {
            controller.stolenObjectType = StolenObjectType.SOCKS;
            controller.stolenObjectValue = GameManager.currentGameData.currentEquippedSocks;
            GameManager.onLoseSocks(GameManager.currentGameData.currentEquippedSocks); //last to prevent animation overlap with pickup text
        }

        newObject.SetActive(true);
    }

    void SetColliders(bool value)
    {
        // Turns the hitboxes and terrain colliders on or off together during stuns.
        for (int i = 0; i < hitboxes.Count; i++)
        {
            hitboxes[i].enabled = value;
        }
        terrainColliders.SetActive(value);
        if (detectionBox.gameObject.activeInHierarchy) //won't active an inactive collider
        {
            detectionBox.enabled = value;
        }
    }

    /// <summary>
    /// Switches the body to kinematic and unsimulated, marks the bot stunned and magnetized, and
    /// stores the magnet point. The capture setup (start target, animation, magnet ground trigger,
    /// rumble) runs only when the previous update saw no call. Netting points and the report happen
    /// only while timesNetted is zero, and the count rises on every call.
    /// </summary>
    public void Magnetize(Vector2 _magnetPosition)
    {
        if (onMagnetted != null)
        {
            onMagnetted.Invoke();
        }
        body.bodyType = RigidbodyType2D.Kinematic;
        wasMagnetizedThisFrame = true;
        isMagnetized = stunned = true;
        //this bot no longer processes unity physics
        body.simulated = false;
        isGrounded = false;
        magnetPosition = _magnetPosition;
        if (!wasMagnetizedLastFrame)
        {
            magnetTargetPosition = transform.position;
            animator.Play("Magnetized");
            magnetGroundTrigger.gameObject.SetActive(true);
            Rumble.set(0, 0.1f, 0.1f, RumbleType.TOUCH);
        }
        if (status.timesNetted == 0)
        {
            MischiefManager.awardMischief(pointsForNetting);
            MischiefManager.botNetted();
        }
        status.timesNetted++;
    }

    /// <summary>
    /// Inside the snap radius, the bot is interpolated onto the magnet at snapSpeed per step.
    /// Outside it, SmoothDamp eases the speed toward the curve-scaled maximum with a smoothing time
    /// of distance / 10 / magnetAcceleration. The speed is raised to 0.4 whenever it falls under
    /// 0.1, so it never stays below 0.1. The bot then moves toward the magnet by that speed times
    /// fixedDeltaTime times 4.
    /// </summary>
    void UpdateMagnetism()
    {
        float distanceAway = Vector2.Distance(magnetPosition, transform.position);
        if (distanceAway <= distanceBeforeMagnetSnap || snappedToMagnet) //"catches" and snaps the bot to the net
        {
            transform.position = Vector3.Lerp(transform.position, magnetPosition, snapSpeed);
            if (!snappedToMagnet)
            {
                snappedToMagnet = true;
                //clinks as it catches the net.
                Rumble.set(0, 0f, 0f, RumbleType.MAGNET_CLINK);
            }
        }
        else //attempts to reach the net.
        {
            magnetCurrentSpeed = Mathf.SmoothDamp(magnetCurrentSpeed, magnetMaxSpeed * magnetTargetSpeedByDistance.Evaluate(distanceAway), ref magnetSpeedChange, distanceAway / 10f / magnetAcceleration);
            if (magnetCurrentSpeed < 0.1f) { magnetCurrentSpeed = 0.4f; }
            magnetTargetPosition = (Vector2)transform.position + DirToMagnet() * magnetCurrentSpeed;
            transform.Translate((magnetTargetPosition - (Vector2)transform.position) * Time.fixedDeltaTime * 4);
        }
        wasMagnetizedLastFrame = wasMagnetizedThisFrame;
        wasMagnetizedThisFrame = false;
    }

    Vector2 DirToMagnet()
    {
        return (magnetPosition - (Vector2)transform.position).normalized;
    }

    /// <summary>
    /// Restores dynamic physics and turns the bot away from the releasing player. A bot released
    /// over ground calms down at once; one released in the air is handed to MoveToSafePlatform
    /// through the midair flags. releasedMereMomentsAgo stays set for the timer's 250 interval, and
    /// PlayerCollision counts contact during that window as a mistake.
    /// </summary>
    public void MagnetRelease(float playerTranformPositionX)
    {
        wasMagnetizedLastFrame = false;
        body.simulated = true;
        body.bodyType = RigidbodyType2D.Dynamic;
        magnetCurrentSpeed = 0;
        TurnAwayFromPlayer(playerTranformPositionX);
        magnetGroundTrigger.gameObject.SetActive(false);
        isGrounded = onGround();
        if (!isGrounded)
        {
            releasedInMidAir = true;
            inMidAir = true;
        }
        else
        {
            isAggressive = false;
            animator.Play("Idle");
            
        }
        snappedToMagnet = false;
        isMagnetized = stunned = false;
        this.releasedMereMomentsAgo = true;
        BrariZo.Timer notReleasedTimer = new BrariZo.Timer(250f, () => { this.releasedMereMomentsAgo = false; }, 1);
        notReleasedTimer.start(true);
    }
    bool releasedMereMomentsAgo;

    GameObject targetPlatform;
    Vector3 previousPosition;

    /// <summary>
    /// Right after a release, and whenever the home platform changes, gravity is switched off and
    /// the landing target is recomputed. Otherwise the bot closes 10% of the gap on both axes per
    /// step, until it is within 0.1 horizontally or has stopped moving, and then lands. Moving from
    /// x = 0 toward 2, it goes to 0.2 and then 0.38.
    /// </summary>
    void MoveToSafePlatform()
    {
        if (isGrounded)
        {
            ReachedSafePlatform();
        }
        else
        {
            //recalculate if bot was just released or if home platform is changed
            if (releasedInMidAir || targetPlatform != homePlatform)
            {
                targetPlatform = homePlatform;
                body.gravityScale = 0;
                targetPosition = FindMagnetLandingPosition();
                releasedInMidAir = false;
            }
            else
            {
                if (Mathf.Abs(transform.position.x - targetPosition.x) > 0.1f && previousPosition != transform.position)
                {
                    previousPosition = transform.position;
                    Debug.DrawLine(transform.position, new Vector2(targetPosition.x, targetPosition.y));
                    body.MovePosition(new Vector2(Mathf.Lerp(transform.position.x, targetPosition.x, 0.1f), Mathf.Lerp(transform.position.y, targetPosition.y, 0.1f)));
                }
                else
                {
                    ReachedSafePlatform();
                }
            }
        }
    }

    /// <summary>
    /// Re-probes the ground for a home platform, then restores the normal downward push and the
    /// captured gravity and reactivates the bot.
    /// </summary>
    void ReachedSafePlatform()
    {
        setCurrentPlatform();
        inMidAir = false;
        currentVerticalMovement = standardVerticalMovement;
        body.gravityScale = currentGravity;
        active = true;
        animator.Play("Idle");
    }

    /// <summary>
    /// Without a home platform, the bot stays where it is. A bot whose local x is negative aims 0.5
    /// right of the platform's pivot. Otherwise it aims 0.5 short of the pivot plus the sprite
    /// width, or stays put if the platform has no SpriteRenderer. Every target sits 0.6 above the
    /// pivot.
    /// </summary>
    Vector2 FindMagnetLandingPosition()
    {
        //move here
        if ((homePlatform))
        {
            if (this.gameObject.transform.localPosition.x < 0)
            {
                return (new Vector2(homePlatform.transform.position.x + 0.5f, homePlatform.transform.position.y + 0.6f));
            }
            else
            {
                if (homePlatform.GetComponent<SpriteRenderer>())
                {
                    return new Vector2(homePlatform.transform.position.x + homePlatform.GetComponent<SpriteRenderer>().size.x - 0.5f, homePlatform.transform.position.y + 0.6f);
                }
                else
                {
                    return this.gameObject.transform.position;
                }
            }
        }
        else
        {
            return transform.position;
        }
    }

    [Header("Particles")]
    public List<ParticleSystem> particleSystems;

    [Header("Total Mischief Score Potential")]
    public bool calculateMischief = true; // lets us know whether we calculate mischief for this object. 
    [Header("Mischief scoring (Can't be edited, overwritten at runtime).")]
    public int pointsForFirstWrench;
    public int pointsForSubsequentWrench;
    public int pointsForFailedWrench; //always a subtraction!
    public int pointsForWidgetsRecovered;
    public int pointsForHoppedUpon;
    public int pointsForSpringJumping;
    public int pointsForNetting;
    public int mischiefPotential; //total possible mischief points from everything bot can do
    public int mischiefMultiplier; //this multiplies the number of points for the pair: one == 1, two == 2, three == 3, one and three == 4

    /// <summary>
    /// While set, wrench swings take the failed-wrench path.
    /// </summary>
    [HideInInspector] public bool isProtectedFromWrenching = false;
    [SerializeField] bool reportThisBotsActions;
}
