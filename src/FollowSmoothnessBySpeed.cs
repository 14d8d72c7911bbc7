/*
 * Sets the camera's vertical follow smoothness from the player's airborne state. While airborne
 * and moving vertically faster than lowSpeed, a curve over airborne time lerps smoothness from
 * 0.25 toward 0. After that it ramps back to 0.25 over 60 frames before settling there.
 * preprocessHandler must find the "Sprocket" player before Update runs.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;

public class FollowSmoothnessBySpeed : MonoBehaviour, IWidgetSatchelPreprocessable
{
	public float smoothnessAtHighSpeed = 0.75f;
	public float smoothnessAtLowSpeed = 1.25f;
	public float smoothnessAtRest = 2.5f;
	public float lowSpeed = 2;
	public float highSpeed = 7.5f;
	[SerializeField]
	[HideInInspector]
	private PlayerController player;
	[Header("References")]
	public ProCamera2D proCamera2D;
	public ProCamera2DForwardFocus forwardFocus;
	public AnimationCurve animationCurve;
	private bool canReset;
	private bool resetting;
	private int count;

	#region Public Methods

	public void preprocessHandler()
	{
		player = GameObject.Find("Sprocket").GetComponent<PlayerController>();
	}

	#endregion

    #region Private Methods

    private void Update()
    {
		// count counts Update frames in the reset phase. For example, at count 30 the ramp below
		// gives Lerp(0, 0.25, 0.5) = 0.125.
		if (resetting)
		{
			count++;
		} else
		{
			count = 0;
		}
		if (player.timeSpentAirborne != 0 && Mathf.Abs(player.finalVelocity.y) > lowSpeed)
		{
			var value = animationCurve.Evaluate(player.timeSpentAirborne);
			proCamera2D.VerticalFollowSmoothness = Mathf.Lerp(0.25f, 0f, value);
			canReset = true;
		} else if(canReset && !resetting)
		{
			resetting = true;
		} else if (resetting && count < 60) {
            proCamera2D.VerticalFollowSmoothness = Mathf.Lerp(0f, 0.25f, count / 60f);
		} else if (resetting) {
            proCamera2D.VerticalFollowSmoothness = 0.25f;
			canReset = false;
			resetting = false;
		}
    }

    #endregion
}
