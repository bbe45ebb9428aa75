using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The lifetime stats board on the end screen: distance ridden and accidents over every ride, and
/// the best score of the game type played, from the local high score table.
/// </summary>
public class Scoreboard : UIScreen {

	public TextMesh distanceText;
	public TextMesh accidentsText;
	public TextMesh bestText;

	private static Scoreboard s_Instance = null;

	public static Scoreboard i {
		get {
			if (s_Instance == null) {
				s_Instance = FindObjectOfType(typeof(Scoreboard)) as Scoreboard;
				if (s_Instance == null)
					Debug.Log("Error: There needs to be exactly one Scoreboard in the scene.");
			}
			return s_Instance;
		}
	}

	public override void OnDisable() {
		s_Instance = null;
	}

	public override void OnEnable() {
		s_Instance = this;
	}

	/// <summary>
	/// Written when a ride's totals are saved, before the end screen shows the board.
	/// </summary>
	public void SetStats(int distanceTraveled, int accidents) {
		distanceText.text = distanceTraveled.ToString("n0") + " mi";
		accidentsText.text = accidents.ToString("n0");

		string id = (GameManager.i.GameType == GameType.Arcade) ? "CLOSE_CALLS" : "CLOSE_CALLS_FUGITIVE";
		List<LocalScore> scores;
		if (LocalHighScoreManager.i.LocalScoresDict.TryGetValue(id, out scores) && scores.Count > 0)
			bestText.text = "Best: " + scores[0].score.ToString("n0");
	}
}
