/*
 * Each physics step puts this floor at x 0, 4.05 units below the lowest of the first four lifts;
 * lifts at 2, -1, 5, 3 give -5.05.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlinkoFloorController : MonoBehaviour {

    public List<Transform> lifts;
    public float[] yValues = new float[4];

    void FixedUpdate() {

        yValues[0] = lifts[0].position.y;
        yValues[1] = lifts[1].position.y;
        yValues[2] = lifts[2].position.y;
        yValues[3] = lifts[3].position.y;

        transform.position = new Vector2(0, Mathf.Min(yValues) - 4.05f);
    }
}
