/*
 * Tweens a ProCamera2D trigger's exclusive influence percentage linearly toward endValue over
 * duration seconds. It starts whenever any collider enters this object's trigger, or when
 * changeInfluence is called directly.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using DigitalRuby.Tween;
using UnityEngine;

public class CameraInfluenceController : MonoBehaviour
{
    public ProCamera2DTriggerInfluence triggerInfluence;
    public float endValue;
    public float duration;

    private void OnTriggerEnter2D(Collider2D other) {
        changeInfluence();
    }
    public void changeInfluence()
    {
        // Each call starts from the percentage current at that moment, so a repeat entry begins
        // wherever the last tween left it.
        triggerInfluence.gameObject.Tween(
            "influence",
            triggerInfluence.ExclusiveInfluencePercentage,
            endValue,
            duration,
            TweenScaleFunctions.Linear,
            (t) =>
			{
                triggerInfluence.ExclusiveInfluencePercentage = t.CurrentValue;
			}
        );
    }
}
