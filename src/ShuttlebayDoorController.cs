/*
 * Runs a timed shuttlebay decompression sequence when a collider tagged "Shuttle" enters this
 * trigger, and undoes it when that collider leaves. On entry the animator opens the door, the
 * decompression zone switches on, and FixedUpdate drives both area effectors from a curve over
 * elapsed time. Three timers then stage the airflow particles, the decompression sound, and a
 * wrap-up step that switches the audio mix and awards mischief. On exit the timers stop and the
 * door, zone, audio and HUD flags go back to normal. Separately, Update turns the door and two
 * gears whenever doorOpenAmount changes.
 */
using UnityEngine;
using DigitalRuby.Tween;
using BrariZo;
using UnityEngine.Audio;
using Com.LuisPedroFonseca.ProCamera2D;

public class ShuttlebayDoorController : SavableGameObject {
	[SerializeField] private GameObject gear1;
	[SerializeField] private GameObject gear2;
	[SerializeField] private GameObject door;
	[SerializeField] private GameObject decompressionZone;
	[SerializeField] private AreaEffector2D decompressionZoneForward;
	[SerializeField] private AreaEffector2D decompressionZoneReverse;
	[SerializeField] private AnimationCurve decompressionMagitudeOverTime;
	[SerializeField] private ProCamera2DCinematics cinematic;

	/// <summary>
	/// Set true on shuttle entry and false on exit; FixedUpdate reads it to decide between driving
	/// the effectors and zeroing them.
	/// </summary>
	private bool decompressing;

	public HudController hud;

	[Header("Audio")]
	public AudioMixerSnapshot audioSnapshotNormal;
	public AudioMixerSnapshot audioSnapshotVacuum;
	public AudioSource decompressionSound;

	public ParticleSystem airflow;

	private Animator animator;

	[Range(0f, 1f)]
	public float doorOpenAmount;
	/// <summary>
	/// Holds the last applied value, so the door and gears are only rewritten when doorOpenAmount
	/// changes.
	/// </summary>
	private float doorOpenAmountOnLastFrame;

	/// <summary>
	/// Accumulated in FixedUpdate and reset to zero while not decompressing, so each entry reads
	/// the curve from its start.
	/// </summary>
	private float decompressionTimeElapsed;

	private Timer tweenStartTimer;
	private Timer boomTimer;
	private Timer wrapUpTimer;

	override protected void Awake() {
		base.Awake();
		decompressionZone.SetActive(false);
		if (!hud) {
			// GameObject.Find returns null when no object is named "HUD", so the GetComponent call
			// would then throw.
			hud = GameObject.Find("HUD").GetComponent<HudController>();
		}
	}

	override protected void Start() {
		base.Start();
		doorOpenAmount = 0f;
		this.animator = this.gameObject.GetComponent<Animator>();
	}

	void rotateGearHandler() {
		// With doorOpenAmount 0.5 the door is at 33.5°, gear2 at 502.5° and gear1 at -251.25°, so
		// gear1 turns the other way at half gear2's rate.
		door.transform.localEulerAngles = new Vector3(0, 0, doorOpenAmount * 67f);
		gear2.transform.localEulerAngles = new Vector3(0, 0, door.transform.localEulerAngles.z * 15f);
		gear1.transform.localEulerAngles = new Vector3(0, 0, door.transform.localEulerAngles.z * 15f / -2f);

	}

	void Update() {
		if (doorOpenAmount != doorOpenAmountOnLastFrame) {
			rotateGearHandler();
			doorOpenAmountOnLastFrame = doorOpenAmount;
		}
	}

	void FixedUpdate() {
		if (this.decompressing) {
			// The reverse zone gets half the forward force, and each variation is minus a quarter
			// of its magnitude; a curve value of 8 gives 8 and 4, with variations -2 and -1.
			decompressionZoneForward.forceMagnitude = decompressionMagitudeOverTime.Evaluate(decompressionTimeElapsed);
			decompressionZoneReverse.forceMagnitude = decompressionMagitudeOverTime.Evaluate(decompressionTimeElapsed) * 0.5f;
			decompressionZoneForward.forceVariation = -decompressionMagitudeOverTime.Evaluate(decompressionTimeElapsed) / 4f;
			decompressionZoneReverse.forceVariation = -decompressionMagitudeOverTime.Evaluate(decompressionTimeElapsed) / 4f * 0.5f;
			decompressionTimeElapsed += Time.fixedDeltaTime;
		} else {
			// Only the magnitudes are zeroed; the variations keep their last values until the next
			// decompression overwrites them.
			decompressionZoneForward.forceMagnitude = 0f;
			decompressionZoneReverse.forceMagnitude = 0f;
			decompressionTimeElapsed = 0f;

		}
	}

