/*
 * Holds an integer ID that SpecialObjectActivateOnEnter compares against its own specialObjectID.
 */
using UnityEngine;

public class SpecialObjectIdentifier : MonoBehaviour
{

    public int specialObjectID;
}
