using UnityEngine;

public class FixedTimescaleChangeZone : MonoBehaviour {

    public bool active = true;
    public float temporaryFixedDeltaTime;
    public int temporaryTargetFramerate;

    private float defaultFixedDeltaTime;

    void OnTriggerEnter2D (Collider2D other)
    {
        if (active && other.tag == "Player")
        {
            // Saved on every entry, so a second entry before exit stores the temporary interval as
            // the default.
            defaultFixedDeltaTime = Time.fixedDeltaTime;

            Time.fixedDeltaTime = temporaryFixedDeltaTime;
            Application.targetFrameRate = temporaryTargetFramerate;
        }
    }

    void OnTriggerExit2D (Collider2D other)
    {
        if (active && other.tag == "Player")
        {
            Time.fixedDeltaTime = defaultFixedDeltaTime;
            // -1 returns frame rate to the platform default.
            Application.targetFrameRate = -1;
        }
    }

}
