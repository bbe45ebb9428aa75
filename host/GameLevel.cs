using System;
using System.Collections.Generic;
using UnityEngine;
using B = Build;

/// <summary>
/// The "Game" level as the engine loads it: the managers of a ride (GameManager, HighwayGameManager,
/// MotorcycleManager, ScreenshotManager, BloodManager), the player's start, the camera rig with
/// GameCamera, the interface camera with the HUD, pause, end, photo and missions screens and their
/// buttons, the tutorials, the multiplayer notices, and the prefabs a ride instantiates (traffic, the
/// police car, hazards, roadblocks, the HUD pieces, the medical bill's floating text and the
/// multiplayer end stage). Only what the scripts look up or read is made.
///
/// Interface objects sit under "UI Camera" (orthographic, 1 unit = 100 pixels, x -5.12..5.12,
/// y -3.84..3.84 on screen) on the interface layer; buttons carry colliders there, so the game's own
/// raycasts (UIButton) and the host's tap reach them. During a ride a press below 80 % of the screen
/// height taunts (left half) or boosts (right half), so the ride's buttons sit above it; the crash's
/// photo button sits in the bottom-right corner that the medical bill's skip leaves alone.
/// </summary>
public static class GameLevel
{
	const int UILayer = B.UILayer;

	public static void Build()
	{
		Camera uiCamera = B.UICamera();
		Transform ui = uiCamera.transform;

		// ---- managers ----
		GameObject gmGo = B.Obj("Game Manager");
		GameManager gm = gmGo.AddComponent<GameManager>();
		gmGo.AddComponent<AudioSource>();

		GameObject start = B.Obj("Player Start", null, new Vector3(0, 0, 40));
		start.transform.rotation = Quaternion.Euler(0, 180, 0);
		gm.playerStartTransform = start.transform;

		GameObject hgmGo = B.Obj("Highway Game Manager");
		HighwayGameManager hgm = hgmGo.AddComponent<HighwayGameManager>();
		hgm.laneCount = 2;
		hgm.vehiclesTransform = B.Obj("Vehicles", hgmGo.transform).transform;
		hgm.hazardTransform = B.Obj("Hazards", hgmGo.transform).transform;
		hgm.roadBlocksTransform = B.Obj("Road Blocks", hgmGo.transform).transform;
		GameObject scenery = B.Obj("Scenery", null, new Vector3(0, 0, 400));
		B.Rend(scenery);
		hgm.backgroundTransform = scenery.transform;
		hgm.botPrefabs = new Car[] {
			CarPrefab("Sedan", new Vector3(2f, 1.5f, 4.5f)),
			CarPrefab("Pickup", new Vector3(2.1f, 1.8f, 5f)),
			CarPrefab("Semi Truck", new Vector3(2.6f, 3.6f, 12f)),
			CarPrefab("Van", new Vector3(2.1f, 2.2f, 5f)),
		};
		hgm.policePrefab = PolicePrefab();
		hgm.hazardPrefabs = new Hazard[] {
			HazardPrefab("Traffic Cones", 3, new Vector3(0.6f, 0.9f, 0.6f)),
			HazardPrefab("Construction Barrier", 1, new Vector3(2.4f, 1.2f, 0.5f)),
			HazardPrefab("Oil Drums", 2, new Vector3(0.9f, 1.2f, 0.9f)),
		};
		hgm.roadBlockPrefabs = new RoadBlock[] { RoadBlockPrefab("Left", -1), RoadBlockPrefab("Right", 1) };

		MotorcycleManager mm = B.Obj<MotorcycleManager>("Motorcycle Manager");
		mm.carHitCrumbs = new AudioCrumb[] { B.Crumb("Car Hit 1"), B.Crumb("Car Hit 2"), B.Crumb("Car Hit 3") };
		mm.constructionHitCrumbs = new AudioCrumb[] { B.Crumb("Construction Hit 1"), B.Crumb("Construction Hit 2") };
		mm.boostClip = B.Clip("Boost", 2);
		mm.boostEndClip = B.Clip("Boost End", 1);

		BloodManager blood = B.Obj<BloodManager>("Blood Manager");
		blood.bloodPrefab = B.Prefab("Blood Splat", delegate {
			GameObject go = B.Obj("Blood Splat", null, new Vector3(0, 0.02f, 0));
			B.Rend(go);
			return go;
		});

		// ---- cameras ----
		GameObject rig = B.Obj("Camera Rig", null, new Vector3(6, 2.5f, 37.5f));
		Camera main = B.Cam("Main Camera", rig.transform, Vector3.zero, "MainCamera", ~(1 << UILayer), 0);
		main.fieldOfView = 60;
		main.gameObject.AddComponent<AudioListener>();
		main.gameObject.AddComponent<CameraShake>();
		main.gameObject.AddComponent<CameraSway>();
		GameCamera gameCamera = main.gameObject.AddComponent<GameCamera>();
		gameCamera.inputBlocker = ui.Find("Input Blocker").collider;

		ScreenshotManager shots = B.Obj<ScreenshotManager>("Screenshot Manager");
		shots.whiteTexture = B.Tex("White");
		shots.screenshotCameras = new Camera[] { main };
		shots.cullingMask = ~(1 << UILayer);
		shots.screenshotCrumb = B.Crumb("Camera Shutter");

		// ---- the game manager's links ----
		gm.scoreUIPrefab = ScoreUIPrefab();
		gm.speedometerUIPrefab = SpeedometerPrefab();
		gm.boostsUIPrefab = BoostsUIPrefab();
		gm.endGameMultiplayerPrefab = EndGameMultiplayerPrefab();
		gm.endGameFloatingTextPrefab = MedicalBillTextPrefab();
		gm.endGameHospitalClip = B.Clip("Hospital", 8);
		gm.endGamePoliceStationClip = B.Clip("Police Station", 8);
		gm.scoreCrumb = B.Crumb("Score");
		gm.perfectScoreCrumb = B.Crumb("Perfect Score");
		gm.medicalBillCrumb = B.Crumb("Medical Bill");
		gm.medicalBillItemCrumb = B.Crumb("Medical Bill Item");
		gm.clickCrumb = B.Crumb("Click");
		gm.wooshCrumb = B.Crumb("Woosh");
		gm.highwayAmbientObj = AudioObject("Highway Ambience", 10, true);
		gm.windAudioObj = AudioObject("Wind", 10, true);
		gm.slowMoAudioObj = AudioObject("Slow Motion", 3, false);
		gm.multiplayerEndText = B.Text("MP End Text", ui, "", UI(0, 2.7f));
		gm.multiplayerEndSubText = B.Text("MP End Sub Text", ui, "", UI(0, 2.1f));
		gm.multiplayerEndText.renderer.enabled = false;
		gm.multiplayerEndSubText.renderer.enabled = false;

		// ---- HUD ----
		GameObject vignette = B.Obj("Vignette", ui, UI(0, 0, 5));
		B.Rend(vignette);
		vignette.AddComponent<Vignette>();

		BlackBars bars = B.Obj<BlackBars>("Black Bars", ui, UI(0, 0, 4));
		GameObject top = B.Obj("Top Bar", bars.transform, new Vector3(0, 3.6f, 0));
		B.Rend(top);
		GameObject bottom = B.Obj("Bottom Bar", bars.transform, new Vector3(0, -3.6f, 0));
		B.Rend(bottom);
		bars.topBar = top.transform;
		bars.bottomBar = bottom.transform;

		FloatingTextUI floating = B.Obj<FloatingTextUI>("Floating Text UI", ui, UI(0, 1.3f));
		floating.textMesh = B.Text("Close Call", floating.transform, "");
		floating.gasCapRenderer = B.Rend(B.Obj("Gas Cap", floating.transform, new Vector3(1.6f, 0, 0)));
		floating.backgroundRenderer = B.Rend(B.Obj("Background", floating.transform, new Vector3(0, 0, 0.1f)));
		floating.originalColor = Color.white;
		floating.moveVel = new Vector3(0, 0.3f, 0);
		floating.fadeStart = 1;
		floating.fadeLength = 1;

		HighScoreUI highScore = B.Obj<HighScoreUI>("High Score UI", ui, UI(3.9f, 2.9f));
		highScore.pictureRenderer = B.Rend(B.Obj("Picture", highScore.transform, new Vector3(-0.7f, 0, 0)));
		highScore.text = B.Text("Best", highScore.transform, "").gameObject.AddComponent<CCText>();

		ChallengesUI challenges = B.Obj<ChallengesUI>("Challenges UI", ui, UI(0, 2.0f));
		B.Rend(B.Obj("Background", challenges.transform, new Vector3(0, 0, 0.1f)));
		challenges.descriptionText = B.Text("Challenge", challenges.transform, "");

		OpponentDistanceUI distance = B.Obj<OpponentDistanceUI>("Opponent Distance UI", ui, UI(0, -2.6f));
		distance.textMesh = B.Text("Opponent Distance", distance.transform, "");

		// Over the first multiplayer ride until tapped away; the match waits while it is up.
		MultiplayerTutorial mpTutorial = B.Obj<MultiplayerTutorial>("Multiplayer Tutorial", ui, UI(0, 0.2f, -0.2f));
		B.Rend(B.Obj("Background", mpTutorial.transform, new Vector3(0, 0, 0.1f)));
		B.Text("Multiplayer Tutorial", mpTutorial.transform, "First to 30 close calls wins. Crash and you lose! Tap to start.");

		Button<GameBackButton>("Back Button", ui, UI(-4.5f, 3.3f), new Vector3(1.0f, 0.8f, 0.1f), gmGo, "BackButtonPressed", "Back");

		Tutorial("Tilt Tutorial", ui, UI(0, -1.0f), "Tilt to steer", 14f);
		Tutorial("Boost Tutorial", ui, UI(2.6f, -1.0f), "Tap the right side to boost", 19f);
		Tutorial("Taunt Tutorial", ui, UI(-2.6f, -1.0f), "Tap the left side to taunt", 24f);

		// ---- pause ----
		PauseScreen pause = B.Obj<PauseScreen>("Pause Screen", ui, UI(0, 0, -0.5f));
		B.Rend(B.Obj("Background", pause.transform, new Vector3(0, 0, 0.5f)));
		B.Text("Paused", pause.transform, "Paused", new Vector3(0, 2.0f, 0));
		Button<UIButton>("Resume Button", pause.transform, new Vector3(0, 0.8f, 0), ButtonSize, gmGo, "ResumeButtonPressed", "Resume");
		Button<UIButton>("Tutorial Button", pause.transform, new Vector3(0, -0.2f, 0), ButtonSize, gmGo, "TutorialButtonPressed", "Tutorial");
		Button<UIButton>("Menu Button", pause.transform, new Vector3(0, -1.2f, 0), ButtonSize, gmGo, "MenuButtonPressed", "Main Menu");
		Button<UIButton>("View Button", pause.transform, new Vector3(4.3f, -3.2f, 0), new Vector3(1.2f, 0.8f, 0.1f), gmGo, "CameraButtonPressed", "View");

		// The photo button, shown while a single-player rider lies on the road; the skip of the
		// medical bill ignores presses in this corner.
		UIButton photoButton = Button<UIButton>("Camera Button", ui, UI(4.3f, -3.2f), new Vector3(1.2f, 0.8f, 0.1f), null, "TakeScreenshot", "Camera");
		photoButton.target = photoButton.gameObject;
		photoButton.gameObject.AddComponent<TakeScreenshotButton>();

		// ---- end of a ride ----
		EndScreen(ui, gmGo, shots.gameObject);
		MissionsScreen(ui);
	}

