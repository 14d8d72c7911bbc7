/*
 * Slides a camera barrier along local x when the player crosses this trigger. On entry the barrier
 * moves from 0.5 to the side away from the player and is then hidden. On exit it reappears at once
 * and slides back from that side. The side is chosen from the player's x position at the moment of
 * each event.
 */
using DigitalRuby.Tween;
using UnityEngine;

public class FabricatorSecretKeeperController : MonoBehaviour {

	public GameObject cameraBarrier;

	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.tag == "Player")
		{
			// A player left of this object's x counts as on the left side.
			if (other.transform.position.x < transform.position.x)
			{
				reveal(true, true);
			}
			else
			{
				reveal(true, false);
			}
		}
	}

	void OnTriggerExit2D(Collider2D other)
	{
		if (other.tag == "Player")
		{
			if (other.transform.position.x < transform.position.x)
			{
				reveal(false, true);
			}
			else
			{
				reveal(false, false);
			}
		}
	}

	void reveal(bool isRevealing, bool playerOnleftSide)
	{
		// The barrier is shown before the return slide so it is visible as it moves.
		if (isRevealing == false)
		{
			cameraBarrier.SetActive(true);
		}

		float startingValue;
		float endValue;


		if (isRevealing)
		{
			startingValue = 0.5f;
			if (playerOnleftSide)
			{
				// Example: a player on the left makes the barrier slide from 0.5 to 20.5, to the
				// right.
				endValue = 20.5f;
			}
			else
			{
				endValue = -19.5f;
			}
		}
		else
		{
			if (playerOnleftSide)
			{
				startingValue = 20.5f;
			}
			else
			{
				startingValue = -19.5f;
			}
			endValue = 0.5f;
		}
		

		// Takes 1.5 s with sine easing. The completion callback hides the barrier only after a
		// reveal.
		cameraBarrier.Tween("cameraBarrierScale", startingValue, 
			endValue, 1.5f, TweenScaleFunctions.SineEaseInOut, 
			  (t) => { 
				  if (cameraBarrier)
				  {
					  cameraBarrier.transform.localPosition = new Vector3(t.CurrentValue, cameraBarrier.transform.localPosition.y, 0);
				  }
				  
			  }, (t) =>
			{
				// Null checks cover the barrier being destroyed before the tween callbacks run.
				if (cameraBarrier)
				{
					if (isRevealing)
					{
						cameraBarrier.SetActive(false);
					}
				}
			});
	}  
}
