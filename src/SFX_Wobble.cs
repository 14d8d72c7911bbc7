/*
 * Effect package that pushes size changes into SizeWobble components found from the anchor object.
 * Instant play adds instantStrength once. While the package is toggled on, Update adds the
 * duration curve's value each frame, scaled by frame time. Targets are found again on each play:
 * the anchor's own wobble, or else the first child whose name contains targetNameSubstring, or
 * with targetAll the anchor plus every matching child.
 */
using System.Collections.Generic;
using UnityEngine;

public class SFX_Wobble : SFX_Package
{
	[Tooltip("If true, ALL SizeWobbles on the anchor and its children will be targeted.")]
	public bool targetAll;

	public string targetNameSubstring = "Hull";

	protected GameObject anchorObject;

	protected List<SizeWobble> targets = new List<SizeWobble>();

	public float instantStrength;

	public AnimationCurve durationStrength;

	public float durationTime = 1f;

	protected float durationTimer;

	protected bool firstUpdate = true;

	public override void PlayInstant(GameObject anchorObject = null)
	{
		this.anchorObject = anchorObject;
		GetTarget();
		if (targets.Count > 0)
		{
			foreach (SizeWobble target in targets)
			{
				target.AddSizeFactor(instantStrength);
			}
		}
	}

	public override void PlayToggle(bool toggle, GameObject anchorObject = null)
	{
		base.PlayToggle(toggle, anchorObject);
		if (toggleState)
		{
			durationTimer = 0f;
			this.anchorObject = anchorObject;
			GetTarget();
		}
	}

	private void Update()
	{
		if (toggleState)
		{
			durationTimer += Time.deltaTime;
			if (targets.Count > 0)
			{
				foreach (SizeWobble target in targets)
				{
					// The curve is sampled at elapsed time divided by durationTime, so with a
					// durationTime of 2 it reads the curve at 0.5 after 1 second; the input keeps
					// growing past 1.
					target.AddSizeFactor(durationStrength.Evaluate(durationTimer / durationTime) * Time.deltaTime);
				}
			}
		}
	}

	protected void GetTarget()
	{
		targets.Clear();
		// With no anchor the list stays empty, so playing changes nothing.
		if (anchorObject == null)
		{
			return;
		}
		if (anchorObject.GetComponent<SizeWobble>() != null)
		{
			if (!targetAll)
			{
				targets.Clear();
			}
			targets.Add(anchorObject.GetComponent<SizeWobble>());
			if (!targetAll)
			{
				return;
			}
		}
		foreach (SizeWobble sizeWobble in anchorObject.GetComponentsInChildren<SizeWobble>())
		{
			// The anchor's own wobble is in the list already when targetAll is set.
			if (sizeWobble.gameObject.name.Contains(targetNameSubstring) && !targets.Contains(sizeWobble))
			{
				if (!targetAll)
				{
					targets.Clear();
				}
				targets.Add(sizeWobble);
				if (!targetAll)
				{
					break;
				}
			}
		}
	}

	public override void Reset()
	{
		base.Reset();
		durationTimer = 0f;
	}
}
