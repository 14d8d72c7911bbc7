/*
 * Defines a bot type as an asset made from the editor menu. It holds the bot's sprite and
 * animator, its regular and aggressive move speeds, and stun durations for the wrenched and
 * bounced cases. Flags control stealing from the player, wrenching and magnetizing, and a weight
 * multiplier is included. There are stolen-widget values per difficulty with a sprite, sound clips
 * and a hover color. It holds data only and has no behavior.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Bot", menuName = "Widget Satchel/Bot")]
public class BotObject : ScriptableObject
{
    [Header("Bot")]
    public BotType botType;
    public Sprite botSprite;
    public RuntimeAnimatorController animatorController;

    [Header("Movement and time")]
    public float regularMoveSpeed;
    public float aggressiveMoveSpeed;
    public float wrenchedStunDuration;
    public float bouncedStunDuration;

    [Header("Type-specific values")]
    public bool canStunAndStealFromPlayer;
    public float botWeightMultiplier;
    public bool canBeWrenched;
    public WidgetValue stolenWidgetValueVeryEasy;
    public WidgetValue stolenWidgetValueEasy;
    public WidgetValue stolenWidgetValue;
    public WidgetValue stolenWidgetValueHard;
    public Sprite stolenWidgetSprite;
    public bool canBeMagnetized;

    [Header("Sound Effects")]
    public AudioClip sfxChitteringClip;
    public AudioClip sfxStunnedClip;
    public AudioClip sfxRecoverClip;
    public AudioClip sfxYoinkClip;
    public AudioClip sfxAngerClip;
    public AudioClip sfxWrenchHitClip;

    [Header("Visual config")]
    public Color hoverEffectColor;
}
