/*
 * Moves a body back and forth along one of eight direction vectors, timing each trip with
 * status.currentLiftDurationOffset and mapping it through moveCurve to a distance. FixedUpdate
 * advances or rewinds that offset while powered, rewinds it fast while resetting, then
 * updatePosition moves the Rigidbody2D and updateChildObjectsPosition passes the step's velocity
 * to riding players and bots. turnOn and turnOff change power and also drive the sensor plate
 * tween, its collider and the panel sprite. Trigger and collision callbacks track riders and start
 * player-activated lifts.
 */
using System.Collections.Generic;
using UnityEngine;
using DigitalRuby.Tween;

public class LiftController : ConsoleControllable
{
    [Header("Config")]
    public PowerState initialPowerState = PowerState.ON;

    /// <summary>
    /// Seconds for one trip from start to end. FixedUpdate compares the offset with it, and Start
    /// fits moveCurve to it.
    /// </summary>
    public float liftDuration = 2f;
    public float liftDistance = 2f;

    [Header("Reset")]
    public bool resetUponOff;
    private bool isResetting;
    private bool canReset;
    public float resetSpeedMultiplier = 10;
    /// <summary>
    /// Direction of travel along the curve: true grows the offset toward liftDuration, and false
    /// shrinks it toward zero.
    /// </summary>
    private bool isMovingForward = true;
    public LiftDirection liftDirection = LiftDirection.UP;
    [Range(0, 1)]
    public float offsetPercent = 0f;
    [System.NonSerialized]
    public Vector2 startPosition;
    [SerializeField]
    private bool playerActivated = false;
    [SerializeField]
    private bool playerActivatedAtEnd = false;
    [SerializeField]
    private SatchelWeight triggerWeight = SatchelWeight.EMPTY;
    /// <summary>
    /// Set in Start to liftDistance plus 0.0075; a liftDistance of 2 gives 2.0075 units along each
    /// axis component of actualDirection.
    /// </summary>
    private float liftDistanceFudged;
    public AnimationCurve moveCurve;
    [HideInInspector]
    public Vector2 actualDirection;

    [Header("Stopping points")]
    [Tooltip("This variable is only used if it is a player activated lift.")]
    public bool stopAtStartingPoint = false;
    public bool stopAtEndingPoint = false;
    public bool stopAtOffsetPoint = false;
    /// <summary>
    /// Set when the lift halts at a stopping point with a player aboard. It blocks OnTriggerEnter2D
    /// from restarting the lift until OnTriggerExit2D clears it.
    /// </summary>
    private bool waitingAtEndForPlayerToGetOffLift = false;

    [Header("References")]
    public BoxCollider2D liftCollider;
    public SpriteRenderer panelStatus;
    public SpriteRenderer panelBase;
    public BoxCollider2D sensorPlate;
    public Rigidbody2D body;
    public Animator animator;
    private GameObject playerObject;
    private LiftPanelDirection panelDirection;

    [Header("Special use-case config")]
    public LiftController childLift;
    public bool dontBecomeParentToSprocket;
    [System.NonSerialized]
    public bool thisLiftHoldsABelt;
    public float groundingCorrection = 0;

    public GameObject childHolder;

    /// <summary>
    /// A parent lift's displacement from its start, written by the parent's updatePosition and
    /// added to this lift's computed position.
    /// </summary>
    [System.NonSerialized]
    public Vector2 parentMovePosition = Vector2.zero;
    [System.NonSerialized]
    public Vector2 previousPosition;

    private Vector2 _currentPosition;
    [System.NonSerialized]
    public bool beingMovedByParentLift;
    /// <summary>
    /// Bots inside the trigger. Each step gives them the lift velocity; leaving the trigger zeroes
    /// that velocity and removes them.
    /// </summary>
    private List<BotController> bots = new List<BotController>();
    public bool resetControllingSwitchesAtEnd;

    [System.NonSerialized]
    public PlayerController player;

    protected override void Awake ()
    {
        base.Awake ();

        // Only lifts with a LiftBotClockCalculator handle block activation; Start adds the same
        // handler back.
        if (GetComponent <LiftBotClockCalculator> ())
        {
            BlockController.onBlockActivation -= blockActivationCheck;
        }
    }

