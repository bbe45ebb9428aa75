using System;
using System.Collections.Generic;
using UnityEngine;
using B = Build;

/// <summary>
/// The Title level: the camera rig and its poses, the truck and tire beside the road (the rider and
/// the highway are spawned by TitleManager from the global managers' prefabs), the 3D menu words on
/// layer 29, and on the interface layer the corner widgets, the highway picker, the store, the
/// connecting notice and their buttons. Every name a player taps is set here.
/// </summary>
public static class TitleLevel
{
	/// <summary>Highway picker icons "Highway Icon 1".. (highway ids 1000 upwards).</summary>
	public static readonly int HighwayIcons = GameContent.HighwayIds.Length;
	/// <summary>Store rider icons "Rider Icon 1".. (a category shows as many riders as fit).</summary>
	public const int RiderIcons = 6;

	public static void Build()
	{
		B.Obj<SocialManager>("SocialManager");

		// ---- cameras and the poses the title camera moves between ----
		GameObject rig = B.Obj("Camera Rig");
		Camera main = B.Cam("Main Camera", rig.transform, Vector3.zero, "MainCamera", ~(1 << B.UILayer), 0);
		main.fieldOfView = 50;
		main.gameObject.AddComponent<AudioListener>();
		main.gameObject.AddComponent<CameraShake>();
		CameraSway sway = main.gameObject.AddComponent<CameraSway>();
		GameCamera gameCamera = main.gameObject.AddComponent<GameCamera>();
		Camera ui = B.UICamera();
		gameCamera.inputBlocker = ui.transform.Find("Input Blocker").collider;

		Vector3 bike = new Vector3(0, 0, 0);
		Transform start = Pose("Camera Start", new Vector3(0, 14, -30), bike);
		Transform mainPose = Pose("Camera Main", new Vector3(0, 2, -8), new Vector3(0, 2, 0));
		Transform mainAlt = Pose("Camera Main Alt", new Vector3(0, 2, -8), new Vector3(0, 2, 0));
		Transform sky = Pose("Camera Sky", new Vector3(0, 40, 0), bike);
		Transform customize = Pose("Camera Customize", new Vector3(2.5f, 1.5f, -3.5f), bike);
		rig.transform.position = start.position;
		rig.transform.rotation = start.rotation;

		// ---- the scene beside the road ----
		// The bike rides towards its own -z, so it is turned to ride away from the camera.
		GameObject spawn = B.Obj("Motorcycle Spawn", null, bike);
		spawn.transform.rotation = Quaternion.Euler(0, 180, 0);

		TitleTruck truck = B.Obj<TitleTruck>("Title Truck", null, new Vector3(-3, 0, 8));
		GameObject body = B.Obj("Truck Body", truck.transform);
		truck.bodyRenderer = B.Rend(body);
		truck.wheelTransforms = new Transform[4];
		for (int n = 0; n < 4; n++)
			truck.wheelTransforms[n] = B.Obj("Wheel " + (n + 1), truck.transform, new Vector3(n % 2 == 0 ? -1 : 1, 0.5f, n < 2 ? -2 : 2)).transform;
		truck.rearLights = new Renderer[] { B.Rend(B.Obj("Rear Light Left", truck.transform, new Vector3(-1, 1, -3))), B.Rend(B.Obj("Rear Light Right", truck.transform, new Vector3(1, 1, -3))) };
		truck.signalLights = new Renderer[] { B.Rend(B.Obj("Signal Light Left", truck.transform, new Vector3(-1, 1.2f, -3))), B.Rend(B.Obj("Signal Light Right", truck.transform, new Vector3(1, 1.2f, -3))) };

		// A tire lying by the road bounces when tapped (default layer, through the main camera).
		TitleTire tire = B.Obj<TitleTire>("Title Tire", null, new Vector3(2.2f, 0.5f, -3));
		B.Rend(tire.gameObject);
		B.Box(tire.gameObject, new Vector3(0.8f, 0.8f, 0.3f));
		tire.bumpCrumb = B.Crumb("Tire Bump", 0.5f);

		GameObject floatingName = B.Obj("Rider Name", null, new Vector3(0, 2.2f, 0));
		B.Text("Rider Name Text", floatingName.transform, "");

		// ---- the 3D menu words (layer 29, hit-tested by TitleManager through the main camera) ----
		MenuText[] mainMenu = {
			MenuWord("Start Button", "Start", ButtonType.NewGame, new Vector3(-1.8f, 3.3f, -3)),
			MenuWord("Store Button", "Store", ButtonType.Store, new Vector3(-1.8f, 2.7f, -3)),
			MenuWord("Scores Button", "Scores", ButtonType.LocalScores, new Vector3(-1.8f, 2.1f, -3)),
			MenuWord("Quit Button", "Quit", ButtonType.Quit, new Vector3(-1.8f, 1.5f, -3)),
		};
		// Saved inactive in the level (a phone build has no quit word; Escape quits); TitleManager
		// drops inactive words from its lists.
		B.Inactive(mainMenu[3].gameObject);

		MenuText[] gameMenu = {
			MenuWord("Single Player Button", "Single Player", ButtonType.Singleplayer, new Vector3(1.8f, 3.3f, -3)),
			MenuWord("Police Outrun Button", "Police Outrun", ButtonType.PoliceOutrun, new Vector3(1.8f, 2.7f, -3)),
			MenuWord("Multiplayer Button", "Multiplayer", ButtonType.Multiplayer, new Vector3(1.8f, 2.1f, -3)),
		};

		// ---- the title manager and its links ----
		TitleManager title = B.Obj<TitleManager>("Title Manager");
		title.cameraTransform = rig.transform;
		title.cameraSway = sway;
		title.startTransform = start;
		title.mainTransform = mainPose;
		title.mainTransformAlt = mainAlt;
		title.skyTransform = sky;
		title.customizeTransform = customize;
		title.settingsDialog = SettingsDialog();
		title.motorcycleTransform = spawn.transform;
		title.titleTruck = truck;
		title.floatingName = floatingName;
		title.mainMenuButtons = mainMenu;
		title.gameMenuButtons = gameMenu;
		title.engineRevCrumb = B.Crumb("Engine Rev", 2);
		title.showCrumb = B.Crumb("Show", 0.5f);
		title.clickCrumb = B.Crumb("Click", 0.2f);
		title.wooshCrumb = B.Crumb("Woosh", 1);
		title.hornCrumb = B.Crumb("Horn", 1);
		title.backCrumb = B.Crumb("Back", 0.2f);
		GameObject titleObject = title.gameObject;

		// ---- corner widgets (interface layer), shown after the main menu ----
		GasCapsUI gasCaps = Button<GasCapsUI>("Gas Caps Button", null, new Vector3(-4.2f, 3.3f, 0), null, "");
		gasCaps.gasCapsText = B.Text("Gas Caps", gasCaps.transform, "0", new Vector3(0.6f, 0, -0.05f));

		// Each widget's label text stands for its picture.
		MuteButtonUI mute = LabelledButton<MuteButtonUI>("Mute Button", null, new Vector3(4.6f, 3.3f, 0), titleObject, "MuteButtonPressed", "Music");
		mute.textureAlt = B.Tex("Music Off");
		LabelledButton<HeartButtonUI>("Heart Button", null, new Vector3(3.8f, 3.3f, 0), titleObject, "ShowMoreApps", "More Apps");
		LabelledButton<FacebookButtonUI>("Facebook Button", null, new Vector3(4.6f, -3.3f, 0), titleObject, "FacebookButtonPressed", "Facebook");
		LabelledButton<TwitterButtonUI>("Twitter Button", null, new Vector3(3.8f, -3.3f, 0), titleObject, "TwitterButtonPressed", "Twitter");

		// ---- the highway picker ----
		SelectHighwayScreen picker = B.Obj<SelectHighwayScreen>("Highway Picker");
		picker.gameObject.layer = B.UILayer;
		GameObject icons = B.Obj("Highway Icons", picker.transform, new Vector3(0, -2.2f, 0));
		picker.iconTransforms = new Transform[HighwayIcons];
		for (int n = 0; n < HighwayIcons; n++)
		{
			UIButton icon = Button<UIButton>("Highway Icon " + (n + 1), icons.transform, new Vector3(-3 + 2 * n, 0, 0), picker.gameObject, "IconPressed");
			// The lock's text stands for its picture, so a locked highway shows on the screen.
			B.Text("Lock", icon.transform, "Highway " + (n + 1) + " locked", new Vector3(0.4f, -0.3f, -0.05f));
			picker.iconTransforms[n] = icon.transform;
		}
		picker.checkmarkTransform = B.Obj("Highway Checkmark", picker.transform, new Vector3(0.5f, -0.4f, -0.1f)).transform;
		B.Rend(picker.checkmarkTransform.gameObject);
		picker.textMesh = B.Text("Highway Name", picker.transform, "", new Vector3(0, -1.2f, 0));
		picker.clickCrumb = B.Crumb("Click", 0.2f);
		LabelledButton<UIButton>("Back Button", picker.transform, new Vector3(-4.4f, -3.3f, 0), titleObject, "BackButtonPressed", "Back");

		// ---- the store ----
		BuildStore(titleObject);

		// ---- the multiplayer connecting notice ----
		ConnectingUI connecting = B.Obj<ConnectingUI>("Connecting");
		connecting.gameObject.layer = B.UILayer;
		connecting.background = B.Rend(B.Obj("Connecting Background", connecting.transform, new Vector3(0, 0, 0.1f)));
		connecting.text = B.Text("Connecting Text", connecting.transform, "Connecting...");
	}

