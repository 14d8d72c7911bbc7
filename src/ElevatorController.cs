using UnityEngine;

/// <summary>
/// A cabin the player walks into: the walls close around them, they are drawn behind the cabin's
/// mask, and the ride starts. The base ride shuts the door; subclasses carry the player elsewhere.
/// An arriving player is not taken as a new rider until they have left the cabin once.
/// </summary>
public class ElevatorController : MonoBehaviour, IWidgetSatchelPreprocessable
{
    [Header("Elevator")]
    public GameObject walls;
    public Animator doorAnimator;
    /// <summary>
    /// The way the player faces when stepping out of the paired cabin.
    /// </summary>
    public Direction sprocketFacingDirection = Direction.RIGHT;

    [HideInInspector]
    public bool justExitedElevator;

    protected GameObject sprocket;
    protected bool inElevator;

    public void preprocessHandler()
    {
        walls.SetActive(false);
    }

    protected virtual void rideElevator()
    {
        inElevator = true;
        closeDoor();
    }

    public void closeDoor()
    {
        doorAnimator.Play("Close");
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player" && !inElevator && !justExitedElevator)
        {
            sprocket = other.gameObject;
            walls.SetActive(true);
            sprocket.GetComponent<SpriteAlphaFlash>().setSpriteLayer("Backgrounded Player");
            sprocket.GetComponent<SpriteAlphaFlash>().setMaskInteraction(SpriteMaskInteraction.VisibleInsideMask);
            rideElevator();
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            justExitedElevator = false;
        }
    }
}
