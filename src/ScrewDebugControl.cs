/*
 * Any collider entering the trigger steps the screw 4 units forward or back when animationString
 * is Forward or Reverse; any other value does nothing.
 */
using UnityEngine;

public class ScrewDebugControl : MonoBehaviour
{
	public ShuttlebayFabricatorScrewController screwController;

	public string animationString;

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (animationString == "Forward")
		{
			screwController.step(4);
		}
		else if (animationString == "Reverse")
		{
			screwController.step(-4);
		}
	}

	private void OnTriggerExit2D(Collider2D other)
	{
	}
}
