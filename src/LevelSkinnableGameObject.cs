/*
 * Savable counterpart of LevelSkinnableArt: it has the same level field, flag and empty hooks, and
 * its Awake runs the SavableGameObject Awake first.
 */
using UnityEngine;
using DigitalRuby.Tween;

public class LevelSkinnableGameObject : SavableGameObject
{
    [Header("Level")]
    [Range (0, 5)]
    public int level;

    protected bool readyToBeValidated;

    protected BrariZo.Timer validateTimer;

    protected override void Awake ()
    {
        base.Awake();
        readyToBeValidated = false;
    }

    protected virtual void OnValidate ()
    {
        
    }

    public virtual void validationHandler ()
    {

    }
}
