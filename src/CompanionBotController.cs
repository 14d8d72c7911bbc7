/*
 * On Start, this marks the bot on the same object as one that explosions do not stun.
 */
using UnityEngine;

public class CompanionBotController : MonoBehaviour
{
	private void Start()
	{
		GetComponent<BotController>().explosionsDoNotStunThisBot = true;
	}
}