	/// <summary>A camera pose: a transform at pos looking at target.</summary>
	static Transform Pose(string name, Vector3 pos, Vector3 target)
	{
		Transform t = B.Obj(name, null, pos).transform;
		t.LookAt(target);
		return t;
	}

	/// <summary>One menu word: a text on layer 29 with a collider, as TitleManager hit-tests it.</summary>
	static MenuText MenuWord(string name, string text, ButtonType type, Vector3 pos)
	{
		TextMesh word = B.Text(name, null, text, pos);
		word.gameObject.layer = B.MenuLayer;
		B.Box(word.gameObject, new Vector3(2.2f, 0.5f, 0.1f));
		MenuText menuText = word.gameObject.AddComponent<MenuText>();
		menuText.buttonType = type;
		return menuText;
	}

	/// <summary>An interface button (UIButton or a kind of it) on the interface layer with a picture
	/// and a collider; a press sends message to target.</summary>
	public static T Button<T>(string name, Transform parent, Vector3 localPos, GameObject target, string message) where T : UIButton
	{
		GameObject go = B.Obj(name, parent, localPos);
		go.layer = B.UILayer;
		B.Rend(go);
		B.Box(go, new Vector3(0.7f, 0.5f, 0.1f));
		T button = go.AddComponent<T>();
		button.textures = new Texture2D[] { B.Tex(name + " Up"), B.Tex(name + " Down") };
		button.target = target;
		button.messageName = message;
		button.buttonCrumb = B.Crumb("Button", 0.2f);
		return button;
	}

