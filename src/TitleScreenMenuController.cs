using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sub menu that finds its first selectable child and reports enable and disable through delegates.
/// </summary>
public class TitleScreenMenuController : MonoBehaviour {

    // A reference to the first selected object for this sub menu.
    [System.NonSerialized] public GameObject firstSelectedObject;
    public Animator animator;

    // Delegates for sub menu behavior
    public MenuEvent onMenuEnabled;     // Triggers on controller start
    public MenuEvent onMenuDisabled;    // Triggers on controller end
    public TitleScreenMenuController menutoGoBackTo;

    // References to our prompts.
    public GameObject[] buttonPrompts;

    // Use this for initialization
    void Start () {
        // Set up our animator.
        animator = GetComponent<Animator>();
	
        // Loop through child objects for a button to designate as our the first selected object for this menu
        for (int i = 0; i < gameObject.transform.childCount; i++) {
        // If the child contains a selectable component, drop it into firstSelectedObject and loop break
            if (gameObject.transform.GetChild(i).gameObject.activeSelf && gameObject.transform.GetChild(i).gameObject.GetComponent<Selectable>()) {
                firstSelectedObject = gameObject.transform.GetChild(i).gameObject;
                break;
            }
        }
    }

    // Plays the menu's "On" animation.
    public void animateOn() {
        animator.Play("On");
    }

    // Plays the menu's "Off" animation.
    public void animateOff() {
        animator.Play("Off");
    }
    
    // Disables the menu and deactivates its game object.
    private void disableMenu()
    {
        // Listeners are told before the object is deactivated, while it is still active.
        if (onMenuDisabled != null)
            onMenuDisabled(this);

        gameObject.SetActive(false);
    }

    // Re-enables the menu and controller if we go back to it
	private void enableMenu() {
		if (onMenuEnabled != null)
			onMenuEnabled(this);
	}

    // Delegate for this class's menu events.
    public delegate void MenuEvent(TitleScreenMenuController submenuController);
}
