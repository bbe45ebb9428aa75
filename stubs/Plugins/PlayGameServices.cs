// Stand-in for the Google Play game services plug-in (sign-in, leaderboards, achievements).
// Sign-in always succeeds as a local player named by the GAME_PLAYER_NAME setting (default
// "Player"); as the service does on the device for a player who signed in before, that player is
// already signed in when the game starts (the game's multiplayer button opens the room only when
// signed in). Scores and achievements are kept in memory for the run and written to the log;
// showing a leaderboard writes its scores to the log.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GPGLeaderboardTimeScope
{
	AllTime
}

public class GPGPlayerInfo
{
	public string name;
	public string playerId;
}

public class GPGScore
{
	public string leaderboardId;
	public string playerId;
	public string displayName;
	public long value;
}

public static class GPGManager
{
	public static event Action<string> authenticationSucceededEvent;
	public static event Action<List<GPGScore>> loadScoresSucceededEvent;
	public static event Action<string, string> loadScoresFailedEvent;

	internal static void RaiseAuthenticationSucceeded(string playerId)
	{
		if (authenticationSucceededEvent != null)
			authenticationSucceededEvent(playerId);
	}

	internal static void RaiseLoadScoresSucceeded(List<GPGScore> scores)
	{
		if (loadScoresSucceededEvent != null)
			loadScoresSucceededEvent(scores);
	}
}

public static class PlayGameServices
{
	static GPGPlayerInfo localPlayer = Player();
	// leaderboard id -> the local player's best score on it, in the order first submitted
	static readonly Dictionary<string, GPGScore> bestScores = new Dictionary<string, GPGScore>();
	static readonly List<string> leaderboardOrder = new List<string>();
	static readonly List<string> achievements = new List<string>();

	static GPGPlayerInfo Player()
	{
		string name = Environment.GetEnvironmentVariable("GAME_PLAYER_NAME");
		if (string.IsNullOrEmpty(name))
			name = "Player";
		return new GPGPlayerInfo { name = name, playerId = "local:" + name };
	}

	public static void authenticate()
	{
		localPlayer = Player();
		Debug.Log("[play services] signed in as " + localPlayer.name);
		string id = localPlayer.playerId;
		PluginPump.Post(delegate { GPGManager.RaiseAuthenticationSucceeded(id); });
	}

	public static bool isSignedIn()
	{
		return localPlayer != null;
	}

	public static GPGPlayerInfo getLocalPlayerInfo()
	{
		return localPlayer;
	}

	// No game is ever started from an invitation here.
	public static string getLaunchInvitation()
	{
		return null;
	}

	public static void submitScore(string leaderboardId, long score)
	{
		GPGPlayerInfo player = localPlayer ?? Player();
		GPGScore best;
		if (!bestScores.TryGetValue(leaderboardId, out best))
		{
			best = new GPGScore { leaderboardId = leaderboardId, playerId = player.playerId, displayName = player.name, value = score };
			bestScores[leaderboardId] = best;
			leaderboardOrder.Add(leaderboardId);
		}
		else if (score > best.value)
		{
			best.value = score;
		}
		Debug.Log("[play services] score " + score + " submitted to " + leaderboardId + " for " + player.name + " (best " + best.value + ")");
	}

	public static void loadScoresForLeaderboard(string leaderboardId, GPGLeaderboardTimeScope timeScope, bool isSocial, bool personalWindow)
	{
		List<GPGScore> scores = new List<GPGScore>();
		GPGScore best;
		if (bestScores.TryGetValue(leaderboardId, out best))
			scores.Add(new GPGScore { leaderboardId = best.leaderboardId, playerId = best.playerId, displayName = best.displayName, value = best.value });
		PluginPump.Post(delegate { GPGManager.RaiseLoadScoresSucceeded(scores); });
	}

	public static void showLeaderboard(string leaderboardId, GPGLeaderboardTimeScope timeScope)
	{
		Debug.Log("[play services] leaderboard " + leaderboardId + " (" + timeScope + "): " + Describe(leaderboardId));
	}

	public static void showLeaderboards()
	{
		if (leaderboardOrder.Count == 0)
			Debug.Log("[play services] leaderboards: no scores yet");
		foreach (string id in leaderboardOrder)
			Debug.Log("[play services] leaderboard " + id + ": " + Describe(id));
	}

	public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
	{
		if (achievements.Contains(achievementId))
		{
			Debug.Log("[play services] achievement " + achievementId + " was already unlocked");
			return;
		}
		achievements.Add(achievementId);
		Debug.Log("[play services] achievement unlocked: " + achievementId);
	}

	static string Describe(string leaderboardId)
	{
		GPGScore best;
		if (!bestScores.TryGetValue(leaderboardId, out best))
			return "no scores yet";
		return "1. " + best.displayName + " " + best.value;
	}
}
