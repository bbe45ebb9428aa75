using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Leaves a splat of blood on the road where a ragdoll breaks bones, and clears them all for a new
/// ride.
/// </summary>
public class BloodManager : SingletonScript<BloodManager>
{
	// Lies on the road at its own height; with none set no blood is left.
	public GameObject bloodPrefab;

	List<GameObject> splats = new List<GameObject>();

	public void AddBlood(Vector3 position)
	{
		if (bloodPrefab == null)
			return;

		position.y = bloodPrefab.transform.position.y;
		GameObject splat = Instantiate(bloodPrefab, position, Quaternion.Euler(0, Random.Range(0f, 360f), 0));
		splat.transform.parent = transform;
		splats.Add(splat);
	}

	public void ClearBlood()
	{
		for (int i = 0; i < splats.Count; i++)
		{
			if (splats[i] != null)
				Destroy(splats[i]);
		}
		splats.Clear();
	}
}
