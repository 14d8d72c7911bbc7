/*
 * Drives a strip of button prompts on the HUD. Start collects every child ButtonPromptController
 * and refreshPrompts gives each one this component's inputLayout, redrawing them whenever the
 * language or the active controller changes. changePrompts either shows a chosen set of prompts
 * and slides the strip into place, or slides it down and then turns every prompt off. appear and
 * disappear move the strip at x = 90 between y = -1160 and y = -950 and switch the Canvas on and
 * off around the motion. preprocessHandler has to fill the cached components first, because
 * several of these paths read them.
 */
using UnityEngine;
using UnityEngine.UI;
using DigitalRuby.Tween;

public class PromptsController : MonoBehaviour, IWidgetSatchelPreprocessable
{
  public ButtonPromptController[] buttonPrompts;

  /// <summary>
  /// Filled by preprocessHandler. disappear and the hide branch of changePrompts read its position
  /// without a null check, so this field has to be set before either one runs.
  /// </summary>
  [HideInInspector] [SerializeField] RectTransform rectTransform;

  [Rewired.ActionIdProperty(typeof(WidgetSatchelInputLayout.Joystick))]
  public int inputLayout;

  [HideInInspector] [SerializeField] Animator animator;

  [HideInInspector] [SerializeField] Canvas canvas;

  [HideInInspector] [SerializeField] LayoutGroupCacher layoutGroupCacher;

  [HideInInspector]
  public bool forceChange = false;

  /// <summary>
  /// Caches the sibling components into hidden serialized fields. It switches the Animator off, so
  /// the Animator only plays after changePrompts turns it back on while time is stopped.
  /// </summary>
  public void preprocessHandler()
  {
    layoutGroupCacher = GetComponent<LayoutGroupCacher>();
    rectTransform = GetComponent<RectTransform>();
    animator = GetComponent<Animator>();
    if (animator)
    {
      animator.enabled = false;
    }

    canvas = GetComponent<Canvas>();
  }

  void Awake()
  {
    // Both events call the same refresh, so a language switch or a controller swap redraws the
    // glyph and text of every prompt.
    Language.onLanguageChange += refreshPrompts;
    ControllerManager.onControllerChanged += refreshPrompts;
  }

  void OnDestroy()
  {
    Language.onLanguageChange -= refreshPrompts;
    ControllerManager.onControllerChanged -= refreshPrompts;
  }

  void Start()
  {
    // Passing true includes inactive children, so the array still holds the prompts that the hide
    // calls switched off. This replaces any array assigned in the Inspector.
    buttonPrompts = GetComponentsInChildren<ButtonPromptController>(true);

    // The strip stays invisible until changePrompts or appear turns the Canvas on.
    if (canvas)
      canvas.enabled = false;

    refreshPrompts();
  }

  public void refreshPrompts()
  {
    for(int a = buttonPrompts.Length - 1; a >= 0; a --)
    {
      buttonPrompts[a].inputLayout = inputLayout;
      buttonPrompts[a].refreshPrompt();
    }

    // Rebuilds the layout in the same frame, so the layout groups take in prompts that were just
    // switched on or off and any change in text width.
    LayoutRebuilder.ForceRebuildLayoutImmediate(gameObject.GetComponent<RectTransform>());
  }

  public void hideAllPrompts()
  {
    for (int a = buttonPrompts.Length - 1; a >= 0; a--)
    {
      buttonPrompts[a].gameObject.SetActive(false);
    }
  }

  public void showAllPrompts()
  {
    for (int a = buttonPrompts.Length - 1; a >= 0; a--)
    {
      buttonPrompts[a].gameObject.SetActive(true);
    }
  }

