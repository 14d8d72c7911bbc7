/*
 * Receives 2D trigger-enter events and takes no action on them.
 */
using UnityEngine;

public class ExplodingBarrelExplosionController : MonoBehaviour
{
	private void OnTriggerEnter2D(Collider2D other)
	{
	}
}
