/*
 * Drives a shuttle from being printed, through boarding and the lift descent, to player-controlled
 * flight. Setting printed to true unmasks the sprites and opens either the ramp or the pair of
 * doors. When the player touches the trigger, a ramp shuttle boards at once, while a door shuttle
 * waits for the SWAT button in Update. enteredShuttleHandler then chains Timers and tweens: the
 * entry closes, the player is moved into place, the lift lowers, and startUpSequence plays the
 * engine audio and flickers the lights before launchShuttle makes the body dynamic so FixedUpdate
 * can apply input force.
 */
using UnityEngine;
using UnityEngine.Audio;
using DigitalRuby.Tween;
using BrariZo;

public class ShuttleController : MonoBehaviour
{
    [Header("Config")]
    public float speed;
    /// <summary>
    /// Static, so one flag covers every shuttle. When it is false, Update zeroes the input vector,
    /// and a launched shuttle gets no force.
    /// </summary>
    public static bool controlsEnabled = true;

    [Header("Body")]
    [SerializeField] private SpriteRenderer bodySprite;
    [SerializeField] private SpriteRenderer window;
    [SerializeField] private Collider2D bodyCollider;
    [SerializeField] private SpriteRenderer interior;
    [SerializeField] private GameObject interiorMask;
    /// <summary>
    /// Its local position becomes the rigidbody's centre of mass in Start.
    /// </summary>
    [SerializeField] private GameObject centerOfGravity;
    /// <summary>
    /// Activated only at launch. After that, Update places it at ground level under the shuttle
    /// every frame.
    /// </summary>
    [SerializeField] private GameObject hoverObject;
    [SerializeField] private GameObject junkPusher;

    [Header("Doors")]
    [SerializeField] private GameObject door1;
    [SerializeField] private GameObject door2;
    /// <summary>
    /// Created in Start only for shuttles without a ramp. The new object sits at the scene root,
    /// but only its local values are ever read, so it serves as a stored copy of the door's closed
    /// local pose for closeDoors.
    /// </summary>
    private GameObject door1ClosedObject;
    [SerializeField] private Transform door1OpenTransform;
    private GameObject door2ClosedObject;
    [SerializeField] private Transform door2OpenTransform;
    [SerializeField] private GameObject walls;
    [SerializeField] private GameObject feet;
    [SerializeField] private BoxCollider2D doorway;

    [SerializeField] private DiageticButtonPromptController buttonPrompt;

    [Header("Ramp")]
    [SerializeField] private ShuttleRampController ramp;
    private GameObject rampClosedObject;

    [Header("Sprocket")]
    [SerializeField] private Transform sprocketEnterTransform;
    [SerializeField] private Transform sprocketPilotTransform;
    /// <summary>
    /// Set when the Player-tagged collider enters the trigger. disableSprocket and startUpSequence
    /// dereference it, so they require that entry to have happened first.
    /// </summary>
    private GameObject sprocket;

    [Header("Printer layers")]
    [SerializeField] private GameObject stripeMasks;
    [SerializeField] private GameObject lights;

    [Header("Lift")]
    public ShuttlebayLiftController shuttlebayLiftController;

    [Header("Audio")]
    public AudioSource engineSound;
    public AudioClip engineStartup;
    public AudioClip engineLoop;
    public AudioMixerSnapshot audioSnapshotNormal;
    public AudioMixerSnapshot audioSnapshotInShuttle;


    [Header("Editor")]
    public bool debugPrinter;

