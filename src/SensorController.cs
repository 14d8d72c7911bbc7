/*
 * Drives a floor sensor plate that presses down when the satchel weight from GameManager reaches
 * triggerWeight, then switches on the objects in controlledElements. A trigger enter or stay sets
 * the triggered latch and runs animateOn, which either snaps the plate (when a pillar is linked)
 * or tweens it, and then calls completeOn. For sensors without a pillar, leaving the trigger
 * clears the latch and starts resetTimer, whose callback animateOff raises the plate and calls
 * completeOff to switch everything off. The triggered flag is shared by these paths and blocks
 * repeat activation until one of them clears it.
 */
using UnityEngine;
using DigitalRuby.Tween;

[SelectionBaseAttribute]
public class SensorController : ToggleDeviceController
{
    /// <summary>
    /// With genericToggle set, completeOn picks a single action from the two flags below, and
    /// animateOff does nothing, so the plate stays down.
    /// </summary>
    [SerializeField] private bool genericToggle = false;
    [SerializeField] private bool canToggleOn = true;
    [SerializeField] private bool canToggleOff = true;

    [Header("Sensor")]
    public SatchelWeight triggerWeight;
    public Rigidbody2D body;
    public GameObject plate;
    public Rigidbody2D plateBody;
    public SpriteRenderer baseSprite;
    public SpriteRenderer sign;
    public SpriteRenderer tile;

    [HideInInspector] public PillarController pillar;

    /// <summary>
    /// Latch: true from activation until the body leaves (free sensor) or completeOff runs; while
    /// it is set, triggerHandler does nothing.
    /// </summary>
    bool triggered = false;
    /// <summary>
    /// Created in Start only when no pillar is linked, so it stays null otherwise; each use below
    /// checks !pillar first.
    /// </summary>
    BrariZo.Timer resetTimer;

    /// <summary>
    /// Part of the base sprite name; animateOn sets ON and animateOff sets OFF before the sprite is
    /// reloaded.
    /// </summary>
    PowerState powerState;

    protected override void Start()
    {
        objectType = SavableGameObjectType.SENSOR;
        base.Start();

        if (!pillar)
        {
            // When it fires, animateOff raises the plate again after the body has left.
            resetTimer = new BrariZo.Timer(200, animateOff);
        }
    }

    //==================
    // Validation
    //==================
    public override void validationHandler()
    {
        base.validationHandler();

        updateArt();
    }

    /// <summary>
    /// Rebuilds the sprites from level, powerState and triggerWeight; for example, level 2 with
    /// powerState ON loads "SensorBase2 ON" and "SensorPlate2".
    /// </summary>
    private void updateArt()
    {
        baseSprite.sprite = WidgetSatchelUtilities.getSpriteAsset(
            @"Geometry",
            @"SpecialGeometry.png",
            @"SensorBase" + level + " " + powerState
        );

        plate.GetComponent<SpriteRenderer>().sprite = WidgetSatchelUtilities.getSpriteAsset(
            @"Geometry",
            @"SpecialGeometry.png",
            @"SensorPlate" + level
        );

        // Levels 0 to 5 each pick a tile color; any other level leaves the tile color as it was.
        if (level == 0)
        {
            tile.color = WidgetSatchelColors.LEVEL0_MAIN;
        }
        else if (level == 1)
        {
            tile.color = WidgetSatchelColors.LEVEL1_MAIN;
        }
        else if (level == 2)
        {
            tile.color = WidgetSatchelColors.LEVEL2_MAIN;
        }
        else if (level == 3)
        {
            tile.color = WidgetSatchelColors.LEVEL3_MAIN;
        }
        else if (level == 4)
        {
            tile.color = WidgetSatchelColors.LEVEL4_MAIN;
        }
        else if (level == 5)
        {
            tile.color = WidgetSatchelColors.LEVEL5_MAIN;
        }

        // EMPTY clears the sign; any other weight loads a sign sprite named after the enum value.
        if (triggerWeight == SatchelWeight.EMPTY)
        {
            sign.sprite = null;
        }
        else
        {
            sign.sprite = WidgetSatchelUtilities.getSpriteAsset(
                @"Geometry",
                @"SpecialGeometry.png",
                @"SensorWeightSign " + triggerWeight
            );
        }
    }

    //=================
    // Trigger Handlers
    //=================
    private void OnTriggerEnter2D(Collider2D other)
    {
        triggerHandler();
    }

    /// <summary>
    /// The stay handler repeats the check every physics step, so a weight that rises while the body
    /// is already on the plate still triggers it.
    /// </summary>
    private void OnTriggerStay2D(Collider2D other)
    {
        triggerHandler();
    }

