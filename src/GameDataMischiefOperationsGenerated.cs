/*
 * Tracks per-game progress counters and turns them into feats: each event method bumps a counter
 * or set in GameManager.currentGameData and calls earnFeat once a threshold is met. earnFeat
 * records a Feat in the current game, and for global feats also in
 * SaveOperations.persistentGameData, then queues it in cachedFeats and raises onEarnedFeat. Queued
 * feats reach awardFeat only when SaveOperations fires onCheckpoint, unless the caller asks for an
 * immediate award, which also writes the feat into the saved copy on disk. awardFeat marks the
 * feat awarded and, on Steam, triggers the matching achievement.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.Events;
using Steamworks;
using Steamworks.Data;

/// <summary>
/// A closed subclass of the spacepuppy serializable dictionary, mapping each FeatType to a
/// FeatObject.
/// </summary>
[Serializable]
public class FeatsDictionary : com.spacepuppy.Collections.SerializableDictionaryBase<FeatType, FeatObject>{}

/// <summary>
/// All state here is static and shared; counters live on the current GameData so they are saved
/// with it, while cachedFeats exists only in memory.
/// </summary>
public class MischiefManager
{
    public static int numberOfSocksInGame;
    public static int numberOfLevelsOnStation;
    public static int numberOfTerminalsInGame;
    public static WidgetSatchelFeatEvent onEarnedFeat;
    /// <summary>
    /// Loaded once when the type initializes; the as cast yields null if the resource is missing or
    /// of another type, and every threshold check below reads from it.
    /// </summary>
    public static StaticGameValuesObject staticGameValuesObject = Resources.Load("StaticGameValuesObject") as StaticGameValuesObject;

    /// <summary>
    /// Feats earned since the last checkpoint that still wait for awardEarnedFeats;
    /// SaveOperations.setCurrentGameData empties it when another game is selected.
    /// </summary>
    public static List<Feat> cachedFeats = new List<Feat>();
    public static WidgetSatchelBoolEvent onAwardMischief;

    public static bool debugShuttlebayFeats;
    public static bool debugCompletionFeats;

    static MischiefManager()
    {
        numberOfSocksInGame = 30;
        numberOfLevelsOnStation = 7;
        numberOfTerminalsInGame = 16;
        // This subscription ties awarding to checkpoints, but it exists only after MischiefManager
        // has first been touched, since the static constructor runs on first use.
        SaveOperations.onCheckpoint += awardEarnedFeats;
    }

    public static void triedOnSocks(int id)
    {
        // Each sock id counts once and id 40 never counts, so featVanity needs 30 distinct ids
        // other than 40.
        if (!(GameManager.currentGameData.socksTriedOn.Contains(id)) && id != 40)
        {
            GameManager.currentGameData.socksTriedOn.Add(id);

            if (GameManager.currentGameData.socksTriedOn.Count >= numberOfSocksInGame) { earnFeat(FeatType.featVanity); }
        }
    }

    public static void awardMischief(int value, bool forceDisplayIfThresholdMet = false)
    {
        GameManager.currentGameData.mischiefScore += value;

        if (MischiefManager.onAwardMischief != null ) { MischiefManager.onAwardMischief(forceDisplayIfThresholdMet); }


        // Every threshold is tested on each call; earnFeat ignores feats already earned, so
        // crossing a threshold earns its feat once and later calls only log.
        if (GameManager.currentGameData.mischiefScore >= staticGameValuesObject.totalMischiefThreshold) { earnFeat(FeatType.featTotalMischief); }
        if (GameManager.currentGameData.mischiefScore >= staticGameValuesObject.enoughMischiefThreshold) { earnFeat(FeatType.featEnoughMischief); }
        if (GameManager.currentGameData.mischiefScore >= staticGameValuesObject.plentyMischiefThreshold) { earnFeat(FeatType.featPlentyMischief); }
        if (GameManager.currentGameData.mischiefScore >= staticGameValuesObject.partialMischiefThreshold) { earnFeat(FeatType.featPartialMischief); }

    }

    public static void destroyedAFabricator(int level, int fabricator)
    {
        if (!(GameManager.currentGameData.levelsWhereFabricatorsAreDestroyed.Contains(level))) //if this method gets called twice from the same Level AND fabricator
        {
            // Only the level is recorded, so any further fabricator on a listed level adds
            // nothing; featSeriousness needs destructions on 7 distinct levels.
            GameManager.currentGameData.levelsWhereFabricatorsAreDestroyed.Add(level);
            if (GameManager.currentGameData.levelsWhereFabricatorsAreDestroyed.Count >= numberOfLevelsOnStation) { earnFeat(FeatType.featSeriousness); }
        }
    }

    public static void accessedATerminal(string id)
    {
        if (!(GameManager.currentGameData.terminalsAccessed.Contains(id)))
        {
            GameManager.currentGameData.terminalsAccessed.Add(id);
            if (GameManager.currentGameData.terminalsAccessed.Count >= numberOfTerminalsInGame) { earnFeat(FeatType.featPastProspered); }
        }
    }

    public static void botWrenched(int timesWrenched)
    {
        // A first wrench (timesWrenched 0 or 1) counts toward featInstruments; 20 or more earns
        // featImpossible without counting; 2 to 19 change nothing.
        if (timesWrenched <= 1)
        {
            GameManager.currentGameData.botsWrenched += 1;
            if (GameManager.currentGameData.botsWrenched >= 100) { earnFeat(FeatType.featInstruments); }
        }
        else if (timesWrenched >= 20) { earnFeat(FeatType.featImpossible); }
    }

    public static void botNetted()
    {
        GameManager.currentGameData.botsNetted += 1;
        if (GameManager.currentGameData.botsNetted >= 100) { earnFeat(FeatType.featBlockhead); }
    }

    public static void botHoppedUpon(int timesHoppedUpon)
    {
        GameManager.currentGameData.botsBooted += 1;
        if (GameManager.currentGameData.botsBooted >= 100) { earnFeat(FeatType.featPunishment); }
    }

    public static void barrelExploded()
    {
        GameManager.currentGameData.explosionsCaused += 1;
        if (GameManager.currentGameData.explosionsCaused >= staticGameValuesObject.numberOfBarrelsInGame) { earnFeat(FeatType.featNeglect); }
    }

    public static void keyDoorOpened()
    {
        Debug.Log("KeyDoor Opened!");
        GameManager.currentGameData.keyDoorsOpened += 1;
        if (GameManager.currentGameData.keyDoorsOpened >= staticGameValuesObject.numberOfKeyDoorsInGame) { earnFeat(FeatType.featBestWay); }
    }

    public static void mistakeMake()
    {
        // awardImmediately sends this feat to the save file and Steam at once instead of waiting
        // for a checkpoint.
        earnFeat(FeatType.featHatcheth, awardImmediately:true);
    }

    public static void checkFeatsUponReachingShuttlebay()
    {
        // The flag is cleared before the checks, so each feat here depends only on the game data.
        debugShuttlebayFeats = false;
        if (debugShuttlebayFeats || GameManager.currentGameData.gameTimeElapsed < 2400f) { earnFeat(FeatType.featSwift); }
        if (debugShuttlebayFeats || (GameManager.currentGameData.botsWrenched == 0 && GameManager.currentGameData.fabricatedWrenchOnLevel1)) { earnFeat(FeatType.featKindness); }
        if (debugShuttlebayFeats || (GameManager.currentGameData.widgetsCollected <= 50)) { earnFeat(FeatType.featInconvenience);}
    }

    public static void fabricatedAShuttlecraft(ShuttleClass shuttle)
    {
        // Shuttle classes are kept in persistentGameData, so the set spans every save slot; it
        // reaches disk only when writePersistentGameData runs.
        if (!(SaveOperations.persistentGameData.shuttlesFabricated.Contains(shuttle)))
        {
            SaveOperations.persistentGameData.shuttlesFabricated.Add(shuttle);
            // Fires only when the fifth distinct class is added; the Contains guard keeps
            // duplicates from counting.
            if (SaveOperations.persistentGameData.shuttlesFabricated.Count == 5)
            {
                earnFeat(FeatType.featHead, globalFeat: true);
            }
        }
    }

    public static void destroyedAShuttlecraft(ShuttleClass shuttle)
    {
        if (!(SaveOperations.persistentGameData.shuttlesDestroyed.Contains(shuttle)))
        {
            SaveOperations.persistentGameData.shuttlesDestroyed.Add(shuttle);
            if (SaveOperations.persistentGameData.shuttlesDestroyed.Count == 5)
            {
                earnFeat(FeatType.featHand, globalFeat: true);
            }
        }
    }

    public static void checkFeatsUponCompletingTheGame()
    {
        debugCompletionFeats = false;
        if (debugCompletionFeats || GameManager.currentGameData.mischiefScore < staticGameValuesObject.littleMischiefThreshold) { earnFeat(FeatType.featLiquidCenter, awardImmediately:true); }
        if (debugCompletionFeats || GameManager.currentGameData.abandonedShuttle) { earnFeat(FeatType.featHeart, awardImmediately:true); }
        // featsHaveBeenEarned is read after the two checks above, so if either just earned a feat
        // the flag is already true and this one is skipped; it comes only when this game has
        // earned no feat at all.
        if (debugCompletionFeats || GameManager.currentGameData.featsHaveBeenEarned == false) { earnFeat(FeatType.featStevechievement, awardImmediately:true); }
    }

    public static void earnFeat(FeatType featType, bool awardImmediately = false, bool globalFeat = false)
    {
        bool featAlreadyEarned = false;
        if (globalFeat)
        {
            // Global feats are checked against the persistent store, so one earned in any slot is
            // not earned again; other feats are checked per game.
            featAlreadyEarned = (SaveOperations.persistentGameData.globalFeatsEarned.ContainsKey(featType));
        }
        else
        {
            featAlreadyEarned = (GameManager.currentGameData.featsEarned.ContainsKey(featType));
        }

        if (!(featAlreadyEarned))
        {
            Feat feat = new Feat(featType, DateTime.Now);
            // Dictionary.Add throws on an existing key, so a global feat must not already be in
            // this game's featsEarned.
            GameManager.currentGameData.featsEarned.Add(featType, feat);

            if (globalFeat)
            {
                SaveOperations.persistentGameData.globalFeatsEarned.Add(featType, feat);
            }

            Debug.Log("Feat Earned: " + featType);
            // Feats awarded here are still queued below; awardFeat skips the Steam trigger for
            // feats marked awarded, so the checkpoint flush doesn't trigger them twice.
            if (awardImmediately) 
            { 
                awardFeat(feat);
                appendFeatToSaveData(feat, GameManager.currentGameData.gameDataSlot);
            }
            cachedFeats.Add(feat);
            if (MischiefManager.onEarnedFeat != null) { MischiefManager.onEarnedFeat(staticGameValuesObject.feats[featType], awardImmediately); }

            // With 20 feats defined, the 19th earned makes the count 19 and recursively earns
            // featDoorShut as the 20th; that call sees 20, not 19, so the recursion stops.
            GameManager.currentGameData.featsHaveBeenEarned = true;

            //earning enough feats is a feat itself (featDoorShut), I subtract 1 because completionists doesn't count
            if (GameManager.currentGameData.featsEarned.Count == (staticGameValuesObject.feats.Count - 1)) { earnFeat(FeatType.featDoorShut); }

               
        }
        else { Debug.Log("Feat already earned: " + featType); }
    }

    /// <summary>
    /// Copies a feat into the given game data with no dedupe, award or event; Add throws if that
    /// feat type is already there.
    /// </summary>
    public static void preEarnGlobalFeat(Feat feat, GameData gameData)
    {
        gameData.featsEarned.Add(feat.featType, feat);
    }

    public static void awardEarnedFeats()
    {
        // Feats are awarded in the order earned, then the queue is emptied; awardFeat never adds
        // to cachedFeats, so the loop doesn't change the list it walks.
        foreach(Feat feat in cachedFeats)
        {
            Debug.Log("Feat Awarded: " + feat.featType);
            awardFeat(feat);
        }

        cachedFeats.Clear();
    }

    public static void awardFeat(Feat feat)
    {
        // The feat must already be in the current game's featsEarned, or the lookup throws
        // KeyNotFoundException.
        if (GameManager.currentGameData.featsEarned[feat.featType].awarded == false)
        {
            if (SaveOperations.persistentGameData.featsAwarded.ContainsKey(feat.featType) == false) { SaveOperations.persistentGameData.featsAwarded.Add(feat.featType, feat); }
            if (WidgetSatchelPlatform.ecosystem == "Steam")
            {

                if (SteamClient.IsLoggedOn)
                {
                    // The Steam achievement id is the enum member's name, so renaming a FeatType
                    // member changes which achievement fires.
                    Achievement steamFeat = new Achievement(feat.featType.ToString());
                    steamFeat.Trigger(true);
                }
            }
        }
        // Set even when no Steam call was made, so a feat earned while logged off is not triggered
        // by a later checkpoint.
        GameManager.currentGameData.featsEarned[feat.featType].awarded = true;
    }

    public static void appendFeatToSaveData(Feat feat, GameDataSlot gameDataSlot)
    {
        var savedGameData = SaveOperations.getGameData(gameDataSlot); //gets the data from disk (or cache), while leaving current game data intact
        // The feat goes into the on-disk copy, not currentGameData, so the rest of the current
        // game stays unsaved until its next checkpoint; the _current file and the persistent file
        // are then rewritten.
        savedGameData.featsEarned.Add(feat.featType, feat);
        SaveOperations.writeGameData(savedGameData);
        SaveOperations.writePersistentGameData();
    }

}

/// <summary>
/// Serializable so it can travel inside the binary save files; awarded starts false and only
/// awardFeat sets it, and logged holds the local time of earning.
/// </summary>
[Serializable]
public class Feat
{
    public FeatType featType;
    public DateTime logged;
    public bool awarded;

    public Feat(FeatType _featType, DateTime _logged)
    {
        featType = _featType;
        logged = _logged;
        this.awarded = false;
    }
}
