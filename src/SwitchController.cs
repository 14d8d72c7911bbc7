/*
 * Runs a two-way lever whose LEFT or RIGHT position, kept in status.currentDirection, flips the
 * objects it controls. Hits from wrench swings, swats, explosions or enemies arrive through three
 * trigger objects; the handlers call switchToLeft or switchToRight, which set isSwitching, start
 * the transition animation and mirror the move onto otherSwitches. The state itself changes later,
 * in switchedLeft or switchedRight, which toggle controlledElements and, after a short Invoke
 * delay, clear isSwitching in allowSwitching. isSwitching is the shared lock that makes every
 * handler ignore new hits while a move is in progress.
 */
using System.Collections.Generic;
using UnityEngine;

public class SwitchController : ToggleDeviceController
{
    public Direction startSwitchState = Direction.LEFT;

    [Header("Uncheck to use explicit toggleOn/toggleOff")]
    public bool useGenericToggle = true;
    [Header("Uncheck to disallow toggleOn/toggleOff")]
    public bool allowToggleOn = true;
    public bool allowToggleOff = true;

    [Header("Allow left/right switching (useful for bot-triggered switches)")]
    public bool allowSwitchToLeft = true;
    public bool allowSwitchToRight = true;
    public bool triggeredByExplosions = true;

    /// <summary>
    /// Each linked switch mirrors this one's moves; mirrored calls pass flipOtherSwitches false, so
    /// the links don't recurse back.
    /// </summary>
    public List<SwitchController> otherSwitches;

