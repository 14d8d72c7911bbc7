/*
 * Base effect component whose play hooks are empty for subclasses to fill in. PlayToggle acts only
 * on a change of state, calling ToggleGoesOn or ToggleGoesOff once per transition. Reset wipes the
 * targets and clears that state.
 */
using UnityEngine;

public class SFX_Package : MonoBehaviour
{
	[HideInInspector]
	public bool toggleState;

	[HideInInspector]
	public float speedMultiplier = 1f;

	public virtual void PlayInstant(GameObject anchorObject = null)
	{
	}

	public virtual void PlayToggle(bool toggle, GameObject anchorObject = null)
	{
		if (toggle && !toggleState)
		{
			toggleState = true;
			ToggleGoesOn();
		}
		else if (!toggle && toggleState)
		{
			toggleState = false;
			ToggleGoesOff();
		}
	}

	protected virtual void ToggleGoesOn()
	{
	}

	protected virtual void ToggleGoesOff()
	{
	}

	public virtual void WipeTargets()
	{
	}

	public virtual void Reset()
	{
		WipeTargets();
		toggleState = false;
	}
}
