using DigitalRuby.Tween;
using BrariZo;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// <para>Controls the HUD display for showing the satchel weight</para>
/// </summary>
public class HUDSatchelWeightController : MonoBehaviour
{
    private Animator animator;
    /// <summary>
    /// <para>The display will tie back to the frame for the selected weight type</para>
    /// </summary>
    [SerializeField] private Image frame;
    /// <summary>
    /// <para>This is the weight value display</para>
    /// </summary>
    [SerializeField] private TextMeshProUGUI textField;
    /// <summary>
    /// <para>The light color string</para>
    /// </summary>
    [SerializeField] private Color lightStringColor;
    /// <summary>
    /// <para>The light frame color</para>
    /// </summary>
    [SerializeField] private Color lightFrameColor;
    /// <summary>
    /// <para>The heavy string color</para>
    /// </summary>
    [SerializeField] private Color heavyStringColor;
    /// <summary>
    /// <para>The heavy frame color</para>
    /// </summary>
    [SerializeField] private Color heavyFrameColor;
    /// <summary>
    /// <para>Indicates what the next color frame will be</para>
    /// </summary>
    private Color nextFrameColor;
    /// <summary>
    /// <para>Indicates what the next text color frame will be</para>
    /// </summary>
    private Color nextTextColor;

    /// <summary>
    /// <para>The image display to display the weight of the satchel</para>
    /// </summary>
    [Header("Sprites")]
    [SerializeField] private Image image;
    /// <summary>
    /// <para>Indicates the next sprite that will be used</para>
    /// </summary>
    private Sprite nextSprite;
    /// <summary>
    /// <para>The sprite for "none"</para>
    /// </summary>
    [SerializeField] private Sprite spriteEmpty;
    [SerializeField] private Sprite spriteBuoyant;
    /// <summary>
    /// <para>The sprite for "Little"</para>
    /// </summary>
    [SerializeField] private Sprite spriteSlight;
    /// <summary>
    /// <para>The sprite for "Plenty"</para>
    /// </summary>
    [SerializeField] private Sprite spriteLaden;
    /// <summary>
    /// <para>The sprite for "Ample"</para>
    /// </summary>
    [SerializeField] private Sprite spriteAmple;
    /// <summary>
    /// <para>The sprite for "HvvvvyY", may have had a typo</para>
    /// </summary>
    [SerializeField] private Sprite spriteHvvvvy;
    [SerializeField] private Sprite spriteSooHvvvvy;
    [SerializeField] private Image sooHvvvvyLeftFrame;
    [SerializeField] private Image sooHvvvvyRightFrame;

    /// <summary>
    /// <para>The text display, used mainly for localization purposes</para>
    /// </summary>
    [Header("Strings")]
    [SerializeField] private LocalizedTextController textController;
    /// <summary>
    /// <para>Indicates the next localized string object</para>
    /// </summary>
    private LocalizedStringObject nextString;
    /// <summary>
    /// <para>The string for "none"</para>
    /// </summary>
    [SerializeField] private LocalizedStringObject stringEmpty;
    [SerializeField] private LocalizedStringObject stringBuoyant;
    /// <summary>
    /// <para>The string for "LITTLE" (which is called "Little" in the game)</para>
    /// </summary>
    [SerializeField] private LocalizedStringObject stringSlight;
    /// <summary>
    /// <para>The string for "PLENTY"</para>
    /// </summary>
    [SerializeField] private LocalizedStringObject stringLaden;
    /// <summary>
    /// <para>The string for "Ample"</para>
    /// </summary>
    [SerializeField] private LocalizedStringObject stringAmple;
    /// <summary>
    /// <para>A string for being too heavy to move</para>
    /// </summary>
    [SerializeField] private LocalizedStringObject stringHvvvvy;
    /// <summary>
    /// <para>A string for being far too heavy</para>
    /// </summary>
    [SerializeField] private LocalizedStringObject stringSooHvvvvy;

    private int currentSatchelWeightInt;

    public RectTransform rectTransform;
    

