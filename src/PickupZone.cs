/*
 * Invokes onEnterPickupZone, with no arguments, whenever a collider tagged Player enters this
 * trigger.
 */
using UnityEngine;

public class PickupZone : MonoBehaviour 
{
	public WidgetSatchelEvent onEnterPickupZone;
	
	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.tag == "Player")
		{
			onEnterPickupZone();
		}
	}
}
