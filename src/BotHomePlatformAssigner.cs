using UnityEngine;

public class BotHomePlatformAssigner : MonoBehaviour, IWidgetSatchelPreprocessable
{
	public GameObject platform;

	public void preprocessHandler()
	{
		GetComponent<SpriteRenderer>().enabled = false;
	}

	/// <summary>
	/// Parents the entering bot to platform so it rides along. With no platform set, the bot is
	/// unparented and has no home.
	/// </summary>
	public virtual void OnTriggerEnter2D(Collider2D other)
	{
		BotController component = other.gameObject.GetComponentInParent<BotController>();
		if (component == null)
		{
			return;
		}
		if (platform)
		{
			component.transform.parent = platform.transform;
			component.homePlatform = platform;
		}
		else
		{
			component.transform.parent = null;
			component.homePlatform = null;
		}
	}
}
