/*
 * Shows and hides an unarmed attack object. Before showing it, the code mirrors its x scale to
 * match the facing direction and starts a SWAT rumble for player one.
 */
using UnityEngine;

public class UnarmedAttackController : MonoBehaviour
{
    public GameObject unarmedAttack;
    public bool facingRight;

    public void turnOnSwatter()
    {
        if (facingRight)
        {
            unarmedAttack.transform.localScale = new Vector2(1, 1);
        }
        else
        {
            unarmedAttack.transform.localScale = new Vector2(-1, 1);
        }

        unarmedAttack.SetActive(true);
        Rumble.set(WidgetSatchelPlayer.PLAYER1, 0, 0.1f, RumbleType.SWAT, false);
    }

    public void turnOffSwatter()
    {
        unarmedAttack.SetActive(false);

    }
}
