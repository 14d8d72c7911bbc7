/*
 * As soon as the object starts, plays the assigned animator's Operate state.
 */
using UnityEngine;

public class CommanderKeyOperationsDeckController : MonoBehaviour
{
    public Animator animator;

    private void Start()
    {
        animator.Play("Operate");
    }
}
