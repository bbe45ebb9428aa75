/*
 * Tracks the selected highway id, saved under "Highway", and loads its prefab from Resources by
 * id. Ids 1000 and 1001 count as unlocked alongside those saved under "UnlockedHighways".
 * SetHighway switches the prefab for any id but saves only unlocked ones.
 */
using UnityEngine;
using System.Collections.Generic;

public class HighwayManager : SingletonScript<HighwayManager> {

	int currentHighway;
	public int CurrentHighway { get { return currentHighway; } }

    Highway currentHighwayPrefab;
    public Highway CurrentHighwayPrefab { get { return currentHighwayPrefab; } }

    int[] unlockedHighways;

    /// <summary>
    /// Used when no highway id has been saved.
    /// </summary>
    public int defaultHighway = 1001;
    public int debugForceHighway = -1;

    Dictionary<int, Highway> highwayPrefabDict = new Dictionary<int, Highway>();
    
    void Awake() {        
        currentHighway = PlayerPrefsx.GetInt("Highway", defaultHighway);
        currentHighwayPrefab = Resources.Load("Highways/Highway ("+currentHighway+")", typeof(Highway)) as Highway;
        unlockedHighways = GetUnlocked();
    }

    int[] GetUnlocked() {
        int[] unlocked = PlayerPrefsx.GetIntArray("UnlockedHighways");
        List<int> retList = new List<int>();
        retList.Add(1000); retList.Add(1001);
		foreach (int h in unlocked) {
            retList.Add(h);
        }
        return retList.ToArray();
    }

    public static event System.Action<int> highwayChangedEvent;
    public void SetHighway(int hw) {
        // The prefab changes even for a locked id, so CurrentHighwayPrefab can differ from
        // CurrentHighway until Revert reloads the saved one.
        currentHighwayPrefab = Resources.Load("Highways/Highway ("+hw+")", typeof(Highway)) as Highway;

        Resources.UnloadUnusedAssets();

        if (IsUnlocked(hw) ) {
            currentHighway = hw;
            PlayerPrefsx.SetInt("Highway", currentHighway);
        }

        if (highwayChangedEvent != null) {
            // Listeners receive the requested id whether or not it is unlocked.
            highwayChangedEvent(hw);            
        }
    }

    public void UnlockHighway(int highwayID) {
        int[] unlocked = PlayerPrefsx.GetIntArray("UnlockedHighways");
        List<int> unlockedList = new List<int>(unlocked);
        if (!unlockedList.Contains(highwayID)) {
            unlockedList.Add(highwayID);
        }
        PlayerPrefsx.SetIntArray("UnlockedHighways", unlockedList.ToArray());
        // The cached array is rebuilt so IsUnlocked sees the new id at once.
        unlockedHighways = GetUnlocked();
    }

    public void Revert() {
        SetHighway(currentHighway);
    }

    public bool IsUnlocked(int highwayID) {
        List<int> unlocked = new List<int>(unlockedHighways);
        return unlocked.Contains(highwayID);
    }

    public bool CanAfford(Highway h) {
        return CharacterManager.i.GasCaps >= h.cost;
    }
}
