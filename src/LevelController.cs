using UnityEngine;
using UnityEngine.Serialization;
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using TMPro;
using Com.LuisPedroFonseca.ProCamera2D;

/// <summary>
/// Scene-level setup: caches camera follow smoothness, tints dust by level, indexes enter points
/// and counts barrels and key doors.
/// </summary>
public class LevelController : MonoBehaviour, IWidgetSatchelPreprocessable {

    // GameObjects in the scene
    public GameObject canvasObject;
    public GameObject cameraObject;
    public Camera cameraComponent;
    public ProCamera2D proCamera2DComponent;
    public TransitionController transitionController;
    public PauseMenuController pauseMenuController;

    // Level enterpoint stuff
    public bool useEnterPoints = true;
    [SerializeField] EnterPointController[] enterPointControllers;
    [HideInInspector] public EnterPoints enterPoints;

    // Particles
    Color32 dustColor;
    [FormerlySerializedAs("ps")] [SerializeField] ParticleSystem dustParticleSystem;

    // Events
    public static WidgetSatchelEvent onSceneStarted;
    public static WidgetSatchelObjectEvent onCameraSizeChange;
    public static LevelController instance;

    // State Tracking
    public bool sceneStarted = false;

    // Level Info
    [HideInInspector] public WidgetSatchelScene level;
    public bool overrideLevel;
    public WidgetSatchelScene levelOverride;
    public StaticGameValuesObject staticGameValuesObject;

    int numberOfBarrelsInLevel;
    int numberOfKeyDoorsInLevel;

    public static PlayerController sprocket;
    public static Transform sprocketTransform;

    [HideInInspector] public bool enableControlOnStart = true;

    [HideInInspector] public float cachedHorizontalFollowSmoothness;
    [HideInInspector] public float cachedVerticalFollowSmoothness;

    bool _hasHitACameraTrigger = false;
    /// <summary>
    /// Setting this true restores the follow smoothness cached in preprocessHandler; setting it
    /// false leaves the camera as it is.
    /// </summary>
    public bool hasHitACameraTrigger {
        get {
            return _hasHitACameraTrigger;
        }
        set {
            _hasHitACameraTrigger = value;
            if (value == true) {
                proCamera2DComponent.HorizontalFollowSmoothness = cachedHorizontalFollowSmoothness;
                proCamera2DComponent.VerticalFollowSmoothness = cachedVerticalFollowSmoothness;
            }
        }
    }

    /// <summary>
    /// Reads smoothness before zeroing it, so the cache holds the scene's authored values; swapping
    /// these steps would cache zeros.
    /// </summary>
    public void preprocessHandler() {

        proCamera2DComponent = cameraComponent.GetComponent<ProCamera2D>();
        cachedHorizontalFollowSmoothness = proCamera2DComponent.HorizontalFollowSmoothness;
        cachedVerticalFollowSmoothness = proCamera2DComponent.VerticalFollowSmoothness;
        proCamera2DComponent.HorizontalFollowSmoothness = 0;
        proCamera2DComponent.VerticalFollowSmoothness = 0;

        // Grab the scene's enum from the name
        Scene currentScene = SceneManager.GetActiveScene();
        // published is false when the scene name matches no WidgetSatchelScene; level is then
        // default unless overrideLevel replaces it.
        bool published = Enum.TryParse(currentScene.name, out level);
        // The override replaces level but not published, so an unnamed scene still gets the
        // default dust colour.
        if (overrideLevel) {
            level = levelOverride;
        }

        // If we've set a valid WidgetSatchelScene, set the color
        if (published) {
            if (level == WidgetSatchelScene.level1) {
                dustColor = WidgetSatchelColors.LEVEL1_HIGHLIGHT;
            }
            else if (level == WidgetSatchelScene.level2) {
                dustColor = WidgetSatchelColors.LEVEL2_HIGHLIGHT;
            }
            else if (level == WidgetSatchelScene.level3) {
                dustColor = WidgetSatchelColors.LEVEL3_HIGHLIGHT;
            }
            else if (level == WidgetSatchelScene.level4) {
                dustColor = WidgetSatchelColors.LEVEL4_HIGHLIGHT;
            }
            else if (level == WidgetSatchelScene.level5) {
                dustColor = WidgetSatchelColors.LEVEL5_HIGHLIGHT;
            }
            else {
                dustColor = WidgetSatchelColors.LEVEL0_HIGHLIGHT;
            }
        }
        // If we haven't set a valid WidgetSatchelScene, set a default
        else {
            dustColor = WidgetSatchelColors.LEVEL0_HIGHLIGHT;
        }

        // Enterpoint stuff
        ParticleSystem.MainModule particleMain = dustParticleSystem.main;
        particleMain.startColor = new ParticleSystem.MinMaxGradient(dustColor, Color.black);

        // Later controllers with the same enterPointType go to Add; if EnterPoints rejects
        // duplicate keys, this throws.
        enterPointControllers = FindObjectsOfType<EnterPointController>();
        enterPoints = new EnterPoints();
        foreach (EnterPointController enterPointController in enterPointControllers) {
            enterPoints.Add(enterPointController.enterPointType, enterPointController);
        }

        foreach (BotController bot in FindObjectsOfType<BotController>()) {
            bot.preprocessHandler();
        }

        currentScene = SceneManager.GetActiveScene();
        GameObject[] rootObjects = currentScene.GetRootGameObjects();

        // For keeping track of the barrels in the level
        numberOfBarrelsInLevel = 0;
        foreach (var g in rootObjects) {
            // Passing true also counts barrels on inactive objects.
            foreach (var t in g.GetComponentsInChildren<ExplodingJunkController>(true)) {
                numberOfBarrelsInLevel += 1;
            }
        }
        // Barrel accounting is keyed by level, so a wrong override files counts under another
        // level.
        staticGameValuesObject.barrelAccounting(numberOfBarrelsInLevel, level);

        // For keeping track of the key doors in the level
        List<DoorController> keyDoorControllers = new List<DoorController>();
        foreach (var g in rootObjects) {
            foreach (var t in g.GetComponentsInChildren<ConsoleController>(true)) {
                foreach (var c in t.controlledElements) {
                    // A door driven by several consoles is counted once; numberOfKeyDoorsInLevel
                    // is never reset here, so a second call adds to the first count.
                    if (c is DoorController && !keyDoorControllers.Contains((DoorController)c)) {
                        keyDoorControllers.Add((DoorController)c);
                        c.isKeyControlled = true;
                        numberOfKeyDoorsInLevel += 1;
                    }
                }
            }
        }
        keyDoorControllers = null;
        staticGameValuesObject.keyDoorAccounting(numberOfKeyDoorsInLevel, level);

        rootObjects = null;
    }

