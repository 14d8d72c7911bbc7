/*
 * Changes the base fabricator for this level. The first engage shows a modal and opens the shop
 * only after it is dismissed. The finished doohickey drops as a spawned collectable, with no fire
 * or mischief step. A replayed Barrel purchase removes a floor object.
 */
using BrariZo;
using UnityEngine;

public class FabricatorLevel0 : FabricatorController
{
	public ModalTrigger modalTrigger;

	public bool modalEngaged = false;
    
	public GameObject floor;

	protected override void engageShopZoneHander()
	{
		// The modal shows only once. Later engages go straight to the shop.
		if (modalTrigger && !modalEngaged)
		{
			ModalBoxController.onModalDismissed += actuallyEngageShopZoneHandler;
			modalTrigger.triggerModal();
			modalEngaged = true;
		}
		else
		{
			base.engageShopZoneHander();
		}
	}

	void actuallyEngageShopZoneHandler()
	{
		// Unsubscribes first, so later modal dismissals don't reopen the shop.
		ModalBoxController.onModalDismissed -= actuallyEngageShopZoneHandler;
		base.engageShopZoneHander();
	}

	protected override void ProduceDoohickeyItem(object doohickey = null)
	{
		isFabricating = false;
		ItemReadySound.Play();

		if (transform.Find("Widget Feed Point").GetComponent<ParticleSystem>())
		{
			transform.Find("Widget Feed Point").GetComponent<ParticleSystem>().Play();
		}

		// Spawns the bought item's collectable prefab at the drop start point instead of using the
		// pickup zone.
		GameObject go = GameObject.Instantiate(((DoohickeyObject) doohickey).collectableObject);
		go.transform.position = dropStartPoint.transform.position;

		// Obstacles clear one second after the item drops.
		Timer t = new BrariZo.Timer(1000, delegate
		{
			foreach(var obstacleObject in activeObjectsWhileFabricating)
			{
				if (obstacleObject != null)
					obstacleObject.SetActive(false);
			}
		});
		t.start();

		
		HudController.allowIdlePrompts(true);
		HudController.allowPause = true;
		status.purchasedDoohickey = ((DoohickeyObject) doohickey).doohickeyType;
	}

	protected override void doohickeyPreviouslyPurchased()
	{
		base.doohickeyPreviouslyPurchased();

		// A Barrel purchase removes the floor when the state is replayed.
		if (status.purchasedDoohickey == DoohickeyType.Barrel && floor)
		{
			floor.SetActive(false);
		}
	}
}