	/// <summary>A button whose label text mesh carries the button's name.</summary>
	static T LabelledButton<T>(string name, Transform parent, Vector3 localPos, GameObject target, string message, string label) where T : UIButton
	{
		T button = Button<T>(name, parent, localPos, target, message);
		B.Text(name, button.transform, label, new Vector3(0, 0, -0.05f));
		return button;
	}

	static Pack NewPack(string id, GameObject callback, string message)
	{
		Pack pack = new Pack();
		pack.productIdentifier = id;
		pack.purchaseCallbackObject = callback;
		pack.purchaseMessage = message;
		return pack;
	}

	static void BuildStore(GameObject titleObject)
	{
		GameObject go = B.Obj("Store");
		go.layer = B.UILayer;
		go.AddComponent<UIScreen>();
		Store store = go.AddComponent<Store>();
		Transform t = go.transform;

		// The packs sold through billing live with the store, which takes the gas caps bought.
		PackManager packs = B.Obj<PackManager>("PackManager");
		packs.packs = new Pack[] {
			NewPack("1K_GAS_CAPS", go, "BoughtGasCaps1k"), NewPack("10K_GAS_CAPS", go, "BoughtGasCaps10k"),
			NewPack("100K_GAS_CAPS", go, "BoughtGasCaps100k"),
			NewPack("10_BOOSTS", null, ""), NewPack("100_BOOSTS", null, ""), NewPack("1000_BOOSTS", null, ""),
		};
		packs.purchaseCrumb = B.Crumb("Purchase");

		store.groupText = B.Text("Category Name", t, "", new Vector3(0, 3.3f, 0));
		LabelledButton<UIButton>("Previous Category Button", t, new Vector3(-2.5f, 3.3f, 0), go, "PreviousTypePressed", "<");
		LabelledButton<UIButton>("Next Category Button", t, new Vector3(2.5f, 3.3f, 0), go, "NextTypePressed", ">");

		GameObject riders = B.Obj("Rider Icons", t, new Vector3(-4, 1.5f, 0));
		store.playerIconTransforms = new Transform[RiderIcons];
		for (int n = 0; n < RiderIcons; n++)
			store.playerIconTransforms[n] = Button<UIButton>("Rider Icon " + (n + 1), riders.transform, new Vector3(n % 2, -(n / 2), 0), go, "IconPressed").transform;

		GameObject boosts = B.Obj("Boost Icons", t, new Vector3(-4, 1.5f, 0));
		string[] boostLabels = { "2 Boosts: Watch a Video", "10 Boosts: 500 Gas Caps", "100 Boosts: 5,000 Gas Caps" };
		store.boostIconTransforms = new Transform[boostLabels.Length];
		for (int n = 0; n < boostLabels.Length; n++)
			store.boostIconTransforms[n] = LabelledButton<UIButton>("Boost Icon " + (n + 1), boosts.transform, new Vector3(0, -n, 0), go, "IconPressed", boostLabels[n]).transform;

		// The checkmark's offset from the icon it marks is its place under the store.
		store.checkmarkTransform = B.Obj("Rider Checkmark", t, new Vector3(0.3f, -0.3f, -0.1f)).transform;
		B.Rend(store.checkmarkTransform.gameObject);

		store.unlockNowButton = LabelledButton<UIButton>("Unlock Button", t, new Vector3(3.5f, -1.5f, 0), go, "UnlockPressed", "Unlock Now");
		TextMesh cost = B.Text("Unlock Cost", store.unlockNowButton.transform, "", new Vector3(0, -0.5f, -0.05f));
		store.unlockCostTransform = cost.transform;
		store.unlockCostText = cost.gameObject.AddComponent<CCText>();

		store.customizeButtons = new UIButton[] {
			LabelledButton<UIButton>("Customize Rider Button", t, new Vector3(3.5f, 1.3f, 0), go, "CustomizeBikerPressed", "Rider Skin"),
			LabelledButton<UIButton>("Customize Bike Button", t, new Vector3(3.5f, 0.5f, 0), go, "CustomizeBikePressed", "Bike Skin"),
		};

		store.gasCapsText = B.Text("Store Gas Caps", t, "0", new Vector3(-4.2f, -3.3f, 0));
		LabelledButton<UIButton>("Get Gas Caps Button", t, new Vector3(-2.6f, -3.3f, 0), go, "ShowBuyGasCapsDialog", "Get Gas Caps");

		// The boost tank count and bar; a tap opens the boost page.
		BoostTitleUI boostUI = Button<BoostTitleUI>("Boost Tanks Button", t, new Vector3(2.4f, -3.3f, 0), go, "ShowBoostsScreen");
		boostUI.boostBar = B.Obj("Boost Bar", boostUI.transform, new Vector3(0, -0.3f, -0.05f));
		B.Rend(boostUI.boostBar);
		boostUI.boostText = B.Text("Boost Tanks", boostUI.transform, "0", new Vector3(0.5f, 0, -0.05f));
		store.boostsCountUITransform = boostUI.transform;
		store.boostTanksText = B.Text("Store Boost Tanks", t, "0", new Vector3(1.2f, -3.3f, 0));

		LabelledButton<UIButton>("Back Button", t, new Vector3(-4.4f, -2.5f, 0), titleObject, "BackButtonPressed", "Back");
		LabelledButton<UIButton>("Settings Button", t, new Vector3(4.4f, -2.5f, 0), titleObject, "SettingsPressed", "Settings");

		store.noIconTexture = B.Tex("No Icon");
		store.clickCrumb = B.Crumb("Click", 0.2f);
		store.unlockCrumb = B.Crumb("Unlock", 1);
		store.buyCrumb = B.Crumb("Buy", 1);
		store.iconStopClip = B.Clip("Icon Stop", 0.3f);
		store.unlockEffectPrefab = B.Prefab("Unlock Effect", delegate {
			GameObject effect = B.Obj("Unlock Effect");
			effect.AddComponent<Animation>();
			effect.AddComponent<AutoDestroy>();
			return effect;
		});
		store.buyGasCapsDialog = BuyGasCapsDialog();
	}