	// ---------------------------------------------------------------- interface helpers

	static readonly Vector3 ButtonSize = new Vector3(2.4f, 0.6f, 0.1f);

	/// <summary>A local position under the interface camera: z 10 in front of it is world z 0.</summary>
	static Vector3 UI(float x, float y, float z = 0)
	{
		return new Vector3(x, y, 10 + z);
	}

	/// <summary>A button of type T on the interface layer with a collider, a picture per state, a
	/// click sound, the target and message it sends, and a label text mesh named as the button. A
	/// zero size gives no collider.</summary>
	static T Button<T>(string name, Transform parent, Vector3 localPos, Vector3 size, GameObject target, string message, string label) where T : UIButton
	{
		GameObject go = B.Obj(name, parent, localPos);
		go.layer = UILayer;
		B.Rend(go);
		if (size != Vector3.zero)
			B.Box(go, size);
		T button = go.AddComponent<T>();
		button.textures = new Texture2D[] { B.Tex(name + " Up"), B.Tex(name + " Down") };
		button.target = target;
		button.messageName = message;
		button.buttonCrumb = B.Crumb("Click");
		if (label != null)
			B.Text(name, go.transform, label, new Vector3(0, 0, -0.05f));
		return button;
	}

	static TextMesh Hidden(TextMesh text)
	{
		text.renderer.enabled = false;
		return text;
	}

