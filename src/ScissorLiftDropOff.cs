/*
 * When the linked scissor lift reports it has risen, physics simulation starts on a body, and its
 * position becomes the start position of its LiftController.
 */
using UnityEngine;

public class ScissorLiftDropOff: MonoBehaviour
{
    public Rigidbody2D body;
    public ScissorLiftController scissorLift;

    private void Awake()
    {
        scissorLift.onLiftRaised += dropOff;
    }

    private void dropOff()
    {
        body.simulated = true;

        body.GetComponent<LiftController>().startPosition = body.transform.position;
    }
}
