/*
 * Zeroes the gravity of an entering body, restores it to 1 on exit, and scales the area effector's
 * force by the speed of the shuttle found on or above it.
 */
using UnityEngine;

public class OuterSpacePlayerMoverController : MonoBehaviour
{
	public AreaEffector2D area;

	private void OnTriggerEnter2D(Collider2D other)
	{
		other.gameObject.GetComponent<Rigidbody2D>().gravityScale = 0f;
		ShuttleController shuttle = other.gameObject.GetComponentInChildren<ShuttleController>();
		if (shuttle == null)
		{
			shuttle = other.gameObject.GetComponentInParent<ShuttleController>();
		}
		// For a shuttle speed of 3, the force is 3 * 2 + 5 = 11.
		area.forceMagnitude = shuttle.speed * 2f + 5f;
	}

	private void OnTriggerExit2D(Collider2D other)
	{
		other.gameObject.GetComponent<Rigidbody2D>().gravityScale = 1f;
	}
}
