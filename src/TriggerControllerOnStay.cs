/*
 * Forwards trigger-stay and collision-stay on this object to the owner's stay delegate, passing
 * the other collider; silent while unlinked.
 */
using UnityEngine;

public class TriggerControllerOnStay : TriggerControllerCallback {
    private void OnTriggerStay2D(Collider2D other) {
        if (triggerController && triggerController.stay != null) {
            triggerController.stay(other);
        }
    }

    private void OnCollisionStay2D(Collision2D other) {
        if (triggerController && triggerController.stay != null) {
            triggerController.stay(other.collider);
        }
    }
}
