/*
 * Shows and hides an in-world button prompt through Animator triggers. This happens on request or,
 * when usesSelfTrigger is set, when an object tagged Player enters or leaves this object's 2D
 * trigger. The prompt starts hidden from Awake and uses the keyboard default input layout.
 */
using UnityEngine;


public class DiageticButtonPromptController : MonoBehaviour
{
    Animator animator;
    [HideInInspector] public bool promptUp;
    [SerializeField] bool usesSelfTrigger;
    ButtonPromptController buttonPrompt;
    BoxCollider2D boxCollider;
    Canvas canvas;

    void Awake()
    {
        boxCollider = GetComponent<BoxCollider2D>();
        animator = GetComponent<Animator>();
        buttonPrompt = GetComponentInChildren<ButtonPromptController>();

        buttonPrompt.inputLayout = WidgetSatchelInputLayout.Keyboard.DEFAULT;


        disappear();
    }

    public void appear()
    {
        buttonPrompt.refreshPrompt();
        // Both triggers are cleared before one is set, so a trigger queued earlier cannot fire
        // after the opposite call.
        animator.ResetTrigger("Appear");
        animator.ResetTrigger("Disappear");
        animator.SetTrigger("Appear");
        promptUp = true;
    }

    public void disappear()
    {
        animator.ResetTrigger("Appear");
        animator.ResetTrigger("Disappear");
        animator.SetTrigger("Disappear");
        promptUp = false;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if(other.gameObject.tag == "Player" && usesSelfTrigger)
        {
            appear();
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.tag == "Player" && usesSelfTrigger)
        {
            disappear();
        }
    }

    /// <summary>
    /// Disabling the collider also stops the enter and exit callbacks from showing or hiding the
    /// prompt.
    /// </summary>
    public void disableCollider()
    {
        boxCollider.enabled = false;
    }

    public void enableCollider()
    {
        boxCollider.enabled = true;
    }
}
