/*
 * One menu panel: it holds its animator, the menu to return to on back, and the object that gets
 * focus when it opens. firstSelectedObject is found lazily as the first active child with a
 * Selectable, under itemsParent or else under the panel itself. animateOn and animateOff play the
 * "On" and "Off" states. disableMenu and enableMenu raise onMenuDisabled and onMenuEnabled, and
 * disableMenu also deactivates the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuController : MonoBehaviour
{
    public Animator animator;

    public MenuController menutoGoBackTo;

    public delegate void MenuEvent(MenuController submenuController);
    
    //stats screen only, neither are required for the normal menu screen
    [Header("Stats screen only")]
    public LocalizedStringObject title;
    public StatsScreenTabController tab;

    public GameObject itemsParent;

    [SerializeField]
    private GameObject _firstSelectedObject;
    public GameObject firstSelectedObject
    {
        get
        {
            // A null result is stored as null, so the search runs again on every get until a match
            // exists.
            if (_firstSelectedObject == null)
            {
                _firstSelectedObject = findFirstSelectedObject();
            }
            return _firstSelectedObject;
        }
        set
        {
            _firstSelectedObject = value;
        }
    }

    public MenuEvent onMenuEnabled;
    public MenuEvent onMenuDisabled;

    void Start()
    {
        // Replaces any inspector-assigned animator with the one on this object, which may be null.
        animator = GetComponent<Animator>();

        if (_firstSelectedObject == null)
        {
            _firstSelectedObject = findFirstSelectedObject();
        }
    }

    private GameObject findFirstSelectedObject()
    {
        GameObject objectToIterate;
        if (itemsParent)
        {
            objectToIterate = itemsParent;
        }
        else
        {
            objectToIterate = gameObject;
        }

        // Checks only direct children, in hierarchy order, and activeSelf ignores whether a parent
        // is active. Example: children [Label, inactive Button, Slider] give Slider.
        for (int i = 0; i < objectToIterate.transform.childCount; i++)
        {
            if (objectToIterate.transform.GetChild(i).gameObject.activeSelf 
                && objectToIterate.transform.GetChild(i).gameObject.GetComponent<Selectable>())
            {
                return objectToIterate.transform.GetChild(i).gameObject;
            }
        }
        return null;
    }

    public void animateOn()
    {
        if (animator)
        {
            animator.Play("On");
        }
    }

    public void animateOff()
    {
        if (animator)
        {
            animator.Play("Off");
        }
    }
    
    private void disableMenu()
    {
        if (onMenuDisabled != null)
        {
            // Raised before deactivation, so listeners still see the panel active.
            onMenuDisabled(this);
        }
        gameObject.SetActive(false);
    }

    private void enableMenu()
    {
        if (onMenuEnabled != null)
        {
            onMenuEnabled(this);
        }
    }
}
