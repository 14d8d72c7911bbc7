/*
 * A trigger zone that sets the direction of bots passing through it, and can also make them
 * aggressive, hold them still, or bounce them back instead. The enter and stay handlers act only
 * when the bot's enforcementPriority is not above this zone's priority. In normal mode they then
 * stamp the zone's priority onto the bot, so while it overlaps a higher-priority zone, lower zones
 * leave it alone. Exit and OnDisable clear the flags again, and OnDisable reaches the bots through
 * enforcedBots.
 */
using System.Collections.Generic;
using UnityEngine;

public class BotDirectionEnforcer : MonoBehaviour, IWidgetSatchelPreprocessable
{
	public Direction direction;

	public bool leftIsDownAndRightIsUp;

	public bool holdStill;
	public bool enforceOnEnter = true;
	public bool enforceOnStay = true;

	[SerializeField]
	private bool aggressiveOnEnter;

	[SerializeField]
	private bool aggressiveOnStay;

	[SerializeField]
	private bool calmOnExit;

	[SerializeField]
	[Tooltip("This takes over all functionality and makes the bot bounce off of the enforcer instead.")]
	private bool repelBots;

	[SerializeField]
	private int priority;

	[SerializeField]
	private List<BotController> enforcedBots = new List<BotController>();

	public void preprocessHandler()
	{
		if (GetComponent<SpriteRenderer>())
		{
			GetComponent<SpriteRenderer>().enabled = false;
		}
	}

	private void OnDisable()
	{
		// Only bots whose stamp does not exceed this zone's priority are released, so a bot now
		// held by a higher-priority zone stays enforced; holdStill is cleared only if this zone
		// sets it.
		foreach (BotController enforcedBot in enforcedBots)
		{
			if (enforcedBot != null && enforcedBot.enforcementPriority <= priority)
			{
				enforcedBot.directionBeingExternallyEnforced = false;
			}
			if (holdStill && enforcedBot != null && enforcedBot.enforcementPriority <= priority)
			{
				enforcedBot.holdStill = false;
			}
		}
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (!other.GetComponent<BotController>())
		{
			return;
		}
		BotController botController = other.GetComponent<BotController>();
		// A bot already claimed at a higher priority is skipped entirely and is not added to
		// enforcedBots.
		if (botController.enforcementPriority > priority)
		{
			return;
		}
		if (!repelBots)
		{
			if (enforceOnEnter && botController.enabled)
			{
				botController.direction = direction;
				botController.directionBeingExternallyEnforced = true;
			}
			if (aggressiveOnEnter && !botController.stunned && botController.enabled)
			{
				botController.SetAggression(aggression: true);
			}
			// The stamp is written even when enforceOnEnter is off. For example, a bot at 0
			// entering a priority-2 zone becomes 2, and a priority-1 zone it touches next will
			// skip it.
			botController.enforcementPriority = priority;
			if (holdStill)
			{
				botController.holdStill = true;
			}
		}
		else
		{
			// Repel mode swaps LEFT and RIGHT and skips every other setting, including the
			// priority stamp; other Direction values are left unchanged.
			if (botController.direction == Direction.LEFT)
			{
				botController.direction = Direction.RIGHT;
			}
			else if (botController.direction == Direction.RIGHT)
			{
				botController.direction = Direction.LEFT;
			}
		}
		enforcedBots.Add(botController);
	}

	private void OnTriggerStay2D(Collider2D other)
	{
		BotController botController = other.GetComponent<BotController>();
		// This runs on each physics step of overlap and needs its own null check, because it has
		// no early return as enter does.
		if (!repelBots && !(botController == null) && botController.enforcementPriority <= priority)
		{
			if (enforceOnStay && botController.enabled)
			{
				botController.direction = direction;
				botController.directionBeingExternallyEnforced = true;
			}
			if (aggressiveOnStay && !botController.stunned && botController.enabled)
			{
				botController.SetAggression(aggression: true);
			}
			if (holdStill)
			{
				botController.holdStill = true;
			}
			botController.enforcementPriority = priority;
		}
	}

	private void OnTriggerExit2D(Collider2D other)
	{
		BotController botController = other.GetComponent<BotController>();
		// For example, leaving a priority-3 zone while stamped 3 resets the bot to 0, but with a
		// stamp of 1 it stays 1, although enforcement is still cleared.
		if (!(botController == null) && botController.enforcementPriority <= priority)
		{
			if (calmOnExit)
			{
				botController.SetAggression(aggression: false);
			}
			botController.directionBeingExternallyEnforced = false;
			if (botController.enforcementPriority == priority)
			{
				botController.enforcementPriority = 0;
			}
			if (holdStill)
			{
				botController.holdStill = false;
			}
			// CheckCollisions is called only after the override flags are cleared.
			botController.CheckCollisions();
			enforcedBots.Remove(botController);
		}
	}
}
