/*
 * Maps inspector-set leaderboard names to Google Play Games leaderboard IDs, then submits scores
 * to the matching board or shows its all-time view.
 */
using UnityEngine;

[System.Serializable]
public class Leaderboard
{
	public string name;
	public string androidID;
	public string macName;
	
	public Leaderboard(string n, string a, string m)
	{
		name = n;
		androidID = a;
		macName = m;
	}
}

public class LeaderboardManager : SingletonScript<LeaderboardManager> {
	
	public Leaderboard[] leaderboards;
		
	public void ReportScore(long score, string leaderboardName)
	{
		ReportScore(score, 0, leaderboardName);
	}
	
	public void ReportScore(long score, ulong context, string leaderboardName)
	{
		Leaderboard l = GetLeaderboard(leaderboardName);
		
		PlayGameServices.submitScore(l.androidID, (int)score);
	}
	
	public void ShowLeaderboard(string name)
	{
		Leaderboard l = GetLeaderboard(name);
		
		PlayGameServices.showLeaderboard(l.androidID, GPGLeaderboardTimeScope.AllTime);
	}
	
	/// <summary>
	/// Returns the first entry whose name matches exactly, and logs and returns null otherwise.
	/// Both callers read androidID from the result, so names must match an entry.
	/// </summary>
	public Leaderboard GetLeaderboard(string name)
	{
		foreach(Leaderboard leaderboard in leaderboards)
		{
			if(leaderboard.name == name)
			{
				return leaderboard;
			}
		}
		Debug.Log("Leaderboard not found: "+name);
		return null;
	}
}