    protected override void Start ()
    {
        objectType = SavableGameObjectType.LIFT;
        base.Start ();
        setDirection ();
        // Power comes from initialPowerState unless valuesFromStatusObject is set, in which case
        // the state already in status is applied again through turnOn or turnOff.
        if (!valuesFromStatusObject)
        {
            if (initialPowerState == PowerState.ON)
            {
                turnOn();
            }
            else
            {
                turnOff ();
            }
        }
        else
        {
            if (status.currentPowerState == PowerState.ON)
            {
                turnOn();
            }
            else
            {
                turnOff ();
            }
        }

        if (GetComponent <LiftBotClockCalculator> ())
        {
            BlockController.onBlockActivation += blockActivationCheck;
        }

        liftDistanceFudged = liftDistance + 0.0075f;

        // An empty curve is replaced by an ease-in-out from 0 to 1 over liftDuration, so
        // Evaluate(offset) gives the fraction of the trip done. A curve with keys is instead
        // passed to setAnimationCurveEndTime with liftDuration.
        if (moveCurve.keys.Length == 0)
        {
            moveCurve = AnimationCurve.EaseInOut( 0f, 0f, liftDuration, 1f);
        }
        else
        {	
            WidgetSatchelUtilities.setAnimationCurveEndTime(moveCurve, liftDuration);
        }

        startPosition = transform.position;

        // A zero offset is seeded from offsetPercent: liftDuration 2 with offsetPercent 0.25 gives
        // 0.5 seconds in. A nonzero stored offset is kept.
        if (status.currentLiftDurationOffset == 0)
        {
            status.currentLiftDurationOffset = liftDuration * offsetPercent;
        }

        // Example: start (0,0), liftDistance 2, direction UP and a curve value of 0.5 place the
        // lift at (0, 1.00375).
        transform.position = startPosition + liftDistanceFudged * moveCurve.Evaluate(status.currentLiftDurationOffset) * actualDirection;
    }

    private void setDirection ()
    {
        // Only UP and DOWN switch the panel to VERTICAL; every other direction keeps HORIZONTAL.
        panelDirection = LiftPanelDirection.HORIZONTAL;

        if (liftDirection == LiftDirection.UP)
        {
            actualDirection = LiftDirectionVectors.UP;
            panelDirection = LiftPanelDirection.VERTICAL;
        }
        else if (liftDirection == LiftDirection.UP_RIGHT)
        {
            actualDirection = LiftDirectionVectors.UP_RIGHT;
        }
        else if (liftDirection == LiftDirection.RIGHT)
        {
            actualDirection = LiftDirectionVectors.RIGHT;
        }
        else if (liftDirection == LiftDirection.DOWN_RIGHT)
        {
            actualDirection = LiftDirectionVectors.DOWN_RIGHT;
        }
        else if (liftDirection == LiftDirection.DOWN)
        {
            actualDirection = LiftDirectionVectors.DOWN;
            panelDirection = LiftPanelDirection.VERTICAL;
        }
        else if (liftDirection == LiftDirection.DOWN_LEFT)
        {
            actualDirection = LiftDirectionVectors.DOWN_LEFT;
        }
        else if (liftDirection == LiftDirection.LEFT)
        {
            actualDirection = LiftDirectionVectors.LEFT;
        }
        else if (liftDirection == LiftDirection.UP_LEFT)
        {
            actualDirection = LiftDirectionVectors.UP_LEFT;
        }
    }

    private void sensorCheck ()
    {
        if (playerActivated)
        {
            // The sensor plate is shown only for lifts with playerActivated set.
            sensorPlate.gameObject.SetActive (true);
        }
        else
        {
            sensorPlate.gameObject.SetActive (false);
        }
    }

    public void updatePanelBase ()
    {
        // The sprite name ends in the level number; level 2 looks up PanelBase2.
        panelBase.sprite = WidgetSatchelUtilities.getSpriteAsset ("Geometry", "SpecialGeometry.png", "PanelBase" + level);
    }

