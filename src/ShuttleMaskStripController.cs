/*
 * Lets a mask strip ride along with a nozzle horizontally. On trigger contact with anything that
 * has a NozzleController in its parents, the strip parents itself to that collider and registers
 * as the nozzle's current stripe. Update then pins its world y to the starting value whenever the
 * transform is flagged as changed.
 */
using UnityEngine;

public class ShuttleMaskStripController : MonoBehaviour
{
    private Transform originalParent;
    private float originalPositionY;

    private NozzleController nozzle;

    private void Start() {
        originalParent = transform.parent;    
        originalPositionY = transform.position.y;
    }   

    private void Update()
    {
        if(transform.hasChanged){
            transform.position = new Vector2(transform.position.x, originalPositionY);
        }
    }
    /// <summary>
    /// Disables its collider so it cannot be picked up again, then returns to the original parent
    /// at local x 0.
    /// </summary>
    public void letGo()
    {
        gameObject.GetComponent<BoxCollider2D>().enabled = false;
        transform.parent = originalParent;
        transform.localPosition = new Vector2(0, transform.localPosition.y);
    }

    private void OnTriggerEnter2D(Collider2D other) {
        nozzle = other.gameObject.GetComponentInParent<NozzleController>();

        if(nozzle){
            transform.parent = other.transform;
            nozzle.currentMaskStripe = this;
        }
    }
}
