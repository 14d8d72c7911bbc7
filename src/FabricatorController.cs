/*
 * Runs an in-level shop machine. The player enters a shop zone, buys a doohickey through the
 * shared ShopController, and then a timed build sequence drains widgets from the satchel before
 * the item appears in a pickup zone. On the first visit, entering the zone opens the shop at once;
 * after LeaveShop the shop waits for the swat button behind a prompt. AssembleADoohickey queues
 * timed steps on an ActionSequencer, and Update advances that sequencer and spawns the paying
 * widgets each frame. The purchase and collection flags live in the saved status, and Start
 * replays the finished state when a purchase is already recorded.
 */
using System;
using System.Collections.Generic;
using DigitalRuby.Tween;
using BrariZo;
using UnityEngine;
using UnityEngine.Events;

public class FabricatorController : SavableGameObject
{
	/// <summary>
	/// Set true when widget pulling starts and false again when the item is produced.
	/// </summary>
	public bool isFabricating = false;

	[Header("Doohickeys")]
	public List<DoohickeyObject> doohickeyObjects;


	[Header("Shop Zone")]
	public ShopZone shopZone;
	public GameObject shopZoneObject;
	public GameObject shopZoneCameraTrigger;
	/// <summary>
	/// Saved in Start so restoreShopZone can put the camera trigger back after moveShopZone parks
	/// it far away.
	/// </summary>
	private Vector2 shopZoneCameraTriggerLocalPosition;


	[Header("Pickup Zone")]
	public TriggerController pickupZone;
	public CollectableDoohickeyController collectableDoohickey;

	[Header("Special Objects")]
	[SerializeField] protected List<GameObject> activeObjectsWhileFabricating = new List<GameObject>();
	[Header("Widget Payment")]
	public GameObject widgetFeedPoint;
	public GameObject widgetPrefab;
	public ParticleSystem widgetFeedPointParticleSystem;
	public CircleCollider2D fabricatorProximityTrigger;
	private WidgetValue[] potentialWidgetValues;
	/// <summary>
	/// Widgets still owed for the current purchase. Update pays only while this is above zero.
	/// </summary>
	protected int widgetsLeftToPay;
	protected float paymentTime = 2.5f;
	/// <summary>
	/// PaymentTime divided by the price, so a price paid entirely in one-value widgets takes about
	/// paymentTime seconds.
	/// </summary>
	protected float baseTimePerWidgetPaid;
	protected float currentTimePerWidgetPaid;
	protected float paymentTimer;
	protected float widgetTimeMultiplier = 0.75f;

	[Header("Rumble")]
	public AnimationCurve backgroundCamshakeAndRumble;
	public AudioSource startupSound;
	public AnimationCurve startupSoundCurve;
	public AudioSource RumbleSound1;
	public AudioSource RumbleSound2;
	public AudioSource RumbleSound3;
	public AudioSource fireLoopSound;
	public float fireVolume = 1.0f;
	public Animator fluidAnimator;

	[Header("Item Drop")]
	public AudioSource ItemReadySound;
	public GameObject dropStartPoint;
	public GameObject dropEndPoint;

	[Header("Prompt")]
	[SerializeField] protected DiageticButtonPromptController diageticButtonPrompt;
	/// <summary>
	/// True until the shop is first left. After that, entering the zone shows a prompt instead of
	/// opening the shop.
	/// </summary>
	[HideInInspector] public bool openShopOnTriggerEnter = true;

	[Header("Tutorial Room")]
	public TutorialRoomController attachedTutorialRoom;

	[Header("Borders")]
	public LevelArtController borderTile1;
	public LevelArtController borderTile2;
	public LevelArtController borderTile3;
	public LevelArtController borderTile4;

	protected ActionSequencer assembleDoohickeySequence;
	protected MusicController musicController;

	protected bool inTheShopZone = false;
	protected bool shopZoneJustEngaged = false;
	PlayerController player;


	[Header("Fabricator GUID")]
	[Range(0,6)] public int levelID;
	[Range(1,3)] public int fabricatorID;
	public DoorController enterenceDoor;
	public DoorController exitDoor;
	public SwitchController enterenceSwitch;
	public SwitchController exitSwitch;

