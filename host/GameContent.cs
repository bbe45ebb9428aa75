using System;
using System.Collections.Generic;
using UnityEngine;
using B = Build;

/// <summary>
/// The game's content that the global managers hold or that Resources.Load is asked for, made as
/// the engine would load it: the riders (each with its motorcycle, ragdoll, voice, icon and skins),
/// the highways (segments, colliders, the spawner trigger and roadside signs) and the pictures of
/// the end screen. Art and sound are blank placeholders.
///
/// Sizes follow the code: the road surface is at y = 0 (Highway places its first segment at
/// -5.1 under a segments holder raised by 5.1), runs toward +z, and is 28 wide (HighwaySegment.Width)
/// with lanes at x = -4 and 4 and shoulders at -11 and 11 (HighwayGameManager.LaneNumberToPosition),
/// rails just outside at 14.5. A motorcycle's speed becomes velocity as speed / 60 * mass each fixed
/// step, so its mass of 40 gives 77 units a second at the start speed of 115, faster than the cars
/// (28 to 38): the rider catches up with the traffic that spawns 200 units ahead.
/// </summary>
public static class GameContent
{
	/// <summary>Highway ids; icon n of the highway picker ("Icon n") is id 1000 + n - 1.</summary>
	public static readonly int[] HighwayIds = { 1000, 1001, 1002, 1003, 1004 };
	static readonly string[] highwayNames = { "Canyon Pass", "Coastal Highway", "Night City", "Desert Run", "Winter Road" };
	static readonly int[] highwayCosts = { 0, 0, 1500, 3000, 6000 };

	/// <summary>Rider ids, names, costs and store categories.</summary>
	public static readonly int[] RiderIds = { 1000, 1001, 1002, 1003, 1004 };
	static readonly string[] riderNames = { "Rusty", "Jade", "Moose", "Granny", "Duke" };
	static readonly int[] riderCosts = { 0, 2500, 5000, 10000, 25000 };
	static readonly string[] riderCategories = { "- Street Riders -", "- Street Riders -", "- Street Riders -", "- Legends -", "- Legends -" };

	public const float SegmentLength = 600f;
	public const float RoadHalfWidth = 14f;

	/// <summary>Fills the global manager templates under globalsRoot (CharacterManager's riders and
	/// VOManager's voices) and registers what Resources.Load is asked for.</summary>
	public static void FillGlobals(Transform globalsRoot)
	{
		CharacterManager characters = Find<CharacterManager>(globalsRoot);
		VOManager voices = Find<VOManager>(globalsRoot);

		Character[] riders = new Character[RiderIds.Length];
		CharacterVO[] vos = new CharacterVO[RiderIds.Length];
		for (int n = 0; n < RiderIds.Length; n++)
		{
			riders[n] = Rider(n);
			vos[n] = Voice(n);
		}
		if (characters != null)
			characters.characters = riders;
		if (voices != null)
			voices.characterVOPrefabs = vos;

		// HighwayManager loads "Highways/Highway (id)"; the end screen its pictures.
		for (int n = 0; n < HighwayIds.Length; n++)
			Resources.Register("Highways/Highway (" + HighwayIds[n] + ")", Highway(n).gameObject);
		foreach (string mode in new string[] { "Arcade", "Fugitive" })
			foreach (string level in new string[] { "High", "Low" })
				Resources.Register("Textures/End Game " + mode + "-" + level, B.Tex("End Game " + mode + "-" + level, 512, 384));
		foreach (int id in RiderIds)
			Resources.Register("Characters/End Game/" + id, B.Tex("End Game Rider " + id, 256, 256));
	}

	static T Find<T>(Transform root) where T : Component
	{
		foreach (Transform t in root)
		{
			T c = t.GetComponent<T>();
			if (c != null)
				return c;
		}
		return null;
	}

	// ---------------------------------------------------------------- riders

