/*
 * Opens a terminal modal when the swat button is pressed while its prompt is up; on dismissal it
 * re-enables the prompt and reports the visit.
 */
using UnityEngine;

public class TerminalController : MonoBehaviour
{
    [HideInInspector]
    public string terminalName;

    public ModalContentObject modalContent;

    [SerializeField] float launchDelay;

    [SerializeField] DiageticButtonPromptController diageticButtonPrompt;

    private void Awake()
    {
        if (modalContent)
        {
            terminalName = modalContent.displayName;
        }
    }

    void Update ()
    {
        // Presses are ignored while any modal box is up.
        if (diageticButtonPrompt.promptUp && !ModalBoxController.instance.modelBoxIsUp)
        {
            if (ControllerManager.getButtonDown(WidgetSatchelAction.SWAT, 0))
            {
                diageticButtonPrompt.disableCollider();
                ModalBoxController.instance.launchModal(modalContent, ModalType.TERMINAL, launchDelay);
                ModalBoxController.onModalDismissed += exitTerminal;
            }
        }
    }

    void exitTerminal()
    {
        diageticButtonPrompt.enableCollider();
        // Unsubscribes itself so the handler runs once per launch; Update subscribes it again on
        // the next press.
        ModalBoxController.onModalDismissed -= exitTerminal;

        MischiefManager.accessedATerminal(modalContent.id);
    }
}
