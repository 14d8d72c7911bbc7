/*
 * Particle effect package. Instant play emits a one-off burst from each instant system, while
 * toggling starts or stops the duration systems. The two SetChildren methods refill the lists with
 * all child particle systems as a single kind.
 */
using System.Collections.Generic;
using UnityEngine;

public class SFX_Particles : SFX_Package
{
	public List<ParticleSystem> InstantParticles = new List<ParticleSystem>();

	public List<ParticleSystem> DurationParticles = new List<ParticleSystem>();

	public override void PlayInstant(GameObject anchorObject = null)
	{
		foreach (ParticleSystem instantParticle in InstantParticles)
		{
			if (instantParticle != null)
			{
				instantParticle.Stop();
				// The burst size is the emission rate curve at time 0, truncated, so a rate of
				// 12.7 emits 12.
				instantParticle.Emit((int)instantParticle.emission.rateOverTime.Evaluate(0f));
			}
		}
	}

	protected override void ToggleGoesOn()
	{
		foreach (ParticleSystem durationParticle in DurationParticles)
		{
			durationParticle.Play();
		}
	}

	protected override void ToggleGoesOff()
	{
		foreach (ParticleSystem durationParticle in DurationParticles)
		{
			durationParticle.Stop();
		}
	}

	public void SetChildrenAsInstant()
	{
		InstantParticles.Clear();
		DurationParticles.Clear();
		foreach (ParticleSystem particle in GetComponentsInChildren<ParticleSystem>())
		{
			InstantParticles.Add(particle);
		}
	}

	public void SetChildrenAsDuration()
	{
		InstantParticles.Clear();
		DurationParticles.Clear();
		foreach (ParticleSystem particle in GetComponentsInChildren<ParticleSystem>())
		{
			DurationParticles.Add(particle);
		}
	}
}
