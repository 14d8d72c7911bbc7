/*
 * Keeps two bots joined by a SpringJoint2D facing the same way, so a flip on either bot sets both.
 * It also marks which bot follows the other. Being magnetted or wrenched, on either bot, disables
 * the spring and drops every subscription. reEntangleHandler turns the spring on and subscribes
 * again.
 */
using UnityEngine;

public class BotEntangler : MonoBehaviour
{
	private BotController thisBot;

	private BotController entangledBot;

	private SpringJoint2D springJoint2D;

	private void Start()
	{
		springJoint2D = GetComponent<SpringJoint2D>();
		thisBot = base.gameObject.GetComponent<BotController>();
		// The body connected to the spring must carry a BotController.
		entangledBot = springJoint2D.connectedBody.gameObject.GetComponent<BotController>();
		entangle();
	}

	private void flipDirectionHandler(object value)
	{
		thisBot.direction = (Direction)value;
		entangledBot.direction = (Direction)value;
		// LEFT makes this bot follow and the other lead, and RIGHT swaps the roles; any other
		// value leaves both flags false.
		thisBot.entangledAndFollowingOtherBot = (Direction)value == Direction.LEFT;
		entangledBot.entangledAndFollowingOtherBot = (Direction)value == Direction.RIGHT;
	}

	private void entangle()
	{
		springJoint2D.enabled = true;
		thisBot.onFlipDirection += flipDirectionHandler;
		entangledBot.onFlipDirection += flipDirectionHandler;
		thisBot.onMagnetted += detangleHandler;
		thisBot.onWrenched += detangleHandler;
		entangledBot.onMagnetted += detangleHandler;
		entangledBot.onWrenched += detangleHandler;
		// This syncs both bots to this bot's current direction at once, before any flip event
		// fires.
		flipDirectionHandler(thisBot.direction);
	}

	private void detangleHandler()
	{
		springJoint2D.enabled = false;
		thisBot.onFlipDirection -= flipDirectionHandler;
		entangledBot.onFlipDirection -= flipDirectionHandler;
		thisBot.onMagnetted -= detangleHandler;
		thisBot.onWrenched -= detangleHandler;
		entangledBot.onMagnetted -= detangleHandler;
		entangledBot.onWrenched -= detangleHandler;
		// Both follow flags are cleared, so neither bot stays in follower mode after the link
		// breaks.
		thisBot.entangledAndFollowingOtherBot = false;
		entangledBot.entangledAndFollowingOtherBot = false;
	}

	public void reEntangleHandler()
	{
		entangle();
	}
}
