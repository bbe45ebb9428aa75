using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The rider thrown from a crashed bike: one rigidbody (body) carries the bones, each a child with
/// a collider and a RagdollJoint. Motorcycle places and activates it and sets startVel, the bike's
/// velocity, which the body takes on in Start. The crash and every hard hit a bone takes after it
/// can break that bone and others with it, more the harder the hit; each broken bone is added to
/// the medical bill as it breaks and is listed, in order, by BrokenBoneNames and BrokenBoneJoints.
/// </summary>
public class Ragdoll : MonoBehaviour
{
	public Rigidbody body;
	public Transform bipedTransform;
	public Renderer bodyRenderer;
	public ParticleEmitter birdsEmitter;
	public Vector3 startVel;

	// Hits slower than this break nothing; at maxImpactSpeed and above a hit is as bad as it gets.
	const float minImpactSpeed = 8f;
	const float maxImpactSpeed = 60f;

	RagdollJoint[] joints;
	List<string> brokenBoneNames = new List<string>();
	List<RagdollJoint> brokenBoneJoints = new List<RagdollJoint>();
	float nextImpactTime;

	void Awake()
	{
		joints = GetComponentsInChildren<RagdollJoint>(true);
		if (birdsEmitter)
			birdsEmitter.emit = false;
	}

	void Start()
	{
		body.velocity = startVel;
		// The throw sets the body tumbling one way or the other about its side-to-side axis.
		body.angularVelocity = transform.right * Random.Range(4f, 8f) * (Random.Range(0, 2) == 0 ? -1 : 1);

		// The crash is the first hit, as hard as the speed shown when the bike went down: 30 mph
		// breaks little, 175 mph is as bad as it gets.
		foreach (Motorcycle motorcycle in GameManager.i.Motorcycles)
		{
			if (motorcycle.RiderRagdoll == this && joints.Length > 0)
				Hit(joints[Random.Range(0, joints.Length)], Mathf.InverseLerp(30f, 175f, motorcycle.VisibleSpeed()));
		}

		MissionManager.i.LogEvent("OBJECT_CRASH", 1, true);
		if (GameManager.i.CloseCallsScore == 0)
			MissionManager.i.LogEvent("CRASH_NO_SCORE", 1, true);
	}

	public List<string> BrokenBoneNames()
	{
		return brokenBoneNames;
	}

	public List<RagdollJoint> BrokenBoneJoints()
	{
		return brokenBoneJoints;
	}

	/// <summary>
	/// A hit on a bone, as hard as the speed the two sides met at.
	/// </summary>
	public void Impact(RagdollJoint joint, Collision collision)
	{
		// Landing back against its own bike breaks nothing.
		if (collision.gameObject.layer == Layers.Player)
			return;

		float speed = collision.relativeVelocity.magnitude;
		if (speed >= minImpactSpeed)
			Hit(joint, Mathf.InverseLerp(minImpactSpeed, maxImpactSpeed, speed));
	}

	/// <summary>
	/// The bone hit breaks with a chance that grows with severity (0 to 1), and a hard hit breaks
	/// up to three more bones anywhere. Bones touching down together in one tumble count as one
	/// hit.
	/// </summary>
	void Hit(RagdollJoint joint, float severity)
	{
		if (Time.time < nextImpactTime)
			return;
		nextImpactTime = Time.time + 0.3f;

		int brokenBefore = brokenBoneJoints.Count;

		if (Random.Range(0f, 1f) < Mathf.Lerp(0.3f, 1f, severity))
			Break(joint, severity);

		int others = Random.Range(0, Mathf.RoundToInt(severity * 3) + 1);
		for (int i = 0; i < others; i++)
			Break(joints[Random.Range(0, joints.Length)], severity);

		if (brokenBoneJoints.Count > brokenBefore && BloodManager.Exists())
			BloodManager.i.AddBlood(body.position);
	}

	void Break(RagdollJoint joint, float severity)
	{
		if (joint.Broken)
			return;

		joint.Broken = true;
		// A harder hit makes a worse break: up to twice the bone's cost, rounded to tens.
		int cost = Mathf.RoundToInt(joint.cost * Mathf.Lerp(1f, 2f, severity) * Random.Range(0.9f, 1.1f) / 10f) * 10;
		brokenBoneNames.Add(joint.BoneName + " $" + cost.ToString("n0"));
		brokenBoneJoints.Add(joint);
		GameManager.i.IncreaseBill(cost);
		MissionManager.i.LogEvent("MEDICAL_BILL", cost, true);
	}
}
