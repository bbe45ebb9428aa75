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
