using UnityEngine;
using System;

/// <summary>
/// Base class for objects whose state lives in the level's status dictionary, keyed by guid, and is
/// rewritten at each checkpoint.
/// </summary>
public class SavableGameObject: MonoBehaviour, IWidgetSatchelPreprocessable
{
    [Header("Savable Object Info")]
    [SerializeField]
    [HideInInspector]
    protected SavableGameObjectType objectType;

    public bool dontUseValuesFromGameData;

    [Space(20)]
    [HideInInspector]
    public Status status;

    public System.Guid guid;
    [HideInInspector]
    public string guidString;
    protected bool valuesFromStatusObject;
    [SerializeField]
    [HideInInspector]
    private GuidComponent guidComponent;

    /// <summary>
    /// The GuidComponent is cached during preprocessing so Awake can read the guid. Without it the
    /// guid stays Empty, and Start then never assigns status.
    /// </summary>
    public void preprocessHandler()
    {
        savableObjectPreprocessHandler();
    }

    protected virtual void savableObjectPreprocessHandler()
    {
        guidComponent = GetComponent<GuidComponent>();
    }

    protected virtual void Awake()
    {
        if(guidComponent)
        {
            guid = guidComponent.GetGuid();
        }

        #region SavableScriptAwake
        // Every subscription here is removed in OnDestroy; a missing unsubscribe would keep
        // destroyed objects receiving checkpoint calls.
        SaveOperations.onCheckpoint += checkpointHandler;
        #endregion
    }

    /// <summary>
    /// Subclasses must set objectType before calling base.Start so that a new Status gets the right
    /// type. They read status only after this runs.
    /// </summary>
    protected virtual void Start()
    {
        if(guid != System.Guid.Empty)
        {
            //this object has been initialized before, it has a direct status
            if(GameManager.currentGameData.levelObjectsStatus.ContainsKey(guid) && !dontUseValuesFromGameData)
            {
                //use pre-made status
                status = GameManager.currentGameData.levelObjectsStatus[guid];

                valuesFromStatusObject = true;
                //from a data standpoint, generate these values based on an existing status object.
                getValuesFromStatusObject();
            }
            else
            {
                //if this object does not exist in the level dictionary, do its usual start config here and make one.
                status = new Status(objectType);
                //add this to the level dictionary
                if(!dontUseValuesFromGameData)
                {
                    // Add throws on a duplicate key, so two objects sharing one guid would fail
                    // here.
                    GameManager.currentGameData.levelObjectsStatus.Add(guid, status);
                }

                //then, pass in proper data to the status object.
                writeValuesToStatusObject();
            }
        }
    }

    /// <summary>
    /// Subclasses push their live values into status at each checkpoint; status is the dictionary's
    /// own object, so the saved data changes in place.
    /// </summary>
    protected virtual void checkpointHandler()
    {
        writeValuesToStatusObject();
    }

    /// <summary>
    /// Write all values from the level status object into this object. Ex: wrenchQuota from sentryController.
    /// </summary>
    protected virtual void getValuesFromStatusObject()
    {

    }

    /// <summary>
    /// Create a status object for this object and toss it into the game level data object.
    /// </summary>
    protected virtual void writeValuesToStatusObject()
    {

    }

    protected virtual void OnDestroy()
    {
        #region SavableScriptDestroy
        SaveOperations.onCheckpoint -= checkpointHandler;
        #endregion
    }
}

/// <summary>
/// Make an instance of this object per field you want saved in game data.
/// </summary>
[Serializable]
public class Status
{
    public SavableGameObjectType objectType;

    public Direction currentDirection;

    //bots
    public bool currentlyHoldingAStolenWidget;
    public int timesWrenched;
    public int timesNetted;
    public int timesHoppedUpon;
    public bool springJumpedOffOf;
    public bool recoveredAWidgetFrom;

    //toggle
    public bool everBeenToggled;
    public bool isInActivatedState;

    //powerblock
    public PowerState currentPowerState;

    //lifts
    public float currentLiftDurationOffset;

    //trapdoors
    public bool trapdoorCollapsed;

    //doors
    public bool doorIsOpen;

    //pillars
    public bool pillarIsLowered;

    //scissor lifts
    public float endingScissorLiftHeight;

    //dispensers
    public bool successfulPurchaseMade;
    public DoohickeyType purchasedDoohickey;
    public ShuttleClass printedShuttle;

    //doohickeys, both types
    public bool doohickeyCollected;

    //ice plates
    public int touchCount;
    public bool interferedWith;
    public bool touched;
    public bool swatted;
    public bool wrenched;
    public bool magnetized;
    public bool flipped;
    public bool vented;
    public bool exploded;
    public bool broken;
    public bool moved;



    public Status(SavableGameObjectType _objectType)
    {
        this.objectType = _objectType;
    }

    //quaternion-audio serialization workaround
        public float currentRotationX;
        public float currentRotationY;
        public float currentRotationZ;
        public float currentRotationW;

        public Quaternion currentRotation
        {
            get
            {
                return new Quaternion( currentRotationX, currentRotationY, currentRotationZ, currentRotationW );
            }

            set
            {
                currentRotationX = value.x;
                currentRotationY = value.y;
                currentRotationZ = value.z;
                currentRotationW = value.w;
            }
        }

        public float startingPositionX;
        public float startingPositionY;

        public Vector3 startingPosition
        {
            get
            {
                return new Vector3( startingPositionX, startingPositionY, 0f );
            }

            set
            {
                startingPositionX = value.x;
                startingPositionY = value.y;
            }
        }

        public float startingRotationX;
        public float startingRotationY;
        public float startingRotationZ;
        public float startingRotationW;

        public Quaternion startingRotation
        {
            get
            {
                return new Quaternion( startingRotationX, startingRotationY, startingRotationZ, startingRotationW );
            }

            set
            {
                startingRotationX = value.x;
                startingRotationY = value.y;
                startingRotationZ = value.z;
                startingRotationW = value.w;
            }
        }

        public float currentPositionX;
        public float currentPositionY;

        public Vector3 currentPosition
        {
            get
            {
                return new Vector3( currentPositionX, currentPositionY, 0f);
            }

            set
            {
                currentPositionX = value.x;
                currentPositionY = value.y;
            }
        }
}
