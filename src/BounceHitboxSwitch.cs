/*
 * Picks the layers a PlatformEffector2D collides with from whether the Boots doohickey is owned.
 * The mask is set at Start from saved data and switched once if Boots is awarded later. Terrain
 * that touches this object stops colliding with colliderToSwitch.
 */
using UnityEngine;

public class BounceHitboxSwitch : MonoBehaviour
{
	[SerializeField]
	private Collider2D colliderToSwitch;

	public LayerMask layerMaskNormal;

	public LayerMask layerMaskBoots;

	public PlatformEffector2D platform;

	private void Start()
	{
		GameManager.onAwardDoohickey += checkForBoots;
		if (GameManager.currentGameData.ownedDoohickies.Contains(DoohickeyType.Boots))
		{
			platform.colliderMask = layerMaskBoots;
		}
		else
		{
			platform.colliderMask = layerMaskNormal;
		}
	}

	/// <summary>
	/// Unsubscribing from the static event keeps it from calling into a destroyed object.
	/// </summary>
	private void OnDestroy()
	{
		GameManager.onAwardDoohickey -= checkForBoots;
	}

	private void checkForBoots(DoohickeyType type)
	{
		if (type == DoohickeyType.Boots)
		{
			platform.colliderMask = layerMaskBoots;
			// The handler drops itself after switching, since nothing switches the mask back.
			GameManager.onAwardDoohickey -= checkForBoots;
		}
	}

	private void OnCollisionEnter2D(Collision2D collision)
	{
		if (collision.gameObject.layer == PhysicsLayer.TERRAIN)
		{
			// The ignore applies to the pair of colliderToSwitch and that one terrain collider.
			Physics2D.IgnoreCollision(colliderToSwitch, collision.collider);
		}
	}
}
