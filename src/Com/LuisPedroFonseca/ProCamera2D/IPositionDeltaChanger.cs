/*
 * Hook that takes deltaTime and the original position delta and returns an adjusted delta, ordered
 * by PDCOrder.
 */
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
	public interface IPositionDeltaChanger
	{
		Vector3 AdjustDelta(float deltaTime, Vector3 originalDelta);
		int PDCOrder { get; set; }
	}
}
