/*
 * When enabled, zeroes the camera's vertical follow smoothness and switches off both the
 * forward-focus and speed-based smoothness components.
 */
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;

public class PlinkoConfig : MonoBehaviour {

	// Config
	public ProCamera2D proCamera2D;
	public ProCamera2DForwardFocus proCamera2DForwardFocus;
	public FollowSmoothnessBySpeed followSmoothnessBySpeed;

	void OnEnable () {
		proCamera2D.VerticalFollowSmoothness = 0;
		proCamera2DForwardFocus.enabled = false;
		followSmoothnessBySpeed.enabled = false;
    }
}