	public void disableShuttleControls() {
		ShuttleController.controlsEnabled = false;
		hud.hideHUD();
	}

	public void enableShuttleControls() {
		ShuttleController.controlsEnabled = true;
		hud.showHUD();
		// Once this is deactivated, later entries skip cinematic.Play because they check
		// activeSelf.
		cinematic.gameObject.SetActive(false);
	}

	private void decompressionZoneSequence() {

	}

	private void triggerAirflow() {
		airflow.Play();
		ParticleSystem.MainModule airflowMainModule = airflow.main;
		// Speed rises from 0 to 60 over 2.5 with sine ease-in, then the completion callback starts
		// a linear fall back to 0 over 2 under the same "airspeed" key.
		gameObject.Tween("airspeed", 0f, 60f, 2.5f, TweenScaleFunctions.SineEaseIn, (t) => {
			if (airflow)
				airflowMainModule.startSpeed = t.CurrentValue;
		}, (t2) => {
			gameObject.Tween("airspeed", 60f, 0f, 2f, TweenScaleFunctions.Linear, (t3) => {
				if (airflow) {
					airflowMainModule.startSpeed = t3.CurrentValue;
				}
			}).ForceUpdate = true;
		}).ForceUpdate = true;
	}

	private void OnTriggerEnter2D( Collider2D other ) {
        if ( other.tag == "Shuttle" ) {
			MischiefScoreDisplay.suppressDisplay = true;
			// Clearing a pending Close keeps a stale trigger from shutting the door right after it
			// opens.
			animator.ResetTrigger("Close");
			animator.SetTrigger("Open");
			decompressionZone.SetActive(true);
			decompressing = true;
			if(cinematic.gameObject.activeSelf)
			{
				cinematic.Play();
			}

			// Each entry builds new timers and overwrites the fields, which OnTriggerExit2D later
			// uses to stop them.
			tweenStartTimer = new Timer(3000f, () => {
				triggerAirflow();
			});
			tweenStartTimer.start(true);
			
			boomTimer = new Timer(5500f, () => {
				if(decompressionSound)
				{
					decompressionSound.Play();
				}
			});
			boomTimer.start(true);

			wrapUpTimer = new Timer(7250f, () => {
				MischiefScoreDisplay.suppressDisplay = false;
				audioSnapshotVacuum.TransitionTo( 1.25f );
				HudController.allowPause = false;
                // The award is given only while status.doorIsOpen is still false, and setting it
                // first stops repeat entries from scoring again.
                if ( !status.doorIsOpen ) {
                    status.doorIsOpen = true;
					MischiefManager.awardMischief(MischiefManager.staticGameValuesObject.mischiefPointsOpenedTheShuttlebayDoor, true);
                }
			});
			wrapUpTimer.start(true);
        }
    }

    private void OnTriggerExit2D( Collider2D other ) {
        if ( other.tag == "Shuttle" ) {
			if(decompressionSound)
			{
				decompressionSound.Stop();
			}
			// Timers of an entry not yet wrapped up must not fire after the exit.
			if (wrapUpTimer != null) {
				// All three timers are created together on entry, so a non-null wrapUpTimer means
				// the other two exist as well.
				tweenStartTimer.stop(true);
				boomTimer.stop(true);
				wrapUpTimer.stop(true);
			}
			// Exit restores pausing, the score display and the normal audio mix.
			MischiefScoreDisplay.suppressDisplay = false;
			HudController.allowPause = true;
			audioSnapshotNormal.TransitionTo( 1.5f );
			animator.ResetTrigger("Open");
			animator.SetTrigger("Close");
			decompressionZone.SetActive(false);
			decompressing = false;
        }
    }
}
