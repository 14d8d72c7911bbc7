using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;

/// <summary>
/// Trigger influence whose focus point can be swapped at run time, as the shuttle bay fabricator
/// does between shopping and printing.
/// </summary>
public class ProCamera2DTriggerInfluenceExtended : ProCamera2DTriggerInfluence
{
	[SerializeField]
	private Transform focusPoint;

	public Transform FocusPoint
	{
		get { return focusPoint; }
		set { focusPoint = value; }
	}
}
