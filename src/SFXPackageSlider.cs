/*
 * Maps a continuous value onto a list of effect packages, each with its own threshold. SetValue
 * finds every package whose threshold lies between the old and new value. A rising value turns
 * duration packages on or fires instant ones. A falling value turns duration packages off and
 * leaves instant ones alone. The other methods build or arrange the list: they create a child,
 * collect child controllers and space the thresholds across 0 to 1.
 */
using System.Collections.Generic;
using UnityEngine;

public class SFXPackageSlider : MonoBehaviour
{
	public List<SliderPackage> sliderPackages = new List<SliderPackage>();

	protected float curValue;

	protected bool posShift;

	protected bool isPaused;

	public void SetValue(float newValue, GameObject anchor = null)
	{
		if (!isPaused)
		{
			// Equal values give false, but PackagesBetweenValues then returns an empty list, so no
			// branch runs.
			posShift = newValue > curValue;
			foreach (SliderPackage sliderPackage in PackagesBetweenValues(curValue, newValue))
			{
				if (posShift)
				{
					if (sliderPackage.isInstant)
					{
						sliderPackage.package.PlayAllInstant(anchor);
					}
					else
					{
						sliderPackage.package.ToggleAll(toggle: true, anchor);
					}
				}
				else if (!sliderPackage.isInstant)
				{
					sliderPackage.package.ToggleAll(toggle: false, anchor);
				}
			}
			// While paused, curValue is not updated, so the first call after Unpause covers the
			// whole jump from the value held before the pause.
			curValue = newValue;
		}
	}

	public void DeactivateAll()
	{
		foreach (SliderPackage sliderPackage in sliderPackages)
		{
			if (!sliderPackage.isInstant)
			{
				sliderPackage.package.ToggleAll(toggle: false);
			}
		}
		curValue = 0f;
	}

	protected List<SliderPackage> PackagesBetweenValues(float fromValue, float toValue)
	{
		List<SliderPackage> packages = new List<SliderPackage>();
		foreach (SliderPackage sliderPackage in sliderPackages)
		{
			// Both ends are inclusive. Going from 0.2 to 0.5 includes thresholds of 0.2 and 0.5,
			// so a package sitting at the current value is hit again on the next move in either
			// direction.
			if (fromValue != toValue && ((sliderPackage.threshold >= fromValue && sliderPackage.threshold <= toValue) || (sliderPackage.threshold <= fromValue && sliderPackage.threshold >= toValue)))
			{
				packages.Add(sliderPackage);
			}
		}
		return packages;
	}

	public void Reset()
	{
	}

	public void CreateBasicSFXChild()
	{
		// The throwaway GameObject passed in is removed once it has been copied.
		GameObject template = new GameObject();
		GameObject child = Object.Instantiate(template, transform.position, Quaternion.identity, transform);
		Object.DestroyImmediate(template);
		child.AddComponent<SFX_PackageController>();
		child.name = "[SFX] sfx " + (transform.childCount - 1);
	}

	public void LoadChildSFX()
	{
		sliderPackages.Clear();
		foreach (SFX_PackageController packageController in GetComponentsInChildren<SFX_PackageController>())
		{
			SliderPackage sliderPackage = new SliderPackage();
			sliderPackage.package = packageController;
			sliderPackages.Add(sliderPackage);
		}
	}

	public void SetupDefaultRamp()
	{
		if (sliderPackages.Count <= 0)
		{
			return;
		}
		// With 5 packages the step is 0.25, which gives thresholds 0, 0.25, 0.5, 0.75 and 1; a
		// single package gets 0.
		float thresholdStep = (sliderPackages.Count > 1) ? (1f / (sliderPackages.Count - 1)) : 0f;
		for (int i = 0; i < sliderPackages.Count; i++)
		{
			sliderPackages[i].threshold = i * thresholdStep;
			sliderPackages[i].isInstant = false;
			sliderPackages[i].package.gameObject.name = "[SFX] Dura Ramp " + i;
		}
	}

	public void SetupCappedRamp()
	{
		if (sliderPackages.Count > 0)
		{
			sliderPackages[0].threshold = 0f;
			sliderPackages[0].isInstant = true;
			sliderPackages[0].package.gameObject.name = "[SFX] Inst Start";
		}
		if (sliderPackages.Count > 1)
		{
			sliderPackages[sliderPackages.Count - 1].threshold = 1f;
			sliderPackages[sliderPackages.Count - 1].isInstant = true;
			sliderPackages[sliderPackages.Count - 1].package.gameObject.name = "[SFX] Inst Finish";
		}
		if (sliderPackages.Count > 2)
		{
			// The middle packages start at 0 again. With 5 packages the step is 1/3, and indices 1
			// to 3 get 0, 1/3 and 2/3.
			float thresholdStep = 1f / (sliderPackages.Count - 2);
			for (int i = 1; i < sliderPackages.Count - 1; i++)
			{
				sliderPackages[i].threshold = (i - 1) * thresholdStep;
				sliderPackages[i].isInstant = false;
				sliderPackages[i].package.gameObject.name = "[SFX] Dura Ramp " + i;
			}
		}
	}

	public void Pause()
	{
		isPaused = true;
	}

	public void Unpause()
	{
		isPaused = false;
	}
}
