/*
 * Teleports any overlapping bot back to a start point. It zeroes the velocity, then takes position
 * and direction from resetPosition and resetDirection when set, or else from the bot's status.
 * Because it also runs on every stay step, a bot is pinned at that point while it overlaps.
 */
using UnityEngine;

public class BotResetter : MonoBehaviour
{
	public Transform resetPosition;

	public Direction resetDirection;

	public WidgetSatchelEvent onBotReset;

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
		BotController bot = other.gameObject.GetComponent<BotController>();
		if (bot)
		{
			bot.body.velocity = Vector2.zero;
			if (resetPosition != null)
			{
				bot.transform.position = resetPosition.position;
				bot.direction = resetDirection;
			}
			else
			{
				bot.transform.position = bot.status.currentPosition;
				bot.direction = bot.status.currentDirection;
			}
		}
		if (!bot)
		{
			return;
		}
		// After the move, the bot's optional entangler is linked again and its optional reset
		// handler runs, in that order.
		BotEntangler entangler = bot.GetComponent<BotEntangler>();
		if (entangler)
		{
			entangler.reEntangleHandler();
		}
		BotResetHandler botResetHandler = bot.GetComponent<BotResetHandler>();
		if (botResetHandler)
		{
			botResetHandler.resetHandler();
		}
	}
}