	protected override void Awake()
	{
		// Each GUID is a fixed prefix plus the levelID and fabricatorID digits, so every level and
		// fabricator pair gets its own ID, and each door or switch gets its own prefix. The Range
		// limits keep both values to one digit in the inspector, so the string stays 32 hex digits
		// long.
		guid = new System.Guid("00000000-0000-0000-0000-0000000f00" + levelID.ToString() + fabricatorID.ToString());
		if (enterenceDoor)
		{
			enterenceDoor.guid = new System.Guid("000000000000000000000000000f01" + levelID.ToString() + fabricatorID.ToString());
		}
		if (exitDoor)
		{
			exitDoor.guid = new System.Guid("000000000000000000000000000f02" + levelID.ToString() + fabricatorID.ToString());
		}
		if (enterenceSwitch)
		{
			enterenceSwitch.guid = new System.Guid("000000000000000000000000000f03" + levelID.ToString() + fabricatorID.ToString());
		}
		if (exitSwitch)
		{
			exitSwitch.guid = new System.Guid("000000000000000000000000000f04" + levelID.ToString() + fabricatorID.ToString());
		}
		// The GUIDs are assigned before base.Awake runs, so anything that method does with guid
		// sees these values.
		base.Awake();

		assembleDoohickeySequence = new ActionSequencer();
		
		if (pickupZone)
		{
			// The pickup zone stays hidden until ProduceDoohickeyItem or a replayed purchase turns
			// it on.
			pickupZone.gameObject.SetActive(false);
			pickupZone.enter += enterPickupZoneHandler;
		}
		
		shopZone.onEnterShopZone += enterShopZoneHandler;
		shopZone.onExitShopZone += exitShopZoneHandler;
	}

	protected override void Start()
	{
		objectType = SavableGameObjectType.FABRICATOR;
		base.Start();

		if (fabricatorProximityTrigger)
		{
			fabricatorProximityTrigger.enabled = false;
		}
		musicController = GameObject.Find("Music").GetComponent<MusicController>();

		if (shopZoneCameraTrigger)
		{
			shopZoneCameraTriggerLocalPosition = shopZoneCameraTrigger.transform.localPosition;
		}

		// A saved purchase skips the shop entirely and restores the post-build state.
		if (status.successfulPurchaseMade == true)
		{
			Debug.Log("purchase previously made: " + guid);
			doohickeyPreviouslyPurchased();
		}

		// GetValues sorts by value (ZERO, ONE, THREE, FIVE, ...), so Update's indices 1 to 3 are
		// ONE, THREE and FIVE, and a payment never exceeds what is owed.
		potentialWidgetValues = (WidgetValue[])Enum.GetValues(typeof(WidgetValue));
		// Obstacles stay off until StartPullingWidgets turns them on for the build.
		foreach(var obstacleObject in activeObjectsWhileFabricating)
		{
			if (obstacleObject != null)
				obstacleObject.SetActive(false);
		}
	}

	public void declareInstance()
	{
		// Points the shared ShopController at this fabricator. It runs on each engage, so the most
		// recently engaged fabricator is the one set.
		ShopController.instance.currentFabricator = this;        
	}