    private void setPanelStatus ()
    {
        // Enum names are joined into the sprite name; a vertical lift that is on looks up
        // LiftPanelStatus VERTICAL ON.
        panelStatus.sprite = WidgetSatchelUtilities.getSpriteAsset ("Geometry", "SpecialGeometry.png", "LiftPanelStatus " + panelDirection + " " + status.currentPowerState);
    }

    public void updatePosition ()
    {
        // Stores the body's position before this step so updateChildObjectsPosition can turn the
        // step into a velocity.
        previousPosition = body.position;
        currentPosition = startPosition + liftDistanceFudged * moveCurve.Evaluate(status.currentLiftDurationOffset) * actualDirection + parentMovePosition;
        if (childLift)
        {
            // The child gets only this lift's displacement from its own start, which it then adds
            // to its own start.
            childLift.parentMovePosition = (currentPosition) - startPosition;
        }
    }

    private void updateChildObjectsPosition ()
    {
        if (player)
        {
            // Velocity is the step's displacement over fixedDeltaTime: moving (0, 0.04) in a 0.02
            // step gives (0, 2). The player's vertical part is also lowered by
            // groundingCorrection.
            player.liftVelocityModify = (currentPosition - previousPosition) / Time.fixedDeltaTime - new Vector2 (0, groundingCorrection);
        }
        foreach (BotController bot in bots)
        {
            if (bot != null)
            {
                bot.liftVelocityModify = (currentPosition - previousPosition) / Time.fixedDeltaTime;
            }
        }
    }

    public Vector2 currentPosition
    {
        get
        {
            return _currentPosition;
        }
        set
        {
            _currentPosition = value;
            // MovePosition is called only while the Rigidbody2D is simulated; otherwise the stored
            // value changes but the body stays put.
            if (body.simulated)
            {
                body.MovePosition (value);
            }
        }
    }

    /// <summary>
    /// Runs one physics step: powered travel, end-of-path handling and reset rewinding. The
    /// position and rider updates at the end run every step, even while the lift is off.
    /// </summary>
    void FixedUpdate ()
    {
        if (status.currentPowerState == PowerState.ON)
        {
            // Powering on cancels any reset, so the reset block below runs only while the lift is
            // off.
            isResetting = false;

            if (isMovingForward)
            {
                status.currentLiftDurationOffset += Time.fixedDeltaTime;
            }
            else
            {
                status.currentLiftDurationOffset -= Time.fixedDeltaTime;
            }

            if (status.currentLiftDurationOffset > liftDuration)
            {
                isMovingForward = false;
                // An overshoot is reflected back: with liftDuration 2, an offset of 2.03 becomes
                // 1.97 and the lift heads back toward the start.
                status.currentLiftDurationOffset = liftDuration - (status.currentLiftDurationOffset - liftDuration);
                // A stop clamps the offset to the end and turns the lift off as a non-player stop.
                // canReset is cleared so no reset begins, and the plate tween runs only if
                // playerActivatedAtEnd is set. isMovingForward stays false, so the next run heads
                // back.
                if (stopAtEndingPoint)
                {
                    status.currentLiftDurationOffset = liftDuration;
                    canReset = false;
                    turnOff (false, playerActivatedAtEnd);
                    if (player)
                    {
                        waitingAtEndForPlayerToGetOffLift = true;
                    }
                }
            }
            else if (status.currentLiftDurationOffset < 0)
            {
                // An undershoot mirrors the same way: -0.01 becomes 0.01, moving forward again.
                status.currentLiftDurationOffset = 0 - status.currentLiftDurationOffset;
                isMovingForward = true;
                if (stopAtStartingPoint)
                {
                    status.currentLiftDurationOffset = 0;
                    canReset = false;
                    turnOff (false, playerActivated);
                    if (player)
                    {
                        waitingAtEndForPlayerToGetOffLift = true;
                    }
                }
            }

            // Sets the Move animation to the curve value so its frame follows the lift's progress.
            animator.Play("Move", -1, moveCurve.Evaluate(status.currentLiftDurationOffset));
        }

        if (childLift && previousPosition != currentPosition)
        {
            childLift.beingMovedByParentLift = true;
        }

        if (isResetting)
        {
            // Rewinds resetSpeedMultiplier times faster than normal travel; with 10, a 2-second
            // trip rewinds in 0.2 seconds.
            status.currentLiftDurationOffset -= Time.fixedDeltaTime * resetSpeedMultiplier;

            // Reaching the start ends the reset: the lift turns off without starting another
            // reset, the plate resets if playerActivated is set, and the next run moves forward.
            if (status.currentLiftDurationOffset < 0)
            {
                status.currentLiftDurationOffset = 0;
                canReset = false;
                turnOff (false, playerActivated);
                if (player)
                {
                    waitingAtEndForPlayerToGetOffLift = true;
                }
                isMovingForward = true;
                isResetting = false;
            }

            animator.Play("Move", -1, moveCurve.Evaluate(status.currentLiftDurationOffset));
        }

        updatePosition ();
        updateChildObjectsPosition ();
    }