	static GameObject AudioObject(string name, float seconds, bool loop)
	{
		GameObject go = B.Obj(name);
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = B.Clip(name, seconds);
		source.loop = loop;
		return go;
	}

	/// <summary>A tutorial card shown once on the first ride of a session: its picture (here the
	/// words it shows) appears after a delay while its animation plays.</summary>
	static void Tutorial(string name, Transform parent, Vector3 localPos, string words, float afterSeconds)
	{
		GameObject go = B.Obj(name, parent, localPos);
		Tutorial t = go.AddComponent<Tutorial>();
		t.afterSeconds = afterSeconds;
		t.playAnimation = "show";
		Animation anim = go.AddComponent<Animation>();
		anim.playAutomatically = false;
		anim.AddClip(new AnimationClip("show", 3.5f), "show");
		t.baseRenderer = B.Text(name, go.transform, words).renderer;
	}

	static void EndScreen(Transform ui, GameObject gmGo, GameObject screenshotManager)
	{
		EndGameScreen end = B.Obj<EndGameScreen>("End Game Screen", ui, UI(0, 0, 0.2f));
		GameObject background = B.Obj("Background", end.transform, new Vector3(0, 0, 0.5f));
		B.Rend(background);
		end.background = background;
		// The multiplayer notices belong to the end screen, so hiding it for a new ride hides them.
		Hidden(B.Text("MP Opponent Left", end.transform, "Your opponent left the match", new Vector3(0, 0.6f, -0.2f)));
		Hidden(B.Text("MP Waiting", end.transform, "Waiting for opponent...", new Vector3(0, 0, -0.2f)));
		GameObject character = B.Obj("Rider Picture", end.transform, new Vector3(-3.8f, 1.2f, 0.3f));
		B.Rend(character);
		end.backgroundCharacter = character;
		end.playerIconRenderer = B.Rend(B.Obj("Player Icon", end.transform, new Vector3(-3.8f, 2.8f, 0)));
		end.scoreTextMesh = B.Text("Score", end.transform, "", new Vector3(-1.2f, 2.6f, 0));
		end.gasCapsText = B.Text("Gas Caps Earned", end.transform, "", new Vector3(-1.2f, 1.9f, 0));

		Scoreboard board = B.Obj<Scoreboard>("Scoreboard", end.transform, new Vector3(-1.2f, 0.6f, 0));
		board.distanceText = B.Text("Distance Traveled", board.transform, "", new Vector3(0, 0.3f, 0));
		board.accidentsText = B.Text("Accidents", board.transform, "", new Vector3(0, -0.3f, 0));
		board.bestText = B.Text("Best Score", board.transform, "", new Vector3(0, -0.9f, 0));

		UIButton mainMenu = Button<UIButton>("Main Menu Button", end.transform, new Vector3(-2.6f, -2.9f, 0), ButtonSize, gmGo, "MainMenuButtonPressed", "Main Menu");
		// The multiplayer end stage hides this plate of the button.
		B.Rend(B.Obj("Background", mainMenu.transform, new Vector3(0, 0, 0.05f)));
		GameObject replays = B.Obj("Replay Buttons", end.transform);
		Button<UIButton>("Ride Again Button", replays.transform, new Vector3(2.6f, -2.9f, 0), ButtonSize, gmGo, "RideAgainButtonPressed", "Ride Again");
		end.watchReplayButton = Button<UIButton>("Watch Replay Button", replays.transform, new Vector3(2.6f, -2.1f, 0), ButtonSize, end.gameObject, "WatchReplayPressed", "Watch Replay");
		end.watchAdButton = Button<UIButton>("Watch Video Button", end.transform, new Vector3(-2.6f, -2.1f, 0), ButtonSize, end.gameObject, "WatchVungleAdPressed", "Free Gas Caps");

		// The crash photo: the screenshot, the note of all medical costs and the photo's buttons.
		UIScreen photo = B.Obj<UIScreen>("Crash Photo Widget", ui, UI(2.9f, 0.9f, 0.1f));
		// Only a picture (no collider): nothing handles a press on it.
		ScreenshotButton shot = Button<ScreenshotButton>("Screenshot Button", photo.transform, Vector3.zero, Vector3.zero, null, "", null);
		end.screenshotRenderer = shot.renderer;
		shot.noteText = B.Text("Medical Costs Note", shot.transform, "", new Vector3(0, -1.45f, -0.05f));
		Button<UIButton>("Save Photo Button", photo.transform, new Vector3(-0.9f, -2.05f, 0), new Vector3(1.6f, 0.5f, 0.1f), screenshotManager, "SavePhotoButtonPressed", "Save Photo");
		SocialManager social = B.Obj<SocialManager>("SocialManager");
		Button<UIButton>("Tweet Photo Button", photo.transform, new Vector3(0.9f, -2.05f, 0), new Vector3(1.6f, 0.5f, 0.1f), social.gameObject, "TwitterButtonPressed", "Tweet Photo");
	}