	static Character Rider(int n)
	{
		int id = RiderIds[n];
		Character c = new Character();
		c.id = id;
		c.name = riderNames[n];
		c.cost = riderCosts[n];
		c.category = riderCategories[n];
		c.musicTrack = n;
		c.icon = B.Tex(riderNames[n] + " Icon", 64, 64);
		c.bodyTextures = new Texture2D[] { B.Tex(riderNames[n] + " Body 1"), B.Tex(riderNames[n] + " Body 2"), B.Tex(riderNames[n] + " Body 3") };
		c.bikeTextures = new Texture2D[] { B.Tex(riderNames[n] + " Bike 1"), B.Tex(riderNames[n] + " Bike 2"), B.Tex(riderNames[n] + " Bike 3") };
		c.ragdoll = B.Prefab<Ragdoll>("Ragdoll " + id, delegate { return MakeRagdoll(riderNames[n]); });
		c.prefab = B.Prefab<Motorcycle>("Motorcycle " + id, delegate { return MakeMotorcycle(id, riderNames[n]); });
		return c;
	}

	static CharacterVO Voice(int n)
	{
		int id = RiderIds[n];
		string name = riderNames[n];
		return B.Prefab<CharacterVO>("Voice " + id, delegate {
			GameObject go = B.Obj(name + " Voice");
			CharacterVO vo = go.AddComponent<CharacterVO>();
			vo.characterID = id;
			vo.yellingClips = B.Clips(name + " Yell ", 3);
			vo.levelStartClips = B.Clips(name + " Level Start ", 2, 2);
			vo.closeCallClips = B.Clips(name + " Close Call ", 3);
			vo.crashedClips = B.Clips(name + " Crashed ", 2, 2);
			vo.gibberishClips = B.Clips(name + " Gibberish ", 2, 2);
			vo.playAgainClips = B.Clips(name + " Play Again ", 2);
			vo.menuIdleClips = B.Clips(name + " Menu Idle ", 2, 2);
			vo.menuIdleFunnyClips = B.Clips(name + " Menu Idle Funny ", 2, 2);
			vo.menuLetsRideClips = B.Clips(name + " Lets Ride ", 2);
			return go;
		});
	}

