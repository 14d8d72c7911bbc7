/*
 * Holds four ProCamera2D boundary triggers: entering the fabricator, leaving it on the left or
 * right, and buying a doohickey. It has no behaviour of its own.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;

public class FabricatorCameraTriggersContorller : MonoBehaviour
{
	public ProCamera2DTriggerBoundaries enterFabricatorTrigger;

	public ProCamera2DTriggerBoundaries exitFabricatorLeftTrigger;

	public ProCamera2DTriggerBoundaries exitFabricatorRightTrigger;

	public ProCamera2DTriggerBoundaries purchaseDoohickeyTrigger;
}
