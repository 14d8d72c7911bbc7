/*
 * Each physics step, enables its junk within the shared static distance of the sprocket and
 * disables it beyond. It acts only when the state differs, goes through enabledHandler, and does
 * nothing without a sprocket.
 */
using UnityEngine;

public class SprocketRangeListener : MonoBehaviour
{
	public static float sprocketDistanceThreshold = 20f;
	public JunkController junkController;
	private void FixedUpdate()
	{
		if (LevelController.sprocketTransform != null)
		{
			if (Vector2.Distance(base.transform.position, LevelController.sprocketTransform.position) < SprocketRangeListener.sprocketDistanceThreshold)
			{
				if (!this.junkController.enabled)
				{
					this.junkController.enabledHandler(true);
					return;
				}
			}
			else if (this.junkController.enabled)
			{
				this.junkController.enabledHandler(false);
			}
		}
	}
}
