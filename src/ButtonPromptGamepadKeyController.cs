/*
 * Sets the prompt label from buttonPromptObject each time it is enabled, unless doNotTranslate is
 * set. It then rebuilds the layout at once, when a RectTransform is present, so the sizing follows
 * the new text.
 */
using UnityEngine;
using Rewired;
using TMPro;
using BrariZo;
using UnityEngine.UI;

public class ButtonPromptGamepadKeyController : MonoBehaviour 
{
	[SerializeField]
	private ButtonPromptObject buttonPromptObject;
	public bool doNotRename = false;
	public bool doNotTranslate = false;

	private Timer validateTimer;

	[Header("Child Objects")]
	public TextMeshProUGUI textMeshProUGUI;

	void OnEnable()
	{
		refreshPrompt();
	}

	public void refreshPrompt()
	{
		if (!doNotTranslate)
		{
			textMeshProUGUI.text = buttonPromptObject.displayName;
		}

		if(gameObject.GetComponent<RectTransform>() != null)
		{
			LayoutRebuilder.ForceRebuildLayoutImmediate(gameObject.GetComponent<RectTransform>());
		}
	}
}
