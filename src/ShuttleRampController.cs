/*
 * A player collision snaps the ramp to its open angle and makes its body static. openRamp turns
 * physics simulation on, while closeRamp turns it off and eases the z rotation to the closed angle
 * over one second.
 */
using UnityEngine;
using DigitalRuby.Tween;

public class ShuttleRampController : MonoBehaviour {

    public Rigidbody2D body;
    public float openRotationValue;
    public float closedRotationValue;

    void OnCollisionEnter2D(Collision2D other) {

        if (other.gameObject.tag == "Player") {
            transform.localEulerAngles = new Vector3(0, 0, openRotationValue);
            body.bodyType = RigidbodyType2D.Static;
        }
    }

    public void openRamp() {
        body.simulated = true;
    }

    public void closeRamp() {
        body.simulated = false;

        this.gameObject.Tween("ramp", transform.localEulerAngles.z, closedRotationValue, 1f, TweenScaleFunctions.QuadraticEaseInOut, (t) => {
            transform.localEulerAngles = new Vector3(0, 0, t.CurrentValue);
        }, null);
    }

}
