/*
 * Shows a button prompt made of a label taken from buttonPromptObject and an icon for the input
 * device that Rewired player 0 last used. refreshPrompt runs on enable and on every Language or
 * ControllerManager change event; Awake subscribes to these and OnDestroy unsubscribes. getGlyph
 * picks the controller, collects the element maps bound to the prompt's action, and picks one icon
 * set from controllerElements. getGlyphStep2 matches those maps to icon entries by element name,
 * and getGlyphStep3 applies the chosen sprite, with checkPadding resizing and shifting the image.
 * The layout is then rebuilt at once so the group fits the new text and icon.
 */
using System.Collections.Generic;
using UnityEngine;
using Rewired;
using UnityEngine.UI;
using TMPro;
using BrariZo;


public class ButtonPromptController : MonoBehaviour 
{
	public ButtonPromptObject buttonPromptObject;
	[SerializeField]
	private ControllerElementsObject controllerElements;
	public bool validateBool = false;
	public bool doNotRename = false;
	public bool doNotTranslate = false;
	public bool doNotUpdatePromptImage = false;
	public HorizontalLayoutGroup horizontalLayoutGroup;
	public RectTransform rectTransform;
	public LayoutGroupCacher layoutGroupCacher;
	public ContentSizeFitter contentSizeFitter;

	[Header("Child Objects")]
	public Image buttonImage;
	public TextMeshProUGUI textMeshProUGUI;

	[Header("Debug")]
	public bool debugLog = false;

	private bool readyToBeValidated;
	private Timer validateTimer;

	/// <summary>
	/// 0 favours entries flagged isPreferredGameElement and 1 favours isPreferredMenuElement; any
	/// other value skips preference and uses the first match.
	/// </summary>
	[ActionIdPropertyAttribute(typeof(WidgetSatchelInputLayout.Joystick))]
	public int inputLayout = 0;

	/// <summary>
	/// Reused on every refresh, so getGlyph clears it first, otherwise maps from earlier refreshes
	/// would pile up.
	/// </summary>
	List<ActionElementMap> actionElementMaps = new List<ActionElementMap>();
	List<ActionElementMap> actionElementMapsExtra = new List<ActionElementMap>();
	List<ControllerElementsObject.ElementEntry> matchingElements;

	void Awake()
	{
		// With the cacher off and the fitter and group on, the prompt sizes itself to its content.
		layoutGroupCacher.enabled = false;
		contentSizeFitter.enabled = true;
		horizontalLayoutGroup.enabled = true;
		// OnDestroy reads the same flag to decide whether to unsubscribe, so doNotTranslate must
		// keep the value it had in Awake.
		if (!doNotTranslate)
		{
			Language.onLanguageChange += refreshPrompt;
		}
		ControllerManager.onControllerChanged += refreshPrompt;
	}

	void OnEnable()
	{
		refreshPrompt();
	}

	void OnDestroy()
	{
		if (!doNotTranslate)
		{
			Language.onLanguageChange -= refreshPrompt;
		}
		ControllerManager.onControllerChanged -= refreshPrompt;
	}

