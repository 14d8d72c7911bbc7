/*
 * Subclasses ShopZone without adding or overriding anything, so it behaves exactly as ShopZone.
 */
using UnityEngine;

public class ShuttleShopZone : ShopZone
{
}