	/// <summary>The store's gas cap packs dialog: three packs, "No Thanks" and free caps offers.</summary>
	static BuyGasCapsDialog BuyGasCapsDialog()
	{
		return B.Prefab<BuyGasCapsDialog>("Buy Gas Caps Dialog", delegate {
			BuyGasCapsDialog d = Globals.DialogBase<BuyGasCapsDialog>("Buy Gas Caps Dialog", false);
			string[] names = { "Button 1", "Button 2", "Button 3", "Cancel Button" };
			d.buttonText = new TextMesh[names.Length];
			for (int n = 0; n < names.Length; n++)
				d.buttonText[n] = Globals.Button(d.transform, names[n], new Vector3(0, 1.2f - 0.75f * n, 0)).text;
			Globals.Button(d.transform, "Offers Button", new Vector3(0, -1.8f, 0)).text.text = "Free Gas Caps";
			return d.gameObject;
		});
	}

	/// <summary>The settings dialog: sign in to the score service, and Done.</summary>
	static Dialog SettingsDialog()
	{
		return B.Prefab<Dialog>("Settings Dialog", delegate {
			Dialog d = Globals.DialogBase<Dialog>("Settings Dialog", false);
			d.titleText.text = "Settings";

			UIButton signIn = Button<UIButton>("Sign In Button", d.transform, new Vector3(0, 0.5f, 0), null, "ButtonPressed");
			signIn.target = signIn.gameObject;
			signIn.gameObject.AddComponent<SignInToOpenKitButton>();
			TextMesh signInLabel = B.Text("Sign In Button", signIn.transform, "Sign In", new Vector3(0, 0, -0.05f));

			DialogButton done = Globals.Button(d.transform, "Done Button", new Vector3(0, -1.5f, 0));
			done.text.text = "Done";
			d.buttonText = new TextMesh[] { done.text, signInLabel };
			return d.gameObject;
		});
	}
}
