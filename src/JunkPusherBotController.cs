using UnityEngine;

/// <summary>
/// Sets the effector's push to face the bot's direction, or a forced direction, while something
/// stays in the trigger.
/// </summary>
public class JunkPusherBotController : MonoBehaviour
{
	private AreaEffector2D areaEffector2D;
	public BotController enemy;
	public bool forceDirection;
	public Direction forcedDirection;
	private void Start()
	{
		this.areaEffector2D = base.GetComponent<AreaEffector2D>();
	}
	private void OnTriggerStay2D(Collider2D other)
	{
		float d;
		if (this.forceDirection)
		{
			d = (float)this.forcedDirection;
		}
		else
		{
			d = (float)this.enemy.direction;
		}
		// Atan2(0, d) is 0 degrees for d > 0 and 180 degrees for d < 0; for d = 0 it is also 0.
		float num = Mathf.Atan2(0f, d) * Mathf.Rad2Deg;
		this.areaEffector2D.forceAngle = num;
	}
}
