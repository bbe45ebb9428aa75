using UnityEngine;

/// <summary>
/// The pause menu over a ride: everything under it (texts and buttons such as Resume, Camera and
/// Tutorial) is shown and hidden together by GameManager's pause.
/// </summary>
public class PauseScreen : UIScreen {

	private static PauseScreen s_Instance = null;

	public static PauseScreen i {
		get {
			if (s_Instance == null) {
				s_Instance = FindObjectOfType(typeof(PauseScreen)) as PauseScreen;
				if (s_Instance == null)
					Debug.Log("Error: There needs to be exactly one PauseScreen in the scene.");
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
}
