/*
 * Drives a lift from a single liftHeight value from 0 to 1. Every Update (and every OnValidate
 * edit) turns the two arms and moves the plate. raiseLift and lowerLift tween liftHeight with a
 * duration scaled to the remaining distance and fire an event when done. The arm controller
 * mirrors its own rotation onto child arms. ShuttleBlocker becomes solid while the shuttle
 * overlaps it.
 */
using System.Collections.Generic;
using UnityEngine;
using DigitalRuby.Tween;

public class ShuttlebayLiftArmController : MonoBehaviour {
    public List<GameObject> childrenArms;

    private void FixedUpdate() {
        rotateChildrenArms();
    }

    public void rotateChildrenArms() {
        foreach ( GameObject armContainer in childrenArms ) {
            // The child angle is double this transform's angle, flipped by scale x; a parent at
            // 10° with scale x 1 gives the children -20°, and scale x -1 gives +20°.
            armContainer.transform.localEulerAngles = ( this.transform.localEulerAngles * 2f ) * -this.transform.localScale.x;
        }
    }
}

public class ShuttlebayLiftController : MonoBehaviour {
    private float _armRotation;

    public GameObject plate;
    public GameObject heightMarker;
    public GameObject leftArm;
    public GameObject rightArm;

    [Range(0f, 1f)] public float liftHeight;

    public float armExtendedAngle = 33.974476f;

    public float plateAdditionalHeight = 1f;
    
    public float endingLiftHeight = 1f;
    
    public WidgetSatchelEvent onLiftRaised;

    public WidgetSatchelEvent onLiftLowered;

    [System.NonSerialized]
    public bool liftRaised;

    public void raiseLift()
    {
        this.gameObject.Tween(
            "liftHeight",
            this.liftHeight,
            endingLiftHeight,
            3f * ((this.liftHeight - 1f) * -1f),
            TweenScaleFunctions.QuadraticEaseInOut,
            (t) => {
                this.liftHeight = t.CurrentValue;
            },
            (t) => {
                this.liftHeight = endingLiftHeight;
                this.liftRaised = true;

                if(onLiftRaised != null)
                {
                    onLiftRaised.Invoke();
                }
            }
        ).ForceUpdate = true;
    }

    public void lowerLift() {
        this.gameObject.Tween(
            "liftHeight",
            this.liftHeight,
            0f,
            3f * this.liftHeight,
            TweenScaleFunctions.QuadraticEaseInOut,
            (t) => {
                this.liftHeight = t.CurrentValue;
            },
            (t) => {
                this.liftHeight = 0f;
                this.liftRaised = false;

                if(onLiftLowered != null)
                {
                    onLiftLowered.Invoke();
                }
            }
        ).ForceUpdate = true;
    }

    private void OnValidate() {
        setLift();
    }

    private void Update() {
        setLift();
    }

    private void setLift() {
        // Lerp clamps liftHeight to 0 to 1, so 0.5 gives about 16.99°; the left arm takes the
        // positive angle and the right arm the negative one.
        _armRotation = Mathf.Lerp(0, armExtendedAngle, liftHeight);
        // The plate keeps its x position, and its y follows heightMarker plus
        // plateAdditionalHeight rather than liftHeight directly.
        plate.transform.position = new Vector2(plate.transform.position.x, heightMarker.transform.position.y + plateAdditionalHeight);
        leftArm.transform.eulerAngles = new Vector3(0, 0, _armRotation);
        rightArm.transform.eulerAngles = new Vector3(0, 0, -_armRotation);
    }
}

public class ShuttleBlocker : MonoBehaviour {
    private void OnTriggerEnter2D( Collider2D other ) {
        if ( other.tag == "Shuttle" ) {
            // Turning off the trigger makes the box solid once the shuttle has entered it.
            this.GetComponent<BoxCollider2D>().isTrigger = false;
        }
    }

    private void OnTriggerExit2D( Collider2D other ) {
        if ( other.tag == "Shuttle" ) {
            this.GetComponent<BoxCollider2D>().isTrigger = true;
        }
    }

    private void OnCollisionExit2D( Collision2D other ) {
        if ( other.gameObject.tag == "Shuttle" ) {
            // Leaving contact with the solid box turns it back into a trigger, so the shuttle can
            // pass into it again.
            this.GetComponent<BoxCollider2D>().isTrigger = true;
        }
    }
}
