/*
 * Keeps a top-three local score table for each name in leaderboardNames, loaded from PlayerPrefs
 * in Awake and written back after every change. ReportScore inserts qualifying scores in
 * descending order and records the most recent score and board, which are cleared on each level
 * load. UpdateScoreName renames an entry found by its score value and saves that name as the
 * default.
 */
using UnityEngine;
using System.Collections.Generic;

public class LocalScore
{
	public string name;
	public int score;
	public string metadata;
	
	public LocalScore()
	{
		
	}
	
	public LocalScore(string n, int s, string md)
	{
		name = n;
		score = s;
		metadata = md;
	}
}

public class LocalHighScoreManager : SingletonScript<LocalHighScoreManager> {

	public string defaultName = "Speed Junkie";
	
	Dictionary<string, List<LocalScore>> localScoresDict;
	public Dictionary<string, List<LocalScore>> LocalScoresDict
	{
		get 
		{
			return localScoresDict;	
		}
	}
	
	LocalScore mostRecentScore;
	public LocalScore MostRecentScore
	{
		get
		{
			return mostRecentScore;	
		}
	}
	
	string mostRecentScoreLeaderboard;
	public string MostRecentScoreLeaderboard
	{
		get
		{
			return mostRecentScoreLeaderboard;	
		}
	}
	
	public string[] leaderboardNames = new string[]{"CLOSE_CALLS", "CLOSE_CALLS_FUGITIVE"};
	
	void Awake()
	{
		localScoresDict = new Dictionary<string, List<LocalScore>>();
		
		for(int i = 0; i < leaderboardNames.Length; i++)
		{
			localScoresDict[leaderboardNames[i]] = new List<LocalScore>();
		
			// Indices 0 to 2 are each checked on their own, using keys such as
			// "LocalScore-CLOSE_CALLS0Name" and "LocalScore-CLOSE_CALLS0Score". An entry exists
			// only if its Name key does, and missing metadata stays null.
			for(int j = 0; j < 3; j++)
			{
				if(PlayerPrefs.HasKey("LocalScore-"+leaderboardNames[i]+j+"Name"))
				{
					LocalScore score = new LocalScore();
					
					score.name = PlayerPrefs.GetString("LocalScore-"+leaderboardNames[i]+j+"Name");
					score.score = PlayerPrefs.GetInt("LocalScore-"+leaderboardNames[i]+j+"Score");
					
					if(PlayerPrefs.HasKey("LocalScore-"+leaderboardNames[i]+j+"Metadata"))
					{
						score.metadata = PlayerPrefs.GetString("LocalScore-"+leaderboardNames[i]+j+"Metadata");
					}
		
					localScoresDict[leaderboardNames[i]].Add(score);
				}
			}
		}
				
		if(PlayerPrefs.HasKey("DefaultName"))
		{
			defaultName = PlayerPrefs.GetString("DefaultName");
		}
	}
	
	void SaveScores()
	{
		for(int i = 0; i < leaderboardNames.Length; i++)
		{
			string name = leaderboardNames[i];
			List<LocalScore> scoreList = localScoresDict[name];
			
			for(int j = 0; j < scoreList.Count; j++)
			{
				PlayerPrefs.SetString("LocalScore-" + name + j + "Name", scoreList[j].name);
				PlayerPrefs.SetInt("LocalScore-"+name+j+"Score", scoreList[j].score);
				PlayerPrefs.SetString("LocalScore-"+name+j+"Metadata", scoreList[j].metadata);
			}
		}
	}
	
	public void ReportScore(string name, int score, string metadata, string leaderboardName)
	{
		ReportScore(new LocalScore(name, score, metadata), leaderboardName);
	}
	
	bool lastScoreWasHighScore;
	
	public void ReportScore(LocalScore score, string leaderboardName)
	{
		// leaderboardName must be one of leaderboardNames, or the dictionary lookup throws.
		List<LocalScore> scoreList = localScoresDict[leaderboardName];
		
		lastScoreWasHighScore = false;
		
		// A score equal to one already listed is not added, which keeps scores within a board
		// unique, but mostRecentScore is still updated below.
		if(scoreList.Find(a=>a.score == score.score) == null )
		{
			
		// With [900, 500, 200], reporting 300 gives [900, 500, 300, 200] after the ascending sort
		// and Reverse, and trimming then drops 200. Reporting 100 is below the last entry and is
		// skipped.
		if(scoreList.Count != 3 || score.score >= scoreList[scoreList.Count-1].score)
		{
			scoreList.Add(score);
			scoreList.Sort((a,b)=>a.score.CompareTo(b.score));
			scoreList.Reverse();
			
			if(scoreList.Count > 3)
			{
				scoreList.RemoveRange(3, scoreList.Count-3);
			}
			
			lastScoreWasHighScore = true;
			
			localScoresDict[leaderboardName] = scoreList;
			
			SaveScores();
		}
		
		}
		
		mostRecentScore = score;
		mostRecentScoreLeaderboard = leaderboardName;
	}
	
	public bool LastScoreWasHighScore()
	{
		return lastScoreWasHighScore;
	}
	
	public void UpdateScoreName(string name, int score, string leaderboardName)
	{
		List<LocalScore> scoreList = localScoresDict[leaderboardName];
		
		// Scores are unique per board, so the first match is the only one, and its new name also
		// becomes the saved defaultName.
		LocalScore foundScore = scoreList.Find(a=>a.score == score);
		
		if(foundScore == null)
		{
			Debug.Log("Didn't find match for score: " + score +" "+leaderboardName);
			return;
		}
		
		foreach(LocalScore s in scoreList)
		{
			if(s.score == score)
			{
				s.name = name;
				
				localScoresDict[leaderboardName] = scoreList;
				defaultName = name;
				
				PlayerPrefs.SetString("DefaultName", defaultName);
				SaveScores();
				
				return;
			}
		}
	}
	
	public override void OnLevelWasLoaded ()
	{
		// Clearing these means MostRecentScore is set only after a report in the current level.
		base.OnLevelWasLoaded ();
		
		mostRecentScore = null;
		mostRecentScoreLeaderboard = string.Empty;
	}
}