    public Direction switchState
    {
        get
        {
            return status.currentDirection;
        }
        // Only the trigger on the current side is active: in LEFT only leftTrigger can take hits,
        // and those move the switch right.
        set
        {
            status.currentDirection = value;

            if (status.currentDirection == Direction.LEFT)
            {
                leftTrigger.gameObject.SetActive(true);
                rightTrigger.gameObject.SetActive(false);
            }
            else if (status.currentDirection == Direction.RIGHT)
            {
                leftTrigger.gameObject.SetActive(false);
                rightTrigger.gameObject.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Last state posed by validationHandler; the pose is replayed only when the state differs from
    /// this.
    /// </summary>
    private Direction previousSwitchState;

    private Animator animator;

    [Header("Game Objects")]
    public TriggerController leftTrigger;
    public TriggerController rightTrigger;
    public TriggerController botTrigger;
    public GameObject pullbar;

    /// <summary>
    /// Set by switchToLeft/Right and cleared by allowSwitching; it also keeps linked switches from
    /// being flipped while they are mid-move.
    /// </summary>
    private bool isSwitching = false;
    /// <summary>
    /// Gates the stat calls in switchedLeft/Right; allowSwitching resets it.
    /// </summary>
    private bool wasPlayerTriggered = false;

    /// <summary>
    /// When set, linked switches only change state and pose, without toggling their own elements.
    /// </summary>
    public bool toggleStateOfOtherSwitchesOnly = false;

    [Tooltip("Prevents Sprocket from interacting with this switch. Useful for machinery.")]
    [SerializeField] private bool botActivatedOnly = false;

    public bool triggeredByExplosionsFromAnyDirection;

    protected override void Awake()
    {
        base.Awake();

        leftTrigger.enter += leftTriggerEnterHandler;
        rightTrigger.enter += rightTriggerEnterHandler;
        botTrigger.enter += botTriggerEnterHandler;
    }

    protected override void Start()
    {
        objectType = SavableGameObjectType.SWITCH;

        base.Start();

        // base.Start has just filled controlledElements; each element is told about this switch,
        // skipping nulls and elements that already list it, so repeated starts add no duplicates.
        for (int ii = 0; ii < controlledElements.Count; ii++)
        {
            if ((controlledElements[ii] != null) && !controlledElements[ii].controllingSwitches.Contains(this))
            {
                controlledElements[ii].controllingSwitches.Add(this);
            }
        }
        

        animator = GetComponent<Animator>();
        
        // Without saved values the switch starts at startSwitchState; otherwise the state already
        // in status is kept.
        if (!valuesFromStatusObject)
        {
            switchState = startSwitchState;
        }

        setStartingSwitchDirection();
    }

    void OnEnable()
    {
        // On first activation this runs before Start, while animator is still null, so the
        // animator checks below make it do nothing until later enables.
        setStartingSwitchDirection();
    }

    void setStartingSwitchDirection()
    {
        if (switchState == Direction.LEFT && animator)
        {
            // Update(1f) advances the animator a full second, so the resting pose shows at once
            // instead of on a later frame.
            animator.Play("Left");
            animator.Update(1f);
        }
        if (switchState == Direction.RIGHT && animator)
        {
            animator.Play("Right");
            animator.Update(1f);
        }
    }

    protected override void getValuesFromStatusObject()
    {
        base.getValuesFromStatusObject();

        // Going through the setter also reapplies which side trigger is active.
        switchState = status.currentDirection;
    }

    protected override void writeValuesToStatusObject()
    {
        base.writeValuesToStatusObject();

        status.currentDirection = switchState;
    }

    //==================
    // Validation
    //==================
    public override void validationHandler()
    {
        base.validationHandler();

        // During validation the inspector's start state always wins over the current position.
        switchState = startSwitchState;

        animator = GetComponent<Animator>();
        
        if (switchState != previousSwitchState)
        {
            previousSwitchState = switchState;

            if (switchState == Direction.LEFT)
            {
                // Inactive objects are not posed here; OnEnable poses them when they are enabled.
                if (animator.gameObject.activeInHierarchy)
                {
                    animator.Play("Left");
                    animator.Update(1f);
                }
            }
            else if (switchState == Direction.RIGHT)
            {
                if (animator.gameObject.activeInHierarchy)
                {
                    animator.Play("Right");
                    animator.Update(1f);
                }
            }
        }

        // Sprites are chosen by level: level 3 loads "SwitchPullbar3" and "SwitchBase3".
        pullbar.GetComponent<SpriteRenderer>().sprite = WidgetSatchelUtilities.getSpriteAsset(@"Geometry", @"SpecialGeometry.png", @"SwitchPullbar" + level);

        GetComponent<SpriteRenderer>().sprite = WidgetSatchelUtilities.getSpriteAsset(@"Geometry", @"SpecialGeometry.png", @"SwitchBase" + level);
    }

    //================
    // Trigger handler
    //================
    public void leftTriggerEnterHandler(Collider2D collider)
    {
        if (!isSwitching)
        {
            // Acts only in LEFT, where this trigger is the active one; botActivatedOnly blocks
            // wrench, swat and explosion hits alike.
            if ((switchState == Direction.LEFT) && allowSwitchToRight && !botActivatedOnly)
            {
                // Wrench swings and swats count as player hits; an explosion counts only when its
                // x is below this switch's x + 0.5 (so from the left), unless
                // triggeredByExplosionsFromAnyDirection is set. With the switch at x 2, a blast at
                // 2.4 flips it and one at 2.6 does not.
                if ((collider.gameObject.tag == "Wrench Swing") || (collider.gameObject.tag == "Swat"))
                {
                    switchToRight(true, true);
                }
                else if ((collider.gameObject.tag == "Explosion") && triggeredByExplosions && (((collider.transform.position.x < (transform.position.x + 0.5f)) || triggeredByExplosionsFromAnyDirection)))
                {
                    switchToRight(false, true);
                }
            }
        }
    }

    public void rightTriggerEnterHandler(Collider2D collider)
    {
        if (!isSwitching)
        {
            if ((switchState == Direction.RIGHT) && allowSwitchToLeft && !botActivatedOnly)
            {
                // Mirror of the left handler: explosions must come from beyond x + 0.5, on the
                // right.
                if (((collider.tag == "Wrench Swing") || (collider.tag == "Swat")))
                {
                    switchToLeft(true, true);
                }
                else if ((collider.tag == "Explosion") && triggeredByExplosions && (((collider.transform.position.x > (transform.position.x + 0.5f)) || triggeredByExplosionsFromAnyDirection)))
                {
                    switchToLeft(false, true);
                }
            }
        }
    }

    public void botTriggerEnterHandler(Collider2D collider)
    {
        if (!isSwitching)
        {
            // Enemies push from their side: one left of x + 0.5 moves the switch right, one right
            // of it moves it left, and one exactly at x + 0.5 does nothing. botActivatedOnly
            // doesn't apply here.
            if (collider.tag == "Enemy")
            {
                if (allowSwitchToRight && (collider.transform.position.x < (transform.position.x + 0.5f)))
                {
                    switchToRight();
                }
                else if (allowSwitchToLeft && (collider.transform.position.x > (transform.position.x + 0.5f)))
                {
                    switchToLeft();
                }
            }
        }
    }

    //==================
    // Switching
    //==================
    public void switchToLeft(bool isPlayerInitiated = false, bool flipOtherSwitches = true)
    {
        // Acts only from RIGHT; switchState stays RIGHT until switchedLeft runs, so the triggers
        // keep their sides during the animation.
        if (switchState == Direction.RIGHT)
        {
            isSwitching = true;

            animator.Play("to Left");

            // Player hits report stats at once to each active element; the toggling itself waits
            // for switchedLeft.
            if (isPlayerInitiated)
            {
                foreach (ConsoleControllable controlledElement in controlledElements)
                {
                    if (controlledElement && controlledElement.isActiveAndEnabled)
                    {
                        controlledElement.mechanismToggledStatHandler();
                    }
                }
            }

            if (flipOtherSwitches)
            {
                foreach (SwitchController switchController in otherSwitches)
                {
                    // Linked switches already mid-move are skipped, and mirrored calls pass false,
                    // so the chain stops after one level.
                    if (!switchController.isSwitching)
                    {
                        if (toggleStateOfOtherSwitchesOnly)
                        {
                            switchController.resetToLeft();
                        }
                        else
                        {
                            switchController.switchToLeft(isPlayerInitiated, false);
                        }
                    }
                }
            }
        }
    }

    public void switchToRight(bool isPlayerInitiated = false, bool flipOtherSwitches = true)
    {
        // Same flow as switchToLeft, from LEFT toward RIGHT.
        if (switchState == Direction.LEFT)
        {
            isSwitching = true;

            animator.Play("to Right");

            if (isPlayerInitiated)
            {
                foreach (ConsoleControllable controlledElement in controlledElements)
                {
                    if (controlledElement && controlledElement.isActiveAndEnabled)
                    {
                        controlledElement.mechanismToggledStatHandler();
                    }
                }
            }

            if (flipOtherSwitches)
            {
                foreach (SwitchController switchController in otherSwitches)
                {
                    if (!switchController.isSwitching)
                    {
                        if (toggleStateOfOtherSwitchesOnly)
                        {
                            switchController.resetToRight();
                        }
                        else
                        {
                            switchController.switchToRight(isPlayerInitiated, false);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns to startSwitchState through the animated switch, with toggling and linked switches;
    /// a switch already at its start does nothing.
    /// </summary>
    public void resetSwitch()
    {
        if (switchState == Direction.RIGHT && startSwitchState == Direction.LEFT)
        {
            switchToLeft();
        }
        else if (switchState == Direction.LEFT && startSwitchState == Direction.RIGHT)
        {
            switchToRight();
        }
    }

    /// <summary>
    /// Jumps straight to LEFT with no transition, no toggling and no isSwitching lock; it acts only
    /// from RIGHT.
    /// </summary>
    public void resetToLeft()
    {
        if (switchState == Direction.RIGHT)
        {
            switchState = Direction.LEFT;

            animator.Play("Left");
        }
    }

    public void resetToRight()
    {
        if (switchState == Direction.LEFT)
        {
            switchState = Direction.RIGHT;

            animator.Play("Right");
        }
    }

    //==============
    // Animation End
    //==============
    private void switchedLeft()
    {
        // Completes a move to the left: each active element is toggled, or with useGenericToggle
        // off, switched off when LEFT is the start side and on otherwise. For example, with start
        // RIGHT, arriving left calls toggleOn.
        foreach (ConsoleControllable controlledElement in controlledElements)
        {
            if (useGenericToggle)
            {
                if (controlledElement && controlledElement.isActiveAndEnabled)
                {
                    controlledElement.toggle();

                    if (wasPlayerTriggered)
                    {
                        controlledElement.mechanismToggledStatHandler();
                    }
                }
            }
            else
            {
                if (startSwitchState == Direction.LEFT)
                {
                    if (controlledElement && controlledElement.isActiveAndEnabled && allowToggleOff)
                    {
                        controlledElement.toggleOff();

                        if (wasPlayerTriggered)
                        {
                            controlledElement.mechanismToggledStatHandler();
                        }
                    }
                }
                else
                {
                    if (controlledElement && controlledElement.isActiveAndEnabled && allowToggleOn)
                    {
                        controlledElement.toggleOn();

                        if (wasPlayerTriggered)
                        {
                            controlledElement.mechanismToggledStatHandler();
                        }
                    }
                }
            }
        }

        // The state changes only after toggling; setting LEFT here reactivates leftTrigger.
        switchState = Direction.LEFT;

        // The lock lifts 0.25 seconds later; a move right waits 0.5 instead.
        Invoke("allowSwitching", 0.25f);
    }

    private void switchedRight()
    {
        // Mirror of switchedLeft: with useGenericToggle off, arriving right switches elements off
        // when RIGHT is the start side and on otherwise.
        foreach (ConsoleControllable controlledElement in controlledElements)
        {
            if (useGenericToggle)
            {
                if (controlledElement && controlledElement.isActiveAndEnabled)
                {
                    controlledElement.toggle();

                    if (wasPlayerTriggered)
                    {
                        controlledElement.mechanismToggledStatHandler();
                    }
                }
            }
            else
            {
                if (startSwitchState == Direction.RIGHT)
                {
                    if (controlledElement && controlledElement.isActiveAndEnabled && allowToggleOff)
                    {
                        controlledElement.toggleOff();

                        if (wasPlayerTriggered)
                        {
                            controlledElement.mechanismToggledStatHandler();
                        }
                    }
                }
                else
                {
                    if (controlledElement && controlledElement.isActiveAndEnabled && allowToggleOn)
                    {
                        controlledElement.toggleOn();

                        if (wasPlayerTriggered)
                        {
                            controlledElement.mechanismToggledStatHandler();
                        }
                    }
                }
            }
        }

        switchState = Direction.RIGHT;

        Invoke("allowSwitching", 0.5f);
    }

    /// <summary>
    /// Called by name through Invoke, so renaming it breaks both delayed calls.
    /// </summary>
    private void allowSwitching()
    {
        isSwitching = false;
        wasPlayerTriggered = false;
    }
}
