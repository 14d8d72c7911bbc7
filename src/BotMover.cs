/*
 * A trigger zone that pushes bots in one of eight fixed directions by writing a vector into the
 * bot's liftVelocityModify. The vector is written on enter and on each stay step, and zeroed on
 * exit. It is built once in Start from cardinalDirection, so a later change to that field has no
 * effect.
 */
using UnityEngine;

public class BotMover : MonoBehaviour, IWidgetSatchelPreprocessable
{
	public CardinalDirection cardinalDirection;
	public bool enforceOnEnter = true;
	public bool enforceOnStay = true;

	private Vector2 directionVector;

	private void Start()
	{
		// A value outside these eight leaves directionVector at zero, and then the zone gives no
		// push.
		if (cardinalDirection == CardinalDirection.UP)
		{
			directionVector = new Vector2(0f, 1f);
		}
		else if (cardinalDirection == CardinalDirection.UP_RIGHT)
		{
			// Diagonal vectors are not normalised, so their length is about 1.41 against 1 for
			// straight ones.
			directionVector = new Vector2(1f, 1f);
		}
		else if (cardinalDirection == CardinalDirection.RIGHT)
		{
			directionVector = new Vector2(1f, 0f);
		}
		else if (cardinalDirection == CardinalDirection.DOWN_RIGHT)
		{
			directionVector = new Vector2(1f, -1f);
		}
		else if (cardinalDirection == CardinalDirection.DOWN)
		{
			directionVector = new Vector2(0f, -1f);
		}
		else if (cardinalDirection == CardinalDirection.DOWN_LEFT)
		{
			directionVector = new Vector2(-1f, -1f);
		}
		else if (cardinalDirection == CardinalDirection.LEFT)
		{
			directionVector = new Vector2(-1f, 0f);
		}
		else if (cardinalDirection == CardinalDirection.UP_LEFT)
		{
			directionVector = new Vector2(-1f, 1f);
		}
	}

	public void preprocessHandler()
	{
		if (GetComponent<SpriteRenderer>())
		{
			GetComponent<SpriteRenderer>().enabled = false;
		}
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		BotController bot = other.GetComponent<BotController>();
		if (enforceOnEnter && bot && bot.enabled)
		{
			bot.liftVelocityModify = directionVector;
		}
	}

	private void OnTriggerStay2D(Collider2D other)
	{
		BotController bot = other.GetComponent<BotController>();
		if (enforceOnStay && bot && bot.enabled)
		{
			bot.liftVelocityModify = directionVector;
		}
	}

	private void OnTriggerExit2D(Collider2D other)
	{
		BotController bot = other.GetComponent<BotController>();
		// Exit resets the vector whatever the enforce flags are, but only for an enabled bot, so a
		// bot disabled while inside keeps its last vector.
		if (bot && bot.enabled)
		{
			bot.liftVelocityModify = Vector2.zero;
			bot.CheckCollisions();
		}
	}
}