	/// <summary>A rider's motorcycle, on the player layer, pointing its local -z (the way it rides)
	/// along world +z once placed at the start (rotated 180 degrees).</summary>
	static GameObject MakeMotorcycle(int id, string riderName)
	{
		GameObject go = B.Obj("Motorcycle " + riderName);
		go.layer = Layers.Player;

		// The engine sound first, so that the "audio" shortcut finds it rather than the booster
		// source the script adds in Awake.
		AudioClip engineLoop = B.Clip("Engine Loop", 2);
		AudioSource engine = go.AddComponent<AudioSource>();
		engine.clip = engineLoop;
		engine.loop = true;

		Rigidbody body = go.AddComponent<Rigidbody>();
		body.mass = 40;
		body.drag = 1;
		body.angularDrag = 1;
		// It rides at road height: no climbing, no tipping; a crash sets the constraints free.
		body.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation;
		// The crash box sits 0.1 above the road so that riding is not a contact with the ground.
		B.Box(go, new Vector3(0.8f, 1.4f, 2.2f), new Vector3(0, 0.8f, 0));

		Motorcycle m = go.AddComponent<Motorcycle>();
		m.characterID = id;
		m.engineLoopClip = engineLoop;
		m.engineRevCrumb = B.Crumb("Engine Rev", 1.5f);
		m.turnAnimationMultilpier = 1;

		// The model: its animations drive the lean and the tricks.
		GameObject mesh = B.Obj("Mesh", go.transform);
		Animation anim = mesh.AddComponent<Animation>();
		anim.playAutomatically = false;
		AddClip(anim, "drive-loop", 1f);
		AddClip(anim, "drive-act-1", 1.2f);
		AddClip(anim, "drive-act-2", 1.5f);
		AddClip(anim, "whellie", 1.6f);
		AddClip(anim, "drive-left", 1f);
		AddClip(anim, "drive-right", 1f);
		m.mesh = mesh.transform;

		GameObject bike = B.Obj("Bike", mesh.transform, new Vector3(0, 0.5f, 0));
		B.Rend(bike);
		m.bikeMesh = bike;
		m.frontTireTransform = B.Obj("Front Tire", bike.transform, new Vector3(0, -0.2f, -0.8f)).transform;
		m.rearTireTransform = B.Obj("Rear Tire", bike.transform, new Vector3(0, -0.2f, 0.8f)).transform;

		GameObject rider = B.Obj("Rider", mesh.transform, new Vector3(0, 1.0f, 0.1f));
		m.rider = rider;
		GameObject riderMesh = B.Obj("Rider Mesh", rider.transform);
		B.Rend(riderMesh);
		m.riderMesh = riderMesh;

		GameObject shadow = B.Obj("Shadow", go.transform);
		m.shadowRenderer = B.Rend(shadow);

		GameObject headlight = B.Obj("Headlight", go.transform, new Vector3(0, 0.9f, -1.1f));
		headlight.AddComponent<Projector>();
		m.headlightTransform = headlight.transform;

		// Turned on by a crash so that the falling bike still has a body.
		GameObject crash = B.Obj("Crash Colliders", go.transform);
		B.Box(B.Obj("Crash Cone Front", crash.transform, new Vector3(0, 0.6f, -0.9f)), new Vector3(0.5f, 0.5f, 0.5f));
		B.Box(B.Obj("Crash Cone Rear", crash.transform, new Vector3(0, 0.6f, 0.9f)), new Vector3(0.5f, 0.5f, 0.5f));
		m.crashCollidersGO = crash;

		// Near misses: the trigger reaches 2.5 to either side, so with a car 2 wide (1 to its middle)
		// a car whose middle passes within 3.5 of the rider is scored (GameManager.Score maps 1.5 to
		// 3.5 onto 5 to 1 points); below 1.4 the crash boxes meet.
		GameObject scoreGo = B.Obj("Score Collider", go.transform);
		B.Box(scoreGo, new Vector3(5f, 1.2f, 3f), new Vector3(0, 0.9f, 0), true);
		m.scoreCollider = scoreGo.AddComponent<ScoreCollider>();

		// The camera views: under a holder turned to face the way the bike rides, so that their
		// local -z is behind the rider (Motorcycle adds the bird's-eye view beside them).
		GameObject views = B.Obj("Views", go.transform);
		m.firstPersonViewTransform = B.Obj("First Person View", views.transform, new Vector3(0, 1.55f, 0.3f)).transform;
		GameObject third = B.Obj("Third Person View", views.transform, new Vector3(0, 2.1f, -5.2f));
		third.transform.localRotation = Quaternion.Euler(9, 0, 0);
		m.thirdPersonViewTransform = third.transform;
		views.transform.localRotation = Quaternion.Euler(0, 180, 0);

		// The close-call words over the bike in the bird's-eye view; kept for the next one.
		GameObject floating = B.Obj("Floating Text", go.transform, new Vector3(0, 2.6f, 0));
		FloatingText ft = floating.AddComponent<FloatingText>();
		ft.textMesh = B.Text("Close Call Text", floating.transform, "");
		GameObject cap = B.Obj("Gas Cap", floating.transform, new Vector3(1.2f, 0.25f, 0));
		ft.gasCapRenderer = B.Rend(cap);
		ft.originalColor = Color.white;
		ft.moveVel = new Vector3(0, 1.5f, 0);
		ft.autoDestroy = false;
		m.floatingText = ft;

		GameObject rear = B.Obj("Rear Light", go.transform, new Vector3(0, 0.9f, 1.1f));
		B.Rend(rear);
		m.rearLight = rear.AddComponent<RearLights>();

		GameObject flames = B.Obj("Flames", go.transform, new Vector3(0, 0.6f, 1.2f));
		ParticleEmitter left = B.Obj("Left Flame", flames.transform, new Vector3(-0.2f, 0, 0)).AddComponent<ParticleEmitter>();
		ParticleEmitter right = B.Obj("Right Flame", flames.transform, new Vector3(0.2f, 0, 0)).AddComponent<ParticleEmitter>();
		m.flameEmitters = new ParticleEmitter[] { left, right };
		Light flameLight = B.Obj("Flame Light", flames.transform).AddComponent<Light>();
		flameLight.color = new Color(1f, 0.5f, 0.1f, 1f);
		m.flameLight = flameLight;
		m.backSmokeEmitter = B.Obj("Back Smoke", go.transform, new Vector3(0, 0.4f, 1.2f)).AddComponent<ParticleEmitter>();

		m.nameTextMesh = B.Text("Rider Name", go.transform, "", new Vector3(0, 2.4f, 0));
		m.recordTextMesh = B.Text("Rider Record", go.transform, "", new Vector3(0, 2.9f, 0));

		m.crashParticlesPrefab = B.Prefab("Crash Particles", MakeCrashParticles);
		return go;
	}

