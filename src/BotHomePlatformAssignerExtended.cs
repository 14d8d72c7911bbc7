/*
 * The entering bot gets platform as its home only if none of the listed bots already has it.
 * Otherwise the bot is parented to fallbackPlatform, which becomes its home.
 */
using UnityEngine;

public class BotHomePlatformAssignerExtended : BotHomePlatformAssigner
{
	public GameObject fallbackPlatform;

	public BotController[] bots;

	public override void OnTriggerEnter2D(Collider2D other)
	{
		BotController enteringBot = other.gameObject.GetComponentInParent<BotController>();
		if (enteringBot == null)
		{
			return;
		}
		// This is cleared first so that an entering bot that is in bots does not count itself as
		// the one already holding platform.
		enteringBot.homePlatform = null;
		foreach (BotController botController in bots)
		{
			if (botController.homePlatform == platform)
			{
				enteringBot.transform.parent = fallbackPlatform.transform;
				enteringBot.homePlatform = fallbackPlatform;
				return;
			}
		}
		enteringBot.transform.parent = platform.transform;
		enteringBot.homePlatform = platform;
	}
}