	void Update()
	{ 
		// After the first visit the shop no longer opens on entry. It opens only when the swat
		// button is pressed inside the zone.
		if (openShopOnTriggerEnter == false && inTheShopZone && ControllerManager.getButtonDown(WidgetSatchelAction.SWAT))
		{
			engageShopZoneHander();
			diageticButtonPrompt.disappear();
		}

		// Only the sequence queued by AssembleADoohickey is active. The one created in Awake stays
		// idle.
		if (assembleDoohickeySequence.isActive)
		{   
			assembleDoohickeySequence.UpdateTime(Time.deltaTime);
			// Adds a fixed rumble while the sequencer reports the MachineRumble3 step, over a 0.75
			// span, as started but not finished.
			if (assembleDoohickeySequence.StepProgress(MachineRumble3, 0.75f) < 1.0f && assembleDoohickeySequence.StepProgress(MachineRumble3, 0.75f) > 0.0f)
			{
				Rumble.set(0, 0.5f, 0.1f);
			}
            
			// Startup volume and background rumble both follow curves over the whole sequence's
			// progress.
			startupSound.volume = startupSoundCurve.Evaluate(assembleDoohickeySequence.Progress());
			Rumble.set(0, backgroundCamshakeAndRumble.Evaluate(assembleDoohickeySequence.Progress()), 0.1f);
		}
		else
		{
			startupSound.Stop();
		}
        
		if (widgetsLeftToPay > 0)
		{
			paymentTimer += Time.deltaTime;

			// Pays at most one widget per frame. The timer resets to zero instead of carrying the
			// overshoot.
			if (paymentTimer > currentTimePerWidgetPaid)
			{
				paymentTimer = 0f;
				
				// Payment requires player, which is set on shop zone entry. The widget spawns at
				// the satchel and SetupPayment sends it to the feed point.
				WidgetController wc = Instantiate(widgetPrefab, player.satchelTransform.position, Quaternion.identity).GetComponent<WidgetController>();

				// With more than 4 owed, Random.Range picks index 1, 2 or 3, because the integer
				// upper bound is excluded. With 4 or fewer owed, only one-value widgets are paid.
				if (widgetsLeftToPay > 4)
				{
					wc.ChangeWidgetValue(potentialWidgetValues[UnityEngine.Random.Range(1, 4)]);
				}
				else
				{
					wc.ChangeWidgetValue(potentialWidgetValues[1]);
				}
                
				wc.SetupPayment(widgetFeedPoint.transform);

				widgetsLeftToPay -= (int) wc.widgetValue;
				// The global widget count drops as each widget spawns, not when it reaches the
				// feed point.
				GameManager.widgetIncrement(-(int) wc.widgetValue, WidgetIncrementType.FED_TO_FABRICATOR);
				// Bigger widgets wait longer before the next payment. A widget worth v sets the
				// interval to base × (1 + (v − 1) × 0.75), so v = 1 keeps base and v = 3 gives 2.5
				// × base.
				currentTimePerWidgetPaid = baseTimePerWidgetPaid * (1 + ((int) wc.widgetValue - 1) * widgetTimeMultiplier);
			}
		}
	}

	public void EnterShop()
	{
		ControllerManager.setInputLayout(WidgetSatchelInputLayout.Joystick.MENU);
		ShopController.instance.gameObject.SetActive(true);
		ShopController.instance.enterShop(doohickeyObjects);
		// The camera trigger returns to its saved spot while shopping. The shop zone itself stays
		// where it is.
		restoreShopZone(true);
		musicController.inTheShop = true;
	}

	public void LeaveShop()
	{
		ControllerManager.setInputLayout(WidgetSatchelInputLayout.Joystick.DEFAULT);

		//Steal 0.75 seconds of animation run to use as a buffer to catch input
		Timer t = new Timer(750, delegate
		{
			ControllerManager.setInputLayout(WidgetSatchelInputLayout.Joystick.DEFAULT);
		});
		t.start();
		
		ShopController.instance.leaveShop();
		// From now on, entering the zone only offers the prompt.
		openShopOnTriggerEnter = false;
		// Only the camera trigger is parked away, so the shop zone can still detect the player.
		moveShopZone(true);
		musicController.inTheShop = false;
	}

	public void enterPickupZoneHandler(Collider2D other)
	{
		// Only a collider tagged Player collects the item. The zone then hides, and the saved flag
		// keeps a reload from reopening it.
		if (other.tag == "Player")
		{
			collectableDoohickey.Collect();
			status.doohickeyCollected = true;
			pickupZone.gameObject.SetActive(false);
		}
	}

	protected void enterShopZoneHandler(Collider2D other)
	{
		player = other.GetComponent<PlayerController>();
		// Subscribed on each entry and removed on exit, so closing the shop while still inside
		// brings the prompt back.
		ShopController.instance.closedShopSignal += secondTimeThroughHandler;
		inTheShopZone = true;
		HudController.allowIdlePrompts(false);

		if (openShopOnTriggerEnter)
		{
			engageShopZoneHander();
		}
		else
		{
			// When the shop no longer opens on entry, the prompt appears only if it is not already
			// up.
			if (!diageticButtonPrompt.promptUp)
			{
				secondTimeThroughHandler();
			}
		}
	}

	protected virtual void engageShopZoneHander()
	{
		declareInstance();

		shopZoneJustEngaged = true;

		EnterShop();
	}

	protected virtual void secondTimeThroughHandler()
	{
		// After a purchase the prompt is no longer offered.
		if (!status.successfulPurchaseMade)
		{
			diageticButtonPrompt.appear();
		}
	}

