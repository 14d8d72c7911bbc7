/*
 * Callback for a trigger event, receiving the other Collider2D that was involved.
 */
using UnityEngine;

public delegate void WidgetSatchelTrigger(Collider2D other);
