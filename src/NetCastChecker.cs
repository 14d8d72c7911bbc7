/*
 * Each frame, once switchController is RIGHT (or LEFT when reverseBool is set), this disables
 * promptCollider and stops updating for good. Until then, the prompt is hidden only while player 1
 * holds DUCK.
 */
using UnityEngine;

public class NetCastChecker : MonoBehaviour
{
    public Collider2D promptCollider;
    public SwitchController switchController;
    public bool reverseBool;

    void Update ()
    {
        if (switchController.switchState == Direction.RIGHT && !reverseBool || switchController.switchState == Direction.LEFT && reverseBool)
        {
            promptCollider.enabled = false;
            enabled = false;
            return;
        }
        if (ControllerManager.getButton (WidgetSatchelAction.DUCK, WidgetSatchelPlayer.PLAYER1))
        {
            promptCollider.enabled = false;
            return;
        }
        promptCollider.enabled = true;
    }
}
