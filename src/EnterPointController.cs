/*
 * EnterPoints maps each enter point type to its controller in a serializable dictionary.
 * EnterPointController is the base for level entry points. Preprocessing defaults
 * enterPointTransform to the object's own transform, and trigger entry switches on the linked
 * block activator and any extra blocks. checkpointReached saves progress at this point.
 * emergeFromEnterPoint is an empty virtual hook for subclasses.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

[System.Serializable] public class EnterPoints : com.spacepuppy.Collections.SerializableDictionaryBase<EnterPointType, EnterPointController> { }


[RequireComponent(typeof(BoxCollider2D))]
public class EnterPointController : MonoBehaviour, IWidgetSatchelPreprocessable
{
    /// <summary>
    /// Static, so one value is shared by every entry point; CheckpointController rewrites it on
    /// each of its trigger entries.
    /// </summary>
    public static bool playerEnteredLevelAtStart = true;
    [SerializeField] protected PlayerActivationOnEnter blockActivator;
    [SerializeField] protected List<GameObject> extraBlocksToActivate;

    [FormerlySerializedAs("thisEnterPoint")] public EnterPointType enterPointType;
    public Direction sprocketFacingDirection;
    public GameDataSnapshot gameDataSnapshot;

    [Tooltip("Leave this blank to use the GameObject's Transform position.")]
    public Transform enterPointTransform;

    public virtual void emergeFromEnterPoint (bool triggerCheckpoint = true) { }

    public virtual void preprocessHandler ()
    {
        if (!enterPointTransform)
        {
            enterPointTransform = transform;
        }
    }

    public void checkpointReached()
    {
        // Both pending flags are cleared before saving, so a later trigger entry at the same point
        // does not save again.
        TransitionController.triggerCheckpoint = false;
        TransitionController.triggerCheckpointOnPlay = false;

        Debug.Log("checkpointReached (EnterPointController)");
        SaveOperations.checkpointReached(GameManager.currentGameData, enterPointType, gameDataSnapshot);
    }

    protected virtual void OnTriggerEnter2D(Collider2D other)
    {
        // activate a block if the activator is available on this enterpoint
        if (blockActivator && blockActivator.gameObject.activeInHierarchy)
        {
            blockActivator.activate();
        }

        // activate extra blocks if available
        if (extraBlocksToActivate.Count > 0)
        {
            for (int i = 0; i < extraBlocksToActivate.Count; i++)
            {
                extraBlocksToActivate[i].SetActive(true);
            }
        }
    }
}
