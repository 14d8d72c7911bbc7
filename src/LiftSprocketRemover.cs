/*
 * Hides its sprite at Start. Any collider under a LiftController that touches it drops the player
 * from that lift and stops that lift from parenting sprocket again.
 */
using UnityEngine;

public class LiftSprocketRemover : MonoBehaviour
{
    public SpriteRenderer sprite;

    void Start ()
    {
        sprite.enabled = false;
    }

    void OnTriggerEnter2D (Collider2D other)
    {
        LiftController lift = other.GetComponentInParent <LiftController> ();
        if (lift)
        {
            lift.playerRemovedFromLiftHandler ();
            lift.dontBecomeParentToSprocket = true;
        }
    }
}
