using UnityEngine;

public class TubeExtruderAttachPoint : MonoBehaviour
{
    [SerializeField] private GameObject extruder;
    [SerializeField] private Rigidbody2D body;

    /// <summary>
    /// Changes a global physics setting that stays changed until OnDisable.
    /// </summary>
    private void OnEnable() {
        // Temporarily turn off multithreading while this is active to prevent out-of-order updates
        PhysicsJobOptions2D originalJobSettings = Physics2D.jobOptions;
        originalJobSettings.useMultithreading = false;
        Physics2D.jobOptions = originalJobSettings;
    }

    void FixedUpdate()
    {
       if(extruder){
        // MovePosition carries the body to the extruder's position in the physics step.
        body.MovePosition(extruder.transform.position);
       }  
    }

    /// <summary>
    /// Sets multithreading on whatever it was before OnEnable.
    /// </summary>
    private void OnDisable() {
        // Turn multithreading back on
        PhysicsJobOptions2D originalJobSettings = Physics2D.jobOptions;
        originalJobSettings.useMultithreading = true;
        Physics2D.jobOptions = originalJobSettings;
    }
}
