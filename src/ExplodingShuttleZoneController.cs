/*
 * Trigger zone that ends a shuttle ride. A collider tagged Shuttle makes it move the sprocket to
 * the recovery point, restore default player-one input and the player controller, destroy the
 * shuttle, activate the barrels, mark the doohickey collected and report the destroyed shuttle. A
 * collider tagged Player only moves the sprocket.
 */
using UnityEngine;

public class ExplodingShuttleZoneController : MonoBehaviour
{
	[SerializeField]
	private GameObject sprocket;

	[SerializeField]
	private GameObject sprocketRecoverPosition;

	[SerializeField]
	private GameObject barrels;

	[SerializeField]
	private ShuttlebayFabricator fabricator;

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other.tag == "Shuttle")
		{
			sprocket.transform.parent = null;
			sprocket.transform.position = sprocketRecoverPosition.transform.position;
			ControllerManager.setInputLayout(WidgetSatchelInputLayout.Joystick.DEFAULT, WidgetSatchelPlayer.PLAYER1);
			sprocket.GetComponent<PlayerController>().enabled = true;
			sprocket.GetComponent<PlayerController>().getOutOfShuttle();
			ShuttleController shuttle = other.GetComponent<ShuttleController>();
			// The shuttle component may be absent; the steps after this check run either way.
			if (shuttle)
			{
				shuttle.destroyShuttleHandler();
			}
			barrels.SetActive(value: true);
			fabricator.status.doohickeyCollected = true;
			MischiefManager.destroyedAShuttlecraft(fabricator.status.printedShuttle);
		}
		else if (other.tag == "Player")
		{
			sprocket.transform.parent = null;
			sprocket.transform.position = sprocketRecoverPosition.transform.position;
		}
	}
}
