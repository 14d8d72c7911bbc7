/*
 * Keeps barrels upright inside this trigger zone. A collider whose parent is tagged Barrel has
 * that parent's rotation reset to zero and its body's rotation frozen, both on entry and whenever
 * it drifts; the freeze is lifted on exit. With protectFromHits set, the barrel's
 * ExplodingJunkController also has canHit off inside the zone and back on when it leaves, so every
 * barrel then needs one in its hierarchy. Preprocessing hides the zone's own sprite.
 */
using BrariZo;
using DigitalRuby.Tween;

using UnityEngine;

public class BarrelRotationEnforcer : MonoBehaviour, IWidgetSatchelPreprocessable {
    public bool protectFromHits;

    public void preprocessHandler() {
        if (GetComponent<SpriteRenderer>()) {
            GetComponent<SpriteRenderer>().enabled = false;
        }
    }

    private void OnTriggerEnter2D(Collider2D other) {
        // Barrel is checked on the parent transform; a collider without a parent is ignored.
        if (other.gameObject.transform.parent != null && other.gameObject.transform.parent.tag == "Barrel") {
            other.gameObject.transform.parent.transform.eulerAngles = Vector3.zero;
            // GetComponentInParent searches the collider's own object first, then its parents.
            other.GetComponentInParent<Rigidbody2D>().freezeRotation = true;
            if (protectFromHits) {
                other.GetComponentInParent<ExplodingJunkController>().canHit = false;
            }
        }
    }

    private void OnTriggerStay2D(Collider2D other) {
        // Stay re-applies only when the angle has drifted, so a barrel already at zero is left
        // alone on each physics step.
        if (other.gameObject.transform.parent != null && other.gameObject.transform.parent.tag == "Barrel" && other.gameObject.transform.parent.transform.eulerAngles != Vector3.zero) {
            other.gameObject.transform.parent.transform.eulerAngles = Vector3.zero;
            other.GetComponentInParent<Rigidbody2D>().freezeRotation = true;
            if (protectFromHits) {
                other.GetComponentInParent<ExplodingJunkController>().canHit = false;
            }
        }
    }

    private void OnTriggerExit2D(Collider2D other) {
        if (other.gameObject.transform.parent != null && other.gameObject.transform.parent.tag == "Barrel") {
            other.GetComponentInParent<Rigidbody2D>().freezeRotation = false;
            if (protectFromHits) {
                other.GetComponentInParent<ExplodingJunkController>().canHit = true;
            }
        }
    }
}
