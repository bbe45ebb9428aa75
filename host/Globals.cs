using System;
using System.Collections.Generic;
using UnityEngine;
using B = Build;

/// <summary>
/// The managers that live across levels, made as GlobalManagers' list makes them: every level holds
/// a "Global Managers" object whose GlobalManagers script instantiates the manager prefabs and keeps
/// them (the first one lives on, a later level's copy destroys itself). Also the dialog prefabs.
/// </summary>
public static class Globals
{
	static GameObject[] managers;

	/// <summary>The level's "Global Managers" object (woken with the rest of the level).</summary>
	public static void Build()
	{
		GameObject go = B.Obj("Global Managers");
		go.AddComponent<GlobalManagers>().globals = Managers();
	}

	/// <summary>The manager prefabs, made once (again after the engine was reset).</summary>
	static GameObject[] Managers()
	{
		if (managers != null && managers.Length > 0 && managers[0] != null)
			return managers;

		List<GameObject> list = new List<GameObject>();

		list.Add(Manager<DeviceManager>("DeviceManager"));
		list.Add(Manager<QualityManager>("QualityManager"));
		list.Add(Manager<SecurityManager>("SecurityManager"));
		list.Add(Manager<Analytics>("Analytics"));
		list.Add(Manager<FlurryManagerx>("FlurryManagerx"));
		list.Add(Manager<ChartBoostManagerx>("ChartBoostManagerx"));
		list.Add(Manager<TapJoyManagerx>("TapJoyManagerx"));
		list.Add(Manager<Controller>("Controller"));
		list.Add(Manager<TimestampManager>("TimestampManager"));

		Fader fader = Manager<Fader>("Fader").GetComponent<Fader>();
		fader.whiteTexture = B.Tex("White");
		list.Add(fader.gameObject);

		list.Add(Manager<AudioManager>("AudioManager"));

		MusicManager music = Manager<MusicManager>("MusicManager").GetComponent<MusicManager>();
		music.gameObject.AddComponent<AudioSource>();
		music.titleMusic = B.Clip("Title Music", 120);
		music.tracks = B.Clips("Track ", 6, 180);
		list.Add(music.gameObject);

		VOManager vo = Manager<VOManager>("VOManager").GetComponent<VOManager>();
		vo.gameObject.AddComponent<AudioSource>();
		list.Add(vo.gameObject);

		list.Add(Manager<CharacterManager>("CharacterManager"));
		list.Add(Manager<BoostManager>("BoostManager"));
		list.Add(Manager<MissionManager>("MissionManager"));
		list.Add(Manager<HighwayManager>("HighwayManager"));
		list.Add(Manager<LocalHighScoreManager>("LocalHighScoreManager"));

		AchievementManager achievements = Manager<AchievementManager>("AchievementManager").GetComponent<AchievementManager>();
		achievements.achievements = new Achievement[] {
			new Achievement("CONSTRUCTION_CRASH", "ACHIEVEMENT_CONSTRUCTION_CRASH", "CONSTRUCTION_CRASH"),
			new Achievement("FLEET_FRIENDLY", "ACHIEVEMENT_FLEET_FRIENDLY", "FLEET_FRIENDLY"),
			new Achievement("INSURANCE_NIGHTMARE", "ACHIEVEMENT_INSURANCE_NIGHTMARE", "INSURANCE_NIGHTMARE"),
		};
		list.Add(achievements.gameObject);

		LeaderboardManager leaderboards = Manager<LeaderboardManager>("LeaderboardManager").GetComponent<LeaderboardManager>();
		leaderboards.leaderboards = new Leaderboard[] {
			new Leaderboard("CLOSE_CALLS", "LEADERBOARD_CLOSE_CALLS", "CLOSE_CALLS"),
			new Leaderboard("CLOSE_CALLS_FUGITIVE", "LEADERBOARD_CLOSE_CALLS_FUGITIVE", "CLOSE_CALLS_FUGITIVE"),
			new Leaderboard("TOTAL_MEDICAL_COSTS", "LEADERBOARD_TOTAL_MEDICAL_COSTS", "TOTAL_MEDICAL_COSTS"),
			new Leaderboard("DISTANCE_TRAVELED", "LEADERBOARD_DISTANCE_TRAVELED", "DISTANCE_TRAVELED"),
			new Leaderboard("TOTAL_ACCIDENTS", "LEADERBOARD_TOTAL_ACCIDENTS", "TOTAL_ACCIDENTS"),
		};
		list.Add(leaderboards.gameObject);

		list.Add(Manager<PlayServicesHighScoreManager>("PlayServicesHighScoreManager"));
		list.Add(Manager<MultiplayerManager>("MultiplayerManager"));
		list.Add(Manager<NetworkTime>("NetworkTime"));

		// The ad network's SDK sends its events to the object named "AdManager".
		AdManager ads = Manager<AdManager>("AdManager").GetComponent<AdManager>();
		ads.giveRewardCrumb = B.Crumb("Give Reward");
		list.Add(ads.gameObject);

		PushRewardManager push = Manager<PushRewardManager>("PushRewardManager").GetComponent<PushRewardManager>();
		PushRewardManager.Notification note = new PushRewardManager.Notification();
		note.identifier = "ONE_DAY_RETURN";
		note.minutes = 1440;
		note.title = "Lil' Spending Money";
		note.subTitle = "Come back for 200 Gas Caps";
		note.pushMessage = "Your bike is fixed. Come back for 200 Gas Caps!";
		note.pushButtonName = "Ride";
		push.notifications = new PushRewardManager.Notification[] { note };
		push.giveRewardCrumb = B.Crumb("Give Reward");
		list.Add(push.gameObject);

		DialogManager dialogs = Manager<DialogManager>("DialogManager").GetComponent<DialogManager>();
		dialogs.oneButtonDialogPrefab = OneButtonDialog();
		dialogs.twoButtonDialogPrefab = TwoButtonDialog();
		dialogs.threeButtonDialogPrefab = ButtonListDialog<Dialog>("Three Button Dialog", "Button 1", "Button 2", "Cancel Button");
		dialogs.fourButtonDialogPrefab = ButtonListDialog<Dialog>("Four Button Dialog", "Button 1", "Button 2", "Button 3", "Cancel Button");
		list.Add(dialogs.gameObject);

		// Riders, their bikes, ragdolls and voices, highways and the pictures Resources.Load is
		// asked for are the game level's content.
		GameContent.FillGlobals(B.PrefabRoot);

		managers = list.ToArray();
		return managers;
	}

