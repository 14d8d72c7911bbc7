/*
 * When any part of a bot enters, it is parented to the set platform, which is recorded as its
 * home. With no platform set, both the parent and the home are cleared.
 */
using UnityEngine;

public class BotHomePlatformAssigner : MonoBehaviour, IWidgetSatchelPreprocessable
{
	public GameObject platform;

	public void preprocessHandler()
	{
		GetComponent<SpriteRenderer>().enabled = false;
	}

	public virtual void OnTriggerEnter2D(Collider2D other)
	{
		// Searching parents lets a child collider of the bot trigger the assignment.
		BotController bot = other.gameObject.GetComponentInParent<BotController>();
		if (bot == null)
		{
			return;
		}
		if (platform)
		{
			bot.transform.parent = platform.transform;
			bot.homePlatform = platform;
		}
		else
		{
			bot.transform.parent = null;
			bot.homePlatform = null;
		}
	}
}
