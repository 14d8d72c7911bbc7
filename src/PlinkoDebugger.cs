using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Editor helper that previews lift offsets for a chosen levelProgress.
/// </summary>
public class PlinkoDebugger : MonoBehaviour {

	// Objects to manipulate
	public List<LiftController> levellifts;
	LiftTrigger[] liftTriggers;

	public GameObject sprocket;
	public GameObject progressIndicator;
	public GameObject liftDangles;
	public GameObject plinkoBlock;
	public GameObject cameraConfig;

	// Variables
	[Space(40)]
	[Range(0F, 100F)]
	public float levelProgress;

	float offsetDistance;

	/// <summary>
	/// Runs on every inspector edit; throws if levellifts is empty or plinkoBlock unset.
	/// </summary>
	void OnValidate()
    {
		liftTriggers = plinkoBlock.GetComponentsInChildren<LiftTrigger>();

		// Get the offest distance the way the liftTrigger does it
		float progressByCurve = levellifts[0].moveCurve.Evaluate(levelProgress / 100F);
		// Negated distance: a curve value 0.5 with liftDistance 20 gives -10.
		offsetDistance = levellifts[0].liftDistance * progressByCurve * -1F;

		// Set the progress indicator to show what's going on
		Vector3 indicatorScale = progressIndicator.transform.localScale;
		// Below -1 the indicator height matches the distance; otherwise it shows a 0.5 stub.
		if (offsetDistance < -1F) {
			indicatorScale.Set(10, -offsetDistance, 1);
		}
		else {
			indicatorScale.Set(10, 0.5f, 1);
		}
		progressIndicator.transform.localScale = indicatorScale;

		foreach (LiftController l in levellifts) {
			l.offsetPercent = levelProgress / 100F;
		}

		// Triggers run last to first, so on overlapping lifts the earliest trigger wins.
		for (int i = liftTriggers.Length - 1; i >= 0; i--) {

				foreach (LiftController l in liftTriggers[i].lifts) {

					// As Unity doesn't update the velocity unless we play, we fake the trigger's calculations to offset this

					// Get compare the trigger's position (need +1 because the function below to find offsetDistance is -1 by default)
					if (liftTriggers[i].transform.position.y > offsetDistance + 1F) {
						l.offsetPercent = 1F;
					}
					else {
						l.offsetPercent = 0F;
					}
				}
		}
    }

    /// <summary>
    /// Only acts when levelProgress is above 0, skipping ahead in the level.
    /// </summary>
    void Start() {

		// If we have debug moveProgressary set, then...
		if (levelProgress > 0) {

			// Disable the lift danglies, as they won't spring off on level start
			liftDangles.SetActive(false);

			// Activate the camera config, so the camera stays where we need it
			cameraConfig.SetActive(true);

			// 50 ms lets lifts settle before positions are forced.
			BrariZo.Timer testDelay = new BrariZo.Timer(
				time: 50,
				action: delegate {
					// Reset the lifts to our offset levelProgress amount to account for any skipped areas
					
					// First, we need to force the triggers to ignore the offsets when checking for whether they're
					// in their proper position...
					foreach (LiftTrigger trigger in liftTriggers) {
						foreach (LiftController lift in trigger.lifts) {
							if (trigger.transform.position.y > offsetDistance + 1) {
								lift.updatePosition();
							}
						}
					}

					// Then, we move offset the lifts to a proper offest manually...
					foreach (LiftController lift in levellifts) {
						if (levelProgress > 0) {
							lift.updatePosition();
						}
					}

					// ...then, we disable the triggers from interrupting the process when the level starts
					foreach (LiftTrigger trigger in liftTriggers) {
						foreach (LiftController lift in trigger.lifts) {
							if (trigger.transform.position.y > offsetDistance + 1) {
								lift.updatePosition();
							}
						}
					}
				});

			testDelay.start(runOnMainThread: true);

			// Set the delay for resetting things so it doesn't clash...
			int delay = 2000; // the amount of delay in milliseconds

			// ...then build the timer object...
			BrariZo.Timer startDelay = new BrariZo.Timer(
				time: delay,
				action: delegate {
					// ...then toggle the pulsing lifts to start them out with ON once the level starts
					foreach (LiftController l in levellifts) {
						l.status.currentPowerState = PowerState.ON;
					}

					// ...and put sprockets in the proper place
					sprocket.transform.position = levellifts[2].transform.position + Vector3.up * 2;
				});

			// ...and start it.
			startDelay.start(runOnMainThread: true);
		}
	}
}
