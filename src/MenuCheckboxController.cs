/*
 * Menu button that adds a Toggle reference and a string value to the base menu-button events.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuCheckboxController : MenuButtonController
{
    public Toggle checkbox;
    public string stringValue;
}