	public void refreshPrompt()
	{
		if (!doNotTranslate)
		{
			textMeshProUGUI.text = buttonPromptObject.displayName;
		}
		if(!doNotUpdatePromptImage)
		{
			getGlyph();
		}
		// Runs after both the text and the sprite change so the size reflects both.
		LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransform);
	}

	void getGlyph()
	{
		if (ReInput.isReady) 
		{
			Player player = ReInput.players.GetPlayer(0);
			Controller curController = player.controllers.GetLastActiveController();
			// With no last active controller it falls back to the first joystick, or to the
			// keyboard if none is connected.
			if (curController == null) 
			{
				if (player.controllers.joystickCount > 0) 
				{
					curController = player.controllers.Joysticks[0];
				} 
				else 
				{
					curController = player.controllers.Keyboard;
				}
			}

			actionElementMaps.Clear();

			player.controllers.maps.GetElementMapsWithAction(curController, buttonPromptObject.action, false, actionElementMaps);

			if (debugLog) 
			{
				Debug.Log("---------");
				Debug.Log("Action: " + buttonPromptObject.action);
				foreach (ActionElementMap aem in actionElementMaps) 
				{
					Debug.Log("Element: " + aem.elementIdentifierName + "   \t" + "Action: " + aem.actionDescriptiveName);
				}
			}

			if (actionElementMaps != null && controllerElements != null && controllerElements.controllerEntries != null) 
			{
				if (curController.type == ControllerType.Joystick) 
				{
					for (int i = 0; i < controllerElements.controllerEntries.Count; i++) 
					{
						// Finds the icon set whose GUID string equals the joystick's hardware type
						// GUID.
						if (controllerElements.controllerEntries[i].controllerGUID == ((curController as Joystick).hardwareTypeGuid.ToString())) 
						{
							int offset = 0;
							// Picks an entry placed after the matched one: DEFAULT uses i+1, MENU
							// uses i+2, and any other category uses the matched entry. Example: a
							// match at index 4 under MENU uses entry 6.
							if (ControllerManager.inputCategories[0] == WidgetSatchelInputLayout.Joystick.DEFAULT)
							{
								offset = 1;
							}
							else if (ControllerManager.inputCategories[0] == WidgetSatchelInputLayout.Joystick.MENU)
							{
								offset = 2;
							}
							getGlyphStep2(actionElementMaps, controllerElements.controllerEntries[i + offset]);
							// Stops at the first matching GUID; if none matches, the current
							// sprite stays.
							return;
						}
					}
				} 
				else 
				{
					// If we have something that isn't a joystick, we are probably dealing with a keyboard.
					// Mixing of keyboard / mouse is somewhat supported. actionElementMaps accounts for this well.
					//	But we have to manually add the actionElementMaps from the mouse when the controller is the keyboard.

					actionElementMapsExtra.Clear();

					// Keyboard prompts also take the mouse maps and mouse prompts the keyboard
					// maps, so a mixed binding can still find an icon.
					if (curController.type == ControllerType.Keyboard) 
					{
						player.controllers.maps.GetElementMapsWithAction(player.controllers.Mouse, buttonPromptObject.action, false, actionElementMapsExtra);
					} 
					else if (curController.type == ControllerType.Mouse) 
					{
						player.controllers.maps.GetElementMapsWithAction(player.controllers.Keyboard, buttonPromptObject.action, false, actionElementMapsExtra);
					}
					actionElementMaps.AddRange(actionElementMapsExtra);

					// The last item in contrllerElements.controllerEntries is our default Keyboard/Mouse icon set
					getGlyphStep2(actionElementMaps, controllerElements.controllerEntries[controllerElements.controllerEntries.Count-1]);
				}
			}
		}
	}

	void getGlyphStep2(List<ActionElementMap> actionElementMaps, ControllerElementsObject.ControllerEntry controllerEntry) 
	{
		matchingElements = new List<ControllerElementsObject.ElementEntry>();

		for (int i = 0; i < actionElementMaps.Count; i++) 
		{
			for (int j = 0; j < controllerEntry.elements.Count; j++) 
			{
				// Matching is by element name string, so several maps naming the same element add
				// that entry more than once.
				if (controllerEntry.elements[j].elementName == actionElementMaps[i].elementIdentifierName) 
				{
					matchingElements.Add(controllerEntry.elements[j]);
				}
			}
		}

		if (debugLog)
		{
			foreach (ControllerElementsObject.ElementEntry matchingElement in matchingElements)
			{
				Debug.Log(matchingElement.elementName + " | " + matchingElement.sprite.name);
			}
		}

		bool elementFound = false;
		// The loop does not break, so each preferred match is applied in turn and the last one's
		// sprite is the one left.
		foreach(ControllerElementsObject.ElementEntry matchingElement in matchingElements)
		{
			if((inputLayout == 0 && matchingElement.isPreferredGameElement) || (inputLayout == 1 && matchingElement.isPreferredMenuElement))
			{
				elementFound = true;
				getGlyphStep3(matchingElement);
			}
		}

		// Just pick the first item if no preferred element is found
		if(elementFound == false && matchingElements.Count > 0)
		{
			getGlyphStep3(matchingElements[0]);
		}
	}

	void getGlyphStep3(ControllerElementsObject.ElementEntry matchingElement)
	{
		// A null sprite leaves the previous image and padding unchanged.
		if(matchingElement.sprite != null)
		{
			buttonImage.sprite = matchingElement.sprite;
			checkPadding();
		}
	}

	private void checkPadding() 
	{
		// Native size is set first so the width check below reads the new sprite's size.
		buttonImage.SetNativeSize();
		// Sprites 80 or more wide get left padding 100 and image x 42.5; narrower ones get 75 and
		// x 30. y is -30 in both cases.
		if (buttonImage.sprite.rect.size.x >= (80f)) 
		{
			horizontalLayoutGroup.padding.left = 100;
			buttonImage.rectTransform.anchoredPosition = new Vector3(42.5f, -30f, 0);
		} 
		else 
		{
			horizontalLayoutGroup.padding.left = 75;
			buttonImage.rectTransform.anchoredPosition = new Vector3(30f, -30f, 0);
		}
	}
}