	/// <summary>The mission's progress after a ride: the level, the mission's lines, three sublevel
	/// icons and the continue button.</summary>
	static void MissionsScreen(Transform ui)
	{
		MissionsScreen missions = B.Obj<MissionsScreen>("Missions Screen", ui, UI(0, 0, -0.3f));
		B.Rend(B.Obj("Sunburst", missions.transform, new Vector3(0, 0, 0.4f)));
		missions.sunburstTransform = missions.transform.Find("Sunburst");
		missions.levelText = B.Text("Mission Level", missions.transform, "", new Vector3(0, 2.2f, 0)).gameObject.AddComponent<CCText>();
		GameObject entry = B.Obj("Mission Entry", missions.transform, new Vector3(0, 0.8f, 0));
		B.Text("Line 1", entry.transform, "", Vector3.zero).gameObject.AddComponent<CCText>();
		B.Rend(B.Obj("Line 2", entry.transform, new Vector3(0, -0.5f, 0)));
		missions.entryTemplateTransform = entry.transform;
		missions.levelIcons = new Renderer[3];
		for (int i = 0; i < 3; i++)
			missions.levelIcons[i] = B.Rend(B.Obj("Sublevel " + (i + 1), missions.transform, new Vector3(-1.2f + 1.2f * i, -0.6f, 0)));
		missions.unfinishedTex = B.Tex("Mission Unfinished");
		missions.finishedTex = B.Tex("Mission Finished");
		missions.continueButton = Button<UIButton>("Continue Button", missions.transform, new Vector3(0, -2.0f, 0), ButtonSize, missions.gameObject, "DonePressed", "Continue");
	}

