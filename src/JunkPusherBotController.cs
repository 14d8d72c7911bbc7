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
		float directionX;
		if (this.forceDirection)
		{
			directionX = (float)this.forcedDirection;
		}
		else
		{
			directionX = (float)this.enemy.direction;
		}
		// Atan2(0, directionX) is 0 degrees for directionX > 0 and 180 degrees for directionX < 0; for
		// directionX = 0 it is also 0.
		float forceAngle = Mathf.Atan2(0f, directionX) * Mathf.Rad2Deg;
		this.areaEffector2D.forceAngle = forceAngle;
	}
}
