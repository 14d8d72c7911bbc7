/*
 * Records one jump-input sample: whether the button was down, with a time value.
 */
using UnityEngine;

public class JumpBufferFrame
{
    public bool buttonDown;
    public float time;

    public JumpBufferFrame(bool buttonDown, float time)
    {
        this.buttonDown = buttonDown;
        this.time = time;
    }   
}
