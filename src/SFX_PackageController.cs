/*
 * Coordinates every SFX_Package on its own GameObject, including itself. PlayAllInstant and
 * ToggleAll forward the call to each of them with a shared anchor. Start or the first Update runs
 * the start-up plays, depending on delayOneFrame. Update also drives the optional auto-halt of
 * toggles, the auto-kill lifetime and the inspector test flags. On auto-kill, a pooled object
 * resets and deactivates itself; otherwise its particles are detached with an expiration time and
 * the object is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class SFX_PackageController : SFX_Package
{
	public GameObject anchorObject;

	public bool instantOnStart;

	public bool toggleOnStart;

	public bool delayOneFrame;

	public bool autoKill;

	public float autoKillTime = 8f;

	public bool durationAutoHalt;

	public float autoHaltTime = 4f;

	protected float autoHaltTimer;

	[SerializeField]
	private bool unscaledTime;

	protected float elapsedTime;

	[Header("Editor Testing")]
	public bool ed_instant;

	public bool ed_toggle;

	protected List<ParticleSystem> particles = new List<ParticleSystem>();

	protected bool pooled;

	protected bool firstUpdate = true;

	private void Awake()
	{
		foreach (ParticleSystem particle in GetComponentsInChildren<ParticleSystem>())
		{
			particles.Add(particle);
		}
	}

	private void Start()
	{
		if (instantOnStart && !delayOneFrame)
		{
			PlayAllInstant(anchorObject);
		}
		if (toggleOnStart && !delayOneFrame)
		{
			ToggleAll(toggle: true, anchorObject);
		}
	}

	private void FirstUpdate()
	{
		firstUpdate = false;
		if (instantOnStart && delayOneFrame)
		{
			PlayAllInstant(anchorObject);
		}
		if (toggleOnStart && delayOneFrame)
		{
			ToggleAll(toggle: true, anchorObject);
		}
	}

	private void Update()
	{
		if (firstUpdate)
		{
			FirstUpdate();
		}
		if (autoKill)
		{
			elapsedTime += ((!unscaledTime) ? Time.deltaTime : Time.unscaledDeltaTime);
			if (elapsedTime > autoKillTime)
			{
				// Setting -100 stops the kill from firing again in the frames before destruction
				// takes effect.
				elapsedTime = -100f;
				AutoKill();
			}
		}
		if (toggleState && durationAutoHalt)
		{
			autoHaltTimer += ((!unscaledTime) ? Time.deltaTime : Time.unscaledDeltaTime);
			if (autoHaltTimer >= autoHaltTime)
			{
				// Halts once the package has stayed on for autoHaltTime; each ToggleAll(true)
				// restarts this count.
				ToggleAll(toggle: false);
				autoHaltTimer = 0f;
			}
		}
		if (ed_instant)
		{
			ed_instant = false;
			PlayAllInstant();
		}
		if (ed_toggle)
		{
			ed_toggle = false;
			ToggleAll(!toggleState, anchorObject);
		}
	}

	private void AutoKill()
	{
		if (pooled)
		{
			SFX_Package[] components = GetComponents<SFX_Package>();
			for (int i = 0; i < components.Length; i++)
			{
				components[i].Reset();
			}
			elapsedTime = 0f;
			// Resetting firstUpdate lets the start-up plays run again when the pooled object is
			// reactivated.
			firstUpdate = true;
			gameObject.SetActive(value: false);
		}
		if (!pooled)
		{
			foreach (ParticleSystem particle in particles)
			{
				particle.Stop();
				particle.transform.SetParent(null);
				// Detached particles stop emitting but stay in the scene, with an expiration time
				// 5 seconds ahead.
				particle.gameObject.AddComponent<GameObjectExpirer>().SetExpirationTime(Time.time + 5f);
			}
			Object.Destroy(gameObject);
		}
	}

	public void PlayAllInstant(GameObject anchorObject = null)
	{
		// A null argument keeps an existing anchor, and a non-null one replaces it.
		if (this.anchorObject == null || anchorObject != null)
		{
			this.anchorObject = anchorObject;
		}
		SFX_Package[] components = GetComponents<SFX_Package>();
		for (int i = 0; i < components.Length; i++)
		{
			components[i].PlayInstant(this.anchorObject);
		}
	}

	public void ToggleAll(bool toggle, GameObject anchorObject = null)
	{
		if (this.anchorObject == null || anchorObject != null)
		{
			this.anchorObject = anchorObject;
		}
		SFX_Package[] components = GetComponents<SFX_Package>();
		for (int i = 0; i < components.Length; i++)
		{
			components[i].PlayToggle(toggle, this.anchorObject);
		}
		if (toggle && durationAutoHalt)
		{
			autoHaltTimer = 0f;
		}
	}

	public override void WipeTargets()
	{
		SFX_Package[] components = GetComponents<SFX_Package>();
		for (int i = 0; i < components.Length; i++)
		{
			// Skips itself, because calling WipeTargets on this object would recurse without end.
			if (components[i] != this)
			{
				components[i].WipeTargets();
			}
		}
	}

	public void ScheduleDeath(float seconds)
	{
		if (autoKill)
		{
			// If the timer is already counting, the deadline is measured from now: an elapsed time
			// of 3 plus 2 seconds gives 5.
			autoKillTime = elapsedTime + seconds;
		}
		else
		{
			autoKillTime = seconds;
		}
		autoKill = true;
	}

	public void SetAsPooled()
	{
		pooled = true;
	}
}
