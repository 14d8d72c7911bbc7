/*
 * Implements a box that hides a trinket until a wrench swing opens it. Start hides the trinket's
 * sprite and collider. openBox runs once and reveals the sprite, plays the "Fbox" animation and a
 * sound. On the next physics step FixedUpdate destroys the cover. The trinket's collider is
 * enabled again only by makeTrinketAvailable.
 */
using System;
using UnityEngine;

public class FboxController : JunkController
{
	public bool opened;
	public GameObject trinket;
	public GameObject cover;
	public AudioClip openSound;
	protected override void Start()
	{
		base.Start();
		if (this.trinket)
		{
			CircleCollider2D trinketCollider = this.trinket.GetComponent<CircleCollider2D>();
			SpriteRenderer trinketSprite = this.trinket.GetComponentInChildren<SpriteRenderer>();
			if (trinketCollider)
			{
				trinketCollider.enabled = false;
			}
			if (trinketSprite)
			{
				trinketSprite.enabled = false;
			}
		}
	}
	private void FixedUpdate()
	{
		if (this.opened && this.cover)
		{
			UnityEngine.Object.Destroy(this.cover);
			// Returning here means the trinket's rotation is only set from the step after the
			// cover is gone.
			return;
		}
		if (this.trinket && this.opened)
		{
			this.trinket.transform.eulerAngles = new Vector3(0f, 0f, -base.transform.localRotation.z);
		}
	}
	protected override void OnTriggerEnter2D(Collider2D other)
	{
		base.OnTriggerEnter2D(other);
		if (other.gameObject.tag == "Wrench Swing" && !this.opened)
		{
			this.openBox();
		}
	}
	private void openBox()
	{
		this.opened = true;
		// Only the sprite comes back here. The trinket stays uncollectable until
		// makeTrinketAvailable enables its collider.
		this.trinket.GetComponentInChildren<SpriteRenderer>().enabled = true;
		base.GetComponent<Animator>().Play("Fbox");
		this.audioSource.PlayOneShot(this.openSound);
	}
	private void makeTrinketAvailable()
	{
		this.trinket.GetComponent<CircleCollider2D>().enabled = true;
	}
}
