/*
 * Specializes FabricatorController for printing a shuttle on a lift. Entering the shop zone raises
 * the lift if needed and then opens the shop. Buying queues camera moves, widget pulling, rumble
 * and the print in an ActionSequencer; printShuttle then places the shuttle on liftPlate and tells
 * the nozzle to print. The nozzle's completedPrintSignal, hooked up in Start, runs
 * postFabricationHandler to finish. On a later visit, doohickeyPreviouslyPurchased rebuilds the
 * printed shuttle from the saved status, or shows exploded barrels once it was collected.
 */
using UnityEngine;

using Com.LuisPedroFonseca.ProCamera2D;
using BrariZo;

public class ShuttlebayFabricator : FabricatorController {

    [Header("Shuttle")]
    [SerializeField]
    private NozzleController nozzle;
    public GameObject liftPlate;
    [SerializeField]
    private ShuttlebayLiftController shuttlebayLiftController;

    [SerializeField]
    private GameObject cameraTarget;
    [SerializeField]
    private GameObject cameraTargetDuringPrinting;

    [SerializeField]
    private Transform locationForSprocketDuringPrinting;

    [SerializeField]
    private GameObject invisibleWalls;

    [Header("Shop Zone")]
    [SerializeField]
    private ProCamera2DTriggerInfluenceExtended shopTrigger;

    [SerializeField]
    private Transform cameraTargetTransform;
    [SerializeField]
    private Transform cameraTargetWhilePrinting;

    [Header("Status")]
    [SerializeField]
    private GameObject explodedShuttleBarrels;

    // editor
    [Header("Editor")]
    public bool skipPrinting;

    // Start is called before the first frame update
    protected override void Start()
    {
        base.Start();

        nozzle.completedPrintSignal += postFabricationHandler;
        invisibleWalls.SetActive(false);
        // Keeps the trigger's starting focus point, overwriting the serialized value.
        // engageShopZoneHander uses it to restore the focus after secondTimeThroughHandler
        // switches to cameraTargetWhilePrinting.
        cameraTargetTransform = shopTrigger.FocusPoint;
    }

    protected override void engageShopZoneHander() {
        HudController.allowIdlePrompts(false);

        declareInstance();
        shopZoneJustEngaged = true;

        shopTrigger.FocusPoint = cameraTargetTransform;

        ControllerManager.setInputLayout(false, WidgetSatchelPlayer.PLAYER1);

        // When the lift is already up the shop opens at once; otherwise raiseLift runs after 2
        // seconds and the shop opens from its onLiftRaised callback.
        if (shuttlebayLiftController.liftRaised) {
            liftRaisedHandler();
        } else {
            Invoke("raiseLift", 2);
        }
    }

    protected override void secondTimeThroughHandler() {
        base.secondTimeThroughHandler();

        shopTrigger.FocusPoint = cameraTargetWhilePrinting;
    }

    protected override void exitShopZoneHandler(Collider2D other) {
        base.exitShopZoneHandler(other);
    }

    void raiseLift() {
        // Subscribing before raising puts the callback in place by the time the lift reports that
        // it is raised.
        shuttlebayLiftController.onLiftRaised += liftRaisedHandler;
        shuttlebayLiftController.raiseLift();
    }

    void liftRaisedHandler() {
        EnterShop();
        musicController.inTheShop = true;
    }

    public override void AssembleADoohickey(object data) {

        status.successfulPurchaseMade = true;
        musicController.inTheShop = false;

        // data must be a ShuttleObject: the as cast yields null otherwise, and this line throws.
        status.printedShuttle = (data as ShuttleObject).shuttleClass;

        assembleDoohickeySequence = new ActionSequencer();
        assembleDoohickeySequence.AddStep(new ActionStep(moveCamera, 0, this));
        assembleDoohickeySequence.AddStep(new ActionStep(StartPullingWidgets, 1f, this, data));
        assembleDoohickeySequence.AddStep(new ActionStep(BeginFluidFlow, .75f, this));
        assembleDoohickeySequence.AddStep(new ActionStep(MachineRumble1, 3f, this));
        assembleDoohickeySequence.AddStep(new ActionStep(MachineRumble2, 4f, this));
        assembleDoohickeySequence.AddStep(new ActionStep(MachineRumble3, 5f, this));
        assembleDoohickeySequence.AddStep(new ActionStep(printShuttle, 5.75f, this, data));
        assembleDoohickeySequence.AddStep(new ActionStep(assembleDoohickeySequence.EndSequence, 6.5f, assembleDoohickeySequence));
        assembleDoohickeySequence.isActive = true;
    }

