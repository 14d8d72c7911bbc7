/*
 * Holds a list of input elements for each controller, which is identified by name and GUID. Each
 * element has an ID, a sprite and flags marking it as a preferred game or menu element. The asset
 * also overrides the base CSV update with an empty body.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "GamepadElements", menuName = "Widget Satchel/Gamepad Elements")]
public class ControllerElementsObject : WidgetSatchelScriptableObject
{
    [System.Serializable]
    public class ControllerEntry
    {
        public string controllerName;
        public string controllerGUID;
        public List<ElementEntry> elements = new List<ElementEntry>();
    }

    [System.Serializable]
    public class ElementEntry
    {
        public string elementName;
        public int elementID;
        public Sprite sprite;
        public bool isPreferredGameElement;
        public bool isPreferredMenuElement;
    }
    public List<ControllerEntry> controllerEntries;

    public override void updateFromCSV()
    {
    }
}