    public override void enabledHandler (bool value)
    {
        // Enabling or disabling the component starts or stops FixedUpdate, and the direction
        // vectors are computed again.
        base.enabled = value;
        setDirection();
    }

    public override void toggle ()
    {
        // canReset lets turnOff begin a reset when resetUponOff is set; stops at a stopping point
        // clear it instead.
        canReset = true;
        if (status.currentPowerState == PowerState.OFF)
        {
            turnOn ();
        }
        else
        {
            turnOff ();
        }
    }

    public override void toggleOn ()
    {
        canReset = true;
        // When the lift is off, this turns it on only if its initial state is OFF; a lift that
        // starts ON with resetUponOff begins rewinding instead. toggleOff does the same with the
        // initial states swapped.
        if (status.currentPowerState == PowerState.OFF)
        {
            if (initialPowerState == PowerState.OFF)
            {
                turnOn ();
            }
            else if (resetUponOff)
            {
                isResetting = true;
            }
        }
        else if (status.currentPowerState == PowerState.ON)
        {
            turnOff();
        }
    }

    public override void toggleOff ()
    {
        canReset = true;
        if (status.currentPowerState == PowerState.OFF)
        {
            if (initialPowerState == PowerState.ON)
            {
                turnOn ();
            }
            else if (resetUponOff)
            {
                isResetting = true;
            }
        }
        else if (status.currentPowerState == PowerState.ON)
        {
            turnOff ();
        }
    }

    void turnOn ()
    {
        status.currentPowerState = PowerState.ON;
        // Tweens the plate's local y to 0.3 over 0.1 seconds and disables its collider. The
        // callback checks that the plate still exists.
        sensorPlate.gameObject.Tween("plate", sensorPlate.transform.localPosition.y, 0.3f, 0.1f, TweenScaleFunctions.SineEaseOut, (t) =>
        {
            if (sensorPlate)
            {
                sensorPlate.transform.localPosition = new Vector3 (sensorPlate.transform.localPosition.x, t.CurrentValue);
            }
        }, null).ForceUpdate = true;
        sensorPlate.GetComponent <BoxCollider2D> ().enabled = false;

        setPanelStatus ();
    }

    void turnOff (bool playerTriggered = true, bool resetPlate = false)
    {
        // Controlling switches are reset only on a stop reached by travel (playerTriggered false),
        // on console-controlled lifts that have switches and resetControllingSwitchesAtEnd set.
        if (consoleControlled && controllingSwitches.Count > 0 && resetControllingSwitchesAtEnd && !playerTriggered)
        {
            for (int index = 0; index < controllingSwitches.Count; index++)
            {
                controllingSwitches[index].resetSwitch ();
            }
        }

        status.currentPowerState = PowerState.OFF;
        // While a reset is pending, the plate collider and panel are left alone until the rewind
        // ends and calls turnOff again with canReset cleared.
        if (resetUponOff && canReset)
        {
            isResetting = true;
        }
        else
        {
            sensorPlate.GetComponent <BoxCollider2D> ().enabled = true;
            if (resetPlate)
            {
                // Raises the plate back to local y 0.36 over 0.2 seconds.
                sensorPlate.gameObject.Tween("plate", sensorPlate.transform.localPosition.y, 0.36f, 0.2f, TweenScaleFunctions.SineEaseOut, (t) =>
                {
                    if (sensorPlate)
                    {
                        sensorPlate.transform.localPosition = new Vector3 (sensorPlate.transform.localPosition.x, t.CurrentValue);
                    }
                }, null).ForceUpdate = true;
            }
            setPanelStatus ();
        }
    }

