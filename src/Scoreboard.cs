using UnityEngine;

/// <summary>
/// The lifetime stats board on the end screen: distance ridden and accidents over every ride.
/// </summary>
public class Scoreboard : UIScreen {

	public TextMesh distanceText;
	public TextMesh accidentsText;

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
		distanceText.text = distanceTraveled.ToString("n0") + " ft";
		accidentsText.text = accidents.ToString("n0");
	}
}
