using UnityEngine;
using System.Collections;

/// <summary>
/// One bone of a ragdoll, on the child that carries its collider. A hit on that collider is passed
/// to the Ragdoll above, which decides whether the bone breaks. The renderer on this object, if
/// any, is the picture of the bone, hidden until the medical bill shows it.
/// </summary>
public class RagdollJoint : MonoBehaviour
{
	// The injury as the bill lists it, e.g. "Fractured Skull"; the object's name when left empty.
	public string boneName;
	// What mending it costs before the force of the hit is added in.
	public int cost = 10000;

	Ragdoll ragdoll;
	bool broken;

	public bool Broken
	{
		get { return broken; }
		set { broken = value; }
	}

	public string BoneName
	{
		get { return string.IsNullOrEmpty(boneName) ? gameObject.name : boneName; }
	}

	void Awake()
	{
		ragdoll = Utilityx.GetComponentUpwardsFrom<Ragdoll>(gameObject);
		if (renderer)
			renderer.enabled = false;
	}

	void OnCollisionEnter(Collision collision)
	{
		if (ragdoll != null)
			ragdoll.Impact(this, collision);
	}

	public void ShowBone()
	{
		if (renderer)
			renderer.enabled = true;
	}
}
