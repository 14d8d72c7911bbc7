/*
 * Runs a trapdoor that gives way under a heavy enough satchel. The trigger child reports enter,
 * stay and exit through TriggerController; when GameManager.satchelWeight meets triggerWeight the
 * door collapses, while a lighter satchel only flexes the pin down and raises dust. Collapsing
 * turns the pin into loose junk, awards mischief and sets status.trapdoorCollapsed, which Start
 * reads to rebuild a collapsed door without scoring again. When console controlled, the trigger
 * path never collapses it and toggle or toggleOn do instead.
 */
using UnityEngine;
using BrariZo;
using DigitalRuby.Tween;
using UnityEngine.UI;
using TMPro;

public class TrapdoorController : ConsoleControllable {
    /// <summary>
    /// Compared with the satchel weight by enum order; EMPTY shows no warning sprite.
    /// </summary>
    public SatchelWeight triggerWeight;
    private ParticleSystem dustParticles;
    private ParticleSystem.ShapeModule dustParticlesShape;
    private ParticleSystem.EmissionModule dustParticlesEmission;
    private ParticleSystem sparkParticles;
    public bool turnDoorsIntoJunkOnRelease;
    public GameObject trigger;
    [SerializeField] private GameObject pinBase;
    [SerializeField] private GameObject pinStatus;
    [SerializeField] private GameObject leftDoor;
    [SerializeField] private GameObject rightDoor;
    [SerializeField] private SpriteRenderer warning;
    /// <summary>
    /// Rest height of the pin, taken in Awake before any flex; both tweens measure from it.
    /// </summary>
    private float originalYPosition;
    private float flexAmount;

    /// <summary>
    /// Set by the trigger callbacks and cleared on exit; collapse rumbles only while one is stored.
    /// </summary>
    private PlayerController player;

    // Use this for initialization
    protected override void Awake() {
        base.Awake();
        dustParticles = gameObject.GetComponent<ParticleSystem>();
        sparkParticles = pinBase.GetComponent<ParticleSystem>();
        originalYPosition = pinBase.transform.position.y;
        sparkParticles.Stop();
    }

    protected override void Start() {
        objectType = SavableGameObjectType.TRAPDOOR;
        base.Start();
        trigger.GetComponent<TriggerController>().enter += triggerEnter;
        trigger.GetComponent<TriggerController>().stay += triggerStay;
        trigger.GetComponent<TriggerController>().exit += triggerExit;
        // A saved collapsed door is rebuilt with collapse(true), which skips the mischief award
        // and the status write.
        if (status.trapdoorCollapsed) {
            collapse(true);
        }
    }

    public override void validationHandler() {
        base.validationHandler();
        pinBase.gameObject.GetComponent<SpriteRenderer>().sprite = WidgetSatchelUtilities.getSpriteAsset("Geometry", "SpecialGeometry.png", "TrapdoorPanelBase" + level);
        updateWarningArt();
    }

    private void updateWarningArt() {
        if (consoleControlled || triggerWeight == SatchelWeight.EMPTY) {
            warning.sprite = null;
            return;
        }
        warning.sprite = WidgetSatchelUtilities.getSpriteAsset("Geometry", "SpecialGeometry.png", "TrapdoorWarning " + triggerWeight);
    }

    public override void enabledHandler(bool value) {
        // pinBase stays a child until collapse unparents it, after which its body no longer
        // follows this switch.
        foreach (Rigidbody2D body in transform.GetComponentsInChildren<Rigidbody2D>()) {
            body.simulated = value;
        }
        enabled = value;
    }

    public override void toggleOn() {
        if (!status.trapdoorCollapsed) {
            collapse();
        }
    }

    public override void toggle() {
        if (!status.trapdoorCollapsed) {
            collapse();
        }
    }

