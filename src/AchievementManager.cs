/*
 * Keeps the inspector-set achievements, loading each completed flag from PlayerPrefs in Awake. The
 * static ReportAchievement finds an entry by name through the singleton instance, saves its
 * progress and unlocks finished ones on Google Play Games.
 */
using UnityEngine;

[System.Serializable]
public class Achievement
{
	public string name;
	public string androidID;
	public string macName;
	[HideInInspector]
	public bool completed;
	
	public Achievement(string n, string a, string m)
	{
		name = n;
		androidID = a;
		macName = m;
	}
}

public class AchievementManager : SingletonScript<AchievementManager> {
	
	public Achievement[] achievements;
		
	void Awake()
	{
		foreach(Achievement achievement in achievements)
		{
			achievement.completed = PlayerPrefs.GetInt(achievement.name, 0) == 1;
		}
	}
	
	/// <summary>
	/// Progress is saved under "Achievement-"+name with no decimals, so 45.6 becomes "46". At 100
	/// or more the achievement unlocks, its name key is set to 1 and it is marked completed, so
	/// later reports return early.
	/// </summary>
	public static void ReportAchievement(string name, float completion)
	{
		Achievement a = i.GetAchievement(name);
		if(a == null)
		{
			Debug.Log("Can't find achievement with name: "+name);
			return;
		}
			
		if(a.completed)
		{
			return;
		}
		
		if(completion >= 100)
		{
			PlayGameServices.unlockAchievement(a.androidID, true);
		}
		PlayerPrefsx.SetString("Achievement-"+ name, completion.ToString("n0"));
		
		if(completion >= 100)
		{
			PlayerPrefs.SetInt(name, 1);
			a.completed = true;
		}
	}
	
	public Achievement GetAchievement(string name)
	{
		foreach(Achievement achievement in achievements)
		{
			if(achievement.name == name)
			{
				return achievement;
			}
		}
		Debug.Log("Achievement not found: "+name);
		return null;
	}
}
