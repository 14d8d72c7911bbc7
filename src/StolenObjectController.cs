/*
 * Animates a stolen widget or sock. It rises from the hit target along the appearance curves, then
 * slides toward the collector while the steal size curve scales it. After the total time,
 * Disappear raises OnWidgetCollected and destroys the object. For a widget taken by a bot,
 * stunning that bot runs the timer backwards, and once it reaches the appearance phase the widget
 * heads for the player's satchel and counts as recovered.
 */
using UnityEngine;

public class StolenObjectController : MonoBehaviour
{
	public delegate void WidgetStealEvent();

	[System.NonSerialized]
	public StolenObjectType stolenObjectType;

	private int _stolenObjectValue;

	public SpriteRenderer spriteRenderer;

	[Header("JoySock")]
	public SpriteRenderer leftJoySock;

	public SpriteRenderer rightJoySock;

	[Space(10f)]
	[HideInInspector]
	public GameObject targetHit;

	public Vector2 positionHit;

	[HideInInspector]
	public GameObject collector;

	protected float collectionTimer;

	[SerializeField]
	private Vector2 widgetAppearanceEndPosition;

	[SerializeField]
	private float widgetAppearanceTime;

	[SerializeField]
	private AnimationCurve widgetAppearanceMovementCurve;

	[SerializeField]
	private AnimationCurve widgetAppearanceSizeCurve;

	[SerializeField]
	private float widgetStealTime;

	[SerializeField]
	private AnimationCurve widgetStealMovementCurve;

	[SerializeField]
	private AnimationCurve widgetStealSizeCurve;

	protected Vector3 startScale;

	protected float maxCollectionTime = 2f;

	public BotController bot;

	public PlayerController player;

	public bool stolenBackFromBot;

	public int stolenObjectValue
	{
		get
		{
			return _stolenObjectValue;
		}
		set
		{
			// The type must be set before the value, because the type picks the sprite sheet.
			// Widget names append the raw value, while socks use four digits, so 7 gives
			// Socks_0007. The sock value 41 hides the main sprite and calls setJoySockStyle.
			if (stolenObjectType == StolenObjectType.WIDGET)
			{
				spriteRenderer.sprite = WidgetSatchelUtilities.getSpriteAsset("Collectables", "Widgets.png", "Widgets" + value);
			}
			else if (stolenObjectType == StolenObjectType.SOCKS)
			{
				if (value == 41)
				{
					spriteRenderer.enabled = false;
					setJoySockStyle();
				}
				else
				{
					spriteRenderer.enabled = true;
					spriteRenderer.sprite = WidgetSatchelUtilities.getSpriteAsset("Collectables", "Socks.png", "Socks_" + value.ToString("0000"));
				}
			}
			// The value is stored for every type, including ones whose sprite is left untouched.
			_stolenObjectValue = value;
		}
	}

	public event WidgetStealEvent OnWidgetCollected;

	protected void Start()
	{
		// targetHit must be assigned before Start, since the object starts at its position.
		base.transform.position = targetHit.transform.position;
		// The total replaces the default of 2: for example, appearance 0.5 and steal 1 give 1.5.
		maxCollectionTime = widgetAppearanceTime + widgetStealTime;
		// Each curve gets an end time equal to its phase length, and Update evaluates it with the
		// seconds elapsed in that phase.
		WidgetSatchelUtilities.setAnimationCurveEndTime(widgetAppearanceMovementCurve, widgetAppearanceTime);
		WidgetSatchelUtilities.setAnimationCurveEndTime(widgetAppearanceSizeCurve, widgetAppearanceTime);
		WidgetSatchelUtilities.setAnimationCurveEndTime(widgetStealMovementCurve, widgetStealTime);
		WidgetSatchelUtilities.setAnimationCurveEndTime(widgetStealSizeCurve, widgetStealTime);
		startScale = base.transform.localScale;
	}

	protected virtual void Update()
	{
		collectionTimer += Time.deltaTime;
		if (stolenObjectType == StolenObjectType.WIDGET && !stolenBackFromBot && bot.stunned)
		{
			// Adding deltaTime and then taking away twice that makes a net step backwards. For
			// example, at 1.2 s a 0.1 s frame leaves 1.1.
			collectionTimer -= Time.deltaTime * 2f;
			// The listeners are replaced by one that credits the widget as recovered. Setting
			// stolenBackFromBot ends the rewind, so the timer runs forward again toward the
			// satchel.
			if (collectionTimer <= widgetAppearanceTime)
			{
				collector = player.satchelTransform.gameObject;
				this.OnWidgetCollected = null;
				this.OnWidgetCollected += delegate
				{
					GameManager.widgetIncrement(stolenObjectValue, WidgetIncrementType.RECOVERED_FROM_BOT);
				};
				stolenBackFromBot = true;
			}
		}
		if (collectionTimer < widgetAppearanceTime)
		{
			// Only the y of widgetAppearanceEndPosition is used, as the rise above the target.
			base.transform.position = targetHit.transform.position + Vector3.up * widgetAppearanceEndPosition.y * widgetAppearanceMovementCurve.Evaluate(collectionTimer);
			base.transform.localScale = startScale * widgetAppearanceSizeCurve.Evaluate(collectionTimer);
		}
		else
		{
			// The slide is linear from the raised point to the collector. With appearance 0.5 and
			// total 1.5, time 1.0 gives a fraction of 0.5. Assigning a Vector2 to the position
			// sets z to 0.
			base.transform.position = Vector2.Lerp(targetHit.transform.position + Vector3.up * widgetAppearanceEndPosition.y, collector.transform.position, (collectionTimer - widgetAppearanceTime) / (maxCollectionTime - widgetAppearanceTime));
			base.transform.localScale = startScale * widgetStealSizeCurve.Evaluate(collectionTimer - widgetAppearanceTime);
		}
		if (collectionTimer > maxCollectionTime)
		{
			Disappear();
		}
	}

	public void Disappear()
	{
		if (this.OnWidgetCollected != null)
		{
			this.OnWidgetCollected();
		}
		spriteRenderer.enabled = false;
		// Clearing the event means the further Update calls during the 0.5 s destroy delay, which
		// call Disappear again, do not raise it a second time.
		this.OnWidgetCollected = null;
		Object.Destroy(base.gameObject, 0.5f);
	}

	private void setJoySockStyle()
	{
	}
}