    public void playerAddedToLiftHandler (Collider2D other)
    {
        player = other.GetComponent <PlayerController> ();
        // The player's transform is parented to the lift unless dontBecomeParentToSprocket is set.
        if (!dontBecomeParentToSprocket)
        {
            other.transform.parent = transform;
        }
        player.onALift = true;
    }

    public void playerRemovedFromLiftHandler ()
    {
        if (player)
        {
            // Clears the lift velocity before unparenting so the player stops taking on the lift's
            // motion.
            player.liftVelocityModify = Vector2.zero;
            player.onALift = false;
            if (!dontBecomeParentToSprocket)
            {
                player.gameObject.transform.parent = null;
            }
            player = null;
        }
    }

    void OnTriggerEnter2D (Collider2D other)
    {
        if (other.tag == "Player")
        {
            // The player counts only when no lower than the lift's y minus 0.05. Collision
            // switched off by OnCollisionEnter2D is switched back on for them.
            if (other.gameObject.transform.position.y >= gameObject.transform.position.y - 0.05f)
            {
                Physics2D.IgnoreCollision (liftCollider, other.gameObject.GetComponent <Collider2D> (), false);
                if (!thisLiftHoldsABelt)
                {
                    playerAddedToLiftHandler (other);
                }
                // Starts an idle lift only if no stop is waiting on the player and the satchel
                // weight reaches triggerWeight. The offset must be within 0.1 of the start for
                // playerActivated, or of the end for playerActivatedAtEnd (above 1.9 when
                // liftDuration is 2).
                if (status.currentPowerState == PowerState.OFF && !waitingAtEndForPlayerToGetOffLift && GameManager.satchelWeightInt >= (int)triggerWeight)
                {
                    if ((playerActivated && status.currentLiftDurationOffset < 0.1f) || (playerActivatedAtEnd && status.currentLiftDurationOffset > liftDuration - 0.1f))
                    {
                        // At an offset of exactly zero, the path's origin is taken again from the
                        // current transform.
                        if (status.currentLiftDurationOffset == 0)
                        {
                            startPosition = transform.position;
                        }
                        Rumble.set (0, 0.25f, 0.1f, RumbleType.LAND_HVVVVY);
                        turnOn ();
                        mechanismToggledStatHandler ();
                    }
                }
            }
        }

        if (other.tag == "Enemy")
        {
            BotController bot = other.GetComponentInParent <BotController> ();
            if (bot != null)
            {
                bots.Add (bot);
            }
        }
    }

    void OnTriggerExit2D (Collider2D other)
    {
        if (other.tag == "Player")
        {
            // Leaving the trigger always switches collision back on and clears the wait, so the
            // player's next entry can start the lift.
            Physics2D.IgnoreCollision (liftCollider, other.gameObject.GetComponent <Collider2D> (), false);
            if (!thisLiftHoldsABelt)
            {
                playerRemovedFromLiftHandler ();
            }
            if (waitingAtEndForPlayerToGetOffLift)
            {
                waitingAtEndForPlayerToGetOffLift = false;
            }
        }

        if (other.tag == "Enemy")
        {
            BotController bot = other.GetComponentInParent <BotController> ();
            if (bot != null)
            {
                if (bots.Contains (bot))
                {
                    bot.liftVelocityModify = Vector2.zero;
                    bots.Remove (bot);
                }
            }
        }
    }

    void OnCollisionEnter2D (Collision2D other)
    {
        if (other.gameObject.tag == "Player" && other.gameObject.transform.position.y < gameObject.transform.position.y && other.gameObject.GetComponent <PlayerController> ().grounded)
        {
            // A grounded player below the lift stops colliding with liftCollider; the trigger
            // callbacks switch collision back on.
            Physics2D.IgnoreCollision (liftCollider, other.gameObject.GetComponent <Collider2D> (), true);
        }
    }
}