	// ---------------------------------------------------------------- HUD prefabs

	/// <summary>A template on the interface layer at a place in front of the interface camera;
	/// GameManager parents its clone to that camera, keeping the place.</summary>
	static GameObject UIPrefabRoot(string name, Vector3 worldPos)
	{
		GameObject go = B.Obj(name, null, worldPos);
		go.layer = UILayer;
		return go;
	}

	static ScoreUI ScoreUIPrefab()
	{
		return B.Prefab<ScoreUI>("Score UI", delegate {
			GameObject go = UIPrefabRoot("Score UI", new Vector3(0, 3.1f, 0.5f));
			ScoreUI s = go.AddComponent<ScoreUI>();
			s.background = B.Obj("Background", go.transform, new Vector3(0, 0, 0.2f));
			B.Rend(s.background);
			GameObject ring = B.Obj("Ring", go.transform, new Vector3(0, 0, 0.1f));
			B.Rend(ring);
			s.spinningText = ring.transform;
			s.scoreText = B.Text("Close Calls", go.transform, "0");
			s.singleplayerColor = Color.white;
			s.multiplayerMainColor = new Color(0.2f, 0.6f, 1f, 1f);
			s.multiplayerAltColor = new Color(1f, 0.3f, 0.2f, 1f);
			s.multiplayerTextures = new Texture2D[] { B.Tex("Score You"), B.Tex("Score Opponent") };
			return go;
		});
	}

	static Speedometer SpeedometerPrefab()
	{
		return B.Prefab<Speedometer>("Speedometer", delegate {
			GameObject go = UIPrefabRoot("Speedometer", new Vector3(-4.1f, -2.9f, 0.5f));
			Speedometer s = go.AddComponent<Speedometer>();
			s.background = B.Obj("Dial", go.transform, new Vector3(0, 0, 0.2f));
			B.Rend(s.background);
			GameObject needle = B.Obj("Needle", go.transform, new Vector3(0, 0, 0.1f));
			B.Rend(needle);
			s.needleTransform = needle.transform;
			s.speedText = B.Text("Speed", go.transform, "55", new Vector3(0, -0.4f, 0));
			return go;
		});
	}

