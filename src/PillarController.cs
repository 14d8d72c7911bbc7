/*
 * Runs a pillar that console toggles raise and lower. Toggles schedule lowerPillar or raisePillar
 * with Invoke, using delays set in Awake, and pass the same call on to an optional child pillar.
 * lowerPillar and raisePillar store the wanted state in pillarWantsToBeLowered and only start the
 * animator when status.pillarIsLowered differs. pillarIsLoweredHandler and pillarIsRaisedHandler
 * record the reached state and start the opposite motion if the wish changed during the animation.
 * A platform trigger parents players and bots to the platform, and launching pillars call
 * PillarLaunch and briefly enable a junk pusher.
 */
using UnityEngine;
using BrariZo;

public class PillarController: ConsoleControllable
{
    /// <summary>
    /// When true, raising uses the launch trigger and LAUNCH movement, and toggleOn/toggleOff never
    /// schedule a lowering.
    /// </summary>
    public bool ableToLaunchPlayer;

    public bool becomeParentToPlayer = true;

    public float launchVelocity = 40f;

    public float animatorSpeed = 1.0f;

    //it is okay for this to be true, always. it just determines whether or not a child pillar's onterrupt is applied.
    public bool controlledByParentIfExists = true;

    
    private TriggerController platformTrigger;
    private PlayerController player;
    public Animator animator;
    /// <summary>
    /// Wanted end state. It can differ from status.pillarIsLowered while an animation runs, and the
    /// end handlers chain a motion when it does.
    /// </summary>
    private bool pillarWantsToBeLowered;

    //delays
    public float activateDelay;
    public bool useDeactivateDelay;
    public float deactivateDelay;
    /// <summary>
    /// Derived in Awake from activateDelay and deactivateDelay, swapped when invertDefaultState is
    /// set.
    /// </summary>
    private float lowerDelay;
    private float raiseDelay;

    [Header("Pieces")]
    public SpriteRenderer platformSprite;
    public SpriteRenderer top;
    public SpriteRenderer segment1;
    public SpriteRenderer segment2;
    public SpriteRenderer segment3;
    public SpriteRenderer segment4;
    public SpriteRenderer segment5;
    public SpriteRenderer bottom;

    [Header("Physics")]
    public GameObject junkPusher;
    public GameObject platform;
    private PillarPlatformAnimator pillarPlatformMover;

    [Header("Sounds")]
    public AudioSource pillarLowerSound;
    public AudioSource pillarRaiseSound;

    [Header("Child Pillar Values")]
    [SerializeField]
    private PillarController childPillar;

    /// <summary>
    /// Hides junkPusher once junkPusherTime seconds have passed after a launch.
    /// </summary>
    private Timer junkPusherTimer;
    public float junkPusherTime;
    [Header("Pillar Launch Values")]
    [SerializeField]
    private float pillarLaunchMultiplier = 1.0f;

    [HideInInspector]
    public SensorController sensor;

    protected override void Awake()
    {
        base.Awake();
        pillarPlatformMover = platform.GetComponentInChildren<PillarPlatformAnimator>();
        platformTrigger = platform.GetComponent<TriggerController>();

        if(becomeParentToPlayer)
        {
            platformTrigger.enter += platformCollisionEnter;
            platformTrigger.exit += platformCollisionExit;
        }

        // The child is reparented under the platform sprite so it rides along, and it takes this
        // pillar's level and delay settings.
        if(childPillar)
        {
            childPillar.gameObject.transform.parent = platformSprite.transform;
            childPillar.level = level;
            childPillar.activateDelay = activateDelay;
            childPillar.useDeactivateDelay = useDeactivateDelay;
            childPillar.deactivateDelay = deactivateDelay;
        }

        // With the flag off, both directions share one delay. For example, activateDelay 2 makes
        // deactivateDelay 2.
        if(!useDeactivateDelay)
        {
            deactivateDelay = activateDelay;
        }

        // Activation lowers a normal pillar and raises an inverted one. With activateDelay 1 and
        // deactivateDelay 3, a normal pillar lowers after 1 s and raises after 3 s; an inverted
        // one is the reverse.
        if(!invertDefaultState)
        {
            lowerDelay = activateDelay;
            raiseDelay = deactivateDelay;
        }
        else
        {
            lowerDelay = deactivateDelay;
            raiseDelay = activateDelay;
        }
    }

    protected override void Start()
    {
        // Set before base.Start so a newly created Status gets the PILLAR type.
        objectType = SavableGameObjectType.PILLAR;

        base.Start();

        animator.speed = animatorSpeed;

        // Without saved values, an inverted pillar starts lowered and a normal one starts raised.
        if(!valuesFromStatusObject)
        {
            status.pillarIsLowered = invertDefaultState;
        }
        // Matching the wish to the actual state keeps the end handlers from starting a motion on
        // their own.
        pillarWantsToBeLowered = status.pillarIsLowered;

        // Play jumps straight to the resting state instead of animating through the triggers.
        if(status.pillarIsLowered)
        {
            animator.Play("Lowered");
        }
        else
        {
            animator.Play("Raised");
        }

        // Timer takes milliseconds, so 1.5 s becomes 1500.
        junkPusherTimer = new Timer(junkPusherTime * 1000, delegate()
        {
            junkPusher.SetActive(false);
        });
    }

    private void platformCollisionEnter(Collider2D other)
    {
        if(other.tag == "Player")
        {
            player = other.GetComponent<PlayerController>();
            player.transform.parent = platform.transform;
        }
        else if(other.tag == "Enemy")
        {
            // The bot's root object is parented, not the collider's own object.
            other.GetComponentInParent<BotController>().transform.parent = platform.transform;
        }
    }

