/*
 * Only stores a reference to a ProCamera2D trigger boundaries component.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;

public class ProCamera2DTriggerBoundriesRevert : MonoBehaviour
{
    public ProCamera2DTriggerBoundaries triggerBoundries;
}
