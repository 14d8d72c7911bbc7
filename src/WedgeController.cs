/*
 * Holds a wedge's spike flag and spike position, with no behaviour.
 */
using UnityEngine;
[ExecuteInEditMode]
public class WedgeController : MonoBehaviour {
    public bool hasSpike;
    public Vector2 spikePosition = new Vector2(0, 0);
}
