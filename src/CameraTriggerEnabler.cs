/*
 * When OnReachedHandler runs, tweens the numeric boundaries' top boundary from 0 to -6 over 3
 * seconds with a cubic ease in-out.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using DigitalRuby.Tween;
using UnityEngine;

public class CameraTriggerEnabler : MonoBehaviour
{
    public ProCamera2DNumericBoundaries proCamera2DNumericBoundaries;

    private void OnReachedHandler()
    {
        gameObject.Tween(
        "TopBoundryConstrain",
        0f,
        -6f,
        3f,
        TweenScaleFunctions.CubicEaseInOut,
        (t) =>
        proCamera2DNumericBoundaries.TopBoundary = t.CurrentValue
        );
    }
}
