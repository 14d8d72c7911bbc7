/*
 * Moves sprocket between two linked elevators in the same level. rideElevator switches off the
 * player's tilt, starts the transition and registers this elevator with
 * intralevelTransitionController. exitElevator then places sprocket at otherElevator's position
 * inside sprocketContainer at a new scale, closes up and puts its sprite back on the Player layer.
 * Tilt comes back on when a timer fires.
 */
using UnityEngine;

public class IntralevelElevatorController : ElevatorController, IWidgetSatchelPreprocessable
{
    [Header("Intralevel Values")]
    public IntralevelTransitionController intralevelTransitionController;
    public IntralevelElevatorController otherElevator;
    public GameObject sprocketContainer;
    public float sprocketScaleAtOtherElevator;

    protected override void rideElevator ()
    {
        inElevator = true;
        sprocket.GetComponentInChildren<SubmarineTilt>().enabled = false;
        intralevelTransitionController.transition ();
        // This elevator is registered with the transition controller after transition() has been
        // called on it.
        intralevelTransitionController.intralevelElevatorController = this;
        // Sets justExitedElevator on the destination elevator before sprocket arrives there.
        otherElevator.justExitedElevator = true;
    }

    public void exitElevator ()
    {
        sprocket.transform.parent = sprocketContainer.transform;
        sprocket.GetComponent <PlayerController> ().facingRight = sprocketFacingDirection == Direction.RIGHT;
        // The container's scale sets sprocket's size at the destination; for example, 0.5 halves
        // it.
        sprocketContainer.transform.localScale = Vector3.one * sprocketScaleAtOtherElevator;
        sprocket.transform.position = otherElevator.transform.position;
        justExitedElevator = true;
        walls.SetActive (false);
        closeDoor ();
        sprocket.GetComponent <SpriteAlphaFlash> ().setSpriteLayer ("Player");
        sprocket.GetComponent <SpriteAlphaFlash> ().setMaskInteraction (SpriteMaskInteraction.None);
        SubmarineTilt playerTilt = sprocket.GetComponentInChildren<SubmarineTilt> ();
        (new BrariZo.Timer (500, () =>
        {
            inElevator = false;
            playerTilt.enabled = true;
            playerTilt = null;
        }, 1)).start ();
    }
}
