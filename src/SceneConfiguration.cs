/*
 * Applies per-scene start settings. preprocessHandler and Awake both fill any unassigned HUD and
 * camera references. Awake then uses the flags to turn off music, remove the satchel, suppress
 * idle prompts, set HUD launch and timer behaviour, disable the camera follow helpers and clear an
 * escaped shuttle. Entering the trigger hands playback from the simple music player back to the
 * main music controller.
 */
using UnityEngine;

using Com.LuisPedroFonseca.ProCamera2D;

public class SceneConfiguration : MonoBehaviour, IWidgetSatchelPreprocessable {

    public bool startHUDdisabled;
    public bool runTimerEvenIfHUDIsDisabled;
    public HudController hud;

    public bool startWithoutSatchel;

    public bool startWithIdlePromptsDisabled;

    public GameObject sprocketObject;

    public bool resetShuttleEscapedOn;

    public FollowSmoothnessBySpeed followSmoothnessBySpeed;

    public ProCamera2DForwardFocus followFocus;
    public bool disableFollowFocus;

    public MusicController musicController;
    public MusicControllerSimple musicControllerSimple;
    public bool startWithoutMusic;

    public void preprocessHandler() {
        if (hud == null) {
            hud = GameObject.Find("HUD").GetComponent<HudController>();
        }

        if (followSmoothnessBySpeed == null) {
            followSmoothnessBySpeed = GameObject.Find("Camera").GetComponent<FollowSmoothnessBySpeed>();
        }

        if (followFocus == null) {
            followFocus = GameObject.Find("Camera").GetComponent<ProCamera2DForwardFocus>();
        }
    }

    /// <summary>
    /// Unlike preprocessHandler, the HUD fallback here comes from CanvasAtlas.instance, and the
    /// music controller is filled before startWithoutMusic is checked, so there is something to
    /// disable.
    /// </summary>
    void Awake() {
        // Setup hud
        if (hud == null) {
            hud = CanvasAtlas.instance.hud;
        }

        if (followSmoothnessBySpeed == null) {
            followSmoothnessBySpeed = GameObject.Find("Camera").GetComponent<FollowSmoothnessBySpeed>();
        }

        if (followFocus == null) {
            followFocus = GameObject.Find("Camera").GetComponent<ProCamera2DForwardFocus>();
        }

        // Setup music
        if (musicController == null) {
            musicController = CanvasAtlas.instance.musicController;
        }

        if (startWithoutMusic) {
            musicController.enabled = false;
        }

        // Setup satchel
        if (startWithoutSatchel) {
            sprocketObject.GetComponent<PlayerController>().RemoveSatchel();
        }

        // Check for idle prompts
        if (startWithIdlePromptsDisabled) {
            HudController.allowIdlePrompts(false);
        }

        // Toggle the start state for the below HUD setting
        hud.launchAtStart = (startHUDdisabled) ? false : true;

        hud.runTimerEvenIfNotLaunched = (runTimerEvenIfHUDIsDisabled) ? true : false;

        // And disable the follow focus as set
        if (disableFollowFocus && followSmoothnessBySpeed && followFocus) {
            // Both helpers must be present; if either is missing, neither is turned off.
            followFocus.enabled = false;
            followSmoothnessBySpeed.enabled = false;
        }

        // Do we need to reset the shuttle?
        if (resetShuttleEscapedOn && GameManager.currentGameData.shuttleEscapedOn != ShuttleClass.NONE) {
            // Only runs when the scene asks for it and a shuttle is recorded, marking that shuttle
            // as abandoned before clearing it.
            GameManager.currentGameData.abandonedShuttle = true;
            GameManager.currentGameData.shuttleEscapedOn = ShuttleClass.NONE;
        }
    }

    /// <summary>
    /// Stops the simple player at once, then after 1.5 seconds enables the main controller with a
    /// zero fade-in duration.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other) {

        BrariZo.Timer zeroFadeInTime = new BrariZo.Timer(
            time: 1000 * 1.5F,
            action: delegate {
                musicController.musicStartFadeInDuration = 0F;
                musicController.enabled = true;
            });

        zeroFadeInTime.start(runOnMainThread: true);


        musicControllerSimple.stopMusic();
    }
}
