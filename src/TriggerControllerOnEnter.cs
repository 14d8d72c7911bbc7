/*
 * Forwards trigger-enter and collision-enter on this object to the owner's enter delegate, passing
 * the other collider; silent while unlinked.
 */
using UnityEngine;

public class TriggerControllerOnEnter : TriggerControllerCallback {
    private void OnTriggerEnter2D(Collider2D other) {
        if (triggerController && triggerController.enter != null) {
            triggerController.enter(other);
        }
    }

    private void OnCollisionEnter2D(Collision2D other) {
        if (triggerController && triggerController.enter != null) {
            triggerController.enter(other.collider);
        }
    }
}
