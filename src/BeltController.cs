using UnityEngine;

/// <summary>
/// A conveyor belt. While running it carries what stands on it along its direction at its speed
/// (BeltSpeed values are units per second). A POWER belt is toggled between on and off, a
/// DIRECTION belt between its two directions; toggleOn moves it away from its initial state and
/// toggleOff back. Power and direction are kept in status.
/// </summary>
public class BeltController : ConsoleControllable
{
    [Header("Belt")]
    public BeltControlType controlType = BeltControlType.POWER;
    public PowerState initialPowerState = PowerState.ON;
    public BeltDirection initialDirection = BeltDirection.right;
    public BeltSpeed beltSpeed = BeltSpeed.medium;

    private BeltRunningLightController[] runningLights;

    public bool running
    {
        get { return status.currentPowerState == PowerState.ON && beltSpeed != BeltSpeed.off; }
    }

    public Vector2 beltVelocity
    {
        get { return running ? Vector2.right * (int)status.currentDirection * (int)beltSpeed : Vector2.zero; }
    }

    protected override void Awake()
    {
        base.Awake();
        runningLights = GetComponentsInChildren<BeltRunningLightController>(true);
    }

    protected override void Start()
    {
        objectType = SavableGameObjectType.BELT;
        base.Start();

        if (!valuesFromStatusObject)
        {
            status.currentPowerState = initialPowerState;
            status.currentDirection = (Direction)initialDirection;
        }

        updateLights();
    }

    public override void toggle()
    {
        if (controlType == BeltControlType.POWER)
        {
            status.currentPowerState = status.currentPowerState == PowerState.ON ? PowerState.OFF : PowerState.ON;
        }
        else
        {
            status.currentDirection = (Direction)(-(int)status.currentDirection);
        }
        updateLights();
    }

    public override void toggleOn()
    {
        setActivated(!invertDefaultState);
    }

    public override void toggleOff()
    {
        setActivated(invertDefaultState);
    }

    /// <summary>
    /// Activated means the opposite of the initial power or direction, depending on controlType.
    /// </summary>
    private void setActivated(bool activated)
    {
        if (controlType == BeltControlType.POWER)
        {
            PowerState otherPowerState = initialPowerState == PowerState.ON ? PowerState.OFF : PowerState.ON;
            status.currentPowerState = activated ? otherPowerState : initialPowerState;
        }
        else
        {
            status.currentDirection = (Direction)((int)initialDirection * (activated ? -1 : 1));
        }
        updateLights();
    }

    private void updateLights()
    {
        foreach (BeltRunningLightController runningLight in runningLights)
        {
            runningLight.gameObject.SetActive(running);
            runningLight.beltSpeed = beltSpeed;
        }
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        if (running && other.gameObject.tag == "Player")
        {
            Rumble.set(other.gameObject.GetComponent<PlayerController>().playerID, 0.1f, 0.1f, RumbleType.BELT);
        }
    }

    /// <summary>
    /// The player moves itself, so it is handed the belt velocity to add to its own; bots get it as
    /// a lift velocity; any other body has its horizontal velocity set.
    /// </summary>
    private void OnCollisionStay2D(Collision2D other)
    {
        PlayerController player = other.gameObject.GetComponent<PlayerController>();
        BotController bot = other.gameObject.GetComponentInParent<BotController>();
        if (player)
        {
            player.beltVelocityModify = beltVelocity;
        }
        else if (bot)
        {
            bot.liftVelocityModify = beltVelocity;
        }
        else if (other.rigidbody && running)
        {
            other.rigidbody.velocity = new Vector2(beltVelocity.x, other.rigidbody.velocity.y);
        }
    }

    /// <summary>
    /// A player leaving keeps the belt's push until landing again.
    /// </summary>
    private void OnCollisionExit2D(Collision2D other)
    {
        PlayerController player = other.gameObject.GetComponent<PlayerController>();
        BotController bot = other.gameObject.GetComponentInParent<BotController>();
        if (player)
        {
            player.applyBeltVelocityAfterEffect(player.beltVelocityModify);
        }
        else if (bot)
        {
            bot.liftVelocityModify = Vector2.zero;
        }
    }
}
