/*
 * Entry point that doubles as a checkpoint. On trigger entry it runs the base block activation,
 * records in the shared playerEnteredLevelAtStart flag whether this is the START point, and saves
 * a checkpoint when needed. It listens to SaveOperations.onCheckpoint from Awake until OnDestroy.
 * As a result, every checkpoint in the scene re-evaluates its animation whenever a checkpoint is
 * saved.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class CheckpointController : EnterPointController
{
    [SerializeField] SpriteRenderer sign;
    [SerializeField] Animator animator;

    private void Awake()
    {
        SaveOperations.onCheckpoint += checkIfThisIsCurrentCheckpoint;
    }

    private void Start()
    {
        checkIfThisIsCurrentCheckpoint();
    }

    private void OnDestroy()
    {
        SaveOperations.onCheckpoint -= checkIfThisIsCurrentCheckpoint;
    }

    private void checkIfThisIsCurrentCheckpoint()
    {
        // check if this is the current checkpoint - if so, animate - otherwise, ensure it's off
        if (GameManager.currentGameData.currentEnterPoint == enterPointType)
        {
            // Animations play only when the sign has a sprite; a checkpoint with an empty sign is
            // left as it is.
            if (sign.sprite)
            {
                animator.Play("Checkpoint");
            }
        }
        else
        {
            if (sign.sprite)
            {
                animator.Play("Off");
            }
        }
    }

    protected override void OnTriggerEnter2D(Collider2D other)
    {
        base.OnTriggerEnter2D(other);

        // Only entry point START counts as entering the level at its start.
        if (enterPointType != EnterPointType.START)
        {
            EnterPointController.playerEnteredLevelAtStart = false;
        }
        else
        {
            EnterPointController.playerEnteredLevelAtStart = true;
        }

        // note, this function checks for triggerCheckpoint too
        if (GameManager.currentGameData.currentEnterPoint != enterPointType || TransitionController.triggerCheckpoint == true || TransitionController.triggerCheckpointOnPlay == true)
        {
            Debug.Log("Checkpoint Triggered!");
            checkpointReached();
        }
        else
        {
            Debug.Log("Checkpoint not triggered...");
        }

        Debug.Log("Level: " + GameManager.currentGameData.currentScene.ToString());
        Debug.Log("Point: " + GameManager.currentGameData.currentEnterPoint.ToString());
    }
}
