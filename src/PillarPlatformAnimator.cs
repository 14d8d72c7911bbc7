/*
 * Drives a pillar's platform body. startAnimation picks a curve for the requested movement and
 * turns following on. LateUpdate then moves the rigidbody to topTransform each frame, and
 * stopAnimation halts it and resets the timer and start height.
 */
using UnityEngine;

public class PillarPlatformAnimator : MonoBehaviour {

	public Transform topTransform;
	public Rigidbody2D body;
	public PillarController parentPillar;

    AnimationCurve animationCurve;
    public AnimationCurve raiseAnimationCurve;
	public AnimationCurve launchAnimationCurve;
	public AnimationCurve lowerAnimationCurve;
    float timeElapsed;
    float startPosition;

    bool started;

	// Use this for initialization
	void Start () {
		timeElapsed = 0;
		startPosition = transform.position.y;

		// Reparents under the pillar only when one is assigned; otherwise the existing parent is
		// kept.
		if (parentPillar) {
			transform.parent = parentPillar.transform;
		}
	}

	/// <summary>
	/// A movement other than the three listed leaves the previous curve in place but still starts
	/// following.
	/// </summary>
	public void startAnimation(PillarMovement pillarMovement) {
		if (pillarMovement == PillarMovement.RAISE) {
			animationCurve = raiseAnimationCurve;
		}
		else if (pillarMovement == PillarMovement.LAUNCH) {
			animationCurve = launchAnimationCurve;
		}
        else if (pillarMovement == PillarMovement.LOWER) {
            animationCurve = lowerAnimationCurve;
        }

        started = true;
	}

    // Update is called once per frame
    void LateUpdate () {

        if (started) {
            timeElapsed += Time.fixedDeltaTime;

			body.MovePosition(topTransform.position);
		}        
	}

    public void stopAnimation() {
        started = false;
        timeElapsed = 0;

        startPosition = transform.position.y;
    }
}
