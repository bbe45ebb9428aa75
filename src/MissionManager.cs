using UnityEngine;

[System.Serializable]
public enum MissionScope {
   Game   = 0,
   Global = 1,
}

[System.Serializable]
public enum MissionEvent {
    CloseCalls      = 0,
    ObjectCrash     = 1,
    Taunt           = 2,
    SpeedTarget     = 3,
    PassRoadblock   = 4,
    DistanceTraveled = 5,
    MedicalBill     = 6,
    DistanceNoScore = 7,
    CrashNoScore    = 8
}

/// <summary>
/// The player's missions: three a level, one at a time. Ride events come in through LogEvent by
/// name; a mission counted within one ride starts again with each ride, a Global one adds up over
/// all rides. A finished mission stays finished until the missions screen moves on (UpdateUI),
/// which goes to the next sublevel, and after the third to the next level. Kept in PlayerPrefs.
/// </summary>
public class MissionManager : SingletonScript<MissionManager> {

	public const int SublevelsPerLevel = 3;

	// The names LogEvent is called with, in MissionEvent order.
	static readonly string[] eventNames = {
		"CLOSE_CALLS", "OBJECT_CRASH", "TAUNT", "SPEED_TARGET", "PASS_ROADBLOCK",
		"DISTANCE_TRAVELED", "MEDICAL_BILL", "DISTANCE_NO_SCORE", "CRASH_NO_SCORE"
	};

	// Three a level; {0} is the target. After the last level the list starts again, with the
	// Global targets raised by their base amount each time round.
	static readonly Mission[] missionList = {
		new Mission(MissionEvent.CloseCalls,       MissionScope.Game,   5,     "Get {0} close calls in one ride"),
		new Mission(MissionEvent.Taunt,            MissionScope.Game,   3,     "Taunt {0} times in one ride"),
		new Mission(MissionEvent.DistanceTraveled, MissionScope.Game,   1,     "Ride {0} mile in one ride"),

		new Mission(MissionEvent.SpeedTarget,      MissionScope.Game,   80,    "Reach {0} mph"),
		new Mission(MissionEvent.CloseCalls,       MissionScope.Global, 50,    "Get {0} close calls in total"),
		new Mission(MissionEvent.ObjectCrash,      MissionScope.Global, 5,     "Crash {0} times"),

		new Mission(MissionEvent.CloseCalls,       MissionScope.Game,   15,    "Get {0} close calls in one ride"),
		new Mission(MissionEvent.DistanceNoScore,  MissionScope.Game,   1,     "Ride {0} mile without a close call"),
		new Mission(MissionEvent.MedicalBill,      MissionScope.Game,   50000, "Run up a ${0} medical bill"),

		new Mission(MissionEvent.PassRoadblock,    MissionScope.Game,   3,     "Pass {0} roadblocks in one ride"),
		new Mission(MissionEvent.SpeedTarget,      MissionScope.Game,   120,   "Reach {0} mph"),
		new Mission(MissionEvent.CrashNoScore,     MissionScope.Game,   1,     "Crash before your first close call"),
	};

	int currentLevel;
	public int CurrentLevel { get { return currentLevel; } }

	int currentSublevel;
	public int CurrentSublevel { get { return currentSublevel; } }

	Mission currentMission;
	public Mission CurrentMission { get { return currentMission; } }

	// The mission is shown at the start of a ride while it is still to be done.
	public bool ShouldShow { get { return currentMission != null && !currentMission.completed; } }

	void Awake() {
		currentLevel = Mathf.Max(1, PlayerPrefs.GetInt("MissionLevel", 1));
		currentSublevel = Mathf.Clamp(PlayerPrefs.GetInt("MissionSublevel", 1), 1, SublevelsPerLevel);
		currentMission = MissionFor(currentLevel, currentSublevel);
		currentMission.completed = PlayerPrefs.GetInt("MissionCompleted", 0) == 1;
		if (currentMission.scope == MissionScope.Global || currentMission.completed)
			currentMission.progress = PlayerPrefs.GetInt("MissionProgress", 0);
	}

	void OnEnable() {
		GameManager.newGameEvent += NewGame;
	}

	void OnDisable() {
		GameManager.newGameEvent -= NewGame;
	}

	// Every ride starts with GameManager.NewGame, from the title or from Ride Again, so a one-ride
	// count starts again here.
	void NewGame(bool firstRun) {
		if (currentMission.scope == MissionScope.Game && !currentMission.completed)
			currentMission.progress = 0;
	}

	Mission MissionFor(int level, int sublevel) {
		int index = (level - 1) * SublevelsPerLevel + (sublevel - 1);
		int round = index / missionList.Length;
		Mission m = missionList[index % missionList.Length];
		int target = (m.scope == MissionScope.Global) ? m.target * (round + 1) : m.target;
		return new Mission(m.missionEvent, m.scope, target, string.Format(m.description, target.ToString("n0")));
	}

	// value is added when increment is set, else it is a reading (speed, distance so far, the
	// bill) and the best one counts. Only single-player rides count.
	public void LogEvent(string eventName, int value, bool increment = false) {
		if (currentMission == null || currentMission.completed) return;
		if (eventName != eventNames[(int)currentMission.missionEvent]) return;
		if (!GameManager.Exists() || !GameManager.i.SingleplayerGame) return;

		currentMission.progress = increment ? currentMission.progress + value : Mathf.Max(currentMission.progress, value);

		if (currentMission.progress >= currentMission.target) {
			currentMission.completed = true;
			Debug.Log("Mission complete: " + currentMission.description);
		}

		if (currentMission.scope == MissionScope.Global || currentMission.completed)
			Save();
	}

	// Moves on from a finished mission to the next one; the missions screen calls it and then
	// shows the sublevel and mission now current.
	public void UpdateUI() {
		if (currentMission == null || !currentMission.completed) return;

		currentSublevel++;
		if (currentSublevel > SublevelsPerLevel) {
			currentSublevel = 1;
			currentLevel++;
		}
		currentMission = MissionFor(currentLevel, currentSublevel);
		Save();
	}

	void Save() {
		PlayerPrefs.SetInt("MissionLevel", currentLevel);
		PlayerPrefs.SetInt("MissionSublevel", currentSublevel);
		PlayerPrefs.SetInt("MissionProgress", currentMission.progress);
		PlayerPrefs.SetInt("MissionCompleted", currentMission.completed ? 1 : 0);
	}
}
