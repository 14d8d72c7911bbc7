/*
 * Each frame, points the area effector along the sprocket body's velocity, with a force of speed ×
 * 10 × forceMultiplier. When the velocity is zero, the force is zeroed and the previous angle is
 * kept.
 */
using UnityEngine;

public class JunkPusherController : MonoBehaviour
{
	private AreaEffector2D areaEffector2D;
	public Rigidbody2D sproketRigidbody2D;
	[SerializeField]
	private float forceMultiplier = 1f;
	private void Start()
	{
		this.areaEffector2D = base.GetComponent<AreaEffector2D>();
	}
	private void Update()
	{
		Vector2 velocity = this.sproketRigidbody2D.velocity;
		if (velocity == Vector2.zero)
		{
			this.areaEffector2D.forceMagnitude = 0f;
			return;
		}
		float forceAngle = Mathf.Atan2(velocity.y, velocity.x) * Mathf.Rad2Deg;
		this.areaEffector2D.forceAngle = forceAngle;
		// For example, a speed of 3 with a multiplier of 1 gives a force of 30.
		this.areaEffector2D.forceMagnitude = this.sproketRigidbody2D.velocity.magnitude * 10f * this.forceMultiplier;
	}
}
