/*
 * Shifts the camera's vertical offset while a Player-tagged collider is inside this trigger. Start
 * records the camera's Y offset, entry applies newYOffset and exit restores the recorded value.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;

public class CameraOffsetTrigger : MonoBehaviour
{
    public ProCamera2D proCamera2D;
    private float defaultYOffset;
    public float newYOffset;

    private void Start() {
        defaultYOffset = proCamera2D.OffsetY;    
    }
    private void OnTriggerEnter2D(Collider2D other) {
        if (other.tag == "Player")
        {
            proCamera2D.OffsetY = newYOffset;  
        }
    }
    private void OnTriggerExit2D(Collider2D other) {
        if (other.tag == "Player")
        {
            proCamera2D.OffsetY = defaultYOffset;  
        }
    }
}
