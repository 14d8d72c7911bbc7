/*
 * Forwards trigger-exit and collision-exit on this object to the owner's exit delegate, passing
 * the other collider; silent while unlinked.
 */
using UnityEngine;

public class TriggerControllerOnExit : TriggerControllerCallback {
    private void OnTriggerExit2D(Collider2D other) {
        if (triggerController && triggerController.exit != null) {
            triggerController.exit(other);
        }
    }

    private void OnCollisionExit2D(Collision2D other) {
        if (triggerController && triggerController.exit != null) {
            triggerController.exit(other.collider);
        }
    }
}
