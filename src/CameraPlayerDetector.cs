/*
 * Shakes a camera transform once Init supplies it. Each physics step moves the camera by the curve
 * value at the current shake level, lets that level decay, and turns the direction 135 degrees.
 */
using UnityEngine;
using static SuperFunctions.SFClass;

public class CameraPlayerDetector : MonoBehaviour
{
	private Transform cameraTransform;
	[Header("Screenshake")]
	public float decayRate;
	public AnimationCurve shakeCurve;
	private float curShake;
	private Vector2 nextScreenshakeDir = Vector2.right;

	public void Init(GameObject hero, Transform aCameraTransform)
	{
		cameraTransform = aCameraTransform;
	}
	private void FixedUpdate()
	{
		if (cameraTransform)
		{
			cameraTransform.Translate(shakeCurve.Evaluate(curShake) * nextScreenshakeDir * Mathf.Clamp(Time.deltaTime, 0f, 0.05f));
			curShake = DecayFloat(curShake, decayRate, Time.deltaTime);
			nextScreenshakeDir = RotateVector(nextScreenshakeDir, 135f).normalized;
		}
	}

	public void AddScreenshake(float amount)
	{
		// Keeps the larger value, so a weak shake never cuts a stronger one short.
		curShake = Mathf.Max(amount, curShake);
	}
}
