/*
 * Turns gravity off for any rigidbody entering the trigger and sets its gravity scale back to 1 on
 * exit.
 */
using UnityEngine;

public class OuterSpaceController : MonoBehaviour
{
	private void OnTriggerEnter2D(Collider2D other)
	{
		other.gameObject.GetComponent<Rigidbody2D>().gravityScale = 0f;
	}

	private void OnTriggerExit2D(Collider2D other)
	{
		other.gameObject.GetComponent<Rigidbody2D>().gravityScale = 1f;
	}
}
