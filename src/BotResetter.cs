using UnityEngine;

public class BotResetter : MonoBehaviour
{
	public Transform resetPosition;

	public Direction resetDirection;

	public WidgetSatchelEvent onBotReset;

	/// <summary>
	/// Runs on both enter and stay, so the bot is put back on every physics step while it overlaps
	/// the trigger.
	/// </summary>
	private void OnTriggerEnter2D(Collider2D other)
	{
		resetBot(other);
	}

	private void OnTriggerStay2D(Collider2D other)
	{
		resetBot(other);
	}

	private void resetBot(Collider2D other)
	{
		BotController component = other.gameObject.GetComponent<BotController>();
		if (component)
		{
			// Velocity is zeroed before teleporting so the bot does not keep its momentum at the
			// new spot.
			component.body.velocity = Vector2.zero;
			if (resetPosition != null)
			{
				component.transform.position = resetPosition.position;
				component.direction = resetDirection;
			}
			else
			{
				// Without a resetPosition, the bot goes back to its own recorded status position
				// and direction.
				component.transform.position = component.status.currentPosition;
				component.direction = component.status.currentDirection;
			}
		}
		if (!component)
		{
			return;
		}
		// Entangling and the reset handler run only after the bot has been repositioned.
		BotEntangler component2 = component.GetComponent<BotEntangler>();
		if (component2)
		{
			component2.reEntangleHandler();
		}
		BotResetHandler component3 = component.GetComponent<BotResetHandler>();
		if (component3)
		{
			component3.resetHandler();
		}
	}
}
