/*
 * Base for menu controls: its public handlers forward to the static select, confirm, toggle and
 * back events on MenuScreenController, which play sounds and drive navigation. Each handler checks
 * for null first, because invoking an event with no subscribed screen would throw.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MenuButtonController : MonoBehaviour
{
    public DoohickeyType selectIcon;
    public GameObject wrench;
    public GameObject magnet;
    public GameObject key;
    public GameObject boots;

    void OnValidate()
    {
    }

    public void selectHandler()
    {
        if (MenuScreenController.onSelect != null)
        {
            MenuScreenController.onSelect();
        }
    }

    public void confirmHandler()
    {
        if (MenuScreenController.onConfirm != null)
        {
            MenuScreenController.onConfirm();
        }
    }
    public void toggleHandler(Boolean value)
    {
        if (MenuScreenController.onToggle != null)
        {
            MenuScreenController.onToggle(value);
        }
    }

    public void backHandler()
    {
        if (MenuScreenController.onBack != null)
        {
            MenuScreenController.onBack();
        }
    }
}
