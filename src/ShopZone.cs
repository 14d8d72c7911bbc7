/*
 * Forwards 2D trigger enter and exit events from colliders tagged Player to optional delegate
 * hooks, skipping either one when no handler is assigned.
 */
using UnityEngine;

public class ShopZone : MonoBehaviour
{

    public WidgetSatchelTrigger onEnterShopZone;
    public WidgetSatchelTrigger onExitShopZone;

    protected virtual void OnTriggerEnter2D(Collider2D other) {
        if (other.tag == "Player" && onEnterShopZone != null) {
            onEnterShopZone(other);
        }
    }

    protected virtual void OnTriggerExit2D(Collider2D other) {
        if (other.tag == "Player" && onExitShopZone != null) {
            onExitShopZone(other);
        }
    }
}
