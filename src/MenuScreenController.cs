/*
 * Runs a menu screen. It plays sounds and rumble for the static select, confirm, toggle and back
 * events raised by menu buttons, and hides buttons meant for other platforms. It switches between
 * MenuController panels: a change clears focus and prompts, then either swaps panels at once or
 * animates the current one off. menuDisabledHandler shows and animates in the next panel;
 * menuEnabledHandler makes it current, focuses its first selectable and restores menu input. A
 * confirmation modal disables the EventSystem while it is shown and restores it after a timer.
 */
using System.Linq;

using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using BrariZo;

public class MenuScreenController : MonoBehaviour, IWidgetSatchelPreprocessable
{
    public LocalizedTextController titleComponent;

    /// <summary>
    /// currentMenu stays null until the first change completes; nextMenu holds the target between
    /// the two halves of a change.
    /// </summary>
    protected MenuController currentMenu;
    protected MenuController nextMenu;
    public EventSystem eventSystem;

    [Header("SFX")]
    public static WidgetSatchelEvent onSelect;
    public static WidgetSatchelEvent onConfirm;
    public static WidgetSatchelBoolEvent onToggle;
    public static WidgetSatchelEvent onBack;
    public List<AudioSource> selectSounds;
    public AudioSource confirmSound;
    public AudioSource toggleSound;
    public AudioSource backSound;

    [Header("Per-platform disabled buttons")]
    public List<GameObject> uniqueButtonsStandalone;
    public List<GameObject> uniqueButtonsSwitch;
    public List<GameObject> uniqueButtonsXboxOne;
    public List<GameObject> uniqueButtonsPS4;

    [Header("Etc.")]
    [SerializeField]
    public PromptsController prompts;
    [SerializeField]
    public TransitionController transitionScreen;
    
    [SerializeField]
    protected GameObject youSureModal;
    protected Boolean youSureModalUp;
    protected Boolean textInputEnabled;
    
    protected GameObject currentlySelectedButton;

    public void preprocessHandler()
    {
    }

    public virtual void Awake()
    {
        onSelect += selectHandler;
        onConfirm += confirmHandler;
        onToggle += toggleHandler;
        onBack += backHandler;

        //disable platform-unique buttons based on platform
        if (WidgetSatchelPlatform.name != "Standalone")
        {
            foreach(var button in uniqueButtonsStandalone)
            {
                button.SetActive(false);
            }
        }
        
        if (WidgetSatchelPlatform.name != "Switch")
        {
            foreach (var button in uniqueButtonsSwitch)
            {
                button.SetActive(false);
            }
        }

        if (WidgetSatchelPlatform.name != "Xbox One")
        {
            foreach (var button in uniqueButtonsXboxOne)
            {
                button.SetActive(false);
            }
        }

        if (WidgetSatchelPlatform.name != "PS4")
        {
            foreach (var button in uniqueButtonsPS4)
            {
                button.SetActive(false);
            }
        }
    }

    public virtual void OnDestroy()
    {
        onSelect -= selectHandler;
        onConfirm -= confirmHandler;
        onToggle -= toggleHandler;
        onBack -= backHandler;
    }

    public virtual void selectHandler()
    {
        //select / deselect
        int selectIndex = WidgetSatchelUtilities.randomRumber.Next(0, selectSounds.Count);
        // A null entry is skipped instead of played.
        if (selectSounds.Count > 0 && selectSounds[selectIndex])
        {
            selectSounds[selectIndex].Play();
        }
    }

    public virtual void confirmHandler()
    {
        //submit
        if (confirmSound)
        {
            confirmSound.Play();
        }
        Rumble.set(0, 0.05f, 0.3f, RumbleType.DEFAULT, false);
    }
    
    public virtual void toggleHandler(Boolean value)
    {
        //checkbox
        if (toggleSound)
        {
            toggleSound.Play();
        }
    }
    
    public virtual void backHandler()
    {
        if (backSound)
        {
            backSound.Play();
        }

        // Back only navigates when the current menu names a menu to return to; otherwise it just
        // plays the sound and rumble.
        if (currentMenu && currentMenu.menutoGoBackTo)
        {
            changeMenu(currentMenu.menutoGoBackTo);
        }
        Rumble.set(0, 0.1f, 0.1f, RumbleType.DEFAULT, false);
    }

    public void engageYouSureModal()
    {
        // Remembered so dismissYouSureModal can restore focus to the same button.
        currentlySelectedButton = eventSystem.currentSelectedGameObject;
        eventSystem.enabled = false;
        youSureModalUp = true;
        youSureModal.SetActive(true);
    }

    public void dismissYouSureModal()
    {
        youSureModal.SetActive(false);
        // Input stays disabled and youSureModalUp stays true until the timer callback runs, not
        // when the modal hides.
        Timer timer = new Timer(400, () =>
        {
            eventSystem.enabled = true;
            eventSystem.SetSelectedGameObject(currentlySelectedButton);
            youSureModalUp = false; //needs to apply next frame for EventSystem to update
        });
        timer.start(true);
    }

    //called by the button delegate, whereas back and confirm are signaled by the engine (whether by button inputs or the currentSelected object in EventSystem)
    public virtual void changeMenu(MenuController _nextMenu, Boolean instantChange = false)
    {
        //bool instant overrides animation both forcing new prompts to update immediately
        prompts.forceChange = true;
        // Input layout off and selection cleared so no item reacts while panels change;
        // menuEnabledHandler restores both.
        ControllerManager.setInputLayout(false, 0);
        eventSystem.SetSelectedGameObject(null);
        nextMenu = _nextMenu;
        // Null clears the prompts. The forceChange set above makes the next
        // MenuButtonPromptController.OnSelect apply its prompts even if they look unchanged.
        prompts.changePrompts(null);

        if (instantChange)
        {
            // The instant path needs a current menu, and it completes the whole change at once
            // with no animation.
            currentMenu.gameObject.SetActive(false);
            nextMenu.gameObject.SetActive(true);
            menuEnabledHandler(nextMenu);
        }
        else
        {
            if (currentMenu != null)
            {
                currentMenu.animateOff();
            }
            else
            {
                // With no current menu there is nothing to animate off, so the next panel is shown
                // directly.
                menuDisabledHandler(nextMenu);
            }
        }
    }

    public void menuDisabledHandler(MenuController menu)
    {
        // Uses the stored nextMenu; the menu argument is not read here.
        nextMenu.gameObject.SetActive(true);
        nextMenu.animateOn();
    }

    public void menuEnabledHandler(MenuController menu)
    {
        currentMenu = nextMenu;
        nextMenu = null;
        // Focus goes to the argument's first selectable, while currentMenu comes from nextMenu;
        // changeMenu passes nextMenu, so on that path both are the same panel.
        eventSystem.SetSelectedGameObject(menu.firstSelectedObject);
        ControllerManager.setInputLayout(WidgetSatchelInputLayout.Joystick.MENU, 0);
    }
}
