using UnityEngine;

/// <summary>
/// One mission: the event it counts, whether it counts within one ride (Game) or over all rides
/// (Global), the target, and how far the player has got.
/// </summary>
[System.Serializable]
public class Mission
{
	public string description;
	public MissionEvent missionEvent;
	public MissionScope scope;
	public int target;
	public int progress;
	public bool completed;

	public Mission(MissionEvent missionEvent, MissionScope scope, int target, string description)
	{
		this.missionEvent = missionEvent;
		this.scope = scope;
		this.target = target;
		this.description = description;
	}
}