    private void triggerHandler()
    {
        // The comparison uses the SatchelWeight enum's order, so any weight at or above
        // triggerWeight activates the sensor.
        if (!triggered && GameManager.satchelWeight >= triggerWeight)
        {
            // A reset still pending from an earlier exit is cancelled, so it can't raise the plate
            // after this press.
            if (!pillar && resetTimer.isRunning)
            {
                resetTimer.stop(false);
            }

            triggered = true;

            animateOn();

            Rumble.set(0, 0.15f, 0.2f, RumbleType.LAND_HVVVVY);
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        // Pillar-linked sensors stay latched after the body leaves; only free sensors that were
        // triggered rearm and start the reset timer.
        if (!pillar && triggered)
        {
            resetTimer.start(false);

            triggered = false;
        }
    }

    //============
    // Animations
    //============
    private void animateOn()
    {
        // A pillar-linked sensor jumps the plate straight to the base's y and completes at once,
        // without a tween.
        if (pillar)
        {
            plateBody.MovePosition(new Vector2(plateBody.position.x, body.position.y));
            
            powerState = PowerState.ON;
            baseSprite.sprite = WidgetSatchelUtilities.getSpriteAsset(
                @"Geometry",
                @"SpecialGeometry.png",
                @"SensorBase" + level + " " + powerState
            );

            completeOn();
        }
        // if no pillar, then animate
        else
        {
            // The tween runs on the plate's offset above the base: a plate 0.09 above the body
            // goes from 0.09 to 0 over 0.15 seconds, and each step places it at body.y plus the
            // current value.
            float startValue = plateBody.position.y - body.position.y;
            float endValue = 0;

            ITween<float> tween = base.gameObject.Tween(
            "plate",
            // FROM
            startValue,
            // TO
            endValue,
            // OVER HOW MANY SECONDS?
            0.15f,
            // THE ANIMATION'S EASE TYPE
            TweenScaleFunctions.QuadraticEaseOut,
            // WHEN THE ANIMATION CALLBACK IS CALLED THIS IS WHAT WILL HAPPEN
            (t) =>
            {
                // Each callback checks plateBody and skips the move when the Unity object is gone
                // or unset.
                if (plateBody)
                {
                    plateBody.MovePosition(new Vector2(plateBody.position.x, body.position.y + t.CurrentValue));
                }
            },
            (t) =>
            {
                if (plateBody)
                {
                    plateBody.MovePosition(new Vector2(plateBody.position.x, body.position.y));
                }

                // The power state and completeOn run only if the plate still exists, so a removed
                // plate never switches the controlled elements.
                if (plateBody)
                {
                    powerState = PowerState.ON;
                    baseSprite.sprite = WidgetSatchelUtilities.getSpriteAsset(
                        @"Geometry",
                        @"SpecialGeometry.png",
                        @"SensorBase" + level + " " + powerState
                    );

                    completeOn();
                }
            });

            tween.ForceUpdate = true;
        }
        
    }

    public void animateOff()
    {
        // Only sensors with genericToggle off and canToggleOff on ever lift; otherwise the plate
        // and the elements stay as they are.
        if (!genericToggle && canToggleOff)
        {
            float startValue = 0;
            // 0.09 is the raised offset, the same position completeOff sets.
            float endValue = 0.09f;

            powerState = PowerState.OFF;
            baseSprite.sprite = WidgetSatchelUtilities.getSpriteAsset(
                @"Geometry",
                @"SpecialGeometry.png",
                @"SensorBase" + level + " " + powerState
            );

            // Captured by both closures: the tween's completion sets it, so a pillar's later off
            // timer skips its completeOff.
            bool completed = false;

            if (pillar)
            {
                // Pillar sensors also schedule completeOff on a BrariZo.Timer of 410 as a
                // fallback; if the tween has finished first, completed is true and that call does
                // nothing.
                BrariZo.Timer offTimer = new BrariZo.Timer(410, () => { completeOff(completed); });
                offTimer.start(true);
            }
            
            ITween<float> tween = base.gameObject.Tween(
            "plate",
            // FROM
            startValue,
            // TO
            endValue,
            // OVER HOW MANY SECONDS?
            0.4f,
            // THE ANIMATION'S EASE TYPE
            TweenScaleFunctions.QuadraticEaseOut,
            // WHEN THE ANIMATION CALLBACK IS CALLED THIS IS WHAT WILL HAPPEN
            (t) =>
            {
                if (plateBody)
                {
                    plateBody.MovePosition(new Vector2(plateBody.position.x, body.position.y + t.CurrentValue));
                }
            },
            (t) =>
            {
                if (plateBody)
                {
                    completed = true;
                    completeOff(false);
                }
            });

            tween.ForceUpdate = true;
        }
        
    }

    private void completeOn()
    {
        // With genericToggle, one action is chosen for every element: toggleOn if allowed, else
        // toggleOff if allowed, else a plain toggle, each followed by the stat handler.
        if (genericToggle)
        {
            for (int ii = 0; ii < controlledElements.Count; ii++)
            {
                if (canToggleOn)
                {
                    controlledElements[ii].toggleOn();
                }
                else if (canToggleOff)
                {
                    controlledElements[ii].toggleOff();
                }
                else 
                {
                    controlledElements[ii].toggle();
                }
                controlledElements[ii].mechanismToggledStatHandler();
            }
        }
        else
        {
            // Without genericToggle, elements are only ever switched on, and nothing happens when
            // canToggleOn is false.
            if (canToggleOn)
            {
                for (int ii = 0; ii < controlledElements.Count; ii++)
                {
                    controlledElements[ii].toggleOn();
                    controlledElements[ii].mechanismToggledStatHandler();
                }
            }
        }
    }

    private void completeOff(bool alreadyCompleted)
    {
        // alreadyCompleted true skips everything, so the pillar fallback can't repeat the tween's
        // finish; a missing plate also skips, leaving triggered set.
        if (!alreadyCompleted && plateBody)
        {
            plateBody.MovePosition(new Vector2(plateBody.position.x, body.position.y + 0.09f));

            // Clearing the latch here lets triggerHandler fire again for a body still standing on
            // the plate.
            triggered = false;

            // Unlike completeOn, this ignores genericToggle and the toggle flags and switches
            // every element off.
            foreach (ConsoleControllable controlledElement in controlledElements)
            {
                controlledElement.toggleOff();
                controlledElement.mechanismToggledStatHandler();
            }
        }
    }
}
