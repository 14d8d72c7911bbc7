/*
 * Shows a banner toast for each feat earned through MischiefManager.onEarnedFeat, with a message
 * that depends on whether the feat was awarded immediately or on reaching a checkpoint. Toasts are
 * spaced out: the first launches at once and each later one waits on a Timer delayed by 3500 times
 * the current toastCount. Only reduceToastCount lowers that count. Language changes re-run
 * updateLayout so the quoted feat name and the banners are rebuilt in the new language.
 */
using BrariZo;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FeatToastController : MonoBehaviour
{
    [Header("Feat Details")]
    public TextMeshProUGUI featText;
    public Image featIcon;

    [Header("RectTransforms")]
    public RectTransform topBanner;
    public RectTransform bottomBanner;

    [Header("Localized Strings")]
    public LocalizedTextController message;
    public LocalizedStringObject messageReachCheckpoint;
    public LocalizedStringObject messageSaving;

    [Header("other")]
    public Canvas canvas;
    public Animator animator;
    /// <summary>
    /// Static, so other code can check whether a toast is showing; launchToast sets it and
    /// toastsComplete clears it.
    /// </summary>
    [HideInInspector] public static bool toastIsUp = false;

    [Header("test")]
    public FeatObject feat;

    /// <summary>
    /// Counts toasts launched and not yet counted down; it sets each new toast's delay.
    /// </summary>
    int toastCount;

    void Awake()
    {
        MischiefManager.onEarnedFeat += launchToast;
        Language.onLanguageChange += updateLayout;
    }

    private void OnDestroy()
    {
        MischiefManager.onEarnedFeat -= launchToast;
        Language.onLanguageChange -= updateLayout;
    }




    void launchToast(object _feat, bool awardImmediately)
    {
        toastIsUp = true;

        if(toastCount == 0)
        {
            actuallyLaunchToast(_feat, awardImmediately);
        }
        else
        {
            // Example: with two toasts already counted, the third waits 3500 × 2 = 7000 timer
            // units before launching.
            Timer timer = new Timer(3500 * toastCount, () => { actuallyLaunchToast(_feat, awardImmediately);});
            timer.start(true);
        }
        toastCount++;
    }

    void actuallyLaunchToast(object _feat, bool awardImmediately)
    {
        feat = (FeatObject)_feat;
        if (featIcon)
        {
            featIcon.sprite = feat.sprite;
        }

        if (awardImmediately)
        {
            if (message)
            {
                message.localizedStringObject = messageSaving;
            }
        }
        else
        {
            if (message)
            {
                message.localizedStringObject = messageReachCheckpoint;
            }

        }

        // The delayed callback may run after this component is destroyed; Unity's overloaded bool
        // check skips the layout update in that case.
        if (this)
        {
            updateLayout();
        }

        if (animator)
        {
            animator.SetTrigger("launchToast");
        }
    }

    void forceRebuildLayout()
    {
        LayoutRebuilder.ForceRebuildLayoutImmediate(topBanner.GetComponent<RectTransform>());
        LayoutRebuilder.ForceRebuildLayoutImmediate(bottomBanner.GetComponent<RectTransform>());
    }

    void reduceToastCount()
    {
        toastCount--;
    }

    void toastsComplete()
    {
        toastIsUp = false;
    }

    /// <summary>
    /// French uses guillemets with a space inside, German low-high quotes, and Japanese, Korean and
    /// traditional Chinese use corner brackets with a space; every other language uses plain double
    /// quotes.
    /// </summary>
    string openQuoteCharacter()
    {
        if(GameManager.currentGameSettings.langauge == LanguageOption.French)
        {
            return "« ";
        }
        else if (GameManager.currentGameSettings.langauge == LanguageOption.German)
        {
            return "„";
        }
        else if (GameManager.currentGameSettings.langauge == LanguageOption.Japanese || GameManager.currentGameSettings.langauge == LanguageOption.Korean || GameManager.currentGameSettings.langauge == LanguageOption.Chinese_traditional)
        {
            return "「 ";
        }
        else
        {
            return "\"";
        }
    }

    string closeQuoteCharacter()
    {
        if (GameManager.currentGameSettings.langauge == LanguageOption.French)
        {
            return " »";
        }
        else if (GameManager.currentGameSettings.langauge == LanguageOption.German)
        {
            return "“";
        }
        else if (GameManager.currentGameSettings.langauge == LanguageOption.Japanese || GameManager.currentGameSettings.langauge == LanguageOption.Korean || GameManager.currentGameSettings.langauge == LanguageOption.Chinese_traditional)
        {
            return " 」";
        }
        else
        {
            return "\"";
        }
    }

    void updateLayout()
    {
        // Refreshes the localized message first, then wraps the feat name in the language's quotes
        // and forces both banners to lay out again so they fit the new text.
        message.languageChangeHandler();
        if (feat)
        {
            featIcon.sprite = feat.sprite;
        }

        if(feat)
        {
            featText.text = openQuoteCharacter() + feat.getCurrentLanguageString(feat.localizedName) + closeQuoteCharacter();
        }
        LayoutRebuilder.ForceRebuildLayoutImmediate(topBanner);
        LayoutRebuilder.ForceRebuildLayoutImmediate(bottomBanner);
    }
}