	protected virtual void exitShopZoneHandler(Collider2D other)
	{
		if (!status.successfulPurchaseMade)
			HudController.allowIdlePrompts(true);

		ShopController.instance.closedShopSignal -= secondTimeThroughHandler;

		inTheShopZone = false;

		// The prompt is hidden on exit only once the shop no longer opens on entry.
		if (openShopOnTriggerEnter == false)
		{
			diageticButtonPrompt.disappear();
		}
	}


	/// <summary>
	/// The data argument must be a DoohickeyObject, because later steps cast it. Steps fire at 0 s
	/// (hide the zone, start paying), 0.75 s (fluid), 3, 4 and 5 s (rumbles), 7 s (item) and 7.15 s
	/// (end).
	/// </summary>
	public virtual void AssembleADoohickey(object data)
	{
		// Set before any step runs, so from here on the exit handler and secondTimeThroughHandler
		// stop re-enabling idle prompts and the button prompt.
		status.successfulPurchaseMade = true;
		musicController.inTheShop = false;

		assembleDoohickeySequence = new ActionSequencer();
		assembleDoohickeySequence.AddStep(new ActionStep(MoveTheShopZone, 0, this));
		assembleDoohickeySequence.AddStep(new ActionStep(StartPullingWidgets, 0, this, data));
		assembleDoohickeySequence.AddStep(new ActionStep(BeginFluidFlow, 0.75f, this));
		assembleDoohickeySequence.AddStep(new ActionStep(MachineRumble1, 3, this));
		assembleDoohickeySequence.AddStep(new ActionStep(MachineRumble2, 4, this));
		assembleDoohickeySequence.AddStep(new ActionStep(MachineRumble3, 5, this));
		assembleDoohickeySequence.AddStep(new ActionStep(ProduceDoohickeyItem, 7, this, data));
		// Ending 0.15 s after the item appears lets Update's active branch stop the startup sound.
		assembleDoohickeySequence.AddStep(new ActionStep(assembleDoohickeySequence.EndSequence, 7.15f, assembleDoohickeySequence));
		assembleDoohickeySequence.isActive = true;
	}

	protected void StartPullingWidgets(object doohickey = null)
	{
		foreach(var obstacleObject in activeObjectsWhileFabricating)
		{
			if (obstacleObject != null)
				obstacleObject.SetActive(true);
		}
		isFabricating = true;
		paymentTimer = 0f;
		startupSound.Play();

		// The price becomes the number of widgets owed.
		widgetsLeftToPay = ((DoohickeyObject) doohickey).price;
		// With a price of zero nothing is owed and Update never pays. The float division then
		// gives an infinite interval.
		baseTimePerWidgetPaid = paymentTime / widgetsLeftToPay;
		currentTimePerWidgetPaid = baseTimePerWidgetPaid;
		HudController.allowPause = false;
		MischiefManager.destroyedAFabricator(levelID, fabricatorID);
	}

	protected void MoveTheShopZone(object obj = null)
	{
		moveShopZone();
	}

	protected void moveShopZone(bool justCameraTrigger = false)
	{
		if (!justCameraTrigger)
		{
			// Parking the shop zone 8000 units up puts its trigger out of reach.
			shopZoneObject.transform.localPosition = new Vector3(0f, 8000f);
		}

		if (shopZoneCameraTrigger)
		{
			shopZoneCameraTrigger.transform.localPosition = new Vector3(0f, 8000f);
		}
	}

	protected void restoreShopZone(bool justCameraTrigger = false)
	{
		if (!justCameraTrigger)
		{
			// Restores a fixed local position rather than a saved one.
			shopZoneObject.transform.localPosition = new Vector3(-2f, -4.5f);
		}

		if (shopZoneCameraTrigger)
		{
			shopZoneCameraTrigger.transform.localPosition = shopZoneCameraTriggerLocalPosition;
		}
	}

	protected void BeginFluidFlow(object obj = null)
	{
		fluidAnimator.Play("DohickeyFluid");
	}

	protected void MachineRumble1(object obj = null)
	{
		Com.LuisPedroFonseca.ProCamera2D.ProCamera2DShake.Instance.Shake("Fabricator 0");
		Rumble.set(0, 0.1f, 0.1f, RumbleType.FABRICATOR_A, true);
		RumbleSound1.Play();
	}