	static BoostsUI BoostsUIPrefab()
	{
		return B.Prefab<BoostsUI>("Boosts UI", delegate {
			GameObject go = UIPrefabRoot("Boosts UI", new Vector3(4.1f, 2.9f, 0.5f));
			BoostsUI b = go.AddComponent<BoostsUI>();
			b.background = B.Obj("Background", go.transform, new Vector3(0, 0, 0.3f));
			B.Rend(b.background);
			b.tank = B.Obj("Tank", go.transform, new Vector3(-0.5f, 0, 0.2f));
			B.Rend(b.tank);
			b.tank.AddComponent<Jitter>().enabled = false;
			b.boostBar = B.Obj("Boost Bar", b.tank.transform, new Vector3(0, 0, -0.05f));
			B.Rend(b.boostBar);
			b.straps = B.Obj("Straps", b.tank.transform, new Vector3(0, 0, -0.1f));
			B.Rend(b.straps);
			b.xText = B.Text("Boost Tanks x", go.transform, "x", new Vector3(0.1f, 0, 0));
			b.boostText = B.Text("Boost Tanks", go.transform, "0", new Vector3(0.5f, 0, 0));
			return go;
		});
	}

	/// <summary>A line of the medical bill rising over the thrown rider.</summary>
	static FloatingText MedicalBillTextPrefab()
	{
		return B.Prefab<FloatingText>("Medical Bill Text", delegate {
			GameObject go = B.Obj("Medical Bill Text");
			FloatingText ft = go.AddComponent<FloatingText>();
			ft.textMesh = B.Text("Medical Bill", go.transform, "");
			ft.originalColor = Color.white;
			ft.fadeStart = 2.5f;
			ft.fadeLength = 1;
			return go;
		});
	}

	/// <summary>The multiplayer end stage, off the road: the winner's bike stands on its mark in
	/// front of the camera view.</summary>
	static GameObject EndGameMultiplayerPrefab()
	{
		return B.Prefab("End Game Multiplayer", delegate {
			GameObject go = B.Obj("End Game Multiplayer", null, new Vector3(0, 0, -400));
			B.Rend(B.Obj("Stage", go.transform));
			GameObject view = B.Obj("Camera View", go.transform, new Vector3(0, 2.2f, -6.5f));
			view.transform.rotation = Quaternion.LookRotation(new Vector3(0, -1.5f, 6.5f));
			GameObject mark = B.Obj("Motorcycle Transform", go.transform, Vector3.zero);
			mark.transform.rotation = Quaternion.Euler(0, 150, 0);
			return go;
		});
	}

	// ---------------------------------------------------------------- traffic and hazards

	/// <summary>A traffic car on the traffic layer: one box from 0.05 above the road, a rigidbody
	/// that the car steers by velocity (no gravity, kept at road height), a Scorable for close calls
	/// and its turn signals.</summary>
	static Car CarPrefab(string name, Vector3 size)
	{
		return B.Prefab<Car>("Car " + name, delegate {
			GameObject go = B.Obj(name);
			go.layer = Layers.Traffic;
			Rigidbody body = go.AddComponent<Rigidbody>();
			body.mass = 1200;
			body.useGravity = false;
			body.constraints = RigidbodyConstraints.FreezePositionY;
			B.Box(go, size, new Vector3(0, size.y / 2 + 0.05f, 0));
			go.AddComponent<Scorable>();
			B.Rend(B.Obj("Mesh", go.transform));
			Car car = go.AddComponent<Car>();
			car.leftSignalLights = SignalLights(go.transform, size, -1);
			car.rightSignalLights = SignalLights(go.transform, size, 1);
			return go;
		});
	}

	static Renderer[] SignalLights(Transform car, Vector3 size, int side)
	{
		string prefix = side < 0 ? "Left Signal " : "Right Signal ";
		Renderer front = B.Rend(B.Obj(prefix + "Front", car, new Vector3(side * size.x / 2, size.y * 0.4f, size.z / 2)));
		Renderer back = B.Rend(B.Obj(prefix + "Back", car, new Vector3(side * size.x / 2, size.y * 0.4f, -size.z / 2)));
		return new Renderer[] { front, back };
	}