	static void AddClip(Animation anim, string name, float length)
	{
		anim.AddClip(new AnimationClip(name, length), name);
	}

	/// <summary>Sparks and debris of a crash: removes itself when its burst has played.</summary>
	static GameObject MakeCrashParticles()
	{
		GameObject go = B.Obj("Crash Particles");
		go.AddComponent<ParticleEmitter>();
		Animation anim = go.AddComponent<Animation>();
		anim.clip = new AnimationClip("burst", 1.5f);
		go.AddComponent<AutoDestroy>();
		return go;
	}

	static readonly string[] boneNames = { "Fractured Skull", "Cracked Ribs", "Broken Pelvis", "Broken Left Arm", "Broken Right Arm", "Broken Left Leg", "Broken Right Leg" };
	static readonly int[] boneCosts = { 45000, 18000, 32000, 12000, 12000, 21000, 21000 };
	static readonly Vector3[] bonePositions = {
		new Vector3(0, 0.75f, 0), new Vector3(0, 0.35f, 0), new Vector3(0, 0, 0),
		new Vector3(-0.4f, 0.35f, 0), new Vector3(0.4f, 0.35f, 0),
		new Vector3(-0.15f, -0.5f, 0), new Vector3(0.15f, -0.5f, 0) };
	static readonly Vector3[] boneSizes = {
		new Vector3(0.35f, 0.35f, 0.35f), new Vector3(0.5f, 0.5f, 0.35f), new Vector3(0.45f, 0.3f, 0.35f),
		new Vector3(0.25f, 0.6f, 0.25f), new Vector3(0.25f, 0.6f, 0.25f),
		new Vector3(0.25f, 0.7f, 0.25f), new Vector3(0.25f, 0.7f, 0.25f) };

	/// <summary>The thrown rider: one rigidbody carrying a boxed bone per body part, each a
	/// RagdollJoint with the injury the bill lists; drag brings it to rest after the throw.</summary>
	static GameObject MakeRagdoll(string riderName)
	{
		GameObject go = B.Obj("Ragdoll " + riderName);
		go.layer = 14;
		Rigidbody body = go.AddComponent<Rigidbody>();
		body.mass = 70;
		body.drag = 1.2f;
		body.angularDrag = 1.5f;
		Ragdoll ragdoll = go.AddComponent<Ragdoll>();
		ragdoll.body = body;

		GameObject mesh = B.Obj("Body Mesh", go.transform);
		ragdoll.bodyRenderer = B.Rend(mesh);

		for (int i = 0; i < boneNames.Length; i++)
		{
			GameObject bone = B.Obj(boneNames[i].Substring(boneNames[i].IndexOf(' ') + 1), go.transform, bonePositions[i]);
			B.Box(bone, boneSizes[i]);
			// The picture of the bone the bill shows.
			B.Rend(bone);
			RagdollJoint joint = bone.AddComponent<RagdollJoint>();
			joint.boneName = boneNames[i];
			joint.cost = boneCosts[i];
			if (i == 2)
				ragdoll.bipedTransform = bone.transform;
		}

		GameObject birds = B.Obj("Birds", go.transform, new Vector3(0, 1.1f, 0));
		ragdoll.birdsEmitter = birds.AddComponent<ParticleEmitter>();
		return go;
	}

	// ---------------------------------------------------------------- highways

	static Highway Highway(int n)
	{
		int id = HighwayIds[n];
		return B.Prefab<Highway>("Highway " + id, delegate {
			GameObject go = B.Obj("Highway (" + id + ")");
			Highway h = go.AddComponent<Highway>();
			h.id = id;
			h.displayName = highwayNames[n];
			h.cost = highwayCosts[n];
			h.fogColor = Color.Lerp(new Color(0.6f, 0.7f, 0.8f, 1f), new Color(0.1f, 0.1f, 0.2f, 1f), n / 4f);
			h.lightmaps = new Texture2D[0];

			// Highway puts its first segment at y -5.1 under this holder: raised by 5.1, the road is at 0.
			GameObject segments = B.Obj("Segments", go.transform, new Vector3(0, 5.1f, 0));
			h.segmentsTransform = segments.transform;
			GameObject[] signs = SignPrefabs();
			Segment(segments.transform, "Straight", signs);
			Segment(segments.transform, "Overpass", signs);
			return go;
		});
	}

