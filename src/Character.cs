using UnityEngine;

/// <summary>
/// One rider as set up in the inspector: who it is, what it costs, where the store lists it, the
/// prefabs it rides with, and its skins. Ids start at 1000; a cost of 0 means it is free.
/// </summary>
[System.Serializable]
public class Character
{
	public int id = 1000;
	public string name;
	public int cost;
	public string category;

	public Motorcycle prefab;
	public Ragdoll ragdoll;
	public Texture2D icon;
	public Texture2D[] bodyTextures;
	public Texture2D[] bikeTextures;

	// Index into MusicManager.tracks of the rider's own track.
	public int musicTrack;
}
