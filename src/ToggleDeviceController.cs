/*
 * Base for devices that switch other objects: it gathers the six single slots and the
 * controlledObjects list into controlledElements, the list subclasses iterate. That list is
 * rebuilt in Start and on validation, and each non-null element in it is flagged
 * consoleControlled. colorizeControllables then copies this device's level onto matching
 * controlled objects and reruns their validation, both during validation and during savable
 * preprocessing.
 */
using System.Collections.Generic;
using UnityEngine;

public class ToggleDeviceController : LevelSkinnableGameObject
{
    [SerializeField] protected ConsoleControllable controlledObject1;
    [SerializeField] protected ConsoleControllable controlledObject2;
    [SerializeField] protected ConsoleControllable controlledObject3;
    [SerializeField] protected ConsoleControllable controlledObject4;
    [SerializeField] protected ConsoleControllable controlledObject5;
    [SerializeField] protected ConsoleControllable controlledObject6;
    [SerializeField] protected List<ConsoleControllable> controlledObjects;
    [Header("Controlled Objects")]
    [SerializeField] protected bool colorMatchControllables = true;

    [HideInInspector]
    public List<ConsoleControllable> controlledElements = new List<ConsoleControllable>();

    //==================================================================================================================
    // Savable object config
    //==================================================================================================================
    protected override void savableObjectPreprocessHandler()
    {
        base.savableObjectPreprocessHandler();

        // Works on controlledElements as last built; it doesn't rebuild the list.
        colorizeControllables();
    }

    protected override void Start()
    {
        base.Start();

        // Runs after base.Start, so subclasses that use controlledElements in Start must call
        // base.Start first, as SwitchController does.
        populateControlledElements();
    }

    //==================================================================================================================
    // Validation
    //==================================================================================================================
    public override void validationHandler()
    {
        base.validationHandler();

        populateControlledElements();

        colorizeControllables();
    }

    protected void populateControlledElements()
    {
        // Flags on the previous set are cleared first, so an object removed from the slots loses
        // consoleControlled.
        foreach (ConsoleControllable element in controlledElements)
        {
            if (element)
            {
                element.consoleControlled = false;
            }
        }

        controlledElements.Clear();

        if (controlledObject1) controlledElements.Add(controlledObject1);
        if (controlledObject2) controlledElements.Add(controlledObject2);
        if (controlledObject3) controlledElements.Add(controlledObject3);
        if (controlledObject4) controlledElements.Add(controlledObject4);
        if (controlledObject5) controlledElements.Add(controlledObject5);
        if (controlledObject6) controlledElements.Add(controlledObject6);

        // List entries are added without a null check, and an object placed in both a slot and the
        // list appears twice, so it is toggled twice.
        foreach (ConsoleControllable element in controlledObjects)
        {
            controlledElements.Add(element);
        }

        foreach (ConsoleControllable element in controlledElements)
        {
            if(element)
            {
                element.consoleControlled = true;
            }
        }
    }

    protected void colorizeControllables()
    {
        if (controlledElements.Count > 0)
        {
            if (colorMatchControllables)
            {
                foreach (ConsoleControllable controlledElement in controlledElements)
                {
                    if (controlledElement)
                    {
                        // This is an exact type match, so subclasses of these five types are not
                        // recolored; matching elements take this device's level and rerun their
                        // validation to refresh their art.
                        if (controlledElement.GetType() == typeof(DoorController)
                            || controlledElement.GetType() == typeof(LiftController)
                            || controlledElement.GetType() == typeof(BeltController)
                            || controlledElement.GetType() == typeof(PillarController)
                            || controlledElement.GetType() == typeof(TrapdoorController))
                        {
                            controlledElement.level = level;
                            controlledElement.validationHandler();
                        }
                    }
                }
            }
        }
    }
}
