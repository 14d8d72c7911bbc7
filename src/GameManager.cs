/*
 * Static hub for the current save data and settings. widgetIncrement clamps the widget count and
 * files the applied amount under a statistic. invokeOnSetWidgetsValue notifies listeners and then
 * maps the count to a satchel weight, whose setter raises its event only on a real change. A scene
 * instance wires the sock, trinket and doohickey delegates to their handlers in Awake, replays
 * owned doohickeys in Start, and clears those delegates in OnDisable.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Rewired;

[SelectionBase] public class GameManager : MonoBehaviour
{
    public static GameData currentGameData;
    public static GameOptions currentGameSettings;

    public static float defaultTimeScale = 1;
    /// <summary>
    /// Upper bound applied by widgetIncrement; the lower bound is zero.
    /// </summary>
    public static int maxWidgets = 1000;

    public static bool timerEnabled = false;

    /// <summary>
    /// Turned off briefly in Start so replayed awards are not added to ownedDoohickies a second
    /// time.
    /// </summary>
    private static bool canAddToOwnedDoohickies = true;

    private static SatchelWeight _satchelWeight;

    public static AudioMixerSnapshot currentMusicSnapshot;

    public delegate void OnSatcheWeightChange (SatchelWeight value);
    public static event OnSatcheWeightChange onSatcheWeightChange;

    public delegate void OnSetWidgetsValue (int value, int previousValue);
    public static event OnSetWidgetsValue onSetWidgetsValue;

    public delegate void OnSocksEvent(int id);

    public static OnSocksEvent onCollectSocks;
    public static OnSocksEvent onEquipSocks;
    public static OnSocksEvent onLoseSocks;

    public delegate void OnCollectTrinket(int id);
    public static OnCollectTrinket onCollectTrinket;

    public delegate void OnAwardDoohickey(DoohickeyType doohickeyType);
    public static OnAwardDoohickey onAwardDoohickey;

    public static WidgetSatchelEvent onClearDoohickeys;

    /// <summary>
    /// Listeners run before the weight is recomputed, so during the callback satchelWeight still
    /// holds the old category.
    /// </summary>
    public static void invokeOnSetWidgetsValue(int value, int previousValue)
    {
        if (onSetWidgetsValue != null)
        {
            onSetWidgetsValue(value, previousValue);
        }

        setSatchelWeightFromWidgetCount(value);
    }

    /// <summary>
    /// Owning the Satchel doohickey raises every threshold: 15 widgets gives SLIGHT with it (10 to
    /// 19) but WEIGHTED without it (10 to 24). A negative value matches no branch and leaves the
    /// weight unchanged.
    /// </summary>
    public static void setSatchelWeightFromWidgetCount(int value)
    {
        if (currentGameData.ownedDoohickies.Contains(DoohickeyType.Satchel))
        {
            if (value == 0)
            {
                satchelWeight = SatchelWeight.EMPTY;
            }
            else if (value >= 1 && value < 10)
            {
                satchelWeight = SatchelWeight.BOUYANT;
            }
            else if (value >= 10 && value < 20)
            {
                satchelWeight = SatchelWeight.SLIGHT;
            }
            else if (value >= 20 && value < 50)
            {
                satchelWeight = SatchelWeight.WEIGHTED;
            }
            else if (value >= 50 && value < 80)
            {
                satchelWeight = SatchelWeight.AMPLE;
            }
            else if (value >= 80 && value < 90)
            {
                satchelWeight = SatchelWeight.HVVVVY;
            }
            else if (value >= 90)
            {
                satchelWeight = SatchelWeight.SOO_HVVVVY;
            }
        }
        else
        {
            if (value == 0)
            {
                satchelWeight = SatchelWeight.EMPTY;
            }
            else if (value >= 1 && value < 5)
            {
                satchelWeight = SatchelWeight.BOUYANT;
            }
            else if (value >= 5 && value < 10)
            {
                satchelWeight = SatchelWeight.SLIGHT;
            }
            else if (value >= 10 && value < 25)
            {
                satchelWeight = SatchelWeight.WEIGHTED;
            }
            else if (value >= 25 && value < 40)
            {
                satchelWeight = SatchelWeight.AMPLE;
            }
            else if (value >= 40 && value < 45)
            {
                satchelWeight = SatchelWeight.HVVVVY;
            }
            else if (value >= 45)
            {
                satchelWeight = SatchelWeight.SOO_HVVVVY;
            }
        }
    }

    /// <summary>
    /// Updates only the count and statistics and raises no event; notifying listeners is done
    /// separately through invokeOnSetWidgetsValue.
    /// </summary>
    public static void widgetIncrement(int incrementAmount, WidgetIncrementType widgetIncrementer)
    {
        int backupWidgets = currentGameData.widgets;
        int hypotheticalWidgetCount = currentGameData.widgets + incrementAmount;

        // Holds the change actually applied after clamping, which is what the statistics record.
        int multiCollectCheck = 0;

        if (hypotheticalWidgetCount <= 0)
        {
            // Example: 3 widgets and an increment of -5 gives -2, so the applied change is -5 -
            // (-2) = -3 and the count becomes 0.
            multiCollectCheck = incrementAmount - hypotheticalWidgetCount;
            hypotheticalWidgetCount = 0;
        }
        else if (hypotheticalWidgetCount > maxWidgets)
        {
            // Example: 990 widgets plus 25 exceeds 1000, so only 10 is applied.
            multiCollectCheck = maxWidgets - backupWidgets;
            hypotheticalWidgetCount = maxWidgets;
        }
        else
        {
            multiCollectCheck = incrementAmount;
        }

        currentGameData.widgets = hypotheticalWidgetCount;

        // A type other than the four checked below changes the count but no statistic.
        if (widgetIncrementer == WidgetIncrementType.COLLECTED)
        {
            currentGameData.widgetsCollected += multiCollectCheck;
            return;
        }

        if (widgetIncrementer == WidgetIncrementType.LOST_TO_BOT)
        {
            // Losses arrive as negative amounts and are negated, so losing 3 adds 3 to
            // widgetsLost; the fabricator case does the same.
            currentGameData.widgetsLost += -1 * multiCollectCheck;
            return;
        }

        if (widgetIncrementer == WidgetIncrementType.RECOVERED_FROM_BOT)
        {
            currentGameData.widgetsRecovered += multiCollectCheck;
            return;
        }

        if (widgetIncrementer == WidgetIncrementType.FED_TO_FABRICATOR)
        {
            currentGameData.widgetsFedToFabricators += -1 * multiCollectCheck;
            return;
        }
    }

    public static SatchelWeight satchelWeight
    {
        get {
            return _satchelWeight;
        }
        set
        {
            // don't call upon the event if nothing has really changed
            if (_satchelWeight != value)
            {
                _satchelWeight = value;

                if (onSatcheWeightChange != null)
                {
                    onSatcheWeightChange(_satchelWeight);
                }
            }
        }
    }

    /// <summary>
    /// Setting goes through the satchelWeight setter, so the change-only event rule still applies.
    /// </summary>
    public static int satchelWeightInt
    {
        get
        {
            return (int)satchelWeight;
        }
        set
        {
            satchelWeight = (SatchelWeight)value;
        }
    }

    public static void collectSocksHandler(int id)
    {
        // An existing entry is left alone even when it is false, so a sock marked lost stays lost
        // here.
        if (!currentGameData.socksCollectionStatus.ContainsKey(id))
        {   
            currentGameData.socksCollectionStatus.Add(id, true); // not ordinarily discoverable socks go in the dictionary here
        }
    }

    public static void equipSocksHandler(int id)
    {
        currentGameData.currentEquippedSocks = id;
    }

    public static void loseSocksHandler(int id)
    {
        // The indexer adds the id if absent, otherwise overwrites it with false.
        currentGameData.socksCollectionStatus[id] = false;
    }

    public static void collectTrinketHandler(int id)
    {
        if (!currentGameData.trinketCollectionStatus.ContainsKey(id))
        {
            currentGameData.trinketCollectionStatus.Add(id, true); // Not ordinarily discoverable trinkets go in the dictionary here
        }
    }

    static void awardDoohickeyHandler (DoohickeyType doohickeyType)
    {
        if (canAddToOwnedDoohickies)
        {
            currentGameData.ownedDoohickies.Add(doohickeyType);
        }
    }

    static void clearDoohickeysHandler()
    {
        currentGameData.ownedDoohickies.Clear();
    }

    private void Awake()
    {
        onCollectSocks += collectSocksHandler;
        onEquipSocks += equipSocksHandler;
        onLoseSocks += loseSocksHandler;
        onCollectTrinket += collectTrinketHandler;
        onAwardDoohickey += awardDoohickeyHandler;
        onClearDoohickeys += clearDoohickeysHandler;
    }

    private void Start()
    {
        // Re-broadcasts each owned doohickey to every subscriber; the flag keeps the handler from
        // adding to the collection being enumerated.
        foreach (DoohickeyType doohickeyType in currentGameData.ownedDoohickies)
        {
            canAddToOwnedDoohickies = false;
            onAwardDoohickey(doohickeyType);
            canAddToOwnedDoohickies = true;
        }
    }

    /// <summary>
    /// Nulls these six delegates outright, dropping subscribers added by other objects too;
    /// onSetWidgetsValue and onSatcheWeightChange keep theirs.
    /// </summary>
    private void OnDisable()
    {
        onCollectSocks = null;
        onEquipSocks = null;
        onLoseSocks = null;
        onCollectTrinket = null;
        onAwardDoohickey = null;
        onClearDoohickeys = null;
    }
}