    private SatchelWeight nextWeight;
    private void Awake()
    {
        // The starting weight is taken before subscribing, so the first change is compared against
        // the real current weight.
        currentSatchelWeightInt = GameManager.satchelWeightInt;
        animator = GetComponent<Animator>();
        GameManager.onSatcheWeightChange += updateHUDSatchelWeight;
        // The display is drawn once at Awake with no animation. Later changes go through the
        // animator.
        changeHUDSatchelWeight();
    }
    private void OnDestroy()
    {
        GameManager.onSatcheWeightChange -= updateHUDSatchelWeight;
    }
    /// <summary>
    /// <para>The event to call when the satchel weight is updated. Will cause the display to change</para>
    /// </summary>
    /// <param name="value">Represents the satchel weight value for the HUD to display</param>
    public void updateHUDSatchelWeight(SatchelWeight value)
    {
        // Comparing the enum's integer values assumes heavier weights have higher values. When the
        // value is equal, no animation plays but the next state is still staged.
        if (currentSatchelWeightInt < (int)value)
        {//Indicates heavier
            animator.Play("ChangeSatchelWeightHeavy", -1, 0f);
        }
        else if (currentSatchelWeightInt > (int)value)
        {//Indicates lighter
            animator.Play("ChangeSatchelWeightLight", -1, 0f);
        }
        currentSatchelWeightInt = (int)value;
        // This only stages the sprite, string and colours; changeHUDSatchelWeight applies them,
        // presumably from the animation.
        setNextHUDSatchelWeight(value);
    }
    public void setNextHUDSatchelWeight(SatchelWeight satchelWeight)
    {
        nextWeight = satchelWeight;
        // The light colours are the default, and only the two heaviest weights override them. A
        // value not listed here leaves the previous sprite and string.
        nextFrameColor = lightFrameColor;
        nextTextColor = lightStringColor;
        if (satchelWeight == SatchelWeight.EMPTY)
        {
            nextSprite = spriteEmpty;
            nextString = stringEmpty;
        }
        else if (satchelWeight == SatchelWeight.BOUYANT)
        {
            nextSprite = spriteBuoyant;
            nextString = stringBuoyant;
        }
        else if (satchelWeight == SatchelWeight.SLIGHT)
        {
            nextSprite = spriteSlight;
            nextString = stringSlight;
        }
        else if (satchelWeight == SatchelWeight.WEIGHTED)
        {
            nextSprite = spriteLaden;
            nextString = stringLaden;
        }
        else if (satchelWeight == SatchelWeight.AMPLE)
        {
            nextSprite = spriteAmple;
            nextString = stringAmple;
        }
        else if (satchelWeight == SatchelWeight.HVVVVY)
        {
            nextFrameColor = heavyFrameColor;
            nextTextColor = heavyStringColor;
            nextSprite = spriteHvvvvy;
            nextString = stringHvvvvy;
        }
        else if (satchelWeight == SatchelWeight.SOO_HVVVVY)
        {
            nextFrameColor = heavyFrameColor;
            nextTextColor = heavyStringColor;
            nextSprite = spriteSooHvvvvy;
            nextString = stringSooHvvvvy;
        }
    }
    public void changeHUDSatchelWeight()
    {
        // The next state is read again from GameManager.satchelWeight, not from the value staged
        // by the event, so the two must agree when this runs.
        setNextHUDSatchelWeight(GameManager.satchelWeight);
        if (nextWeight == SatchelWeight.SOO_HVVVVY)
        {
            // The heaviest weight swaps the single frame for left and right frames, so frame.color
            // is only set when the single frame is shown.
            sooHvvvvyLeftFrame.enabled = true;
            sooHvvvvyRightFrame.enabled = true;
            frame.enabled = false;
        }
        else
        {
            sooHvvvvyLeftFrame.enabled = false;
            sooHvvvvyRightFrame.enabled = false;
            frame.enabled = true;

            frame.color = nextFrameColor;
        }
        image.sprite = nextSprite;
        textField.color = nextTextColor;
        textController.localizedStringObject = nextString;
        // Calling this forces the new string to display in the current language at once.
        textController.languageChangeHandler();
    }
}
