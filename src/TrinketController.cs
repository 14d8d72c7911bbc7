/*
 * Runs a collectible trinket or pair of socks. Start destroys it if the save data already lists
 * its ID. Touching the player disables its collider, plays effects, shows its modal and makes it
 * chase the player's satchel each physics step. On reaching the satchel it reports the collection
 * to GameManager by type and destroys itself 3 seconds later. It also enlarges its sprite when the
 * camera size passes 5.4, and with debugRepeatTrigger set it stays put and reports on every touch.
 */
using System;
using System.Collections.Generic;
using SuperFunctions;
using UnityEngine;
using BrariZo;
using UnityEngine.Serialization;

public class TrinketController : MonoBehaviour
{
	public TrinketObject trinketObject;
	public bool thisInstanceIsUnique;
	protected float satchelRadius = 0.25f;
	public AnimationCurve collectionChaseCurve;
	protected float collectionChaseTimer = 0f;
	protected float naturalHeight;
	public static List<string> staticListOfUniqueTrinketNames = new List<string>();

	[Header("Debug")]
	public bool debugRepeatTrigger;

	[Header("Collection SFX")]
	public GameObject collectionParticles;
	public AudioSource collectionSound; 
	public AudioSource intoSatchelSound;
	/// <summary>
	/// Set once collection starts; it blocks further trigger handling and turns on the chase in
	/// FixedUpdate.
	/// </summary>
	private bool beingCollected;
	/// <summary>
	/// FinishCollection clears this, so the chase and the finish call run only once.
	/// </summary>
	private bool updateEnabled = true;
	private PlayerController collectingPlayer;
	public GameObject sprite;

	private float cameraScaleMultiplier;
	private Vector2 newTrinketSpriteScale;
	// Start is called before the first frame update

	private void Start()
	{
		// An entry in either collection table counts, whatever this object's type.
		if (GameManager.currentGameData.trinketCollectionStatus.ContainsKey(trinketObject.trinketID) || GameManager.currentGameData.socksCollectionStatus.ContainsKey(trinketObject.trinketID))
		{
			if (!debugRepeatTrigger)
			{
				destroyThis();
			}
		}
    }

	private void Awake()
	{
		LevelController.onCameraSizeChange += resizeTrinket;
    }

	private void OnDestroy()
	{
		LevelController.onCameraSizeChange -= resizeTrinket;
    }

	private void FixedUpdate()
	{  		
		if (updateEnabled)
		{
			if (beingCollected)
			{
				collectionChaseTimer += Time.fixedDeltaTime;
				// Each step moves by the remaining offset scaled by the curve at the elapsed chase
				// time, so the object keeps tracking a moving satchel.
				transform.Translate((collectingPlayer.satchelTransform.position - transform.position) * collectionChaseCurve.Evaluate(collectionChaseTimer) * Time.deltaTime);
				// Finishing needs both distance under 0.25 units and more than 0.5 s of chase, so
				// a trinket touched right at the satchel still chases for half a second.
				if (Vector2.Distance(collectingPlayer.satchelTransform.position, transform.position) < satchelRadius && collectionChaseTimer > .5f)
				{
					FinishCollection();
				}
			}
		}
	}

	private void resizeTrinket(System.Object cameraSize)
	{
		// Sizes at or below 5.4 leave the scale as it was, including after a zoom back in. Above
		// that the scale grows by a quarter of the relative excess: size 10.8 gives ((10.8 / 5.4 -
		// 1) / 4) + 1 = 1.25.
		if ((float)cameraSize > 5.4f)
		{
			cameraScaleMultiplier = ((((float)cameraSize / 5.4f) - 1f) / 4f) + 1;
			newTrinketSpriteScale = sprite.transform.localScale;
			// Set overwrites x and y, so the sprite's own x and y scale is replaced rather than
			// multiplied, while z is kept.
			newTrinketSpriteScale.Set(cameraScaleMultiplier, cameraScaleMultiplier);
			sprite.transform.localScale = newTrinketSpriteScale;
		}
    }

	private void FinishCollection()
	{
		updateEnabled = false;
		intoSatchelSound.Play();
		sprite.SetActive(false);
		if (trinketObject.type == LocalizedScriptableObjectType.Socks) 
		{
			GameManager.onCollectSocks(trinketObject.trinketID);
		}
		else if (trinketObject.type == LocalizedScriptableObjectType.Trinket)
		{
			GameManager.onCollectTrinket(trinketObject.trinketID);
		}

		// The string must match destroyThis; destruction waits 3 s after the sprite is hidden.
		Invoke("destroyThis", 3f);
	}

	private void destroyThis()
	{
		GameObject.Destroy(gameObject);
	}

	public void OnTriggerEnter2D(Collider2D other) 
	{
		if (!this.beingCollected)
		{
			if (other.tag == "Player") 
			{
				// Debug mode shows the modal and reports the collection on every touch without
				// starting the chase, so the object stays in place.
				if (debugRepeatTrigger)
				{
					if (this.trinketObject != null) {
						ModalBoxController.instance.launchModal(this.trinketObject, ModalType.NORMAL);
					}
					if (trinketObject != null && trinketObject.type == LocalizedScriptableObjectType.Socks) 
					{
						GameManager.onCollectSocks(trinketObject.trinketID);
					}
					else if (trinketObject != null && trinketObject.type == LocalizedScriptableObjectType.Trinket)
					{
						GameManager.onCollectTrinket(trinketObject.trinketID);
					}
				} else
				{
					// Unparenting lets the chase move in world space regardless of any parent's
					// motion, and disabling the collider stops a second trigger.
					transform.parent = null;
					collectingPlayer = other.GetComponent<PlayerController>();
					gameObject.GetComponent<Collider2D>().enabled = false;
					Rumble.set(collectingPlayer.playerID, 0.27499998f, 0.1f, RumbleType.TOUCH, false);
					gameObject.GetComponent<Animator>().SetTrigger("Collect");
					this.beingCollected = true;
					Instantiate(this.collectionParticles, this.transform.position, Quaternion.identity).GetComponent<SFX_PackageController>().ToggleAll(true);
					this.collectionSound.Play();
					if (this.trinketObject != null) {
						ModalBoxController.instance.launchModal(this.trinketObject, ModalType.NORMAL);
					} else
					{
						Debug.Log ("No trinket set!");
					}
				}
			}
		}
    }
}
