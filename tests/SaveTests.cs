/*
 * Checks save persistence from start to finish. A checkpoint writes the slot file and the
 * persistent datastore after a delay, the pause menu rolls unsaved progress back to the last
 * write, and snapshots live in separate files under one slot. Before reading, the tests clear
 * SaveOperations' static caches so the next get reads the file again instead of returning the
 * object already held in memory. Time passes through run, which advances the engine loop by
 * seconds.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SaveTests : GameTest
{
    /// <summary>
    /// Builds the path the tests expect for a slot and snapshot. Enums print by name, so slot A
    /// with snapshot _current gives "GameA_current.satchel" under the persistent data path.
    /// </summary>
    string slotFile(GameDataSlot slot, GameDataSnapshot snapshot)
    {
        return Application.persistentDataPath + "/Game" + slot + snapshot + ".satchel";
    }

    [Fact]
    public void checkpointWritesTheSlotAfterASecondAndAHalf()
    {
        GameManager.currentGameData.widgets = 12;
        GameManager.currentGameData.currentScene = WidgetSatchelScene.level2;
        MischiefManager.earnFeat(FeatType.featVanity);
        GameObject checkpoint = new GameObject("Checkpoint");
        // The checkpoint stays inactive while reflection fills its private sign and animator
        // fields. Its Unity startup callbacks then run only after SetActive(true), once those
        // references exist.
        checkpoint.SetActive(false);
        CheckpointController controller = checkpoint.AddComponent<CheckpointController>();
        controller.enterPointType = EnterPointType.CHECKPOINT_1;
        typeof(CheckpointController).GetField("sign", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(controller, checkpoint.AddComponent<SpriteRenderer>());
        typeof(CheckpointController).GetField("animator", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(controller, checkpoint.AddComponent<Animator>());
        checkpoint.SetActive(true);
        EngineLoop.Step();

        GameObject player = new GameObject("Sprocket") { tag = "Player" };
        // The hero reaches the checkpoint through the trigger message that physics would send. The
        // enter point must change at once, while the file write comes later.
        checkpoint.SendMessage("OnTriggerEnter2D", player.AddComponent<BoxCollider2D>());
        Assert.Equal(EnterPointType.CHECKPOINT_1, GameManager.currentGameData.currentEnterPoint);
        // At 1.4 s there is no slot file yet, and 0.2 s later, at 1.6 s, it exists, so the write
        // must happen between those two times.
        run(1.4f);
        Assert.False(File.Exists(slotFile(GameDataSlot.A, GameDataSnapshot._current)));
        run(0.2f);
        Assert.True(File.Exists(slotFile(GameDataSlot.A, GameDataSnapshot._current)));
        Assert.True(File.Exists(Application.persistentDataPath + "/Persistent.datastore"));

        // A new run reads the slot back from disk.
        SaveOperations.gameDatas_CACHE.Clear();
        SaveOperations.setupGameData();
        GameData loaded = SaveOperations.gameDatas[GameDataSlot.A][GameDataSnapshot._current];
        Assert.Equal(12, loaded.widgets);
        Assert.Equal(WidgetSatchelScene.level2, loaded.currentScene);
        Assert.Equal(EnterPointType.CHECKPOINT_1, loaded.currentEnterPoint);
        Assert.True(loaded.featsEarned[FeatType.featVanity].awarded);
        // Dropping the persistent cache makes getPersistentGameData read the datastore file, which
        // shows the feat was recorded there as well as in the slot.
        SaveOperations.persistentGameData_CACHE = null;
        Assert.True(SaveOperations.getPersistentGameData().featsAwarded.ContainsKey(FeatType.featVanity));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void aFeatEarnedAfterTheCheckpointIsDroppedWhenTheCheckpointIsReloaded()
    {
        // Saves the current state first, so the feat earned next exists only in memory and
        // reloading the checkpoint must discard it.
        SaveOperations.writeGameData(GameManager.currentGameData);
        MischiefManager.earnFeat(FeatType.featVanity);
        GameObject pause = new GameObject("Pause");
        // The pause object is inactive, so the controller method is called directly and none of
        // its startup callbacks run.
        pause.SetActive(false);
        pause.AddComponent<PauseMenuController>().reloadCheckpointGameData();
        Assert.False(GameManager.currentGameData.featsEarned.ContainsKey(FeatType.featVanity));

        SaveOperations.checkpointReached(GameManager.currentGameData, EnterPointType.CHECKPOINT_2);
        run(1.6f);
        SaveOperations.gameDatas_CACHE.Clear();
        Assert.Equal(EnterPointType.CHECKPOINT_2, SaveOperations.getGameData(GameDataSlot.A).currentEnterPoint);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void snapshotsAreSeparateFilesAndDeleteRemovesThemAll()
    {
        GameData game = GameManager.currentGameData;
        game.widgets = 5;
        SaveOperations.writeGameData(game);
        game.widgets = 9;
        // Writing to the _level3 snapshot stores a separate file, yet the live object's snapshot
        // stays _current.
        SaveOperations.writeGameData(game, GameDataSnapshot._level3);
        Assert.Equal(GameDataSnapshot._current, game.snapshot);

        Assert.Equal(5, SaveOperations.getGameData(GameDataSlot.A).widgets);
        GameData level3 = SaveOperations.getGameData(GameDataSlot.A, GameDataSnapshot._level3);
        Assert.Equal(9, level3.widgets);
        Assert.Equal(GameDataSnapshot._level3, level3.snapshot);
        // A loaded copy is not the cached object: changing it leaves the cache alone.
        level3.widgets = 1;
        Assert.Equal(9, SaveOperations.getGameData(GameDataSlot.A, GameDataSnapshot._level3).widgets);

        // Deleting the slot removes every snapshot file and resets the cached entries to fresh
        // data, with newGame set and the widget count back to 0.
        SaveOperations.deleteGameData(GameDataSlot.A);
        Assert.False(File.Exists(slotFile(GameDataSlot.A, GameDataSnapshot._current)));
        Assert.False(File.Exists(slotFile(GameDataSlot.A, GameDataSnapshot._level3)));
        Assert.True(SaveOperations.gameDatas[GameDataSlot.A][GameDataSnapshot._current].newGame);
        Assert.Equal(0, SaveOperations.gameDatas[GameDataSlot.A][GameDataSnapshot._level3].widgets);
    }

    [Fact]
    public void persistentDataRoundTripsThroughItsFile()
    {
        SaveOperations.persistentGameData.shuttlesFabricated.Add(ShuttleClass.Node);
        SaveOperations.writePersistentGameData();
        Assert.True(File.Exists(Application.persistentDataPath + "/Persistent.datastore"));

        SaveOperations.persistentGameData_CACHE = null;
        Assert.Equal(ShuttleClass.Node, Assert.Single(SaveOperations.getPersistentGameData().shuttlesFabricated));
        // After deletion the getter returns an empty record, not the one written above.
        SaveOperations.deletePersistentGameData();
        Assert.Empty(SaveOperations.getPersistentGameData().shuttlesFabricated);
    }

    [Fact]
    public void aSaveFileHoldingAnotherTypeIsRefusedUnbuilt()
    {
        // Fills the slot file with a serialized ArrayList instead of game data; the loader must
        // fail with SerializationException and return nothing.
        using (FileStream file = File.Create(slotFile(GameDataSlot.A, GameDataSnapshot._current)))
            new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(file, new System.Collections.ArrayList());
        Assert.Throws<System.Runtime.Serialization.SerializationException>(() => SaveOperations.getGameData(GameDataSlot.A));
    }
}