    /// <summary>
    /// Becomes true only in launchShuttle and gates the force applied in FixedUpdate.
    /// </summary>
    private bool launched;
    private Rigidbody2D shuttleBody;
    private bool inDoorway;
    private bool _printed = false;
    /// <summary>
    /// Written in Update and read in FixedUpdate, so input sampled each frame drives physics-rate
    /// forces.
    /// </summary>
    private Vector2 shuttleInputVector;
    [HideInInspector]
    public bool printed {
        get { return _printed; }
        set
        {
            _printed = value;
            if (value)
            {
                // Unmask body
                bodySprite.maskInteraction = SpriteMaskInteraction.None;

                // Unmask window
                window.maskInteraction = SpriteMaskInteraction.None;

                // Unmask feet
                if (feet) {
                    foreach (SpriteRenderer spriteRenderer in feet.GetComponentsInChildren<SpriteRenderer>())
                    {
                        spriteRenderer.maskInteraction = SpriteMaskInteraction.None;
                    }
                }

                // Collider off
                bodyCollider.enabled = false;

                // Remove stripes
                stripeMasks.SetActive(false);

                // Doorway collider on
                doorway.enabled = true;

                // If it has a ramp
                if (ramp)
                {
                    // Unmask ramp
                    ramp.GetComponent<SpriteRenderer>().maskInteraction = SpriteMaskInteraction.None;

                    // Doorway collider on
                    doorway.enabled = true;

                    // Open ramp
                    ramp.openRamp();
                }
                // Else, it has doors
                else
                {
                    // Unmask doors
                    door1.GetComponent<SpriteRenderer>().maskInteraction = SpriteMaskInteraction.None;
                    door2.GetComponent<SpriteRenderer>().maskInteraction = SpriteMaskInteraction.None;

                    // Unmask interior
                    interior.maskInteraction = SpriteMaskInteraction.None;

                    // Open doors
                    openDoors();
                }

                // Runs for both ramp and door shuttles.
                interiorMask.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Cached in Awake because Start, FixedUpdate and launchShuttle all use it.
    /// </summary>
    private void Awake()
    {
        shuttleBody = gameObject.GetComponent<Rigidbody2D>();
    }
    
    // Start is called before the first frame update
    void Start()
    {
        // Set shuttle body to static so it doesn't hit stuff before you enter it
        shuttleBody.bodyType = RigidbodyType2D.Static;

        // A null ramp marks a door shuttle. closeDoors reads these objects, so it may only run
        // when this branch ran.
        if(ramp == null){
            door1ClosedObject = new GameObject("door1ClosedTransform");
            door2ClosedObject = new GameObject("door2ClosedTransform");

            door1ClosedObject.transform.localPosition = door1.transform.localPosition;
            door1ClosedObject.transform.localScale = door1.transform.localScale;
            door1ClosedObject.transform.localRotation = door1.transform.localRotation;

            door2ClosedObject.transform.localPosition = door2.transform.localPosition;
            door2ClosedObject.transform.localScale = door2.transform.localScale;
            door2ClosedObject.transform.localRotation = door2.transform.localRotation;
        }

        // Set the center of gravity
        GetComponent<Rigidbody2D>().centerOfMass = centerOfGravity.transform.localPosition;

        // Disable the tilt script because the lift lags
        gameObject.GetComponent<SubmarineTilt>().enabled = false;

        // Fix the positions of the stripe pieces because the parenting thing gets messed up a bit for some reason
        for(int i=0; i < stripeMasks.transform.childCount; i+=2){
            // Even-indexed stripe children go to x = -11.25 and odd-indexed ones to x = 11.25,
            // each keeping its y. Children 0, 1 and 2 end up left, right and left.
            stripeMasks.transform.GetChild(i).transform.localPosition = new Vector2(-11.25f, stripeMasks.transform.GetChild(i).transform.localPosition.y);
        }
        for(int i=1; i < stripeMasks.transform.childCount; i+=2){
            stripeMasks.transform.GetChild(i).transform.localPosition = new Vector2(11.25f, stripeMasks.transform.GetChild(i).transform.localPosition.y);
        }

        // Disable doorway collider
        doorway.enabled = false;
    }

    private void openDoors(){
        useDoors(door1OpenTransform, door2OpenTransform);
    }

    private void closeDoors(){
        useDoors(door1ClosedObject.transform, door2ClosedObject.transform);
    }

    /// <summary>
    /// Starts six one-second QuadraticEaseInOut tweens, covering position, scale and rotation for
    /// each door. Each tween begins from the door's current local value, so a call made
    /// mid-movement continues from wherever the door is.
    /// </summary>
    private void useDoors(Transform door1TargetTransform, Transform door2TargetTransform){
        gameObject.Tween("door1Position",
            door1.transform.localPosition,
            door1TargetTransform.localPosition,
            1,
            TweenScaleFunctions.QuadraticEaseInOut,
            (t) => {
                door1.transform.localPosition = t.CurrentValue;
            }
        ).ForceUpdate = true;

        gameObject.Tween("door1Scale",
            door1.transform.localScale,
            door1TargetTransform.localScale,
            1,
            TweenScaleFunctions.QuadraticEaseInOut,
            (t) => {
                door1.transform.localScale = t.CurrentValue;
            }
        ).ForceUpdate = true;

        gameObject.Tween("door1Rotation",
            door1.transform.localRotation,
            door1TargetTransform.localRotation,
            1,
            TweenScaleFunctions.QuadraticEaseInOut,
            (t) => {
                door1.transform.localRotation = t.CurrentValue;
            }
        ).ForceUpdate = true;

        gameObject.Tween("door2Position",
            door2.transform.localPosition,
            door2TargetTransform.localPosition,
            1,
            TweenScaleFunctions.QuadraticEaseInOut,
            (t) => {
                door2.transform.localPosition = t.CurrentValue;
            }
        ).ForceUpdate = true;

        gameObject.Tween("door2Scale",
            door2.transform.localScale,
            door2TargetTransform.localScale,
            1,
            TweenScaleFunctions.QuadraticEaseInOut,
            (t) => {
                door2.transform.localScale = t.CurrentValue;
            }
        ).ForceUpdate = true;

        gameObject.Tween("door2Rotation",
            door2.transform.localRotation,
            door2TargetTransform.localRotation,
            1,
            TweenScaleFunctions.QuadraticEaseInOut,
            (t) => {
                door2.transform.localRotation = t.CurrentValue;
            }
        ).ForceUpdate = true;
    }

    /// <summary>
    /// A Nozzle-tagged collider starts the particle system on its parent and switches that
    /// NozzleController's printing layer on. A Player-tagged collider is stored as the sprocket and
    /// reparented under the enter point. Reparenting keeps its world position, so the later tween
    /// to local zero visibly slides it in.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other){
        // Check if it's the nozzle doing the collsion, otherwise consider it the sprocket
        if(other.tag == "Nozzle"){
            other.transform.parent.GetComponent<ParticleSystem>().Play();
            other.transform.parent.GetComponent<NozzleController>().nozzlePrintingLayerHandler(true);
        }else if(other.tag == "Player"){

            // Store sprocket reference
            sprocket = other.gameObject;

            // Move sprocket into start position
            other.transform.parent = sprocketEnterTransform;

            // Ramp shuttles board on contact. Door shuttles wait for the button press handled in
            // Update.
            if(ramp){
                enteredShuttleHandler();
            }else{
                // Refresh and show the button prompt
                inDoorway = true;
                buttonPrompt.appear();
            }
                
        }
    }

    private void OnTriggerExit2D(Collider2D other){
        // Check if it's the nozzle doing the collsion, otherwise consider it the sprocket
        if(other.tag == "Nozzle"){
            other.transform.parent.GetComponent<ParticleSystem>().Stop();
            other.transform.parent.GetComponent<NozzleController>().nozzlePrintingLayerHandler(false);
        }else if(other.tag == "Player" && ramp == false){
            // Refresh and hide the button prompt
            inDoorway = false;
            buttonPrompt.disappear();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // enteredShuttleHandler clears inDoorway, so one press boards only once.
        if(inDoorway == true && ControllerManager.getButtonDown(WidgetSatchelAction.SWAT)){
            enteredShuttleHandler();
        }


        if (controlsEnabled){
            // The horizontal axis is scaled by 3 and the vertical by 5. Full right and full up
            // give (3, 5), which FixedUpdate then multiplies by speed.
            shuttleInputVector = new Vector2(ControllerManager.getAxisRaw(WidgetSatchelAction.SHUTTLE_HORIZONTAL) * 3, ControllerManager.getAxisRaw(WidgetSatchelAction.SHUTTLE_VERTICAL) * 5);
        } else {
            shuttleInputVector = new Vector2(0f,0f);
        }

        // Position the hover object a bit away from the ground
        if(hoverObject.activeSelf){
            hoverObject.transform.position = new Vector2(transform.position.x, hoverDistance());
        }
    }
    
    /// <summary>
    /// Casts two terrain-only lines downward, at 1.5 units left and right of the shuttle, each from
    /// 0.1 to 3.0 units below it. It returns the hit y of the left cast if that hits, otherwise the
    /// right. With the shuttle at (10, 5) and no terrain hit, it checks x = 8.5 and x = 11.5
    /// between y 4.9 and 2.0, then falls back to 2.0.
    /// </summary>
    private float hoverDistance(){
        float raycastWidth = 3;
        Vector2 centerPosition = (Vector2)gameObject.transform.position + new Vector2(-raycastWidth/2, 0);

        for(int raycastSource = 0; raycastSource < 2; raycastSource++){
            RaycastHit2D hit = Physics2D.Linecast(centerPosition + new Vector2(raycastWidth * raycastSource, -0.1f), centerPosition + new Vector2(raycastWidth * raycastSource, -3.0f), 1 << PhysicsLayer.TERRAIN);
            if(hit){
                return(hit.point.y);
            }
        }

        return (transform.position.y - 3.0f);
    }
    
    // FixedUpdate is called once per physics frame
    void FixedUpdate()
    {
        // ForceMode2D.Force applies the input as a continuous force scaled by the physics step.
        if(launched == true){
            // Check player inputs
            shuttleBody.AddForce(new Vector2(shuttleInputVector.x, shuttleInputVector.y) * speed, ForceMode2D.Force);
        }
    }


    /// <summary>
    /// Boards the player and chains the launch. Ramp shuttles hide their walls, while door shuttles
    /// show them and hide the prompt. The feet become solid and dynamic, and the player is drawn
    /// inside the mask. The entry then closes: ramp shuttles do this at once, door shuttles after a
    /// 500 Timer. A 1500 Timer tweens the lift from 1 to 0 over 4 seconds, and when the lift is
    /// down the engine starts, the walls go and the body collider turns solid.
    /// </summary>
    public void enteredShuttleHandler(){
        // Remove inDoorway for all shuttle types
        inDoorway = false;

        // Uses Unity's object-to-bool conversion, which is true when a ramp is assigned.
        if(ramp == true){
            // Remove walls
            walls.SetActive(false);
        }else{
            // Remove walls
            walls.SetActive(true);

            // Hide the button prompt
            buttonPrompt.disappear();
        }

        // Make the feet, not triggers anymore if applicable
        if (feet) {
            foreach (Collider2D feetCollider in feet.GetComponentsInChildren<Collider2D>())
            {
                feetCollider.isTrigger = false;
            }
        }

        // Switch feet to dynamic while in bay
        if(feet){
            foreach(Rigidbody2D feetBody in feet.GetComponentsInChildren<Rigidbody2D>()){
                feetBody.bodyType = RigidbodyType2D.Dynamic;
            }
        }

        // Set up sprocket
        if(sprocket){
            // Change its sorting layer and mask interaction
            sprocket.GetComponent<SpriteAlphaFlash>().setSpriteLayer("Backgrounded Player");
            sprocket.GetComponent<SpriteAlphaFlash>().setMaskInteraction(SpriteMaskInteraction.VisibleInsideMask);

            // Also change the body and window because of a weird ordering thing
            if(ramp){
                bodySprite.sortingLayerName = "Shuttle";
                window.sortingLayerName = "Shuttle";
                ramp.GetComponent<SpriteRenderer>().sortingLayerName = "Shuttle";

                // Change feet sorting layer if applicable
                if(feet){
                    foreach (SpriteRenderer spriteRenderer in feet.GetComponentsInChildren<SpriteRenderer>())
                    {
                        spriteRenderer.sortingLayerName = "Shuttle";
                    }
                }
            }
        }

        // Show interior, slight delay with regular doors
        if(ramp){
            doorway.enabled = false;
            // For ramp shuttles, this is the first of two calls, since the lift timer calls
            // disableSprocket again.
            disableSprocket();
            ramp.closeRamp();
            // The mixer moves to the in-shuttle snapshot over 1 second.
            audioSnapshotInShuttle.TransitionTo(1.0f);
        }else{
            Timer closeDoorsTimer = new Timer(500, () => {
                // Disable doorway
                doorway.enabled = false;

                closeDoors();
                audioSnapshotInShuttle.TransitionTo(1.0f);
            }, 1,null);
            closeDoorsTimer.start(true);
        }

        Timer liftTimer = new Timer(1500,()=>{
            // Disable the player, set them into position
            disableSprocket();

            gameObject.Tween("liftHeight",
                1.0f,
                0.0f,
                4,
                TweenScaleFunctions.QuadraticEaseInOut,
                (t) => {
                    // The lift height goes from 1 down to 0 over 4 seconds.
                    shuttlebayLiftController.liftHeight = t.CurrentValue;
                },
                (t)=>{
                    // Start up the shuttle once the lift is down
                    startUpSequence();

                    // Remove remaining walls
                    walls.SetActive(false);

                    // Collider on
                    bodyCollider.enabled = true;
                    bodyCollider.isTrigger = false;
                }
            );
        });
        liftTimer.start(true);
        
    }

    /// <summary>
    /// After a 500 Timer, it stops the engine, returns the mixer to the normal snapshot over 2
    /// seconds and destroys the shuttle object.
    /// </summary>
    public void destroyShuttleHandler(){
        Debug.Log("Shuttle blowed up!");

        Timer destroyTimer = new Timer(500,()=>{
            // Stop sound
            engineSound.Stop();
            audioSnapshotNormal.TransitionTo(2.0f);

            // Destroy the game object
            GameObject.Destroy(gameObject);
        });
        destroyTimer.start(true);
    }

    /// <summary>
    /// Switches the input layout off, poses the player for the shuttle using SubmarineTilt.reverse,
    /// and disables PlayerController. It then tweens the player over 2 seconds to its parent's
    /// origin and to the enter point's world rotation, and requires sprocket to be set.
    /// </summary>
    private void disableSprocket(){
        // Set input layout
        ControllerManager.setInputLayout(false);

        // Get sprocket
        sprocket.GetComponent<PlayerController>().getIntoShuttlePosition(GetComponent<SubmarineTilt>().reverse);
        sprocket.GetComponent<PlayerController>().enabled = false;

        gameObject.Tween("sprocketPosition",
            sprocket.transform.localPosition,
            Vector3.zero,
            2,
            TweenScaleFunctions.QuadraticEaseInOut,
            (t) => {
                sprocket.transform.localPosition = t.CurrentValue;
            },
            (t) => {
                // Normalize sprocket
                sprocket.transform.localPosition = Vector3.zero;
            }
        ).ForceUpdate = true;

        gameObject.Tween("sprocketRotation",
            sprocket.transform.rotation,
            sprocketEnterTransform.rotation,
            2,
            TweenScaleFunctions.QuadraticEaseInOut,
            (t) => {
                sprocket.transform.rotation = t.CurrentValue;
            },
            (t) => {
            }
        ).ForceUpdate = true;
    }


    /// <summary>
    /// Pause stays blocked from here until launchShuttle runs. The player is reparented to the
    /// pilot point and tweened there over 1 second. When the rotation finishes, the start-up clip
    /// plays, a Timer of the clip length times 1000 switches to the looping clip, and the lights
    /// Timer is started.
    /// </summary>
    private void startUpSequence(){
        HudController.allowPause = false;

        // Center his position in the selection
        sprocket.transform.parent = sprocketPilotTransform;

        // Center the sprocket position
        gameObject.Tween("sprocketPosition",
            sprocket.transform.localPosition,
            Vector3.zero,
            1,
            TweenScaleFunctions.QuadraticEaseInOut,
            (t) => {
                sprocket.transform.localPosition = t.CurrentValue;
            },
            (t) => {
                // Normalize sprocket
                sprocket.transform.localPosition = Vector3.zero;
            }
        ).ForceUpdate = true;

        gameObject.Tween("sprocketRotation",
            sprocket.transform.rotation,
            sprocketPilotTransform.rotation,
            1,
            TweenScaleFunctions.QuadraticEaseInOut,
            (t) => {
                sprocket.transform.rotation = t.CurrentValue;
            },
            (t) => {
                engineSound.PlayOneShot(engineStartup);

                // Start the engine loop once the start-up clip has played (its length is in seconds)
                Timer startUpAudioTimer = new Timer(engineStartup.length * 1000,()=>{
                    engineSound.clip = engineLoop;
                    engineSound.Play();
                });
                startUpAudioTimer.start(true);

                // Start up lights
                Timer startUpLightsTimer = new Timer(100,launchShuttle,30,randomLights);
                // randomLights and launchShuttle are both handed to this Timer. launchShuttle
                // turns every light on, so the flicker ends with all lights lit once it runs.
                startUpLightsTimer.start(true);
            }
            ).ForceUpdate = true;
    }

    /// <summary>
    /// Sets each light child independently on or off at random.
    /// </summary>
    private void randomLights(){
        for(int i = 0; i < lights.transform.childCount; i++){
            lights.transform.GetChild(i).gameObject.SetActive(WidgetSatchelUtilities.randomBool());
        }
    }

    /// <summary>
    /// Returns control to the player: pause is allowed again, the shuttle joins the player physics
    /// layer, the shuttle input layout is set, the body turns dynamic, and tilt, hover and the junk
    /// pusher are enabled. Setting launched lets FixedUpdate start applying input force.
    /// </summary>
    private void launchShuttle(){
        HudController.allowPause = true;

        gameObject.layer = PhysicsLayer.PLAYER;

        for(int i = 0; i < lights.transform.childCount; i++){
            lights.transform.GetChild(i).gameObject.SetActive(true);
        }

        ControllerManager.setInputLayout(WidgetSatchelInputLayout.Joystick.SHUTTLE);

        shuttleBody.bodyType = RigidbodyType2D.Dynamic;

        gameObject.GetComponent<SubmarineTilt>().enabled = true;

        hoverObject.SetActive(true);

        launched = true;

        junkPusher.SetActive(true);
    }
}
