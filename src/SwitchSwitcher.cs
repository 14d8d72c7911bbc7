/*
 * Flips the linked switch to the opposite side when a collider tagged tagToCheck enters, then
 * deactivates itself unless reuseable is set.
 */
using UnityEngine;

public class SwitchSwitcher : MonoBehaviour
{
    public string tagToCheck = "Player";

    public SwitchController switchToSwitch;

    public bool reuseable = false;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == tagToCheck)
        {
            // Any state other than LEFT is treated as right.
            if (switchToSwitch.switchState == Direction.LEFT)
            {
                switchToSwitch.switchToRight();
            }
            else
            {
                switchToSwitch.switchToLeft();
            }

            if (!reuseable)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
