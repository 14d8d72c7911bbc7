/*
 * Runs a scissor lift whose height, liftHeight, is tweened between 0.5 and endingLiftHeight.
 * FixedUpdate passes each change to setLift, which resizes the collider and sets the arm angles.
 * Toggles call raiseLift or lowerLift, optionally passing the call to a child lift on the plate.
 * The ending height and raised state are kept in the saved status. A player standing on the lift
 * is parented to it and gets a downward velocity change while it lowers.
 */
using UnityEngine;
using DigitalRuby.Tween;

public class ScissorLiftController: ConsoleControllable
{
    public bool triggerChildAntiGravControllers;
    [SerializeField]
    private ScissorLiftController childAntiGravController;

    /// <summary>
    /// Added to the jump height when useWeightClass sets the ending height.
    /// </summary>
    [SerializeField]
    private float additionalHeight = 0.5f;
    public float plateAdditionalHeight = 1.0f;

    public bool useWeightClass = true;
    public float timePerUnit = 1.0f;
    [Header("Lift")]
    [HideInInspector]
    public float armAngle;
    public float endingLiftHeight;

    [Range(0.5f, 6)]
    public float liftHeight;
    private float _armRotation;

    public GameObject plate;
    public GameObject heightMarker;
    public GameObject leftArm;
    public GameObject rightArm;
    public GameObject arms;

    public BoxCollider2D boxCollider2D;

    //child objects
    [Header("Child Objects")]
    public GameObject childObject;
    [SerializeField]
    [HideInInspector]
    private SpriteRenderer plateSprite;

    private ShuttlebayLiftArmController[] shuttlebayArms;

    private float previousLiftHeight;

    //specifically used for moving off of it
    private PlayerController player;

    /// <summary>
    /// 20 while lowering and 0 after. Passed to the player's liftVelocityModify as a downward push.
    /// </summary>
    private float downwardForce;

    public WidgetSatchelEvent onLiftRaised;
    public WidgetSatchelEvent onLiftLowered;
    protected override void Awake()
    {
        base.Awake();
        if(childObject)
        {
            childObject.transform.parent = plate.transform;
        }

        // Without an assigned child, the first ScissorLiftController under the plate is used,
        // which can include the childObject just moved there.
        if(triggerChildAntiGravControllers && childObject)
        {
            if(!childAntiGravController)
            {
                childAntiGravController = plate.GetComponentInChildren<ScissorLiftController>();
            }
        }

        plate.transform.parent = null;

        // Adds one arm set for each extra unit of plate width. Width 3 runs i=2 and 3, placing
        // copies at x=1 and x=2 next to the original at 0.
        for(int i = 2; i <= plate.GetComponent<SpriteRenderer>().size.x; i++)
        {
            var extraArms = Instantiate<GameObject>(arms, this.transform);
            extraArms.transform.localPosition = new Vector3(i - 1, 0f, 0f);
        }

        // Under heightMarker, the plate follows the marker's counter-rotation set in setLift.
        plate.transform.parent = heightMarker.transform;
        plateSprite = plate.GetComponent<SpriteRenderer>();
    }

    protected override void Start()
    {
        // Set before base.Start so a new Status gets the SCISSOR_LIFT type.
        objectType = SavableGameObjectType.SCISSOR_LIFT;

        shuttlebayArms = GetComponentsInChildren<ShuttlebayLiftArmController>();

        base.Start();
        if(!valuesFromStatusObject)
        {
            status.isInActivatedState = invertDefaultState;
        }

        // A lift that starts activated jumps to its ending height and fires onLiftRaised at once,
        // without a tween. Otherwise it rests at the 0.5 minimum.
        if(status.isInActivatedState)
        {
            liftHeight = endingLiftHeight;
            if(onLiftRaised != null)
            {
                onLiftRaised();
            }
        }
        else
        {
            liftHeight = 0.5f;
        }
    }

    protected override void getValuesFromStatusObject()
    {
        base.getValuesFromStatusObject();
        // Restores the saved height, so a lift loaded raised returns to where it stood.
        endingLiftHeight = status.endingScissorLiftHeight;
    }

        protected override void writeValuesToStatusObject()
    {
        base.writeValuesToStatusObject();
        status.endingScissorLiftHeight = endingLiftHeight;
    }

    public override void toggleOn()
    {
        if(!invertDefaultState)
        {
            raiseLift();
        }
        else
        {
            lowerLift();
        }
    }

    public override void toggleOff()
    {
        if(invertDefaultState)
        {
            raiseLift();
        }
        else
        {
            lowerLift();
        }
    }

