using UnityEngine;
using System.Collections;

/// <summary>
/// How a multiplayer race works, shown over the first multiplayer ride until it is tapped away
/// (or closes by itself). While it is up the match does not start: MultiplayerManager holds back
/// the start time and GameCamera holds the intro framing.
/// </summary>
public class MultiplayerTutorial : MonoBehaviour {

	public static bool visible;

	float maxSeconds = 8;

	IEnumerator Start() {
		SetVisible(false);

		if (!GameManager.i.MultiplayerGame || PlayerPrefs.GetInt("MultiplayerTutorialShown") == 1)
			yield break;

		PlayerPrefs.SetInt("MultiplayerTutorialShown", 1);
		SetVisible(true);

		// A frame passes first, so the tap that started the match does not close it.
		yield return null;

		float timer = 0;
		while (!Inputx.InputDownStart() && timer < maxSeconds) {
			timer += Time.deltaTime;
			yield return null;
		}

		SetVisible(false);
	}

	void SetVisible(bool show) {
		foreach (Renderer r in GetComponentsInChildren<Renderer>())
			r.enabled = show;
		visible = show;
	}

	void OnDestroy() {
		// Leaving the level with the tutorial up must not block the next match.
		visible = false;
	}
}
