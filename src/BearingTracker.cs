/*
 * Keeps a short, power-weighted history of this object's per-step movement and extrapolates from
 * it. FixedUpdate adds one frame per physics step and drops only the oldest frame, at most one per
 * step, once its power falls below 0.1. PredictPositionInSeconds projects the current position
 * along the weighted average from BearingSum.
 */
using System.Collections.Generic;
using UnityEngine;

public class BearingTracker : MonoBehaviour {

    Vector2 positionLastFrame = Vector2.zero;

    List<BearingTrackerFrame> frames = new List<BearingTrackerFrame>();

    float factorDecayRate = 9F;

    Vector2 moveVectorThisFrame = Vector2.zero;
    
	void Start () {
        positionLastFrame = transform.position;
    }
	
	/// <summary>
	/// Horizontal movement is scaled by 16 and vertical by 3 before storing, so stored vectors, and
	/// the predictions built from them, stretch sideways motion more than vertical.
	/// </summary>
	void FixedUpdate () {

        // Track how we've moved
        moveVectorThisFrame = (Vector2)transform.position - positionLastFrame;

        // Add it to the list
        frames.Add(new BearingTrackerFrame(new Vector2(moveVectorThisFrame.x * 16F, moveVectorThisFrame.y * 3F ), Time.time, factorDecayRate));

        // Potential for frame removal
        if (frames[0].Power() < 0.1F) {
            frames.RemoveAt(0);
        }

        // Get ready for the next frame
        positionLastFrame = transform.position;
    }

    Vector2 totalVec;
    float totalPower;

    public Vector2 PredictPositionInSeconds(float seconds) {

        Debug.DrawLine(transform.position, (Vector2)transform.position + BearingSum() * seconds, Color.cyan, 0.25F);

        return (Vector2)transform.position + BearingSum() * seconds;        
    }

    Vector2 BearingSum() {

        totalVec = Vector2.zero;
        totalPower = 0;

        for (int i = 0; i < frames.Count; i++) {
            totalVec += frames[i].moveVector * frames[i].Power();
            totalPower += frames[i].Power();
        }

        if (frames.Count > 0) {
            // Weighted average example: frames (16,0) at power 1 and (0,3) at power 3 give
            // (16,9)/4 = (4, 2.25).
            return totalVec / totalPower;
        }
        else {
            return Vector2.zero;
        }        
    }
}
