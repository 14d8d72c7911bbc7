/*
 * Runs one modal at a time. launchModal picks the normal or terminal ModalAtlas, locks pausing and
 * switches to menu input; actuallyLaunchModal then fills the layout by the content's type, plays
 * Enter and freezes time. Update reveals the body text two characters per frame and handles
 * CONFIRM, first to skip the reveal and later to dismiss. The ModalAtlas relays call the public
 * step methods, which flip the flags Update reads, and endModal undoes every change.
 */
using TMPro;
using UnityEngine;
using BrariZo;

public class ModalBoxController : MonoBehaviour {
    ModalAtlas modal;
    public ModalAtlas normalModal;
    public ModalAtlas terminalModal;
    public LocalizedStringObject youFoundATrinketTitle;
    public LocalizedStringObject youFoundSomeSocksTitle;
    bool canSkipTextBlockLoad = false;
    bool continuePromptIsUp = false;
    /// <summary>
    /// Starts true so that Update advances no text until startFillingInTextBlock clears it.
    /// </summary>
    bool transitioningToNextBlock = true;
    [HideInInspector]public bool modelBoxIsUp;

    /// <summary>
    /// Set in Awake, so the ModalAtlas relays reach the last instance to wake.
    /// </summary>
    public static ModalBoxController instance;
    public static WidgetSatchelEvent onModalDismissed;

    void Awake(){
        instance = this;
    }

    /// <summary>
    /// Any type other than NORMAL or TERMINAL leaves modal at its previous value. A nonzero delay
    /// is scaled by 1000 for Timer; a zero delay fills the modal at once.
    /// </summary>
    public void launchModal(LocalizedScriptableObject scriptableObject, ModalType type = ModalType.NORMAL, float delay = 0){
        if (type == ModalType.NORMAL) {
            modal = normalModal;
        } else if (type == ModalType.TERMINAL) {
            modal = terminalModal;
        }
        modelBoxIsUp = true;
        HudController.allowPause = false;
        ControllerManager.setInputLayout(WidgetSatchelInputLayout.Joystick.MENU);
        if (delay != 0) {
            new Timer(delay * 1000, ()=>{actuallyLaunchModal(scriptableObject);}, 1).start();
        } else {
            actuallyLaunchModal(scriptableObject);
        }
    }

    public void actuallyLaunchModal(LocalizedScriptableObject scriptableObject) {
        if (MusicController.onPauseMusic != null) {
            MusicController.onPauseMusic(true);
        }
        modal.background.SetActive(true);
        // Hiding every character first keeps the new text unseen until filling starts.
        modal.textBox.maxVisibleCharacters = 0;

        // Content is chosen by runtime type, in this order. An object matching none of the three
        // types only gets the animation and leaves the previous text in place.
        if (scriptableObject is TrinketObject)
        {
            switch (((TrinketObject)scriptableObject).type)
            {
                case LocalizedScriptableObjectType.Socks:
                    modal.titleTextBox.SetText(youFoundSomeSocksTitle.displayString);
                    break;
                case LocalizedScriptableObjectType.Trinket:
                    modal.titleTextBox.SetText(youFoundATrinketTitle.displayString);
                    break;
            }
            
            modal.textBox.SetText(((TrinketObject)scriptableObject).displayDescription);

            modal.objectImage.sprite = ((TrinketObject)scriptableObject).sprite;
            modal.objectImage.SetNativeSize();
        } else if (scriptableObject is TerminalModalObject) {
            modal.titleTextBox.SetText(((TerminalModalObject)scriptableObject).displayName);
            modal.textBox.SetText(((TerminalModalObject)scriptableObject).displayDescription);
            modal.categoryText.SetText(((TerminalModalObject)scriptableObject).category.displayString);
            modal.numberText.SetText(((TerminalModalObject)scriptableObject).numberInCategory.ToString());
            modal.totalText.SetText(((TerminalModalObject)scriptableObject).totalInCategory.ToString());

            if (((TerminalModalObject)scriptableObject).sprite != null) {
                modal.defaultImage.enabled = false;
                modal.objectImage.enabled = true;
                modal.objectImage.sprite = ((TerminalModalObject)scriptableObject).sprite;
            } else {
                modal.defaultImage.enabled = true;
                modal.objectImage.enabled = false;
            }
            
            modal.objectImage.SetNativeSize();
        } else if (scriptableObject is ModalContentObject) {
            modal.titleTextBox.SetText(((ModalContentObject)scriptableObject).displayName);
            modal.textBox.SetText(((ModalContentObject)scriptableObject).displayDescription);

            modal.objectImage.sprite = ((ModalContentObject)scriptableObject).sprite;
            modal.objectImage.SetNativeSize();
        }       

        modal.animator.Play("Enter");
        modal.buttonPrompt.refreshPrompt();
        // Only endModal undoes this time freeze.
        Time.timeScale = 0;
    }

    void Update() {
        if (modal && modal.canvas.enabled) {
            if (ControllerManager.getButtonUp(WidgetSatchelAction.CONFIRM)) {
                // Each CONFIRM does one thing: while text is still revealing it completes the
                // text, and once the continue prompt is up it starts the exit.
                if (canSkipTextBlockLoad) {
                    skipTextBlockLoadHandler();
                } else if (continuePromptIsUp) {
                    transitioningToNextBlock = true;
                    dismissModalHandler();
                }
            }
            // While filling, the text grows two characters per frame, so 10 characters take five
            // frames. Once the text is fully shown, including after a skip, the continue prompt
            // animation plays.
            if (transitioningToNextBlock == false) {
                if (modal.textBox.maxVisibleCharacters < modal.textBox.textInfo.characterCount && canSkipTextBlockLoad) {
                    modal.textBox.maxVisibleCharacters += 2;
                } else if (modal.textBox.maxVisibleCharacters >= modal.textBox.textInfo.characterCount) {
                    promptToContinueHandler();
                }
            }
        }
    }

    public void startFillingInTextBlock(){
        transitioningToNextBlock = false;
        modal.textBox.maxVisibleCharacters = 0;
        canSkipTextBlockLoad = true;
    }

    void skipTextBlockLoadHandler(){
        modal.textBox.maxVisibleCharacters = modal.textBox.textInfo.characterCount;
        canSkipTextBlockLoad = false;
    }

    void promptToContinueHandler(){
        canSkipTextBlockLoad = false;
        modal.animator.Play("Continue Enter");
        
    }

    public void promptToContinue(){
        
        continuePromptIsUp = true;
    }

    void dismissModalHandler(){
        modal.animator.Play("Continue Exit");
        
    }

    /// <summary>
    /// Clearing the flag makes further CONFIRM presses do nothing while the exit plays.
    /// </summary>
    public void dismissModal(){
        continuePromptIsUp = false;
        endModalHandler();
    }

    void endModalHandler(){
        modal.animator.Play("Exit");
    }

    /// <summary>
    /// Restores music, time scale, default input and pausing, notifies onModalDismissed, then
    /// clears modal so Update stops polling.
    /// </summary>
    public void endModal(){
        if (MusicController.onPauseMusic != null) {
            MusicController.onPauseMusic(false);
        }
        modal.background.SetActive(false);
        Time.timeScale = GameManager.defaultTimeScale;
        ControllerManager.setInputLayout(WidgetSatchelInputLayout.Joystick.DEFAULT);
        modelBoxIsUp = false;
        HudController.allowPause = true;
        if (onModalDismissed != null) onModalDismissed();
        modal = null;
    }
}
