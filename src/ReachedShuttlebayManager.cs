using UnityEngine;

// Warning: Please don't delete this script; it checks for UFO feat
public class ReachedShuttlebayManager : MonoBehaviour {


    /// <summary>
    /// Only the Player tag counts.
    /// </summary>
    void OnTriggerEnter2D (Collider2D other) {

        // Is it the player?
        if (other.tag == "Player") {
            MischiefManager.checkFeatsUponReachingShuttlebay();
        }
    }
}