    void moveCamera(object obj = null) {

        HudController.allowIdlePrompts(false);

        GameObject.Find("Sprocket").transform.position = locationForSprocketDuringPrinting.position;
        cameraTarget.transform.position = cameraTargetDuringPrinting.transform.position;
        invisibleWalls.SetActive(true);
        // Places the shop zone at local position (0, 8000), away from its spot, while printing
        // runs.
        shopZoneObject.transform.localPosition = new Vector3(0, 8000);
    }

    void printShuttle(object shuttle = null) {
        GameObject newShuttle = Instantiate((shuttle as ShuttleObject).collectableObject, liftPlate.transform.position, Quaternion.identity, liftPlate.transform);
        // Records the class in the current game data; status.printedShuttle, set in
        // AssembleADoohickey, is what a later visit uses to rebuild the shuttle.
        GameManager.currentGameData.shuttleEscapedOn = (shuttle as ShuttleObject).shuttleClass;
        MischiefManager.fabricatedAShuttlecraft((shuttle as ShuttleObject).shuttleClass);
        nozzle.shuttleController = newShuttle.GetComponentInChildren<ShuttleController>();
        nozzle.shuttleController.shuttlebayLiftController = shuttlebayLiftController;
        // isFabricating is cleared before the nozzle is prepared; the nozzle has already received
        // the new shuttle's controller and the lift it rises on.
        isFabricating = false;
        nozzle.prepareToPrint();
    }

    protected override void doohickeyPreviouslyPurchased()
    {
        if (!status.doohickeyCollected) {
            GameManager.currentGameData.shuttleEscapedOn = status.printedShuttle;
            GameManager.currentGameData.abandonedShuttle = false;
            GameObject assetToInstantiate = null;
            ShuttleController shuttle = null;
            shuttlebayLiftController.liftHeight = shuttlebayLiftController.endingLiftHeight;
            foreach (DoohickeyObject doohickey in doohickeyObjects) {
                // Every entry in doohickeyObjects is cast to ShuttleObject; if several share the
                // printed class, the last match is used.
                if ((doohickey as ShuttleObject).shuttleClass == status.printedShuttle) {
                    assetToInstantiate = (doohickey as ShuttleObject).collectableObject;
                }
            }
            if (assetToInstantiate) {
                shuttle = Instantiate(assetToInstantiate, liftPlate.transform.position, Quaternion.identity, liftPlate.transform).GetComponentInChildren<ShuttleController>();
                assetToInstantiate = null;
            } else {
                // With no matching asset the error is logged and no shuttle is placed, but the
                // shop zone and fire steps below still run.
                Debug.LogError("No shuttle stored in GameData!", transform);
            }
            if (shuttle) {
                shuttle.shuttlebayLiftController = shuttlebayLiftController;
                // printed is set from the timer callback, not immediately, once the Timer built
                // with 500f and a count of 1 fires.
                Timer t = new Timer(
                    500f,
                    () => {
                        shuttle.printed = true;
                    },
                    1
                    );
                t.start();
            }
        }
        else
        {
            explodedShuttleBarrels.SetActive(true);
        }

        moveShopZone(false);

        if (widgetFeedPointParticleSystem) {
            setFireToFabricator();
        }
    }

    protected override void postFabricationHandler() {
        moveShopZone(false);
        ItemReadySound.Play();

        if (widgetFeedPointParticleSystem) {
            setFireToFabricator();
        }

        // Awards the mischief points set for destroying a fabricator, then drops the walls and
        // gives back idle prompts and pause.
        MischiefManager.awardMischief(MischiefManager.staticGameValuesObject.mischiefPointsDestroyedAFabricator);

        invisibleWalls.SetActive(false);
        HudController.allowIdlePrompts(true);
        HudController.allowPause = true;
    }
}
