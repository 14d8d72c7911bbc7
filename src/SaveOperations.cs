/*
 * Loads and saves game progress with BinaryFormatter under Application.persistentDataPath: one
 * file per save slot and snapshot, plus one persistent file shared by all slots. gameDatas holds
 * the live GameData objects for every slot and snapshot, while the _CACHE fields hold copies
 * rebuilt from the bytes last written, so later loads can skip the disk; reads from the cache hand
 * back deep copies. setupGameData must run before anything indexes gameDatas or walks
 * snapshotNames. checkpointReached ties the pieces together by firing onCheckpoint and then,
 * through a timer, writing the current and snapshot files and the persistent file.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.Events;
using Steamworks;


public class SaveOperations
{
	public static WidgetSatchelEvent onWriteToDiskComplete;

	/// <summary>
	/// Live objects by slot, then snapshot; setupGameData fills all four slots with all seven
	/// snapshots.
	/// </summary>
	public static Dictionary<GameDataSlot, Dictionary<GameDataSnapshot, GameData>> gameDatas = new Dictionary<GameDataSlot, Dictionary<GameDataSnapshot, GameData>>();
	/// <summary>
	/// Filled only by writes, never by reads from disk, so an entry exists only once that slot and
	/// snapshot have been written while the game runs; deleteGameData removes a slot.
	/// </summary>
	public static Dictionary<GameDataSlot, Dictionary<GameDataSnapshot, GameData>> gameDatas_CACHE = new Dictionary<GameDataSlot, Dictionary<GameDataSnapshot, GameData>>();
	private static Dictionary<GameDataSnapshot, GameData> gameDataA;
	private static Dictionary<GameDataSnapshot, GameData> gameDataB;
	private static Dictionary<GameDataSnapshot, GameData> gameDataC;
	public static Dictionary<GameDataSnapshot, GameData> gameDataNEW;
	private static Dictionary<GameDataSnapshot, GameData> gameDataA_CACHE;
	private static Dictionary<GameDataSnapshot, GameData> gameDataB_CACHE;
	private static Dictionary<GameDataSnapshot, GameData> gameDataC_CACHE;
	public static Dictionary<GameDataSnapshot, GameData> gameDataNEW_CACHE;

	/// <summary>
	/// The in-memory persistent data that writePersistentGameDataStandalone serializes;
	/// MischiefManager adds global feats and shuttle classes to it directly.
	/// </summary>
	public static PersistentGameData persistentGameData;
	public static PersistentGameData persistentGameData_CACHE;

	public static bool gameDataHasBeenSetup = false;
	/// <summary>
	/// Fixed order of the seven snapshots; null until setupGameData first runs, and
	/// getGameDataWithSnapshots fails without it.
	/// </summary>
	public static GameDataSnapshot[] snapshotNames;

	public static void setupGameData()
	{
		// Only the snapshot list is built once; the rest of the method rereads the persistent data
		// and every slot on each call, replacing the live objects.
		if (!(gameDataHasBeenSetup))
		{

			snapshotNames = new GameDataSnapshot[]{GameDataSnapshot._current,
													GameDataSnapshot._level1,
													GameDataSnapshot._level2,
													GameDataSnapshot._level3,
													GameDataSnapshot._level4,
													GameDataSnapshot._level5,
													GameDataSnapshot._complete};

			gameDataHasBeenSetup = true;
		}
		persistentGameData = getPersistentGameData();
		gameDataA = getGameDataWithSnapshots(GameDataSlot.A);
		gameDataB = getGameDataWithSnapshots(GameDataSlot.B);
		gameDataC = getGameDataWithSnapshots(GameDataSlot.C);
		gameDataNEW = getGameDataWithSnapshots(GameDataSlot.NEW);

		// Cleared first because Dictionary.Add throws on a key already present.
		gameDatas.Clear();
		gameDatas.Add(GameDataSlot.A, gameDataA);
		gameDatas.Add(GameDataSlot.B, gameDataB);
		gameDatas.Add(GameDataSlot.C, gameDataC);
		gameDatas.Add(GameDataSlot.NEW, gameDataNEW);

	}
	public static Dictionary<GameDataSnapshot, GameData> getGameDataWithSnapshots(GameDataSlot gameDataSlot)
	{
		Dictionary<GameDataSnapshot, GameData> gameDatas = new Dictionary<GameDataSnapshot, GameData>();
		// One load per snapshot, each from cache or disk, or a fresh GameData where neither has
		// it.
		for (int i = 0; i < snapshotNames.Length; i++)
		{
			gameDatas[snapshotNames[i]] = getGameData(gameDataSlot, snapshotNames[i]);
		}
		return gameDatas;
	}
	public static GameData getGameData(GameDataSlot gameDataSlot, GameDataSnapshot snapshot = GameDataSnapshot._current)
	{
		// Both slot and snapshot must be cached; a slot written only at _current still loads its
		// other snapshots from disk.
		if (gameDatas_CACHE.ContainsKey(gameDataSlot) && gameDatas_CACHE[gameDataSlot].ContainsKey(snapshot))
		{
			//deep copy a previously saved gameDataDictionary item to ensure there is no mutation (don't write cache directly over)
			var formatter = new BinaryFormatter();
			var stream = new MemoryStream();
			formatter.Serialize(stream, gameDatas_CACHE[gameDataSlot][snapshot]);
			Debug.Log("Loading gameData " + gameDataSlot.ToString() + ":" + snapshot.ToString() + " from CACHE.");
			stream.Seek(0, SeekOrigin.Begin);
			return (GameData)formatter.Deserialize(stream);
		}
		return getGameDataStandalone(gameDataSlot, snapshot);
	}
	/// <summary>
	/// Looks only at the file on disk, never at the cache.
	/// </summary>
	public static bool checkForGameData(GameDataSlot gameDataSlot, GameDataSnapshot snapshot = GameDataSnapshot._current)
	{
		return checkForGameDataStandalone(gameDataSlot, snapshot);
	}
	public static PersistentGameData getPersistentGameData()
	{
		var cachedPersistentGameData = persistentGameData_CACHE; //file hasn't been read for persistentGameData yet so try one first
		if (cachedPersistentGameData != null)
		{
			//deep copy a previously saved persistentGameData to ensure there is no mutation (don't write cache directly over)
			var formatter = new BinaryFormatter();
			var stream = new MemoryStream();
			formatter.Serialize(stream, cachedPersistentGameData);
			Debug.Log("Loading persistentGameData from CACHE.");
			stream.Seek(0, SeekOrigin.Begin);
			return (PersistentGameData)formatter.Deserialize(stream);
		}
		return getPersistentGameDataStandalone();
	}
	public static GameData getGameDataStandalone(GameDataSlot gameDataSlot, GameDataSnapshot snapshot = GameDataSnapshot._current)
	{
		// The binder limits which types the file may build; a file naming any other type makes
		// Deserialize throw SerializationException, which reaches the caller.
		var formatter = new BinaryFormatter { Binder = new SaveFileBinder() };
		// Enum names form the file name: slot A at snapshot _level1 gives GameA_level1.satchel.
		string path = Application.persistentDataPath + "/Game" + gameDataSlot.ToString() + snapshot.ToString() + ".satchel";

        // A missing file yields a new GameData for that slot and snapshot rather than null.
        if (File.Exists(path))
        {        	
	        using var stream = File.Open(path, FileMode.Open, FileAccess.Read);
	        var gameData = (GameData)formatter.Deserialize(stream);
	        stream.Close();
	        Debug.Log("Loading gameData " + gameDataSlot.ToString() + ":" + snapshot.ToString() + " from DISK.");
	        return gameData;        
        }
		else { return new GameData(gameDataSlot, snapshot); }
	}

	public static bool checkForGameDataStandalone(GameDataSlot gameDataSlot, GameDataSnapshot snapshot = GameDataSnapshot._current)
	{
		string path = Application.persistentDataPath + "/Game" + gameDataSlot.ToString() + snapshot.ToString() + ".satchel";
		
		if (File.Exists(path))
		{
			return true;
		}
		return false;
	}

	public static PersistentGameData getPersistentGameDataStandalone()
	{
		var formatter = new BinaryFormatter { Binder = new SaveFileBinder() };
        // A single file shared by every slot; without it a new PersistentGameData is returned.
        string path = Application.persistentDataPath + "/Persistent.datastore";
        
        if (File.Exists(path))
        {        	
	        using var stream = File.Open(path, FileMode.Open, FileAccess.Read);
	        var persistentGameData = (PersistentGameData)formatter.Deserialize(stream);
	        stream.Close();
	        return persistentGameData;        
        }
		else { return new PersistentGameData(); }
	}

	public static GameData getGameDataSwitch(GameDataSlot gameDataSlot, GameDataSnapshot snapshot = GameDataSnapshot._current)
	{
		return null;
	}
	public static bool checkForGameDataSwitch(GameDataSlot gameDataSlot, GameDataSnapshot snapshot = GameDataSnapshot._current)
	{
		return false;
	}
	public static PersistentGameData getPersistentGameDataSwitch()
	{
		return null;
	}
	
	public static GameData getGameDataPS4(GameDataSlot gameDataSlot, GameDataSnapshot snapshot = GameDataSnapshot._current)
	{
		return new GameData(gameDataSlot, GameDataSnapshot._current);

	}
	public static PersistentGameData getPersistentGameDataPS4()
	{
		return new PersistentGameData();
	}

	public static GameData getGameDataXboxOne(GameDataSlot gameDataSlot, GameDataSnapshot snapshot = GameDataSnapshot._current)
	{
		return new GameData(gameDataSlot, GameDataSnapshot._current);
	}

	public static PersistentGameData getPersistentGameDataXboxOne()
	{
		return new PersistentGameData();
	}



	public static void writeGameData(GameData gameData, GameDataSnapshot snapshotToSaveTo = GameDataSnapshot._current)
	{
		//if snapshot is passed as an argument, the _current save will simply be skipped.

		//save off the current gameData.snapshot so we can reload our cache using the right index
		var currentSnapshot = gameData.snapshot;
		
		//always write the current game as the current game data
		if (snapshotToSaveTo != GameDataSnapshot._current) { gameData.snapshot = snapshotToSaveTo; }

		//always write the game out to cache to prepare it to be loaded into play
		if (!(gameDatas_CACHE.ContainsKey(gameData.gameDataSlot))) { gameDatas_CACHE.Add(gameData.gameDataSlot, new Dictionary<GameDataSnapshot, GameData>()); }


		// gameData.snapshot already holds the target, so the written bytes carry it: a _current
		// game saved to _level2 in slot A writes GameA_level2.satchel whose data says _level2, and
		// the object is switched back to _current afterwards.
		writeGameDataStandalone(gameData, snapshotToSaveTo);

		//restore the old snapshot in the event that we were saving to a snapshot and not in fact saving to the current file
		//in this case, we leave the _current data as whatever it was when saveData to the datastore happens
		if (snapshotToSaveTo != GameDataSnapshot._current) { gameData.snapshot = currentSnapshot; }
		// Needs setupGameData to have added the slot; the live object itself, not a copy, is
		// stored under the target snapshot.
		gameDatas[gameData.gameDataSlot][snapshotToSaveTo] = gameData;
	}

	public static void writePersistentGameData()
	{
		// Chooses the writer by WidgetSatchelPlatform.name; a name matching none of the four only
		// logs.
		if (WidgetSatchelPlatform.name == "Standalone") { writePersistentGameDataStandalone(); }
		else if (WidgetSatchelPlatform.name == "Switch") { }
		else if (WidgetSatchelPlatform.name == "PS4") { writePersistentGameDataPS4(); }
		else if (WidgetSatchelPlatform.name == "Xbox One") { writePersistentGameDataXboxOne(); }
		else { Debug.Log("NULL!"); }
	}

	public static void writeGameDataStandalone(GameData gameData, GameDataSnapshot snapshot = GameDataSnapshot._current)
	{
		var formatter = new BinaryFormatter();
        // FileMode.Create truncates an existing file, so each write replaces the whole save; the
        // cache's slot dictionary must already exist, which writeGameData ensures.
        var stream = File.Open(Application.persistentDataPath + "/Game" + gameData.gameDataSlot.ToString() + snapshot.ToString() + ".satchel", FileMode.Create, FileAccess.ReadWrite);

		////deep copy to stop sharing a pointer making it act like a reTransform
		//write object to chosen stream so the following line doesn't yield a pointer to the original object
		formatter.Serialize(stream, gameData);
		stream.Seek(0, SeekOrigin.Begin);
		//write deserialized stream back to memory
		gameDatas_CACHE[gameData.gameDataSlot][snapshot] = (GameData)formatter.Deserialize(stream);
		//fully dispose of stream
        stream.Close();
        
        Debug.Log("SaveData " + gameData.gameDataSlot + " saved to disk.");
	}

	public static void writePersistentGameDataStandalone()
	{
		var formatter = new BinaryFormatter();
        // Replaces the whole persistent file, as the game-data writer does for its file.
        var stream = File.Open(Application.persistentDataPath + "/Persistent.datastore", FileMode.Create, FileAccess.ReadWrite);

		//use this opportunity to update the cache while we're deep copying - must have both the disk AND cache in sync
		formatter.Serialize(stream, persistentGameData);
		stream.Seek(0, SeekOrigin.Begin);
		persistentGameData_CACHE = (PersistentGameData)formatter.Deserialize(stream);
        stream.Close();
        
        Debug.Log("PersistentSaveData saved to disk."); 
	}

	private static bool writeGameDataSwitch(GameData gameData, GameDataSnapshot snapshot = GameDataSnapshot._current)
	{
		return true;
	}

	private static bool writePersistentGameDataSwitch()
	{
		return true;
	}

	public static void writeGameDataPS4(GameData gameData, GameDataSnapshot snapshot = GameDataSnapshot._current)
	{
	}

	public static void writePersistentGameDataPS4()
	{
	}

	public static void writeGameDataXboxOne(GameData gameData, GameDataSnapshot snapshot = GameDataSnapshot._current)
	{
	}

	public static void writePersistentGameDataXboxOne()
	{
	}


	public static void deleteGameData(GameDataSlot gameDataSlot)
	{

		//wipe cachefile to allow writes to "new" files because of cache
		gameDatas_CACHE.Remove(gameDataSlot);
		deleteGameDataStandalone(gameDataSlot, GameDataSnapshot._current);
		deleteGameDataStandalone(gameDataSlot, GameDataSnapshot._level1);
		deleteGameDataStandalone(gameDataSlot, GameDataSnapshot._level2);
		deleteGameDataStandalone(gameDataSlot, GameDataSnapshot._level3);
		deleteGameDataStandalone(gameDataSlot, GameDataSnapshot._level4);
		deleteGameDataStandalone(gameDataSlot, GameDataSnapshot._level5);
		deleteGameDataStandalone(gameDataSlot, GameDataSnapshot._complete);
		// With the cache entry and all seven files gone, the reload finds nothing and stores a
		// fresh GameData for each snapshot of the slot.
		gameDatas[gameDataSlot] = getGameDataWithSnapshots(gameDataSlot);
	}

	public static void deletePersistentGameData(bool deleteGameDatasToo = false)
	{
		// The four slots are wiped before the shared file.
		if (deleteGameDatasToo)
		{
			deleteGameData(GameDataSlot.A);
			deleteGameData(GameDataSlot.B);
			deleteGameData(GameDataSlot.C);
			deleteGameData(GameDataSlot.NEW);
		}
		
		deletePersistentGameDataStandalone();
	}

	private static void deleteGameDataStandalone(GameDataSlot gameDataSlot, GameDataSnapshot snapshot)
	{
		string path = Application.persistentDataPath + "/Game" + gameDataSlot.ToString() + snapshot.ToString() + ".satchel";

        // A missing file only logs and doesn't throw, so deleting an empty slot's snapshots is
        // fine.
        if (File.Exists(path))
        {
	        // Delete the file.
            File.Delete(path);
            Debug.Log("Game Data " + gameDataSlot + " (" + snapshot + ") deleted from disk.");
        }
        else { Debug.Log("Game Data " + gameDataSlot + " (" + snapshot + ") doesn't exist, can't delete. Doing nothing instead."); }
	}

	private static void deletePersistentGameDataStandalone()
	{
		string path = Application.persistentDataPath + "/Persistent.datastore";

        if (File.Exists(path))
        {
    	    // Delete the file.
            File.Delete(path);
            Debug.Log("Persitent Game Data deleted from disk.");
        }
        else { Debug.Log("Persitent Game Data doesn't exist, can't delete. Doing nothing instead."); }
	}

	private static void deleteGameDataPS4(GameDataSlot gameDataSlot, GameDataSnapshot snapshot)
	{

	}

	private static void deletePersistentGameDataPS4()
	{
	}

	private static void deleteGameDataXboxOne(GameDataSlot gameDataSlot, GameDataSnapshot snapshot)
	{
	}

	private static void deletePersistentGameDataXboxOne()
	{
	}

	public static bool saveDataIsNewGame(GameDataSlot slot, GameDataSnapshot snapshot)
	{
		// Reads the in-memory table, not the disk; throws KeyNotFoundException if setupGameData
		// has not added the slot.
		return gameDatas[slot][snapshot].newGame;
	}

	public static void setCurrentGameData(GameData gameData)
	{
		GameManager.currentGameData = gameData;
		// Feats queued for the previous game are dropped so a later checkpoint can't award them
		// against this one.
		MischiefManager.cachedFeats.Clear();
		if (gameData != null) { Debug.Log("Game " + gameData.gameDataSlot + " set as currentGameData."); }
	}

	public delegate void OnCheckpoint();
	/// <summary>
	/// MischiefManager subscribes awardEarnedFeats here in its static constructor.
	/// </summary>
	public static OnCheckpoint onCheckpoint;

	public static void checkpointReached(GameData gameData, EnterPointType enterPoint, GameDataSnapshot snapshot = GameDataSnapshot._current)
	{
		//you need to save currentGameData before you check since that's the only form of the gameData that
		//has the most recent information.
		GameManager.currentGameData.currentEnterPoint = enterPoint;
		// Listeners run synchronously before any write, so feats awarded now are already marked in
		// currentGameData when it is saved.
		if (SaveOperations.onCheckpoint != null) { SaveOperations.onCheckpoint(); }
		// The writes run in the timer's callback, not during this call, so gameData and
		// GameManager.currentGameData are read when it fires.
		BrariZo.Timer timer = new BrariZo.Timer(1500f, 
			() => 
			{ 
				// _current writes only the _current file; a _levelN snapshot writes _current and
				// then _levelN; _complete writes only the _complete file.
				if (snapshot != GameDataSnapshot._complete) { writeGameData(gameData); } 

				if (snapshot != GameDataSnapshot._current) { writeGameData(gameData, snapshot); }
				
				// The live _current entry is pointed at GameManager.currentGameData, which may be
				// a different object from the gameData argument.
				gameDatas[gameData.gameDataSlot][GameDataSnapshot._current] = GameManager.currentGameData;
				writePersistentGameData();
			}, 
			1
		);
		timer.start(true);
	}

	//a save or persistent file may only build what those files hold: the game's own types, and lists and dictionaries of them
	private class SaveFileBinder : SerializationBinder
	{
		/// <summary>
		/// Generic definitions a save may use; the comparer entries are the runtime types behind
		/// EqualityComparer&lt;int&gt;.Default and EqualityComparer&lt;FeatType&gt;.Default, which
		/// a serialized Dictionary keyed by int or FeatType names.
		/// </summary>
		private static readonly Type[] saveCollections = { typeof(List<>), typeof(Dictionary<,>), typeof(KeyValuePair<,>), EqualityComparer<int>.Default.GetType().GetGenericTypeDefinition(), EqualityComparer<FeatType>.Default.GetType().GetGenericTypeDefinition() };

		public override Type BindToType(string assemblyName, string typeName)
		{
			// Type.GetType returns null for a name it can't resolve, and that case is refused the
			// same way as a type not allowed.
			Type type = Type.GetType(typeName + ", " + assemblyName);
			if (type == null || !isSaveType(type)) { throw new SerializationException("A save file can't hold " + typeName + "."); }
			return type;
		}

		private static bool isSaveType(Type type)
		{
			// A generic type passes only if its definition is listed and every type argument
			// passes in turn: Dictionary<FeatType, Feat> passes when both arguments come from the
			// game's assembly, while List<System.Uri> fails on Uri.
			if (type.IsGenericType) { return Array.IndexOf(saveCollections, type.GetGenericTypeDefinition()) >= 0 && Array.TrueForAll(type.GetGenericArguments(), isSaveType); }
			// Non-generic types pass when they come from GameData's assembly or are a primitive,
			// string or Guid; any other framework type is refused.
			return type.Assembly == typeof(GameData).Assembly || type.IsPrimitive || type == typeof(string) || type == typeof(Guid);
		}
	}
}
