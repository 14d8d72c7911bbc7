/*
 * While a collider tagged Player is inside this 2D trigger, the physics step and target frame rate
 * take the configured values, and leaving restores the saved step.
 */
using UnityEngine;

public class FixedTimescaleChangeZone : MonoBehaviour {

    public bool active = true;
    public float temporaryFixedDeltaTime;
    public int temporaryTargetFramerate;

    private float defaultFixedDeltaTime;
    private bool changed;

    void OnTriggerEnter2D (Collider2D other)
    {
        if (active && other.tag == "Player")
        {
            // Saved only on the first entry, so a second entry before exit keeps the real default.
            if (!changed)
            {
                defaultFixedDeltaTime = Time.fixedDeltaTime;
                changed = true;
            }

            Time.fixedDeltaTime = temporaryFixedDeltaTime;
            Application.targetFrameRate = temporaryTargetFramerate;
        }
    }

    void OnTriggerExit2D (Collider2D other)
    {
        // If active is switched off while the player is inside, the exit restores nothing.
        if (active && other.tag == "Player")
        {
            Time.fixedDeltaTime = defaultFixedDeltaTime;
            changed = false;
            // This sets -1, the platform default, rather than whatever target frame rate was in
            // place before entry.
            Application.targetFrameRate = -1;
        }
    }

}
