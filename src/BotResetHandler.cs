/*
 * When makeInactive is set, a reset marks the BotController on this object inactive and
 * deactivates the object; otherwise a reset does nothing.
 */
using UnityEngine;

public class BotResetHandler : MonoBehaviour
{
	public bool makeInactive;

	public void resetHandler()
	{
		if (makeInactive)
		{
			GetComponent<BotController>().active = false;
			base.gameObject.SetActive(value: false);
		}
	}
}
