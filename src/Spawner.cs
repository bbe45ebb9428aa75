/*
 * A trigger that asks its parent segment's highway to spawn the next segment the first time the
 * player enters it. It then clears isactive, so it fires only once.
 */
using UnityEngine;

public class Spawner : MonoBehaviour {
    public bool isactive;
	HighwaySegment highwaySegment;

    public Spawner() {
        
    }
	void Awake () {
		highwaySegment = transform.parent.GetComponent<HighwaySegment>();
	}	
    void OnTriggerEnter(Collider col) {
        
        int layer = col.gameObject.layer;
        if (!isactive) return;
        if (layer != Layers.Player) return;
        highwaySegment.Highway.SpawnNextSegment();
        isactive = false;
    }
}
