/*
 * Implements a monitor that switches its on and off objects on each collision while either sprite
 * is visible. Once breakThreshold toggles are reached, the next such collision breaks it for good.
 * Breaking awards points, shows the broken object, plays a sound and destroys both states.
 */
using System;
using UnityEngine;

public class JunkMonitorController : JunkController
{
	[Header("Monitor")]
	public GameObject on;
	public GameObject off;
	public SpriteRenderer onRenderer;
	public SpriteRenderer offRenderer;
	public GameObject broken;
	public int breakThreshold = 40;
	private int toggleCount;
	[SerializeField]
	private AudioClip breakSound;
	protected override void OnCollisionEnter2D(Collision2D collision)
	{
		base.OnCollisionEnter2D(collision);
		// Collisions while neither sprite is seen by any camera are ignored and do not count
		// toward breaking.
		if (!this.status.broken && (this.onRenderer.isVisible || this.offRenderer.isVisible))
		{
			// With a threshold of 40, collisions 1 to 40 toggle the screen and the 41st breaks it.
			if (this.toggleCount >= this.breakThreshold)
			{
				this.status.broken = true;
				if (this.awardPointsForBreaking)
				{
					MischiefManager.awardMischief(this.pointsForBreaking, false);
				}
				this.broken.SetActive(true);
				this.audioSource.PlayOneShot(this.breakSound);
				UnityEngine.Object.Destroy(this.on);
				UnityEngine.Object.Destroy(this.off);
				return;
			}
			this.toggleCount++;
			if (this.on.activeInHierarchy)
			{
				this.on.SetActive(false);
				this.off.SetActive(true);
				return;
			}
			this.on.SetActive(true);
			this.off.SetActive(false);
		}
	}
}
