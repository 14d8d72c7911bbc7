/*
 * Stretches a 2D trigger box out in front of the object according to a progress value, and records
 * what enters it. Widget-tagged objects go into a list. One enemy is kept if it is roughly level
 * with this object and its bot can be magnetized. Switch-tagged objects are flipped depending on
 * their side and the facing direction. SetProgress needs the collider that Start fetches, and
 * callers read widgets through affectedWidgets.
 */
using UnityEngine;
using System.Collections.Generic;

public class MagnetZoneCollider : MonoBehaviour
{
    BoxCollider2D box;

    public float minDistance = 0.1f;
    public float maxDistance = 14.0f;

    public Vector2 objectOffset = Vector2.zero;
    public List<GameObject> touchedWidgets = new List<GameObject>();
    [HideInInspector]
    public bool isFacingRight = true;
    public GameObject touchedEnemy;

    private float curProgress;

    void Start()
    {
        box = GetComponent<BoxCollider2D>();
    }
    
    public void SetProgress(float progress)
    {
        // Progress is clamped to 0..1 so the box never shrinks below minDistance or grows past
        // maxDistance.
        curProgress = Mathf.Clamp01(progress);
        SetLength();
    }

    public List<GameObject> affectedWidgets()
    {
        var result = new List<GameObject>();
        // Walking backward lets RemoveAt drop destroyed entries without skipping any; the result
        // comes out in reverse insertion order.
        for (var i=touchedWidgets.Count - 1; i >= 0; i--)
        {
            if (touchedWidgets[i] == null)
            {
                touchedWidgets.RemoveAt(i);
            }
            else
            {
                result.Add(touchedWidgets[i]);
            }
        }
        return result;
    }

    private void SetLength()
    {
        float direction = isFacingRight ? 1 : -1;
        var offs = box.offset;
        // The centre sits at half the width, so the near edge stays fixed; with progress 0.5,
        // facing right and zero objectOffset, the offset is 3.525 and the width 7.05, spanning 0
        // to 7.05.
        offs.x = Mathf.Lerp(minDistance * 0.5f * direction, maxDistance * 0.5f * direction, curProgress) - objectOffset.x * direction;
        offs.y = objectOffset.y;
        box.offset = offs;
        var size = box.size;
        size.x = Mathf.Lerp(minDistance, maxDistance, curProgress);
        box.size = size;
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Widget" && !touchedWidgets.Contains(collision.gameObject))
        {
            touchedWidgets.Add(collision.gameObject);
        }
        else if (collision.gameObject.tag == "Enemy" && touchedEnemy == null)
        {
            // The enemy must be strictly within 0.125 units vertically, and only the first
            // qualifying enemy is stored.
            if ((collision.gameObject.transform.position.y + 0.125 > this.gameObject.transform.position.y) &&
                (collision.gameObject.transform.position.y - 0.125 < this.gameObject.transform.position.y) &&
                collision.gameObject.GetComponent<BotController>().botObject.canBeMagnetized)
            {
                touchedEnemy = collision.gameObject;
            }
        }

        if (collision.gameObject.tag == "Switch")
        {
            if (collision.transform.position.x < transform.position.x && !isFacingRight)
            {
                collision.GetComponentInParent<SwitchController>().switchToRight(false, true);
                // Returning skips the second check, so one contact flips a switch at most once.
                return;
            }
            if (collision.transform.position.x > transform.position.x && isFacingRight)
            {
                collision.GetComponentInParent<SwitchController>().switchToLeft(false, true);
            }
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Widget" && touchedWidgets.Contains(collision.gameObject))
        {
            touchedWidgets.Remove(collision.gameObject);
        }
    }
}