	static GameObject Manager<T>(string name) where T : Component
	{
		GameObject go = B.Prefab(B.Obj(name));
		go.AddComponent<T>();
		return go;
	}

	// ---- dialogs: a Dialog on the interface layer in front of the input blocker, a title, a
	// body and its buttons; each button's label text mesh is named as the button ----

	/// <summary>A dialog root with its background, title and body (body wrapped by the game's
	/// TextMeshWrapper); not yet a prefab.</summary>
	public static T DialogBase<T>(string name, bool body) where T : Dialog
	{
		GameObject go = B.Obj(name, null, new Vector3(0, 0, -2));
		go.layer = B.UILayer;
		GameObject background = B.Obj("Background", go.transform, new Vector3(0, 0, 0.1f));
		B.Rend(background);
		T dialog = go.AddComponent<T>();
		dialog.titleText = B.Text("Title", go.transform, "", new Vector3(0, 2.2f, 0));
		if (body)
		{
			dialog.bodyText = B.Text("Body", go.transform, "", new Vector3(0, 1.0f, 0));
			dialog.bodyText.gameObject.AddComponent<TextMeshWrapper>();
		}
		return dialog;
	}

	/// <summary>A DialogButton named name (label named the same) with a collider.</summary>
	public static DialogButton Button(Transform dialog, string name, Vector3 localPos)
	{
		GameObject go = B.Obj(name, dialog, localPos);
		B.Rend(go);
		B.Box(go, new Vector3(2.6f, 0.6f, 0.1f));
		DialogButton button = go.AddComponent<DialogButton>();
		button.textures = new Texture2D[] { B.Tex(name + " Up"), B.Tex(name + " Down") };
		button.text = B.Text(name, go.transform, "", new Vector3(0, 0, -0.05f));
		button.buttonCrumb = B.Crumb("Click");
		return button;
	}

	static Dialog OneButtonDialog()
	{
		return B.Prefab<Dialog>("One Button Dialog", delegate {
			Dialog d = DialogBase<Dialog>("One Button Dialog", true);
			d.buttonText = new TextMesh[] { Button(d.transform, "Cancel Button", new Vector3(0, -1.5f, 0)).text };
			return d.gameObject;
		});
	}

	static Dialog TwoButtonDialog()
	{
		return B.Prefab<Dialog>("Two Button Dialog", delegate {
			Dialog d = DialogBase<Dialog>("Two Button Dialog", true);
			d.buttonText = new TextMesh[] {
				Button(d.transform, "Button 1", new Vector3(-1.5f, -1.5f, 0)).text,
				Button(d.transform, "Cancel Button", new Vector3(1.5f, -1.5f, 0)).text,
			};
			return d.gameObject;
		});
	}

	/// <summary>A dialog whose buttons are stacked top to bottom; buttonText follows their order.</summary>
	public static T ButtonListDialog<T>(string name, params string[] buttons) where T : Dialog
	{
		return B.Prefab<T>(name, delegate {
			T d = DialogBase<T>(name, true);
			d.buttonText = new TextMesh[buttons.Length];
			for (int n = 0; n < buttons.Length; n++)
				d.buttonText[n] = Button(d.transform, buttons[n], new Vector3(0, 1.2f - 0.75f * n, 0)).text;
			return d.gameObject;
		});
	}
}
