using UnityEngine;

public class CollapsableFloorController : MonoBehaviour
{
    // if a Barrel lands on the floor, let the floor fall
    private void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.tag == "Barrel")
        {
            // Switching to Dynamic lets physics and gravity drop the floor. This runs on every
            // Barrel contact.
            GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
            return;
        }
    }
}