    private void platformCollisionExit(Collider2D other)
    {
        if(other.tag == "Player")
        {
            if(player)
            {
                player.transform.parent = null;
            }
            player = null;
        }
        else if(other.tag == "Enemy")
        {
            BotController bot = other.GetComponentInParent<BotController>();
            // Only undo parenting this platform made, so a bot that has moved onto another
            // platform stays attached there.
            if(bot && bot.transform.parent == platform.transform)
            {
                bot.transform.parent = null;
            }
        }
    }

    private void launchPlayer()
    {
        animator.ResetTrigger("launchTrigger");
        // The pillar should come back down after the launch, so the raised handler will lower it.
        pillarWantsToBeLowered = true;
        //make sure this pillar is able to send the player out
        if(player && ableToLaunchPlayer)
        {
            player.PillarLaunch(pillarLaunchMultiplier);

            Rumble.set(player.playerID, 0.3f, 0.1f, RumbleType.BOT_HOP);
        }

        junkPusher.SetActive(true);
        // Stopping before starting restarts the countdown, so a second launch keeps the pusher
        // active for the full time again.
        junkPusherTimer.stop(false);
        junkPusherTimer.start(false);
    }

    public override void toggleOn()
    {
        if(!invertDefaultState)
        {
            // Launching pillars don't lower on toggleOn, so a normal launcher does nothing here
            // beyond passing the call to its child.
            if(!ableToLaunchPlayer)
            {
                Invoke("lowerPillar", lowerDelay);
            }
        }
        else
        {
            Invoke("raisePillar", raiseDelay);
        }

        // A child that opted out of parent control ignores the parent's toggles.
        if(childPillar && childPillar.controlledByParentIfExists)
        {
            childPillar.toggleOn();
        }
    }

    public override void toggleOff()
    {
        if(invertDefaultState)
        {
            if(!ableToLaunchPlayer)
            {
                Invoke("lowerPillar", lowerDelay);
            }
        }
        else
        {
            Invoke("raisePillar", raiseDelay);
        }

        if(childPillar && childPillar.controlledByParentIfExists)
        {
            childPillar.toggleOff();
        }
    }

    public override void toggle()
    {
        // The choice follows the recorded state, not the wish. Unlike toggleOn/toggleOff, this
        // also lowers launching pillars.
        if(status.pillarIsLowered)
        {
            Invoke("raisePillar", raiseDelay);
        }
        else
        {
            Invoke("lowerPillar", lowerDelay);
        }

        if(childPillar && childPillar.controlledByParentIfExists)
        {
            childPillar.toggle();
        }
    }

    public void lowerPillar()
    {
        pillarWantsToBeLowered = true;

        // status.pillarIsLowered stays true until the raise animation finishes, so a call during a
        // raise only changes the wish. pillarIsRaisedHandler then lowers.
        if(!status.pillarIsLowered)
        {
            lowerHandler();
        }
    }

    public void lowerHandler()
    {
        // Clearing opposing triggers stops a pending one from firing after this motion and
        // reversing it.
        animator.ResetTrigger("raiseTrigger");
        animator.ResetTrigger("launchTrigger");
        //trigger lower animation
        animator.SetTrigger("lowerTrigger");

        //lower the platform's figurative elevator
        if(pillarPlatformMover)
        {
            pillarPlatformMover.startAnimation(PillarMovement.LOWER);
        }

        pillarLowerSound.Play();
    }

    //this does not raise the pillar; it does whenever raise is triggered, if the pillar does not want to be lowered.
    public void pillarIsLoweredHandler()
    {
        status.pillarIsLowered = true;

        // A raise was requested while lowering, so the pillar goes straight back up.
        if(!pillarWantsToBeLowered)
        {
            raiseHandler();
        }
        else
        {
            // Resting lowered: stop the platform mover and switch the linked sensor off.
            if(pillarPlatformMover)
            {
                pillarPlatformMover.stopAnimation();
            }
            if(sensor)
            {
                sensor.animateOff();
            }
        }
    }

    public void raisePillar()
    {
        pillarWantsToBeLowered = false;

        // While lowering, status.pillarIsLowered is still false, so this only records the wish.
        // pillarIsLoweredHandler raises later.
        if(status.pillarIsLowered)
        {
            raiseHandler();
        }
    }

    public void raiseHandler()
    {
        // Launchers play the launch trigger and LAUNCH movement; other pillars play a plain raise.
        if(ableToLaunchPlayer)
        {
            animator.ResetTrigger("lowerTrigger");
            //trigger raise animation
            animator.SetTrigger("launchTrigger");

            //raise the platform
            if(pillarPlatformMover)
            {
                pillarPlatformMover.startAnimation(PillarMovement.LAUNCH);
            }
        }
        else
        {
            animator.ResetTrigger("lowerTrigger");
            //trigger raise animation
            animator.SetTrigger("raiseTrigger");

            //raise the platform
            if(pillarPlatformMover)
            {
                pillarPlatformMover.startAnimation(PillarMovement.RAISE);
            }
        }

        pillarRaiseSound.Play();
    }

    public void pillarIsRaisedHandler()
    {
        // A lowering request made during the raise is carried out now; otherwise the pillar stays
        // up and the mover stops.
        status.pillarIsLowered = false;
        if(pillarWantsToBeLowered)
        {
            lowerHandler();
        }
        else
        {
            if(pillarPlatformMover)
            {
                pillarPlatformMover.stopAnimation();
            }
        }
    }
}
