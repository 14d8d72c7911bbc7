/*
 * Base class for savable junk. During preprocessing it works out mischief points from static game
 * values scaled by a per-guid multiplier, and it usually starts the junk disabled. Block
 * activation events, or a SprocketRangeListener, later switch simulation, particles, collider and
 * this component on and off. Trigger and collision handlers award mischief once per kind of
 * interference, tracked through status flags, and play collision sounds. Moving and flipping are
 * measured from a starting pose. That pose is either restored from status or recorded 4 s after
 * Start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

public class JunkController : SavableGameObject
{
	[Header("Exploding")]
	public bool awardPointsForExploding;
	[Header("Breaking")]
	public bool awardPointsForBreaking;
	public float flippingThreshold = 180f;
	[Header("Flipping")]
	public bool awardPointsForFlipping;
	[Header("Moving")]
	public bool awardPointsForMoving;
	public JunkSize junkSize;
	/// <summary>
	/// Collision sounds and scoring stay off until a starting pose exists, either restored or
	/// recorded after the delay.
	/// </summary>
	private bool isInPlay;
	public List<string> blockNames = new List<string>();
	[Header("Mischief scoring (Can't be edited, overwritten at runtime).")]
	public float distanceThreadhold;
	public int pointsForTouching;
	public int pointsForSwatting;
	public int pointsForWrenching;
	public int pointsForMagnetizing;
	public int pointsForFlipping;
	public int pointsForExploding;
	public int pointsForBreaking;
	/// <summary>
	/// Unlike the other point values, moving points are not scaled by mischiefMultiplier.
	/// </summary>
	private int pointsForMoving;
	[Header("Total Mischief Score Potential")]
	public int mischiefPotential;
	public int mischiefMultiplier;
	[Header("Block Controller")]
	public bool enableBlockActivationCheck = true;
	public Rigidbody2D body;
	public Collider2D junkCollider;
	[Header("Sounds")]
	[SerializeField]
	protected AudioSource audioSource;
	[FormerlySerializedAs("clankSounds")]
	public List<AudioClip> collisionSounds;
	public bool ignoreRangeCheck;
	public bool dontDisableOnStart;
	public SprocketRangeListener sprocketRangeListener;
	[HideInInspector]
	public bool controlledByJunkPile;
	protected override void savableObjectPreprocessHandler()
	{
		base.savableObjectPreprocessHandler();
		this.objectType = SavableGameObjectType.JUNK;
		// A range listener is added only when range checks are in use. blockActivationCheck then
		// toggles it rather than this component.
		if (!this.ignoreRangeCheck)
		{
			this.sprocketRangeListener = base.gameObject.AddComponent<SprocketRangeListener>();
			this.sprocketRangeListener.junkController = this;
		}
		// For example, junkTouched 10 with a multiplier of 2 gives pointsForTouching 20.
		this.mischiefMultiplier = WidgetSatchelUtilities.mischiefMultiplier(this.guid);
		this.pointsForTouching = MischiefManager.staticGameValuesObject.junkTouched * this.mischiefMultiplier;
		this.pointsForSwatting = MischiefManager.staticGameValuesObject.junkSwatted * this.mischiefMultiplier;
		this.pointsForWrenching = MischiefManager.staticGameValuesObject.junkWrenched * this.mischiefMultiplier;
		this.pointsForMagnetizing = MischiefManager.staticGameValuesObject.junkMagnetized * this.mischiefMultiplier;
		if (this.awardPointsForFlipping)
		{
			this.pointsForFlipping = MischiefManager.staticGameValuesObject.junkFlipped * this.mischiefMultiplier;
		}
		if (this.awardPointsForExploding)
		{
			this.pointsForExploding = MischiefManager.staticGameValuesObject.junkExploded * this.mischiefMultiplier;
		}
		if (this.awardPointsForBreaking)
		{
			this.pointsForBreaking = MischiefManager.staticGameValuesObject.junkBroken * this.mischiefMultiplier;
		}
		if (this.awardPointsForMoving)
		{
			// A size matching none of these branches leaves the moving points and the threshold
			// unchanged.
			if (this.junkSize == JunkSize.TINY)
			{
				this.pointsForMoving = MischiefManager.staticGameValuesObject.junkMovedTiny;
				this.distanceThreadhold = MischiefManager.staticGameValuesObject.JunkDistanceThresholdTiny;
			}
			else if (this.junkSize == JunkSize.SMALL)
			{
				this.pointsForMoving = MischiefManager.staticGameValuesObject.junkMovedSmall;
				this.distanceThreadhold = MischiefManager.staticGameValuesObject.JunkDistanceThresholdSmall;
			}
			else if (this.junkSize == JunkSize.MEDIUM)
			{
				this.pointsForMoving = MischiefManager.staticGameValuesObject.junkMovedMedium;
				this.distanceThreadhold = MischiefManager.staticGameValuesObject.JunkDistanceThresholdMedium;
			}
			else if (this.junkSize == JunkSize.LARGE)
			{
				this.pointsForMoving = MischiefManager.staticGameValuesObject.junkMovedLarge;
				this.distanceThreadhold = MischiefManager.staticGameValuesObject.JunkDistanceThresholdLarge;
			}
			else if (this.junkSize == JunkSize.GIANT)
			{
				this.pointsForMoving = MischiefManager.staticGameValuesObject.junkMovedGiant;
				this.distanceThreadhold = MischiefManager.staticGameValuesObject.JunkDistanceThresholdGiant;
			}
		}
		// Kinds whose award flag is off add whatever their field already holds, which is 0 by
		// default.
		this.mischiefPotential = this.pointsForTouching + this.pointsForSwatting + this.pointsForWrenching + this.pointsForMagnetizing + this.pointsForFlipping + this.pointsForExploding + this.pointsForBreaking + this.pointsForMoving;
		if (!this.dontDisableOnStart)
		{
			// Junk starts with simulation off and waits for a block activation or range check to
			// enable it.
			this.actualEnabledHandler(false);
		}
	}
	protected override void Awake()
	{
		base.Awake();
		// The handler is added to a static event in Awake and removed in OnDestroy, so a destroyed
		// junk is not left subscribed.
		BlockController.onBlockActivation += this.blockActivationCheck;
	}
	protected void setDensity()
	{
		// Only a dynamic body with auto mass takes its mass from collider density, so the density
		// is set only in that case.
		if (this.body && this.body.bodyType == RigidbodyType2D.Dynamic && this.body.useAutoMass)
		{
			if (this.junkCollider)
			{
				this.junkCollider.density = 20f;
				return;
			}
			base.GetComponent<Collider2D>().density = 20f;
		}
	}
	protected override void OnDestroy()
	{
		base.OnDestroy();
		BlockController.onBlockActivation -= this.blockActivationCheck;
	}
	protected override void Start()
	{
		base.Start();
		if (!this.valuesFromStatusObject)
		{
			// Fresh junk records its starting pose 4 s after Start. Restored junk keeps the
			// starting pose from its saved status.
			base.Invoke("setStartingPosition", 4f);
		}
	}
	protected override void getValuesFromStatusObject()
	{
		base.gameObject.transform.rotation = this.status.currentRotation;
		base.gameObject.transform.position = this.status.currentPosition;
		this.isInPlay = true;
	}
	protected override void writeValuesToStatusObject()
	{
		this.status.currentPosition = base.gameObject.transform.position;
		this.status.currentRotation = base.gameObject.transform.rotation;
	}
	private void setStartingPosition()
	{
		this.status.startingPosition = base.gameObject.transform.position;
		this.status.startingRotation = base.gameObject.transform.rotation;
		this.isInPlay = true;
	}
	/// <summary>
	/// Reacts only to blocks listed in blockNames. Activation enables the junk, or only its range
	/// listener.
	/// </summary>
	private void blockActivationCheck(bool value, string _blockName)
	{
		if (this.enableBlockActivationCheck && this.blockNames.Contains(_blockName))
		{
			if (value)
			{
				if (this.ignoreRangeCheck)
				{
					this.enabledHandler(true);
				}
				else
				{
					this.sprocketRangeListener.enabled = true;
				}
			}
			else if (this.blockNames.Count == 1 || !this.blockNames.Contains(BlockController.mostRecentlyEnteredBlock))
			{
				if (this.ignoreRangeCheck)
				{
					this.enabledHandler(false);
				}
				else
				{
					this.sprocketRangeListener.enabled = false;
				}
			}
		}
	}
	public void enabledHandler(bool value)
	{
		// Junk run by a junk pile ignores block and range toggles. actualEnabledHandler skips this
		// check.
		if (!this.controlledByJunkPile)
		{
			this.actualEnabledHandler(value);
		}
	}
	public void actualEnabledHandler(bool value)
	{
		// Without a main body, every child Rigidbody2D is toggled, and each is woken when enabled.
		if (this.body)
		{
			this.body.simulated = value;
			if (value && !this.body.IsAwake())
			{
				this.body.WakeUp();
			}
		}
		else
		{
			Rigidbody2D[] childBodies = base.GetComponentsInChildren<Rigidbody2D>();
			for (int i = 0; i < childBodies.Length; i++)
			{
				childBodies[i].simulated = value;
				if (value && !childBodies[i].IsAwake())
				{
					childBodies[i].WakeUp();
				}
			}
		}
		ParticleSystem[] childParticleSystems = base.GetComponentsInChildren<ParticleSystem>();
		for (int i = 0; i < childParticleSystems.Length; i++)
		{
			if (value)
			{
				// Only looping particle systems are restarted. One-shot effects are stopped on
				// disable but not replayed.
				if (childParticleSystems[i].main.loop)
				{
					childParticleSystems[i].Play();
				}
			}
			else
			{
				childParticleSystems[i].Stop();
			}
		}
		if (this.junkCollider)
		{
			this.junkCollider.enabled = value;
		}
		if (value)
		{
			this.setDensity();
		}
		// Disabling the component also stops its per-frame Unity callbacks. SprocketRangeListener
		// reads this flag to decide when to toggle.
		base.enabled = value;
	}
	protected virtual void OnTriggerEnter2D(Collider2D other)
	{
		// A pusher counts only if a player or shuttle owns it and the pusher's parent body moves
		// at speed 5 or more.
		if (other.tag == "Junk Pusher" && !this.status.touched && (other.GetComponentInParent<PlayerController>() || other.GetComponentInParent<ShuttleController>()) && other.transform.parent.gameObject.GetComponent<Rigidbody2D>().velocity.magnitude >= 5f)
		{
			this.status.touched = true;
			this.junkInterferedWith();
			MischiefManager.awardMischief(this.pointsForTouching, false);
			return;
		}
		if (other.tag == "Swat")
		{
			if (!this.status.swatted)
			{
				this.status.swatted = true;
				this.junkInterferedWith();
				MischiefManager.awardMischief(this.pointsForSwatting, false);
				return;
			}
		}
		else if (other.tag == "Wrench Swing")
		{
			// A wrench after a swat still plays the sound but gives no points. Because wrenched
			// stays false, every later swing replays it.
			if (!this.status.wrenched)
			{
				this.playCollisionSFX(1f);
				if (!this.status.swatted)
				{
					this.status.wrenched = true;
					this.junkInterferedWith();
					MischiefManager.awardMischief(this.pointsForWrenching, false);
					return;
				}
			}
		}
		else
		{
			if (other.tag == "Magnetic Field" && !this.status.magnetized)
			{
				this.status.magnetized = true;
				this.junkInterferedWith();
				MischiefManager.awardMischief(this.pointsForMagnetizing, false);
				return;
			}
		}
	}
	private void junkInterferedWith()
	{
		// The game-wide interference count rises once per object, whatever kinds of interference
		// follow.
		if (!this.status.interferedWith)
		{
			this.status.interferedWith = true;
			GameManager.currentGameData.junkInterferedWith++;
		}
	}
	protected void playCollisionSFX(float volume = 0.8f)
	{
		// Next's upper bound is exclusive, so any clip in the list may be picked. An empty list
		// plays nothing.
		if (this.collisionSounds.Count > 0 && this.audioSource.enabled)
		{
			this.audioSource.PlayOneShot(this.collisionSounds[WidgetSatchelUtilities.randomRumber.Next(0, this.collisionSounds.Count)], volume);
		}
	}
	protected virtual void OnCollisionEnter2D(Collision2D collision)
	{
		if (collision.gameObject.tag == "Terrain")
		{
			// The junk becomes a child of the terrain it touches, so it moves with that terrain's
			// transform.
			base.gameObject.transform.parent = collision.gameObject.transform;
		}
		if (this.isInPlay && (collision.collider.gameObject.layer == PhysicsLayer.TERRAIN || collision.otherCollider.gameObject.layer == PhysicsLayer.TERRAIN))
		{
			if (collision.relativeVelocity.magnitude > 3f)
			{
				// Volume grows with impact speed: at speed 9 the volume is 0.8, and at the minimum
				// speed of just over 3 it is about 0.27.
				this.playCollisionSFX(0.8f * collision.relativeVelocity.magnitude / 9f);
			}
		}
		else if (this.isInPlay && collision.gameObject.tag == "Junk")
		{
			if (collision.relativeVelocity.magnitude > 4f)
			{
				// Junk-on-junk hits are quieter: at speed 12 the volume is 0.3.
				this.playCollisionSFX(0.3f * collision.relativeVelocity.magnitude / 12f);
			}
		}
		else if (this.isInPlay && collision.collider.gameObject.layer == PhysicsLayer.DANGLES && this.status.touchCount < MischiefManager.staticGameValuesObject.mischiefJunkDangleHitLimit)
		{
			this.playCollisionSFX(0.3f * collision.relativeVelocity.magnitude / 12f);
			this.status.touchCount++;
			MischiefManager.awardMischief(MischiefManager.staticGameValuesObject.junkDangleHitByJunk * WidgetSatchelUtilities.mischiefMultiplier(this.guid), false);
		}
		// moved is set even when the junk was never interfered with. Such junk then never earns
		// moving points later.
		if (this.isInPlay && this.awardPointsForMoving && !this.status.moved && Mathf.Abs(((Vector2)(base.gameObject.transform.position - this.status.startingPosition)).magnitude) >= this.distanceThreadhold)
		{
			this.status.moved = true;
			if (this.status.interferedWith)
			{
				MischiefManager.awardMischief(this.pointsForMoving, false);
			}
		}
		// Quaternion.Angle is at most 180. With the default threshold of 180, a flip needs a turn
		// of more than 175 degrees from the starting rotation.
		if (this.isInPlay && this.awardPointsForFlipping && !this.status.flipped && Quaternion.Angle(this.status.startingRotation, base.gameObject.transform.rotation) > this.flippingThreshold - 5f && this.status.interferedWith)
		{
			this.status.flipped = true;
			MischiefManager.awardMischief(this.pointsForFlipping, false);
		}
	}
}
