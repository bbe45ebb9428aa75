/*
 * Awards close-call points when traffic or construction objects leave this trigger on the player's
 * motorcycle. OnTriggerStay records the nearest x gap seen on each layer. OnTriggerExit walks up
 * to the Scorable, scores it once and passes that gap to GameManager.Score. It then logs mission
 * events and tracks a streak of semi trucks.
 */
using UnityEngine;

public class ScoreCollider : MonoBehaviour {

    Motorcycle player;
    float minCarDistance;
    float minConstructionDistance;
    int semiTruckPassCount;

    void Awake () {
        // 100 serves as the starting distance, and each scored exit resets its own layer back to
        // it.
        minCarDistance = 100;
        minConstructionDistance = 100;
    }

    void Start () {
        player = transform.parent.GetComponent<Motorcycle>();

        if (GameManager.i.MultiplayerGame) {
            if (player == GameManager.i.Opponent) {
                // In multiplayer the opponent's bike loses this component, so only the other bike
                // keeps scoring.
                Destroy(this);
            }
        }
    }

    void OnTriggerStay(Collider col) {
        int layer = col.gameObject.layer;
        float dist = Mathf.Abs(col.transform.position.x - transform.position.x);

        if (layer == Layers.Traffic) { // car
            minCarDistance = Mathf.Min(minCarDistance, dist);
        } else if (layer == Layers.Construction) { // vert barrier
            minConstructionDistance = Mathf.Min(minConstructionDistance, dist);
        }
    }

    void OnTriggerExit(Collider col) {
        int layer = col.gameObject.layer;

        if (player == null || !player.IsAlive()) {
            return;
        }

        if (layer == Layers.Traffic || layer == Layers.Construction) { // car or vert

            Transform current = col.transform;
            Scorable scorable = current.GetComponent<Scorable>();
            // The collider may sit on a child object, so parents are searched upward until one
            // carries a Scorable.
            while (scorable == null && current.parent != null) {
                current = current.parent;
                scorable = current.GetComponent<Scorable>();
            }

            if (scorable == null || scorable.Scored) { return; }
            float accDist = (layer == Layers.Traffic) ? minCarDistance : minConstructionDistance;
            if (layer == Layers.Traffic) {
                minCarDistance = 100;
            } else if (layer == Layers.Construction) {
                minConstructionDistance = 100;
            }
            scorable.Score();
            GameManager.i.Score(player, accDist);

            if (layer == Layers.Construction) {
                MissionManager.i.LogEvent("CLOSE_CALLS_CONSTRUCTION",1,true);
            }
            MissionManager.i.LogEvent("CLOSE_CALLS",1,true);
            if (scorable.gameObject.name.Contains("Semi Truck")) {
                semiTruckPassCount++;
                MissionManager.i.LogEvent("CLOSE_CALLS_SEMI",1,true);
                if (semiTruckPassCount >= 8) AchievementManager.ReportAchievement("FLEET_FRIENDLY", 100);
            } else {
                // Any other scored object resets the count, so the achievement needs 8 semi trucks
                // in a row.
                semiTruckPassCount = 0; 
            }
        }
    }
}