	/// <summary>One road piece SegmentLength long. Highway places it turned 180 degrees, so its
	/// local -z runs along world +z; its end is at local z = -SegmentLength.</summary>
	static void Segment(Transform parent, string name, GameObject[] signs)
	{
		GameObject go = B.Obj(name, parent, new Vector3(0, -5.1f, 31.24525f));
		HighwaySegment seg = go.AddComponent<HighwaySegment>();
		seg.type = HighwaySegmentType.Straight;

		GameObject road = B.Obj("Road", go.transform, new Vector3(0, 0, -SegmentLength / 2));
		road.tag = "Road";
		B.Rend(road);
		B.Rend(B.Obj("Roadside", go.transform, new Vector3(0, 0, -SegmentLength / 2)));

		// The road surface, and the rails along both edges; Highway.RemoveColliders needs them
		// under "Colliders".
		GameObject colliders = B.Obj("Colliders", go.transform);
		B.Box(B.Obj("Ground", colliders.transform), new Vector3(RoadHalfWidth * 2 + 16, 1, SegmentLength), new Vector3(0, -0.5f, -SegmentLength / 2));
		foreach (float x in new float[] { -14.5f, 14.5f })
		{
			GameObject rail = B.Obj(x < 0 ? "Right Rail" : "Left Rail", colliders.transform, new Vector3(x, 0, 0));
			rail.layer = Layers.RailMesh;
			B.Box(rail, new Vector3(0.4f, 1.2f, SegmentLength), new Vector3(0, 0.6f, -SegmentLength / 2));
			B.Rend(rail);
		}

		// A third of the way along: the rider passing it lays the next piece at this one's end.
		GameObject spawner = B.Obj("Spawner", go.transform, new Vector3(0, 0, -SegmentLength * 0.3f));
		B.Box(spawner, new Vector3(RoadHalfWidth * 2 + 16, 10, 4), new Vector3(0, 5, 0), true);
		seg.spawner = spawner.AddComponent<Spawner>();

		seg.end = B.Obj("End", go.transform, new Vector3(0, 0, -SegmentLength)).transform;
		seg.signsTransform = B.Obj("Signs", go.transform).transform;
		seg.roadsideSignPrefabs = signs;
		seg.signsYOffset = 0;
		seg.leftLanePath = B.Obj("Left Lane Path", go.transform, new Vector3(4, 0, 0)).AddComponent<RoadPath>();
		seg.rightLanePath = B.Obj("Right Lane Path", go.transform, new Vector3(-4, 0, 0)).AddComponent<RoadPath>();

		if (name == "Overpass")
		{
			GameObject overpass = B.Obj("Overpass Sign", go.transform, new Vector3(0, 7, -SegmentLength * 0.6f));
			B.Rend(overpass);
			seg.overpassSign = overpass;
			GameObject lane = B.Obj("Overpass Lane", go.transform, new Vector3(0, 6, -SegmentLength * 0.6f));
			B.Rend(lane);
			seg.overpassLane = lane;
		}

		// Turned as Highway turns the first piece.
		go.transform.localRotation = Quaternion.Euler(0, -180, 0);
	}

	static readonly string[] signTexts = { "EXIT 42", "SPEED LIMIT 65", "HOSPITAL  2 MI", "GAS  FOOD  LODGING" };

	/// <summary>Roadside signs beside the right-hand shoulder; HighwaySegment sets their z.</summary>
	static GameObject[] SignPrefabs()
	{
		GameObject[] signs = new GameObject[signTexts.Length];
		for (int i = 0; i < signTexts.Length; i++)
		{
			string text = signTexts[i];
			float x = (i % 2 == 0) ? 17 : -17;
			signs[i] = B.Prefab("Sign " + i, delegate {
				GameObject go = B.Obj("Roadside Sign", null, new Vector3(x, 0, 0));
				go.AddComponent<Sign>();
				B.Rend(B.Obj("Post", go.transform));
				GameObject board = B.Obj("Board", go.transform, new Vector3(0, 4, 0));
				B.Rend(board);
				B.Text("Roadside Sign", board.transform, text, new Vector3(0, 0, -0.1f));
				return go;
			});
		}
		return signs;
	}
}
