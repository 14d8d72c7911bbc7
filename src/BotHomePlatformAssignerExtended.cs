using UnityEngine;

public class BotHomePlatformAssignerExtended : BotHomePlatformAssigner
{
	public GameObject fallbackPlatform;

	public BotController[] bots;

	/// <summary>
	/// If any listed bot already has platform as home, the entering bot goes to fallbackPlatform
	/// instead, so listed bots do not share platform.
	/// </summary>
	public override void OnTriggerEnter2D(Collider2D other)
	{
		BotController component = other.gameObject.GetComponentInParent<BotController>();
		if (component == null)
		{
			return;
		}
		// Cleared first so that an entering bot that is in bots does not match its own old home.
		component.homePlatform = null;
		foreach (BotController botController in bots)
		{
			if (botController.homePlatform == platform)
			{
				component.transform.parent = fallbackPlatform.transform;
				component.homePlatform = fallbackPlatform;
				return;
			}
		}
		component.transform.parent = platform.transform;
		component.homePlatform = platform;
	}
}
