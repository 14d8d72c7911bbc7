/*
 * Ties a ToggleGroup's allowSwitchOff to the state of a MenuController: switching off is allowed
 * while the menu is disabled and forbidden while it is enabled. preprocessHandler finds and
 * serializes both references, and Start subscribes to the menu events that OnDestroy removes, so
 * menu must have been found before play.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleGroupBugFixer : MonoBehaviour, IWidgetSatchelPreprocessable
{
    [SerializeField, HideInInspector]
    private ToggleGroup toggleGroup;
    [SerializeField, HideInInspector]
    private MenuController menu;

    public void preprocessHandler()
    {
        toggleGroup = GetComponent<ToggleGroup>();
        toggleGroup.allowSwitchOff = true;

        menu = GetComponent<MenuController>();
        if (menu == null)
        {
            // FindObjectsOfTypeAll also returns inactive objects; only the direct children of each
            // menu are compared, and the first match wins.
            MenuController[] menus = Resources.FindObjectsOfTypeAll<MenuController>();
            foreach (MenuController controller in menus)
            {
                foreach (Transform transform in controller.transform)
                {
                    if(transform.gameObject == gameObject)
                    {
                        menu = controller;
                        return;
                    }
                }
            }
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        menu.onMenuEnabled += menuEnabledHandler;
        menu.onMenuDisabled += menuDisabledHandler;
    }

    void OnDestroy()
    {
        menu.onMenuEnabled -= menuEnabledHandler;
        menu.onMenuDisabled -= menuDisabledHandler;
    }

    void menuEnabledHandler(MenuController _menu)
    {
        toggleGroup.allowSwitchOff = false;
    }

    void menuDisabledHandler(MenuController _menu)
    {
        toggleGroup.allowSwitchOff = true;
    }
}