  public void changePrompts(GameObject[] promptsToShow = null)
  {
    if (canvas)
    {
      canvas.enabled = true;
    }

    // A null argument selects the hide path further down. A non-null one, even an empty array,
    // shows exactly the listed objects.
    if (promptsToShow != null)
    {
      // Every known prompt is switched off first, so only the objects in promptsToShow stay active
      // afterwards.
      for (int a = 0; a < buttonPrompts.Length; a++)
      {
        buttonPrompts[a].gameObject.SetActive(false);
      }

      for (int a = 0; a < promptsToShow.Length; a++)
      {
        promptsToShow[a].SetActive(true);
      }

      refreshPrompts();

      // With timeScale at 0 the Animator's "Change" state plays. Otherwise a tween runs y from -40
      // up to 0 over 0.17 with quartic ease-out.
      if (Time.timeScale == 0)
      {
        if (animator)
        {
          animator.enabled = true;
          animator.Play("Change");
        }
      }
      else
      {
        gameObject.Tween("unscaled_prompts", -40, 0, 0.17f, TweenScaleFunctions.QuarticEaseOut, (t) =>
        {
          if (rectTransform)
            rectTransform.anchoredPosition = new Vector2(0, t.CurrentValue);
        }, (t) =>
        {
          if (rectTransform)
            rectTransform.anchoredPosition = new Vector2(0, 0);
        }).ForceUpdate = true;
      }
      return;
    }

    if (Time.timeScale == 0)
    {
      if (animator)
      {
        animator.enabled = true;
        animator.Play("Hide");
      }
    }
    else
    {
      // Slides from the current y down to -100 over 0.2. The prompts stay visible during the slide
      // and are switched off only in the completion callback.
      gameObject.Tween("unscaled_prompts", rectTransform.anchoredPosition.y, -100, 0.2f, TweenScaleFunctions.QuarticEaseIn, (t) =>
      {
        if (rectTransform)
          rectTransform.anchoredPosition = new Vector2(0, t.CurrentValue);

      }, (t) =>
      {
        if (rectTransform)
        {
          rectTransform.anchoredPosition = new Vector2(0, -100);
          turnOffExistingPrompts();
        }
      }).ForceUpdate = true;
    }
  }

  void turnOffExistingPrompts()
  {
    for (int a = 0; a < buttonPrompts.Length; a++)
    {
      buttonPrompts[a].gameObject.SetActive(false);
    }
  }

  void turnOffAnimator()
  {
    animator.enabled = false;
  }

  /// <summary>
  /// Turns the Canvas on and refreshes before moving, so the prompts already show the right glyphs
  /// as the strip rises from -1160 to -950. The strip refreshes again once it lands.
  /// </summary>
  public void appear(float duration = 0.2f, float delay = 0)
  {
    if (canvas)
      canvas.enabled = true;

    refreshPrompts();

    gameObject.Tween("unscaled_prompts", -1160, -950, duration, TweenScaleFunctions.QuarticEaseOut, (t) =>
    {
      if (rectTransform)
        rectTransform.anchoredPosition = new Vector2(90, t.CurrentValue);

    }, (t) =>
    {
      if (rectTransform)
      {
        rectTransform.anchoredPosition = new Vector2(90, -950);
        refreshPrompts();
      }
    }).ForceUpdate = true;

  }

  /// <summary>
  /// Starts from wherever the strip is now, so calling it partway through appear continues
  /// smoothly. The Canvas turns off only after the strip reaches y = -1160.
  /// </summary>
  public void disappear(float duration = 0.2f)
  {
    gameObject.Tween("unscaled_prompts", rectTransform.anchoredPosition.y, -1160, duration, TweenScaleFunctions.QuarticEaseIn, (t) =>
    {
      if (rectTransform)
        rectTransform.anchoredPosition = new Vector2(90, t.CurrentValue);

    }, (t) =>
    {
      if (rectTransform)
      {
        rectTransform.anchoredPosition = new Vector2(90, -1160);
        refreshPrompts();

        if (canvas)
          canvas.enabled = false;
      }
    }).ForceUpdate = true;
  }
}
