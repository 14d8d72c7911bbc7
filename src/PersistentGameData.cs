/*
 * Holds feat and shuttle records outside any single GameData; each new GameData replays
 * globalFeatsEarned from it when constructed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PersistentGameData {
    public Dictionary<FeatType, Feat> featsAwarded = new Dictionary<FeatType, Feat>();
    public Dictionary<FeatType, Feat> globalFeatsEarned = new Dictionary<FeatType, Feat>();

    public List<ShuttleClass> shuttlesFabricated = new List<ShuttleClass>();
    public List<ShuttleClass> shuttlesDestroyed = new List<ShuttleClass>();
}
