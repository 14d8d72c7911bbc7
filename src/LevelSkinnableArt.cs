/*
 * Base for level-skinned art: it holds a level from 0 to 5, clears readyToBeValidated in Awake and
 * offers empty validation hooks.
 */
using UnityEngine;

public class LevelSkinnableArt : MonoBehaviour
{
    [Header("Level")]
    [Range (0, 5)]
    public int level;

    protected bool readyToBeValidated;

    protected BrariZo.Timer validateTimer;

    protected virtual void Awake ()
    {
        readyToBeValidated = false;
    }

    protected virtual void OnValidate ()
    {
        
    }

    public virtual void validationHandler ()
    {

    }
}
