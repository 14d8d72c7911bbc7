using UnityEngine;

/// <summary>
/// A peephole: geometry that covers a block and is hidden while the player is inside that block.
/// BlockController.preprocessHandler stamps blockName.
/// </summary>
public class HideGeometry : MonoBehaviour
{
	[HideInInspector]
	public string blockName;

	void Awake()
	{
		BlockController.onBlockActivation += blockActivationCheck;
	}

	void OnDestroy()
	{
		BlockController.onBlockActivation -= blockActivationCheck;
	}

	void blockActivationCheck(bool value, string _blockName)
	{
		if (_blockName == blockName)
		{
			foreach (SpriteRenderer spriteRenderer in GetComponentsInChildren<SpriteRenderer>())
			{
				spriteRenderer.enabled = !value;
			}
		}
	}
}
