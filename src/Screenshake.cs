/*
 * Shakes the camera on this object each FixedUpdate by an amount that decays over time.
 * shakeAmount is static, so every Screenshake instance reads the same value, and Add from any
 * caller feeds all of them.
 */
using UnityEngine;
using SuperFunctions;
using static SuperFunctions.SFClass;

public class Screenshake : MonoBehaviour
{
    private Vector2 nextScreenshakeDir = Vector2.right;
    Transform cameraTransform;

    [Header("Screenshake")]
    public float decayRate;

    public AnimationCurve shakeCurve;

    private static float shakeAmount;

    // Start is called before the first frame update
    void Start()
    {
        cameraTransform = GetComponent<Camera>().gameObject.transform;
    }

    void FixedUpdate()
    {
        if (cameraTransform)
        {
            // Clamping deltaTime to 0.05 caps how far a single step can move the camera.
            cameraTransform.Translate(shakeCurve.Evaluate(shakeAmount) * nextScreenshakeDir * Mathf.Clamp(Time.deltaTime, 0, 0.05f));
            shakeAmount = DecayFloat(shakeAmount, decayRate, Time.deltaTime);

            nextScreenshakeDir = RotateVector(nextScreenshakeDir, 135).normalized;
        }
    }

    public static void Add(float amount)
    {
        // Keeps the larger value instead of summing: at 0.3, Add(0.2) leaves 0.3 and Add(0.5) sets
        // 0.5.
        shakeAmount = Mathf.Max(amount, shakeAmount);
    }
}
