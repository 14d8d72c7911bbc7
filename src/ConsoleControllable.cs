using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the devices that switches, sensors and consoles drive (lifts, pillars, scissor lifts,
/// trapdoors, doors, belts). Subclasses override the toggles they support; the others do nothing.
/// </summary>
public class ConsoleControllable : LevelSkinnableGameObject
{
    [Header("Console Control")]
    public bool invertDefaultState;

    [HideInInspector]
    public bool consoleControlled;

    /// <summary>
    /// Set by LevelController for doors that a key console drives.
    /// </summary>
    [HideInInspector]
    public bool isKeyControlled;

    [System.NonSerialized]
    public List<SwitchController> controllingSwitches = new List<SwitchController>();

    /// <summary>
    /// Stamped by BlockController.preprocessHandler; the device runs only while its block is active.
    /// </summary>
    [HideInInspector]
    public string blockName;

    protected override void Awake()
    {
        base.Awake();
        BlockController.onBlockActivation += blockActivationCheck;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        BlockController.onBlockActivation -= blockActivationCheck;
    }

    protected void blockActivationCheck(bool value, string _blockName)
    {
        if (_blockName == blockName)
        {
            enabledHandler(value);
        }
    }

    public void mechanismToggledStatHandler()
    {
        GameManager.currentGameData.mechanismsToggled += 1;
    }

    public virtual void enabledHandler(bool value)
    {
        enabled = value;
    }

    public virtual void toggle()
    {

    }

    public virtual void toggleOn()
    {

    }

    public virtual void toggleOff()
    {

    }
}
