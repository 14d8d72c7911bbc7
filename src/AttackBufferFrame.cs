/*
 * Records one attack-input sample: whether it was pressed, not pressed or a new attack, with a
 * time value.
 */
using UnityEngine;

public class AttackBufferFrame
{
    public enum InputStatus
    {
        Pressed,
        NotPressed,
        NewAttack
    }
    public InputStatus inputStatus;
    public float time;

    public AttackBufferFrame(InputStatus inputStatus, float time)
    {
        this.inputStatus = inputStatus;
        this.time = time;
    }
}
