/*
 * Holds the state of one save: scene and entry point, timers, collection and progress counters,
 * owned doohickeys, and per-object status maps keyed by Guid. The widgets property clamps every
 * assignment and reports it through GameManager before storing it. The constructor gives the
 * starting sock and adds one more sock chosen by platform name. It then replays the feats already
 * held in SaveOperations.persistentGameData onto the new instance, so that data must be loaded
 * before any GameData is built.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable CS0618

[Serializable]
public class GameData
{
    [HideInInspector]
    public GameDataSlot gameDataSlot;

    [HideInInspector]
    public bool newGame = true;

    [Header("Level")]
    public WidgetSatchelScene currentScene;
    public EnterPointType currentEnterPoint;

    [Header("Time")]
    public float realTimeElapsed;
    public int checkpointReloads;
    public float gameTimeElapsed;

    [Header("Cutscenes")]
    public List<WidgetSatchelScene> cutscenesSeen = new List<WidgetSatchelScene>();
    public List<int> socksTriedOn = new List<int>();
    public List<int> levelsWhereFabricatorsAreDestroyed = new List<int>();

    public Dictionary<FeatType, Feat> featsEarned = new Dictionary<FeatType, Feat>();

    [SerializeField]
    private int _widgets;
    public int widgets {
        get {
            return this._widgets;
        }
        set {
            // Clamps to the range 0..GameManager.maxWidgets, so setting -5 stores 0 and anything
            // above the maximum stores the maximum. The handler gets the clamped new value and the
            // old value; because the field is written afterwards, reading widgets inside the
            // handler still returns the old count.
            int valueClamped = Mathf.Clamp(value, 0, GameManager.maxWidgets);
            GameManager.invokeOnSetWidgetsValue(valueClamped, this._widgets);
            this._widgets = valueClamped;
        }
    }
    [Header("Widgets")]
    public int widgetsCollected;
    public int widgetsLost;
    public int widgetsRecovered;
    public int widgetsFedToFabricators;

    [Header("Doohickies")]
    public List<DoohickeyType> ownedDoohickies = new List<DoohickeyType>();

    [Header("Mischief")]
    public int totalJumps;
    public int totalDucks;
    public int totalSwats;
    public int mechanismsToggled;
    public int explosionsCaused;
    public int keyDoorsOpened;
    public int botsWrenched;
    public int botsNetted;
    public int botsBooted;
    public int junkInterferedWith;
    public int mischiefScore;
    public bool fabricatedWrenchOnLevel1;
    public bool featsHaveBeenEarned;
    public bool gameCompleted;
    public bool abandonedShuttle;

    [Range(0, 40)]
    public int currentEquippedSocks = 1;
    public Dictionary<int, bool> socksCollectionStatus = new Dictionary<int, bool>();
    public Dictionary<int, bool> trinketCollectionStatus = new Dictionary<int, bool>();
    public List<string> terminalsAccessed = new List<string>();
    public Dictionary<System.Guid, bool> levelWidgetsStatus = new Dictionary<System.Guid, bool>();
    public Dictionary<System.Guid, Status> levelObjectsStatus = new Dictionary<System.Guid, Status>();

    public GameDataSnapshot snapshot;

    public ShuttleClass shuttleEscapedOn = ShuttleClass.NONE;

    public GameData(GameDataSlot _gameDataSlot = GameDataSlot.NEW, GameDataSnapshot _gameDataSnapshot = GameDataSnapshot._current)
    {
        this.gameDataSlot = _gameDataSlot;
        this.snapshot = _gameDataSnapshot;

        this.socksCollectionStatus.Add(1, true);
        this.socksTriedOn.Add(1);

        if (WidgetSatchelPlatform.name == "Switch") {
            this.socksCollectionStatus.Add(41, true);
        }
        if (WidgetSatchelPlatform.name == "PS4") {
            this.socksCollectionStatus.Add(42, true);
        }
        if (WidgetSatchelPlatform.name == "Xbox One") {
            this.socksCollectionStatus.Add(43, true);
        }

        // Dereferences SaveOperations.persistentGameData, so a null there throws here; each global
        // feat is passed to MischiefManager together with this instance.
        foreach(KeyValuePair<FeatType,Feat> feat in SaveOperations.persistentGameData.globalFeatsEarned) {
            MischiefManager.preEarnGlobalFeat(feat.Value, this);
        }
    }
}