	/// <summary>The police car: its body collider under "Mesh/body" (PoliceCar reads its material),
	/// four light bars, sirens.</summary>
	static PoliceCar PolicePrefab()
	{
		return B.Prefab<PoliceCar>("Police Car", delegate {
			Vector3 size = new Vector3(2f, 1.6f, 4.8f);
			GameObject go = B.Obj("Police Car");
			go.layer = Layers.Traffic;
			Rigidbody rb = go.AddComponent<Rigidbody>();
			rb.mass = 1500;
			rb.useGravity = false;
			rb.constraints = RigidbodyConstraints.FreezePositionY;
			go.AddComponent<AudioSource>();
			go.AddComponent<Scorable>();
			GameObject mesh = B.Obj("Mesh", go.transform);
			GameObject body = B.Obj("body", mesh.transform);
			B.Rend(body);
			B.Box(body, size, new Vector3(0, size.y / 2 + 0.05f, 0)).material = new PhysicMaterial("Frictionless");
			PoliceCar police = go.AddComponent<PoliceCar>();
			police.topLights = new Renderer[4];
			for (int i = 0; i < 4; i++)
				police.topLights[i] = B.Rend(B.Obj("Top Light " + (i + 1), mesh.transform, new Vector3(-0.6f + 0.4f * i, size.y + 0.1f, 0)));
			police.sirenClips = B.Clips("Siren ", 2, 4);
			police.leftSignalLights = SignalLights(go.transform, size, -1);
			police.rightSignalLights = SignalLights(go.transform, size, 1);
			return go;
		});
	}

	/// <summary>A roadside hazard on the construction layer: count pieces in a row along the road,
	/// a rigidbody held in place (Hazard turns it kinematic and off while hidden), blinking lights
	/// and a Scorable.</summary>
	static Hazard HazardPrefab(string name, int count, Vector3 pieceSize)
	{
		return B.Prefab<Hazard>("Hazard " + name, delegate {
			GameObject go = B.Obj(name);
			go.layer = Layers.Construction;
			Rigidbody rb = go.AddComponent<Rigidbody>();
			rb.useGravity = false;
			rb.constraints = RigidbodyConstraints.FreezeAll;
			go.AddComponent<Scorable>();
			for (int i = 0; i < count; i++)
			{
				GameObject piece = B.Obj("Piece " + (i + 1), go.transform, new Vector3(0, 0, (i - (count - 1) / 2f) * 2.5f));
				B.Box(piece, pieceSize, new Vector3(0, pieceSize.y / 2 + 0.05f, 0));
				B.Rend(piece);
			}
			GameObject light = B.Obj("Hazard Light", go.transform, new Vector3(0, pieceSize.y + 0.3f, 0));
			light.AddComponent<HazardLight>();
			B.Rend(B.Obj("Bulb", light.transform));
			go.AddComponent<Hazard>();
			return go;
		});
	}

	/// <summary>A police roadblock across one lane and its shoulder (side -1 left, 1 right): the
	/// rider gets past through the other lane. Its barriers are on the construction layer.</summary>
	static RoadBlock RoadBlockPrefab(string name, int side)
	{
		return B.Prefab<RoadBlock>("Roadblock " + name, delegate {
			GameObject go = B.Obj("Roadblock " + name);
			go.layer = Layers.Construction;
			Rigidbody rb = go.AddComponent<Rigidbody>();
			rb.useGravity = false;
			rb.constraints = RigidbodyConstraints.FreezeAll;
			go.AddComponent<Scorable>();
			float[] xs = { 2.5f, 7f, 11.5f };
			for (int i = 0; i < xs.Length; i++)
			{
				GameObject barrier = B.Obj("Barrier " + (i + 1), go.transform, new Vector3(side * xs[i], 0, 0));
				B.Box(barrier, new Vector3(4.4f, 1.2f, 0.6f), new Vector3(0, 0.65f, 0));
				B.Rend(barrier);
			}
			GameObject light = B.Obj("Hazard Light", go.transform, new Vector3(side * 7f, 1.6f, 0));
			light.AddComponent<HazardLight>();
			B.Rend(B.Obj("Bulb", light.transform));
			go.AddComponent<RoadBlock>();
			return go;
		});
	}
}
