/*
 * Caches a dangling object's hinge joints and body, pins the body in place, ensures a
 * DistanceJoint2D exists, and shortly after Start clears hinge links to bodies that Unity reports
 * as null.
 */
using BrariZo;
using DigitalRuby.Tween;

using UnityEngine;

public class DangleAttatchChecker : MonoBehaviour {
    [System.NonSerialized] public HingeJoint2D[] hingeJoints;
    [System.NonSerialized] public HingeJoint2D mainJoint;
    [System.NonSerialized] public Rigidbody2D body;
    [System.NonSerialized] public Collider2D dangleCollider;
    public Transform attachPoint;
    public DistanceJoint2D distanceJoint;
    [System.NonSerialized] public bool stretchable;

    void Awake() {
        hingeJoints = GetComponents<HingeJoint2D>();
        mainJoint = GetComponent<HingeJoint2D>();
        body = GetComponent<Rigidbody2D>();
        body.constraints = RigidbodyConstraints2D.FreezePosition | RigidbodyConstraints2D.FreezeRotation;
        dangleCollider = GetComponent<Collider2D>();
        distanceJoint = GetComponent<DistanceJoint2D>();
        if (!distanceJoint) {
            distanceJoint = gameObject.AddComponent<DistanceJoint2D>();
        }
    }

    void Start() {
        // Unity's == null is also true for a destroyed body, so assigning null swaps such a stale
        // reference for a real null.
        Timer.TimerEvent psudoDestroyCheckTimerEvent = new Timer.TimerEvent(() => {
            foreach (HingeJoint2D joint in hingeJoints) {
                if (joint != null && joint.connectedBody == null) {
                    joint.connectedBody = null;
                }
            }
        });
        // 1000 / 25 is 40, the delay handed to the Timer.
        Timer psudoDestroyCheck = new Timer(1000 / 25, psudoDestroyCheckTimerEvent, 1);
        psudoDestroyCheck.start();
    }
}
