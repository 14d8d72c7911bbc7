/*
 * Records which kinds of collider are touching this trigger as public flags: player hits, enemies
 * with the side they came from, and explosions. Enter sets a flag and exit clears it; the flags
 * are plain booleans, so a single exit clears one even if another collider with that tag remains.
 */
using UnityEngine;

public class SwitchTrigger : MonoBehaviour {

    public bool touchingPlayer;

    bool _touchingBot;
    public bool touchingBot
    {
        get
        {
            return _touchingBot;
        }
        // Setting false also clears both side flags, so a bot's side is kept only while it
        // touches.
        set
        {
            _touchingBot = value;

            if (!_touchingBot)
            {
                botTouchedThisFromTheLeft = false;
                botTouchedThisFromTheRight = false;
            }
        }
    }
    
    public bool botTouchedThisFromTheLeft;
    public bool botTouchedThisFromTheRight;

    public bool hitByExplosion;

    public void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.tag == "Wrench Swing" || collider.tag == "Swat")
        {
            touchingPlayer = true;
        }
        else if (collider.tag == "Enemy")
        {
            // Enemies within 0.25 of this x either way set neither side flag; with the trigger at
            // x 3, an enemy at 2.7 counts as left and one at 3.1 as neither.
            if (collider.transform.position.x < (transform.position.x - 0.25f))
            {
                botTouchedThisFromTheLeft = true;
            }
            else if (collider.transform.position.x > (transform.position.x + 0.25f))
            {
                botTouchedThisFromTheRight = true;
            }

            touchingBot = true;
        }
        else if (collider.tag == "Explosion")
        {
            hitByExplosion = true;
        }
    }

    public void OnTriggerExit2D(Collider2D collider)
    {
        if (collider.tag == "Wrench Swing" || collider.tag == "Swat")
        {
            touchingPlayer = false;
        }
        else if (collider.tag == "Enemy")
        {
            touchingBot = false;
        }
        else if (collider.tag == "Explosion")
        {
            hitByExplosion = false;
        }
    }
}
