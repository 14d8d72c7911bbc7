/*
 * Holds an inspector-assigned CircleCollider2D and defines no behaviour of its own.
 */
using UnityEngine;

public class FabricatorProximityDetector : MonoBehaviour
{
	public CircleCollider2D circleCollider2D;
}
