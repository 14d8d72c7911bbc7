/*
 * Places this object at a given position, or at manualPosition when useManualPosition is set, with
 * z becoming 0 from the Vector2. Start disables the component, which stops Unity callbacks but
 * still lets moveSprocket be called.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SprocketMover : MonoBehaviour
{
    public bool useManualPosition;
    public Vector2 manualPosition;
    public void moveSprocket(Vector2 newPosition)
    {
        if (useManualPosition)
        {
            gameObject.transform.position = manualPosition;
            return;
        }

        gameObject.transform.position = newPosition;
    }

    // Start is called before the first frame update
    void Start()
    {
        this.enabled = false;
    }
}