    public void raiseLift()
    {
        status.isInActivatedState = true;

        if(useWeightClass)
        {
            // The ending height depends on the current satchel weight. A table entry of 3 with
            // additionalHeight 0.5 gives 3.5.
            endingLiftHeight = PlayerController.JumpHeights[(int)GameManager.satchelWeight] + additionalHeight;
        }

        // Duration scales with the ending height, not the distance left. With timePerUnit 1 and a
        // height of 3.5, the tween takes 3.5 s from any start. Raising and lowering share the
        // "lift"+guid key. The callbacks check gameObject so a destroyed lift isn't written to.
        gameObject.Tween("lift" + guid, liftHeight, endingLiftHeight, timePerUnit * endingLiftHeight, TweenScaleFunctions.QuadraticEaseInOut, delegate(ITween<float> t)
        {
            if(this.gameObject)
            {
                liftHeight = t.CurrentValue;
            }
        }, delegate(ITween<float> t)
        {
            if(this.gameObject)
            {
                liftHeight = endingLiftHeight;

                if(onLiftRaised != null)
                {
                    onLiftRaised();
                }
            }
        }
        ).ForceUpdate = true;

        if(triggerChildAntiGravControllers && childAntiGravController)
        {
            childAntiGravController.raiseLift();
        }
    }

    public void lowerLift()
    {
        // A player already on the lift is pushed down now; one who lands during the descent gets
        // the force in OnCollisionEnter2D.
        downwardForce = 20f;
        if(player)
        {
            player.liftVelocityModify = new Vector2(0f, -downwardForce);
        }
        status.isInActivatedState = false;

        // Lowering also lasts timePerUnit × endingLiftHeight, whatever the current height.
        gameObject.Tween("lift" + guid, liftHeight, 0.5f, timePerUnit * endingLiftHeight, TweenScaleFunctions.QuadraticEaseInOut, delegate(ITween<float> t)
        {
            if(this.gameObject)
            {
                liftHeight = t.CurrentValue;
            }
        }, delegate(ITween<float> t)
        {
            if(this.gameObject)
            {
                liftHeight = 0.5f;
                if(onLiftLowered != null)
                {
                    onLiftLowered();
                }

                downwardForce = 0f;
            }
        }
        ).ForceUpdate = true;

        if(triggerChildAntiGravControllers && childAntiGravController)
        {
            childAntiGravController.lowerLift();
        }
    }

    private void FixedUpdate()
    {
        // setLift runs only on change. previousLiftHeight starts at 0 and liftHeight is at least
        // 0.5, so the first FixedUpdate always applies it.
        if(previousLiftHeight != liftHeight)
        {
            setLift(liftHeight);
            previousLiftHeight = liftHeight;
        }
    }

    private void setLift(float value)
    {
        // The collider is as tall as the lift and 0.02 wider than the plate, offset to sit from
        // the origin up and right. Width 3 at height 2 gives size (3.02, 2) and offset (1.5, 1).
        var width = (int)plateSprite.size.x;
        boxCollider2D.size = new Vector2(width + .02f, value);
        boxCollider2D.offset = new Vector2(width/2f, value/2);

        // armAngle is a degree-seven polynomial in the lift height, used below as a z angle in
        // degrees.
        armAngle = (-4.94307f + 16.0233f * value - 11.4044f * Mathf.Pow(value, 2) + 8.84364f * Mathf.Pow(value, 3)
            - 3.65095f * Mathf.Pow(value, 4) + 0.827763f * Mathf.Pow(value, 5) - 0.0965741f * Mathf.Pow(value, 6)
            + 0.0045416f * Mathf.Pow(value, 7));

        //HORRENDOUS ARM CODE.
        //find all ShuttlebayLiftArmController objects in children... do thefunny thing for each one that has one
        foreach(ShuttlebayLiftArmController arm in shuttlebayArms)
        {
            // Multiplying by the arm's x scale makes mirrored arms rotate the opposite way.
            arm.transform.localEulerAngles = new Vector3(0f, 0f, armAngle * arm.transform.localScale.x);

            foreach(GameObject childArm in arm.childrenArms)
            {
                // Child arms take leftArm's angles, doubled and signed by leftArm's x scale, not
                // the angles of the arm they belong to.
                childArm.transform.localEulerAngles = (leftArm.transform.localEulerAngles * 2) * -leftArm.transform.localScale.x;
            }
        }

        // Counter-rotating the marker cancels the arm angle, so the plate under it stays level.
        heightMarker.transform.localEulerAngles = new Vector3(0f, 0f, -armAngle);
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        if(other.gameObject.tag == "Player")
        {
            // A landing player gets the current downwardForce: 20 mid-descent, otherwise 0.
            player = other.gameObject.GetComponent<PlayerController>();
            player.liftVelocityModify = new Vector2(0f, -downwardForce);
            other.transform.parent = this.transform;
            player.onALift = true;
        }
    }

    private void OnCollisionExit2D(Collision2D other)
    {
        if(other.gameObject.tag == "Player")
        {
            if(player)
            {
                // Clears the push and parenting only if this lift recorded the player on entry.
                player.liftVelocityModify = Vector2.zero;
                other.transform.parent = null;
                player.onALift = false;
                player = null;
            }
        }
    }
}
