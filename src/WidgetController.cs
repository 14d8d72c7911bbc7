using UnityEngine;

/// <summary>
/// A widget pickup (tag "Widget"). Touching the player, or being pulled by the magnet all the way
/// to the satchel point, credits its value as COLLECTED and removes it; a widget with a
/// GuidComponent is recorded in levelWidgetsStatus and stays gone on reload. A payment widget
/// (SetupPayment) cannot be collected: it flies to the fabricator's feed point and is destroyed
/// there.
/// </summary>
public class WidgetController : MonoBehaviour
{
    public WidgetValue widgetValue = WidgetValue.ONE;
    [HideInInspector]
    public string blockName;

    [Header("Movement")]
    public float magnetSpeed = 8f;
    public float paymentSpeed = 10f;

    private Transform feedPoint;
    private bool collected;
    private System.Guid guid;

    private void Start()
    {
        GuidComponent guidComponent = GetComponent<GuidComponent>();
        if (guidComponent)
        {
            guid = guidComponent.GetGuid();
        }

        if (guid != System.Guid.Empty && GameManager.currentGameData.levelWidgetsStatus.ContainsKey(guid))
        {
            Destroy(gameObject);
        }
    }

    public void ChangeWidgetValue(WidgetValue value)
    {
        widgetValue = value;
        // For example, TEN loads sprite "Widgets10".
        GetComponentInChildren<SpriteRenderer>().sprite = WidgetSatchelUtilities.getSpriteAsset("Collectables", "Widgets.png", "Widgets" + (int)value);
    }

    public void SetupPayment(Transform _feedPoint)
    {
        feedPoint = _feedPoint;
        stopPhysics();
    }

    /// <summary>
    /// Called every physics step while netted; the widget is collected once it reaches the point.
    /// </summary>
    public void Magnetize(Vector2 _magnetPosition)
    {
        if (feedPoint || collected)
        {
            return;
        }

        stopPhysics();
        if (moveTowards(_magnetPosition, magnetSpeed * Time.fixedDeltaTime))
        {
            collect();
        }
    }

    private void Update()
    {
        if (feedPoint && moveTowards(feedPoint.position, paymentSpeed * Time.deltaTime))
        {
            Destroy(gameObject);
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player" && !feedPoint)
        {
            collect();
        }
    }

    private void collect()
    {
        if (collected)
        {
            return;
        }

        collected = true;
        GameManager.widgetIncrement((int)widgetValue, WidgetIncrementType.COLLECTED);
        if (guid != System.Guid.Empty)
        {
            GameManager.currentGameData.levelWidgetsStatus[guid] = true;
        }
        Rumble.set(0, 0.1f, 0.1f, RumbleType.COLLECT);
        Destroy(gameObject);
    }

    private void stopPhysics()
    {
        Rigidbody2D body = GetComponent<Rigidbody2D>();
        if (body)
        {
            body.simulated = false;
        }
    }

    /// <summary>
    /// Moves up to maxStep toward target and returns true on arrival.
    /// </summary>
    private bool moveTowards(Vector2 target, float maxStep)
    {
        float distance = Vector2.Distance(transform.position, target);
        if (distance <= maxStep)
        {
            transform.position = target;
            return true;
        }

        transform.position = Vector2.Lerp(transform.position, target, maxStep / distance);
        return false;
    }
}
