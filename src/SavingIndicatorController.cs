/*
 * Swaps one localized label between its "saving" and "saved" strings and plays the Animator's "up"
 * and "down" states. While a SAVING indicator is up, it blocks pausing and idle prompts. A timer
 * then lowers the indicator and raises SaveOperations.onWriteToDiskComplete.
 */
using UnityEngine;

/// <summary>
/// Shows a "saving" label, then swaps it to "saved". A SAVING indicator reacts to checkpoints
/// on its own.
/// </summary>
public class SavingIndicatorController : MonoBehaviour
{
  public Canvas canvas;
  public LocalizedStringObject savingStringObject;
  public LocalizedStringObject savedStringObject;
  public LocalizedTextController textController;
  public IndicatorType indicatorType;
  public Animator animator;

  public bool indicatorIsUp = false;



  void Awake()
  {
    canvas.enabled = false;

    if(indicatorType == IndicatorType.SAVING)
      SaveOperations.onCheckpoint += indicatorUp;
  }

  void OnDestroy()
  {
    if (indicatorType == IndicatorType.SAVING)
      SaveOperations.onCheckpoint -= indicatorUp;

    // Destroyed while up, the timer skips indicatorDown, so pause and idle prompts are let back here.
    if (indicatorType == IndicatorType.SAVING && indicatorIsUp)
    {
      HudController.allowIdlePrompts(true);
      HudController.allowPause = true;
    }
  }

  public void indicatorUp()
  {
    setSaving();

    animator.Play("up");
    indicatorIsUp = true;


    if (indicatorType == IndicatorType.SAVING)
    {
      HudController.allowIdlePrompts(false);
      HudController.allowPause = false;

      // The delay is 1000 plus 500 times a random step. For example, a step of 3 gives 2500.
      new BrariZo.Timer(1000 + 500 * WidgetSatchelUtilities.randomRumber.Next(1,6), () =>
      {
        // The Unity null check skips indicatorDown when the object has been destroyed. The
        // completion event still fires, so listeners waiting for the write always hear back.
        if (this)
          indicatorDown();

        if (SaveOperations.onWriteToDiskComplete != null)
          SaveOperations.onWriteToDiskComplete();

      }, 1, null, false).start(true);
    }
  }

  public void indicatorDown()
  {
    setSaved();
    animator.Play("down");
    indicatorIsUp = false;

    if (indicatorType == IndicatorType.SAVING)
    {
      HudController.allowIdlePrompts(true);
      HudController.allowPause = true;
    }
  }

  public void setSaving()
  {
    // Calling languageChangeHandler re-renders the text at once with the newly assigned string.
    textController.localizedStringObject = savingStringObject;
    textController.languageChangeHandler();
  }

  public void setSaved()
  {
    textController.localizedStringObject = savedStringObject;
    textController.languageChangeHandler();
  }
}