    private void collapse(bool preCollapse = false) {
        trigger.SetActive(false);
        pinStatus.GetComponent<SpriteRenderer>().sprite = WidgetSatchelUtilities.getSpriteAsset("Geometry", "SpecialGeometry.png", "TrapdoorPanelStatus OFF");
        pinBase.layer = PhysicsLayer.JUNK;
        pinBase.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
        // As a dynamic junk body with no parent, the pin falls freely instead of moving with the
        // door.
        pinBase.transform.parent = null;
        if (turnDoorsIntoJunkOnRelease) {
            leftDoor.layer = PhysicsLayer.JUNK;
            rightDoor.layer = PhysicsLayer.JUNK;
        }
        if (player) {
            Rumble.set(player.playerID, 0.3f, 0.2f, RumbleType.TRAPDOOR);
        }
        // Restoring state rotates both doors 70 degrees at once; a live collapse instead records
        // the state and awards mischief.
        if (preCollapse) {
            leftDoor.transform.Rotate(0, 0, 70);
            rightDoor.transform.Rotate(0, 0, 70);
        }
        else {
            status.trapdoorCollapsed = true;
            MischiefManager.awardMischief(MischiefManager.staticGameValuesObject.mischiefPointsOpenedATrapdoor * WidgetSatchelUtilities.mischiefMultiplier(guid));
            sparkParticles.Play();
        }
    }

    private void triggerEnter(Collider2D other) {
        if (other.gameObject.tag == "Player") {
            player = other.GetComponent<PlayerController>();
        }
        // This tests the stored player, not the entering collider, so any collider entering while
        // a player is recorded runs the check.
        if (!consoleControlled && player) {
            if (GameManager.satchelWeight >= triggerWeight) {
                collapse();
            }
            else {
                // Flex shrinks by 0.025 per step of missing weight: one step short gives 0.1 - 2 *
                // 0.025 = 0.05, two short give 0.025, and three or more reach 0 or below and are
                // clamped to 0.
                flexAmount = 0.1f - ((int)triggerWeight - (int)GameManager.satchelWeight + 1) * 0.025f;
                if (flexAmount < 0) {
                    flexAmount = 0;
                }
                // Starting from the current height lets a new tween pick up mid-motion; both
                // tweens share the PinFlex key.
                float start = pinBase.transform.position.y;
                float end = originalYPosition - flexAmount;
                pinBase.Tween("PinFlex", start, end, 0.2f, TweenScaleFunctions.CubicEaseOut, t => {
                    // The pin may be destroyed before the tween ends, so each step checks it
                    // first.
                    if (pinBase) {
                        pinBase.gameObject.transform.position = new Vector3(pinBase.transform.position.x, t.CurrentValue, pinBase.transform.position.z);
                    }
                });
                dustParticlesEmission = dustParticles.emission;
                // Dust rate scales with the satchel weight's enum value: a value of 2 gives 80 per
                // second.
                dustParticlesEmission.rateOverTime = (int)GameManager.satchelWeight * 40;
                sparkParticles.Stop();
                dustParticles.Stop();
                dustParticles.Play();
            }
        }
    }

    private void triggerStay(Collider2D other) {
        if (other.gameObject.tag == "Player" && !player) {
            player = other.GetComponent<PlayerController>();
        }
        // Lets the door give way while the player already stands on it, once the satchel weight
        // rises to the threshold.
        if (!consoleControlled && other.gameObject.tag == "Player" && GameManager.satchelWeight >= triggerWeight) {
            collapse();
        }
    }

    private void triggerExit(Collider2D other) {
        if (other.gameObject.tag == "Player") {
            player = null;
        }
        // Unless collapsed, the pin eases back to originalYPosition when a player leaves.
        if (!consoleControlled && other.gameObject.tag == "Player" && !status.trapdoorCollapsed) {
            float start = pinBase.transform.position.y;
            float end = originalYPosition;
            pinBase.Tween("PinFlex", start, end, 0.25f, TweenScaleFunctions.CubicEaseIn, t => {
                if (pinBase) {
                    pinBase.gameObject.transform.position = new Vector3(pinBase.transform.position.x, t.CurrentValue, pinBase.transform.position.z);
                }
            });
        }
    }
}
