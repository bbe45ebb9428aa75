/*
 * Shows the locally saved high score on the middle of three text meshes and hides the other two.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameCenterHighScoreUI : SingletonScript<GameCenterHighScoreUI> {
	public TextMesh[] textLines;
	public Transform containerTransform;
	private List<GameCenterScore> scoresList;
	private GameCenterScore playerScore = null;
	
	void Awake() {
		// Unity defers Destroy until the end of the frame, so the rest of Awake still runs.
		Destroy(this);
		
		scoresList = new List<GameCenterScore>();
		
		textLines[0].renderer.enabled = false;
		
		textLines[1].renderer.enabled = true;		
		// GetInt returns 0 if the key is missing, and "n0" adds group separators, so 12345 shows
		// as "12,345 Close Calls".
		textLines[1].text = PlayerPrefs.GetInt("HighScore").ToString("n0") + " Close Calls";
		
		textLines[2].renderer.enabled = false;
	}
	
	void retrieveScoresFailed (string error) {
		Debug.Log ("retrieveScoresFailed: " + error);
	}
	
	
	public void UpdateUI() {
	}
}
