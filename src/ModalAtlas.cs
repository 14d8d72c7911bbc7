/*
 * Bundles one modal layout's canvas, animator and content slots, and forwards its step methods to
 * ModalBoxController.instance, which holds all the modal state.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ModalAtlas : MonoBehaviour {
    public Canvas canvas;
    public Animator animator;
    public GameObject background;
    public Image objectImage;
    public TextMeshProUGUI titleTextBox;
    public TextMeshProUGUI textBox;
    public ButtonPromptController buttonPrompt;

    /// <summary>
    /// These are filled only for terminal content; defaultImage is shown when the entry has no
    /// sprite.
    /// </summary>
    [Header("Terminal extras")]
    public TextMeshProUGUI categoryText;
    public TextMeshProUGUI numberText;
    public TextMeshProUGUI totalText;
    public Image defaultImage;

    void startFillingInTextBlock(){
        ModalBoxController.instance.startFillingInTextBlock();
    }

    void promptToContinue(){
        ModalBoxController.instance.promptToContinue();
    }

    void dismissModal(){
        ModalBoxController.instance.dismissModal();
    }

    public void endModal(){
        ModalBoxController.instance.endModal();
    }
}