	protected void MachineRumble2(object obj = null)
	{
		Com.LuisPedroFonseca.ProCamera2D.ProCamera2DShake.Instance.StopShaking();
		Com.LuisPedroFonseca.ProCamera2D.ProCamera2DShake.Instance.Shake("Fabricator 1");
		Rumble.set(0, 0.3f, 0.1f, RumbleType.FABRICATOR_B, true);
		RumbleSound2.Play();
	}

	protected void MachineRumble3(object obj = null)
	{
		Com.LuisPedroFonseca.ProCamera2D.ProCamera2DShake.Instance.StopShaking();
		Com.LuisPedroFonseca.ProCamera2D.ProCamera2DShake.Instance.Shake("Fabricator 2");
		Rumble.set(0, 0.5f, 0.1f, RumbleType.FABRICATOR_C, true);
		RumbleSound3.Play();
	}

	protected virtual void ProduceDoohickeyItem(object doohickey = null)
	{
		isFabricating = false;
		
		if (collectableDoohickey)
		{
			// The collectable takes the bought doohickey's type and sprite before the pickup zone
			// is shown.
			collectableDoohickey.type = ((DoohickeyObject) doohickey).doohickeyType;
			collectableDoohickey.spriteRenderer.sprite = ((DoohickeyObject) doohickey).sprite;
		}

		if (pickupZone)
			pickupZone.gameObject.SetActive(true);

		// The collectable's type is saved as the purchased doohickey.
		status.purchasedDoohickey = collectableDoohickey.type;

		postFabricationHandler();
	}

	protected virtual void doohickeyPreviouslyPurchased()
	{
		moveShopZone();

		foreach (DoohickeyObject doohickey in doohickeyObjects)
		{
			// Barrel and Nothing purchases leave the collectable's type and sprite unchanged.
			if (doohickey.doohickeyType == status.purchasedDoohickey && status.purchasedDoohickey != DoohickeyType.Barrel && status.purchasedDoohickey != DoohickeyType.Nothing)
			{
				collectableDoohickey.type = status.purchasedDoohickey;
				collectableDoohickey.spriteRenderer.sprite = doohickey.sprite;
			}
		}

		// An uncollected item stays available after a reload.
		if (!status.doohickeyCollected && pickupZone)
		{
			pickupZone.gameObject.SetActive(true);
		}

		if (attachedTutorialRoom != null)
			attachedTutorialRoom.tutorialRoomDoohickeyType = status.purchasedDoohickey;

		if (widgetFeedPointParticleSystem)
			setFireToFabricator();
	}

	protected virtual void postFabricationHandler()
	{
		HudController.allowIdlePrompts(true);
		HudController.allowPause = true;
		ItemReadySound.Play();
		Rumble.set(0, 0, 0, RumbleType.FABRICATOR_DONE);

		// Two seconds after completion, fabricators that have a feed-point particle system catch
		// fire and award mischief points.
		if (widgetFeedPointParticleSystem)
		{
			Timer t = new BrariZo.Timer(2000, delegate
			{
				Rumble.set(0, 0.25f, 0.25f, RumbleType.FABRICATOR_FIRE, true);
				setFireToFabricator();
				MischiefManager.awardMischief(MischiefManager.staticGameValuesObject.mischiefPointsDestroyedAFabricator);
			});
			t.start();
		}
		
		// Send signal for tutorial room
		if (attachedTutorialRoom != null)
			attachedTutorialRoom.tutorialRoomDoohickeyType = status.purchasedDoohickey;

		foreach(var obstacleObject in activeObjectsWhileFabricating)
		{
			if (obstacleObject != null)
				obstacleObject.SetActive(false);
		}
	}

	protected void setFireToFabricator()
	{
		widgetFeedPointParticleSystem.Play();
		fireLoopSound.volume = 0;
		fireLoopSound.Play();
		// Fades the fire loop from silence to fireVolume over 2.5 s. The tween key includes guid,
		// so each fabricator gets its own key.
		gameObject.Tween("firesound" + guid, 0.0f, fireVolume, 2.5f, TweenScaleFunctions.Linear,
			t =>
			{
				// Guards against the AudioSource being destroyed mid-fade.
				if (fireLoopSound)
					fireLoopSound.volume = t.CurrentValue;
			}).ForceUpdate = true;
	}
}
