/*
 * Caches leaderboard scores loaded through PlayGameServices per leaderboard id, with the local
 * player's score kept apart from everyone else's, and raises scoresUpdated once every requested
 * leaderboard has answered. UpdateScores restarts a coroutine that waits for sign-in and requests
 * each leaderboard, counting pending answers in retrievingScoreboards; the success and failure
 * handlers both count down. AllScorers and AllScorers2 read the cache through SortedScores, which
 * ranks highest first and can keep the player in a capped list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

public class PlayServicesHighScoreManager : SingletonScript<PlayServicesHighScoreManager>
{
    private Dictionary<string, List<GPGScore>> globalLeaderboardsDict;
    /// <summary>
    /// Per leaderboard id, other players' scores, one per player id.
    /// </summary>
    private Dictionary<string, List<GPGScore>> friendlyLeaderboardsDict;

    /// <summary>
    /// Per leaderboard id, the local player's latest score.
    /// </summary>
    private Dictionary<string, GPGScore> playerScoreDict;

    public static event Action scoresUpdated;

    /// <summary>
    /// Handlers are attached only while enabled, so answers arriving while disabled neither fill
    /// the cache nor lower the count.
    /// </summary>
    void OnEnable() 
    {
    	GPGManager.loadScoresFailedEvent += loadScoresFailed;
    	GPGManager.loadScoresSucceededEvent += loadScoresSucceededEvent;
    }

    void OnDisable()
    {
    	GPGManager.loadScoresFailedEvent -= loadScoresFailed;
    	GPGManager.loadScoresSucceededEvent -= loadScoresSucceededEvent;
    }

    void Awake()
    {
        globalLeaderboardsDict = new Dictionary<string, List<GPGScore>>();
        friendlyLeaderboardsDict = new Dictionary<string, List<GPGScore>>();
        playerScoreDict = new Dictionary<string, GPGScore>();
    }

    public string Alias()
    {
    	if (PlayGameServices.getLocalPlayerInfo() == null)
    		return string.Empty;
    	return PlayGameServices.getLocalPlayerInfo().name;
    }

    public string PlayerId()
    {
    	if (PlayGameServices.getLocalPlayerInfo() == null)
    		return string.Empty;
    	return PlayGameServices.getLocalPlayerInfo().playerId;
    }

    public void UpdateScores(string[] leaderboardNames)
    {
    	// A count left by an older request that is still pending is kept, so its late answers are
    	// not taken for this request's.
    	retrievingScoreboards = Mathf.Max(retrievingScoreboards, 0);
    	// StopCoroutine with a name only stops coroutines started by name, so both calls use the
    	// string form.
    	StopCoroutine("UpdateScoresHelper");
    	StartCoroutine("UpdateScoresHelper", leaderboardNames);
    }

    /// <summary>
    /// It is -1 until the first UpdateScores, which lifts it to 0.
    /// </summary>
    private int retrievingScoreboards = -1;
    private IEnumerator UpdateScoresHelper(string[] leaderboardNames)
    {
        while (!PlayGameServices.isSignedIn())
        {
            yield return null;
        }

        foreach (string leaderboardName in leaderboardNames)
        {
    		PlayGameServices.loadScoresForLeaderboard(leaderboardName, GPGLeaderboardTimeScope.AllTime, true, false);
        	// Each request raises the pending count by one, and each answer lowers it by one.
        	retrievingScoreboards++;
        }
    }


    void loadScoresSucceededEvent(List<GPGScore> scores)
    {
    	// Read once per answer to route the local player's entries into playerScoreDict.
    	string playerId = this.PlayerId();

		foreach (GPGScore score in scores)
		{
			string id = score.leaderboardId;

			if (!globalLeaderboardsDict.ContainsKey(id))
				globalLeaderboardsDict[id] = new List<GPGScore>();

			if (!friendlyLeaderboardsDict.ContainsKey(id))
				friendlyLeaderboardsDict[id] = new List<GPGScore>();
			// A friend's newer answer replaces the score kept from an earlier one.
			friendlyLeaderboardsDict[id].RemoveAll(a => a.playerId == score.playerId);

			if (score.playerId == playerId)
				playerScoreDict[id] = score;
			else
				friendlyLeaderboardsDict[id].Add(score);
		}

		retrievingScoreboards--;
        // Example: requesting two leaderboards takes the count to 2; the first answer leaves 1 and
        // nothing fires, the second leaves 0 and scoresUpdated fires. With no listener the count
        // is not reset and can fall below zero until the next UpdateScores.
        if (scoresUpdated != null && retrievingScoreboards <= 0)
        {
            scoresUpdated();
            retrievingScoreboards = 0;
        }
    }

    void loadScoresFailed(string a, string b)
    {
    	Debug.Log("loadScoresFailed: " + a + " " + b);
    	// A failed leaderboard still counts as answered, with no scores.
    	loadScoresSucceededEvent(new List<GPGScore>());
    }

    /// <summary>
    /// An unknown leaderboard gives the player's score alone, or an empty list if there is none.
    /// </summary>
    public List<GPGScore> AllScorers(string leaderboardName, int maxCount)
    {
    	List<GPGScore> friendlyScores = new List<GPGScore>();
    	GPGScore playerScore = null;

    	if (friendlyLeaderboardsDict.ContainsKey(leaderboardName))
    		friendlyScores = friendlyLeaderboardsDict[leaderboardName];

        if (playerScoreDict.ContainsKey(leaderboardName))
            playerScore = playerScoreDict[leaderboardName];

        return SortedScores(friendlyScores, playerScore, true, maxCount);
    }
    /// <summary>
    /// Same ranking as AllScorers, copied into GlobalScore values with the score cast to int.
    /// </summary>
    public List<GlobalScore> AllScorers2(string leaderboardName, int maxCount)
    {
    	List<GPGScore> friendlyScores = new List<GPGScore>();
    	GPGScore playerScore = null;

    	if (friendlyLeaderboardsDict.ContainsKey(leaderboardName))
    		friendlyScores = friendlyLeaderboardsDict[leaderboardName];

        if (playerScoreDict.ContainsKey(leaderboardName))
            playerScore = playerScoreDict[leaderboardName];

        List<GPGScore> scores = SortedScores(friendlyScores, playerScore, true, maxCount);

        List<GlobalScore> newScores = new List<GlobalScore>();
        foreach (GPGScore score in scores)
        {
        	newScores.Add(new GlobalScore(score.displayName, score.playerId, (int)score.value, string.Empty));
        }

        return newScores;
    }

    public List<GPGScore> SortedScores(List<GPGScore> friendScores, GPGScore playerScore, bool includePlayer, int maxCount)
    {
    	string playerId = PlayerId();

        List<GPGScore> allScores = new List<GPGScore>();
        // Entries with the local player's id are dropped, and only the first entry per other
        // player id is kept.
        foreach (GPGScore score in friendScores)
        {
        	if (score.playerId != playerId)
        	{
	        	if (allScores.Find(delegate(GPGScore a) {return a.playerId == score.playerId;}) == null)
	        		allScores.Add(score);
	        }
        }

        if (playerScore != null)
            allScores.Add(playerScore);

        // An ascending sort followed by Reverse puts the highest score first.
        allScores.Sort(delegate(GPGScore a, GPGScore b) {return a.value.CompareTo(b.value);});
        allScores.Reverse();

        // -1 means no cap; any other value below zero makes RemoveRange throw.
        if (maxCount != -1)
        {
        	if (allScores.Count > maxCount)
	            allScores.RemoveRange(maxCount, allScores.Count - maxCount);

            // Example: cap 3 and values 50, 40, 30, 20 with the player at 20; trimming leaves 50,
            // 40, 30, then the player's 20 replaces 30. A cap of 0 leaves the list empty.
            if (playerScore != null && includePlayer && !allScores.Contains(playerScore) && allScores.Count > 0)
                allScores[allScores.Count - 1] = playerScore;
        }


        return allScores;
    }
}
