/*
 * Stores a move vector with the time it was recorded and a decay rate, and reports a strength that
 * starts from 1 and decays as the frame ages.
 */
using UnityEngine;
using SuperFunctions;

[System.Serializable]
public class BearingTrackerFrame
{

    public Vector2 moveVector;
    public float time;
    public float decayRate = 1f;
    public float power = 1f;

    public BearingTrackerFrame(Vector2 moveVector, float time, float decayRate)
    {
        this.moveVector = moveVector;
        this.time = time;
        this.decayRate = decayRate;
    }

    //return age in seconds of this frame
    public float Age()
    {
        return Time.time - time;
    }

    public float Power()
    {
        // Recomputed from the current age on every call, so the power field only holds the value
        // from the latest call.
        power = 1f.DecayFloat(decayRate, Age());
        return power;
    }
}
