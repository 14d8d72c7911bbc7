/*
 * On touching terrain, the bin moves to the junk physics layer and its mass becomes 7.
 */
using DigitalRuby.Tween;
using UnityEngine;

public class ComedyBinController : MonoBehaviour {
    private void OnCollisionEnter2D(Collision2D other) {
        if (other.collider.gameObject.layer == PhysicsLayer.TERRAIN) {
            gameObject.layer = PhysicsLayer.JUNK;
            GetComponent<Rigidbody2D>().mass = 7;
        }
    }
}
