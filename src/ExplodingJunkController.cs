/*
 * Implements a barrel that counts hits before it explodes. A wrench swing, or a collision faster
 * than explosionVelocityThreshold, lights one more indicator, up to three. The hit after that
 * calls explode. canHit blocks any further hit until a timer callback sets it back to true.
 * explode awards mischief, plays a random sound, and swaps the barrel for its pieces and
 * explosion. It then schedules the collider shutoff, the piece correction and the cleanup by name.
 * A barrel restored as exploded is put straight into its wrecked state with no sound or points.
 */
using System;
using System.Collections.Generic;
using BrariZo;
using UnityEngine;

public class ExplodingJunkController : JunkController, IWidgetSatchelPreprocessable
{
	public GameObject barrel;
	public GameObject steam;
	public GameObject pieces;
	public GameObject explosion;
	public List<GameObject> smokes = new List<GameObject>();
	[Range(0f, 3f)]
	public int currentIndicators;
	public Animator indicatorLightsAnimator;
	[NonSerialized]
	public bool canHit = true;
	[Header("Exploding Barrel")]
	[SerializeField]
	private float explosionVelocityThreshold = 5f;
	public List<GameObject> piecesObjects = new List<GameObject>();
	private List<Vector2> piecePositions = new List<Vector2>();
	public List<AudioClip> explosionSounds;
	public SpriteRenderer light1;
	public SpriteRenderer light2;
	public SpriteRenderer light3;
	public bool fabricated;
	protected override void Start()
	{
		if (this.indicatorLightsAnimator == null)
		{
			this.indicatorLightsAnimator = base.GetComponent<Animator>();
		}
		base.Start();
		this.setIndicators(this.currentIndicators);
	}
	protected override void OnCollisionEnter2D(Collision2D collision)
	{
		base.OnCollisionEnter2D(collision);
		if (!this.status.exploded && this.canHit && collision.relativeVelocity.magnitude > this.explosionVelocityThreshold)
		{
			this.barrelHit();
		}
	}
	protected override void OnTriggerEnter2D(Collider2D other)
	{
		base.OnTriggerEnter2D(other);
		if (other.tag == "Wrench Swing" && !this.status.exploded && this.canHit)
		{
			this.barrelHit();
			base.playCollisionSFX(1f);
		}
	}
	private void barrelHit()
	{
		// Closes the hit window first, so one impact that reports several contacts counts once.
		this.canHit = false;
		// Starting from 0, hits one to three raise the count to 3, and the fourth hit explodes the
		// barrel.
		if (this.currentIndicators < 3)
		{
			this.currentIndicators++;
			this.setIndicators(this.currentIndicators);
		}
		else
		{
			this.explode();
		}
		BrariZo.Timer.TimerEvent callback = delegate
		{
			this.canHit = true;
		};
		// After an explosion, reopening hits has no effect, because status.exploded already blocks
		// both hit paths.
		new BrariZo.Timer(500f, callback, 1, null, false).start(true);
	}
	private void setIndicators(int hits)
	{
		if (this.indicatorLightsAnimator)
		{
			this.indicatorLightsAnimator.Play("Indicator " + hits);
		}
	}
	protected override void getValuesFromStatusObject()
	{
		base.getValuesFromStatusObject();
		// Restores the wrecked look from saved state without the explosion object, sound, rumble
		// or mischief.
		if (this.status.exploded)
		{
			UnityEngine.Object.Destroy(base.GetComponent<Rigidbody2D>());
			this.indicatorLightsAnimator = null;
			UnityEngine.Object.Destroy(this.barrel);
			this.steam.GetComponent<ParticleSystem>().Stop();
			this.pieces.SetActive(true);
			this.cleanUp();
		}
	}
	private void explode()
	{
		// Piece world positions are recorded before the pieces are activated, so
		// correctPiecePositions can put them back.
		this.getPiecePositions();
		this.status.exploded = true;
		if (this.awardPointsForExploding)
		{
			MischiefManager.barrelExploded();
			MischiefManager.awardMischief(this.pointsForExploding, false);
		}
		// The upper bound of Next is exclusive, so Count lets any clip in explosionSounds be
		// chosen.
		this.audioSource.PlayOneShot(this.explosionSounds[WidgetSatchelUtilities.randomRumber.Next(0, this.explosionSounds.Count)]);
		UnityEngine.Object.Destroy(base.GetComponent<Rigidbody2D>());
		this.indicatorLightsAnimator = null;
		UnityEngine.Object.Destroy(this.barrel);
		this.steam.GetComponent<ParticleSystem>().Stop();
		this.pieces.SetActive(true);
		this.explosion.SetActive(true);
		// endExplosion, correctPiecePositions and cleanUp are called by name, so renaming any of
		// them breaks these calls silently.
		base.Invoke("endExplosion", 0.45f);
		if (this.fabricated)
		{
			base.Invoke("correctPiecePositions", 0.02f);
		}
		base.Invoke("cleanUp", 5f);
		Rumble.set(0, 0.7f, 0.5f, RumbleType.BOOM, true);
	}
	private void endExplosion()
	{
		this.explosion.GetComponent<CircleCollider2D>().enabled = false;
	}
	private void getPiecePositions()
	{
		this.piecePositions.Clear();
		for (int i = 0; i < this.piecesObjects.Count; i++)
		{
			this.piecePositions.Add(new Vector2(this.piecesObjects[i].transform.position.x, this.piecesObjects[i].transform.position.y));
		}
	}
	private void correctPiecePositions()
	{
		for (int i = 0; i < this.piecesObjects.Count; i++)
		{
			// piecePositions has the same order as piecesObjects because getPiecePositions fills
			// it by the same index.
			this.piecesObjects[i].GetComponent<Rigidbody2D>().MovePosition(this.piecePositions[i]);
		}
	}
	private void cleanUp()
	{
		UnityEngine.Object.Destroy(this.steam);
		UnityEngine.Object.Destroy(this.explosion);
		foreach (GameObject smoke in this.smokes)
		{
			UnityEngine.Object.Destroy(smoke);
		}
	}
}
