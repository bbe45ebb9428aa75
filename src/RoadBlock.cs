using UnityEngine;
using System.Collections;

/// <summary>
/// A police roadblock across the road: a Hazard pooled, shown and recycled the same way, placed by
/// position alone, that counts towards the roadblock mission once the living rider gets past it.
/// </summary>
public class RoadBlock : Hazard
{
	bool passed;

	public void Show(Vector3 position)
	{
		Show(position, 0);
		passed = false;
	}

	// Runs only while shown, as Hazard disables the component when it is hidden.
	void LateUpdate()
	{
		Motorcycle player = GameManager.i.Player;
		if (passed || player == null || !player.IsAlive() || player.transform.position.z < transform.position.z)
			return;

		passed = true;
		MissionManager.i.LogEvent("PASS_ROADBLOCK", 1, true);
	}
}
