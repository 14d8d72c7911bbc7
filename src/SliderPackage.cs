/*
 * Serializable entry that pairs an effect controller with its slider threshold and instant flag.
 */
using System;

[Serializable]
public class SliderPackage
{
	public float threshold;

	public SFX_PackageController package;

	public bool isInstant = true;
}