    /// <summary>
    /// Runs before Start; timeScale stays 0 until the start delay fires.
    /// </summary>
    void Awake() {
        // Turn off the camera's event mask, as we don't use it
        cameraComponent.eventMask = 0;

        // Setup Sprocket references
        sprocket = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
        // Both lookups throw if no object is tagged Player.
        sprocketTransform = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>().transform;

        // Setup instance
        instance = this;

        // Set the TimeScale to 0 while things settle.
        Time.timeScale = 0;

        // Setup pause menu
        pauseMenuController.transitionScreen = transitionController;
    }

    void Start() {

        // Set the currentScene enum in GameData — for tracking where we are between load and quit.
        GameManager.currentGameData.currentScene = level;

        // Set the Satchel Weight for the current scene from the collection of widgets
        GameManager.setSatchelWeightFromWidgetCount(GameManager.currentGameData.widgets);

        // The null check comes after currentGameData has already been used above, so a null there
        // throws first.
        if (GameManager.currentGameData != null && enterPoints.ContainsKey(GameManager.currentGameData.currentEnterPoint) && useEnterPoints) {

            EnterPointType enterPointType = GameManager.currentGameData.currentEnterPoint;

            enterPoints[enterPointType].emergeFromEnterPoint(TransitionController.triggerCheckpoint);

            // Move sprocket to the proper point
            Vector2 targetPosition = enterPoints[enterPointType].enterPointTransform.position;
            sprocket.transform.position = targetPosition;

            // FLip sprocket the proper way
            sprocket.facingRight = (enterPoints[enterPointType].sprocketFacingDirection == Direction.RIGHT) ? true : false;
        }        

        // ***** TIMER SET HERE **********

        // Set the delay for setting the timescale back to normal...

        // ...then build the timer object...
        BrariZo.Timer startDelay = new BrariZo.Timer(
            time: 1000 * 1,
            action: delegate {
                // Tell the level the scene has started so opening anims start happening
                sceneStarted = true;
                // Reset the timeScale to normal
                Time.timeScale = GameManager.defaultTimeScale;
                if (enableControlOnStart) {
                    ControllerManager.setInputLayout();
                }
                // Call any custom code
                if (onSceneStarted != null) { 
                    onSceneStarted();
                }
            });

        // ...and start it.
        startDelay.start(runOnMainThread: true);
    }

    void Update() {

        // Reacts only when the orthographic size changes; cameraSize starts at 0, so the first
        // frame always fires.
        if (cameraSize != cameraComponent.orthographicSize) {

            // Resize the camera to fit the sprockets
            SprocketRangeListener.sprocketDistanceThreshold = 19.5f * (cameraComponent.orthographicSize / 5.4f);

            cameraSize = cameraComponent.orthographicSize;
            if (onCameraSizeChange != null) {
                onCameraSizeChange(cameraSize);
            }
        }
    }

    float cameraSize;
}
