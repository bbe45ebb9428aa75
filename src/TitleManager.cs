/*
 * Runs the title scene. It places the camera, spawns a display motorcycle on a highway that
 * scrolls every frame, plays an intro pan, then reveals menu buttons one at a time and turns
 * touches on them into actions. Most sequences are coroutines started by name, so a later call can
 * stop a reveal or the idle taunts before starting another. The flags selectingGameType and
 * shouldShowBackButton, together with Store visibility and the multiplayer connection, decide what
 * the back button does. Starting a game stores the game type in PlayerPrefs, drives the bike away,
 * fades to black and loads the "Game" scene. A nonzero "ForceMultiplayer" pref skips the intro and
 * connects at once, and is reset to 0 afterwards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TitleManager : SingletonScript<TitleManager>
{
	public Transform cameraTransform;
	public CameraSway cameraSway;
	public Transform startTransform;
	public Transform mainTransform;
	public Transform mainTransformAlt;
	public Transform skyTransform;
	public Transform customizeTransform;
	public Dialog settingsDialog;

	AnimatedMotorcycle animatedMotorcycle;
	public AnimatedMotorcycle AnimatedMotorcycle { get { return animatedMotorcycle; } }

	public Transform motorcycleTransform;
	public TitleTruck titleTruck;
	
	Highway highway;
	/// <summary>
	/// Rebuilt on each SpawnHighways from the truck body plus the current road renderers. FadeColor
	/// tints their shared materials for the store view.
	/// </summary>
	List<Renderer> darkenRenderers = new List<Renderer>();

	public GameObject floatingName;

	/// <summary>
	/// Cut down in Start to the active buttons. Array order is the order of the staggered reveal.
	/// </summary>
	public MenuText[] mainMenuButtons;
	public MenuText[] gameMenuButtons;

	public AudioCrumb engineRevCrumb;
	public AudioCrumb showCrumb;
	public AudioCrumb clickCrumb;
	public AudioCrumb wooshCrumb;
	public AudioCrumb hornCrumb;
	public AudioCrumb backCrumb;

	bool selectingGameType;
	public bool SelectingGameType { get { return selectingGameType; } }

	bool shouldShowBackButton;
	public bool ShouldShowBackButton { get { return shouldShowBackButton; } }

	/// <summary>
	/// Reset to 0 each time the back button becomes relevant, and grown by Update every frame.
	/// </summary>
	float timeSinceBackButtonVisible;

	void OnEnable()
	{
		// Paired with the unsubscribe in OnDisable, so a disabled or destroyed manager stops
		// rebuilding highways.
		HighwayManager.highwayChangedEvent += highwayChangedEvent;
	}

	void OnDisable()
	{
		HighwayManager.highwayChangedEvent -= highwayChangedEvent;
	}

	void Awake()
	{
		// Replaced before Start reads mainTransform, so all camera moves to the main view use the
		// alternate transform.
		mainTransform = mainTransformAlt;
		Analytics.TrackScreen("Title");

		floatingName.SetActive(false);
	}

	IEnumerator Start()
	{
		// WaitForSeconds runs on scaled time, so the delays below would stall if a previous scene
		// left timeScale at 0.
		Time.timeScale = 1;
		Fader.i.Set(1);
		Camera.main.fieldOfView = 50;
		Resources.UnloadUnusedAssets();

		cameraTransform.position = startTransform.position;
		cameraTransform.rotation = startTransform.rotation;

		SpawnCharacter(CharacterManager.i.SelectedCharacterID);
		wooshCrumb.Play();

		SpawnHighways();
		
		if (!MusicManager.i.Muted)
		{
			MusicManager.i.PlayTitleMusic();
		}
		else
		{
			MuteButtonUI.i.Toggle();
		}

		AdManager.i.SelectAdNetwork();

		StartCoroutine("HonkHornHelper");
		StartCoroutine("HandleInput");

		var mainMenuButtonsList = new List<MenuText>(mainMenuButtons);
		// Filtered only once here. A button deactivated later stays in the array.
		mainMenuButtonsList.RemoveAll(delegate (MenuText menuText)
		{
			return !menuText.gameObject.activeSelf;
		});
		
		mainMenuButtons = mainMenuButtonsList.ToArray();

		var gameMenuButtonsList = new List<MenuText>(gameMenuButtons);
		gameMenuButtonsList.RemoveAll(delegate (MenuText menuText)
		{
			return !menuText.gameObject.activeSelf;
		});

		gameMenuButtons = gameMenuButtonsList.ToArray();

		// Only a stored 0 plays the intro. Any other value cuts straight to the main view.
		if (PlayerPrefs.GetInt("ForceMultiplayer") == 0)
		{
			yield return Fader.i.FadeFromBlack(1);

			StartCoroutine("IntroAnimation");

			while (playingIntroAnimation)
			{
				// A press during the intro stops it and clears the camera flags so that the wait
				// on panning below does not hang.
				if (Inputx.InputDown())
				{
					StopCoroutine("IntroAnimation");
					CameraUtilities.panning = false;
					CameraUtilities.zooming = false;

					playingIntroAnimation = false;
				}

				yield return null;
			}
		}
		else
		{
			Fader.i.Set(0);
		}
		
		cameraTransform.position = mainTransform.position;
		cameraTransform.rotation = mainTransform.rotation;

		Camera.main.fieldOfView = CameraUtilities.defaultFOV;

		engineRevCrumb.Play();

		// After a full intro the pan is still moving: it starts at 2 s, lasts 3.8 s, and the intro
		// ends at 3 s. This loop waits the remaining time.
		while (CameraUtilities.panning)
		{
			yield return null;
		}

		yield return null;

		if (PlayerPrefs.GetInt("ForceMultiplayer") == 0)
		{
			// A delay of 0 starts the button reveal at once.
			ReturnToMainMenu(0);
		}
		else
		{
			ShowConnectingMultiplayer();
			MultiplayerManager.i.ManualConnect();
		}

		StartCoroutine("TrickHelper");

		cameraSway.swayLength = 2;
		cameraSway.Begin();

		// Cleared so the next load of this scene takes the normal intro path.
		PlayerPrefs.SetInt("ForceMultiplayer", 0);

		var analyticsDict = new Dictionary<string, string>();
		
		analyticsDict["Gas Caps"] = CharacterManager.i.GasCaps.ToString();
		analyticsDict["Unclaimed SessionM Achievements"] = SessionMManager.UnclaimedSessionCount().ToString();
		analyticsDict["Player Skin"] = CharacterManager.i.GetBodyIndex(CharacterManager.i.SelectedCharacter.id).ToString();
		analyticsDict["Bike Skin"] = CharacterManager.i.GetBikeIndex(CharacterManager.i.SelectedCharacter.id).ToString();
		analyticsDict["Boosts"] = BoostManager.i.Boosts.ToString();
		analyticsDict["Selected Rider"] = CharacterManager.i.SelectedCharacter.id.ToString();

		Analytics.TrackEvent("Scene Main Menu", analyticsDict);
	}

	public void SpawnHighways()
	{
		if (highway != null)
		{
			Destroy(highway.gameObject);
		}

		// The previous highway is destroyed first, so only one scrolls at a time.
		highway = Instantiate(HighwayManager.i.CurrentHighwayPrefab);
		highway.Show();

		darkenRenderers.Clear();
		darkenRenderers.Add(titleTruck.bodyRenderer);

		var renderers = highway.RoadRenderers;

		foreach (Renderer renderer in renderers)
		{
			darkenRenderers.Add(renderer);
		}

		highway.RemoveSigns();
		highway.RemoveColliders();
	}

	/// <summary>
	/// Handler for HighwayManager's event. The id is ignored and the current prefab is respawned.
	/// </summary>
	void highwayChangedEvent(int highwayID)
	{
		SpawnHighways();
	}

	bool playingIntroAnimation;

	IEnumerator IntroAnimation()
	{
		playingIntroAnimation = true;

		yield return new WaitForSeconds(2);

		CameraUtilities.PanCamera(startTransform, mainTransform, 3.8f, false);
		CameraUtilities.ZoomCamera(50, CameraUtilities.defaultFOV, 3.8f);

		yield return new WaitForSeconds(1);

		playingIntroAnimation = false;
	}

	public void ReturnToMainMenu(float startDelay = 2)
	{
		ConnectingUI.i.Hide();

		if (MultiplayerManager.Exists())
		{
			MultiplayerManager.i.connected = false;
		}

		// Stopping before starting keeps a single reveal sequence running when this is called
		// repeatedly.
		StopCoroutine("ReturnToMainMenuHelper");
		StartCoroutine("ReturnToMainMenuHelper", startDelay);
	}

	IEnumerator ReturnToMainMenuHelper(float startDelay = 2)
	{
		// Snaps the camera only when no pan is in progress, so a running pan is not overridden.
		if (!CameraUtilities.panning)
		{
			cameraTransform.position = mainTransform.position;
			cameraTransform.rotation = mainTransform.rotation;
		}

		StopCoroutine("ShowStoreHelper");

		selectingGameType = false;
		shouldShowBackButton = false;

		yield return new WaitForSeconds(startDelay);

		for (int i = 0; i < mainMenuButtons.Length; i++)
		{
			mainMenuButtons[i].Hide();
		}

		for (int i = 0; i < gameMenuButtons.Length; i++)
		{
			gameMenuButtons[i].Hide();
		}

		// Shown 0.25 s apart. With four main buttons the social and gas-cap buttons appear after
		// about 1.12 s plus the start delay.
		for (int i = 0; i < mainMenuButtons.Length; i++)
		{
			mainMenuButtons[i].Show();
			yield return new WaitForSeconds(0.25f);
		}

		yield return new WaitForSeconds(0.12f);

		TwitterButtonUI.i.Show();
		FacebookButtonUI.i.Show();
		MuteButtonUI.i.Show();
		HeartButtonUI.i.Show();
		GasCapsUI.i.Show();
	}

	/// <summary>
	/// Loops forever. It waits for a press, then each frame while held raycasts the pointer and
	/// tracks which MenuText is under it. On release the last button under the pointer fires its
	/// action.
	/// </summary>
	IEnumerator HandleInput()
	{
		while (true)
		{
			MenuText currentMenuText = null;
            
            while (!Inputx.InputDown())
            {
                yield return null;
            }
            
            while (Inputx.InputDown())
			{
				Ray touchRay = Camera.main.ScreenPointToRay(Inputx.InputPosition());
				// Only colliders on layer 29 can be hit.
				LayerMask mask = 1 << 29;
				var hitDetails = new RaycastHit();
				if (Physics.Raycast(touchRay, out hitDetails, Mathf.Infinity, mask))
				{
					MenuText newMenuText = hitDetails.collider.gameObject.GetComponent(typeof(MenuText)) as MenuText;
					
					if (newMenuText != null)
					{
						// Called every frame while the pointer stays on a button. The previous
						// button is released only when the pointer moves to a different one.
						newMenuText.InputDown();

						if (currentMenuText != null && newMenuText != currentMenuText)
						{
							currentMenuText.InputUp();
						}
						
						currentMenuText = newMenuText;
					}
				}
				else if (currentMenuText != null)
				{
					currentMenuText.InputUp();
					currentMenuText = null;
				}

				yield return null;
			}

			// A release while the camera is panning only releases the button and does nothing
			// else.
			if (currentMenuText != null && !CameraUtilities.panning)
			{
				clickCrumb.Play();
				currentMenuText.InputUp();
				DoButtonAction(currentMenuText.buttonType);
			}
			else if (currentMenuText != null)
			{
				currentMenuText.InputUp();
				currentMenuText = null;
			}
		}
	}

	public void DoButtonAction(ButtonType buttonType)
	{
		// Stops reveal sequences so they cannot re-show buttons that are hidden below.
		StopCoroutine("ReturnToMainMenuHelper");
		StopCoroutine("ShowMainMenuHelper");

		// Only the leaderboard action leaves the main menu visible.
		if (buttonType != ButtonType.LocalScores)
		{
			HideMenus();
		}

		if (buttonType == ButtonType.NewGame)
		{
			StartCoroutine("ShowGameTypesHelper");
		}
		else if (buttonType == ButtonType.Store)
		{
			ShowStore();
		}
		else if (buttonType == ButtonType.LocalScores)
		{
			PlayGameServices.showLeaderboards();
		}
		else if (buttonType == ButtonType.Singleplayer)
		{
			StartSingleplayer(GameType.Arcade);
		}
		else if (buttonType == ButtonType.PoliceOutrun)
		{
			StartSingleplayer(GameType.Fugitive);
		}
		else if (buttonType == ButtonType.Multiplayer)
		{
			MultiplayerManager.i.ShowMatchmaker();
			ShowConnectingMultiplayer();
		}
		else if (buttonType == ButtonType.Quit)
		{
			Application.Quit();
		}
	}

	public void ShowConnectingMultiplayer()
	{
		shouldShowBackButton = true;
		timeSinceBackButtonVisible = 0;

		for (int i = 0; i < gameMenuButtons.Length; i++)
		{
			gameMenuButtons[i].Hide();
		}

		GasCapsUI.i.Hide(true);
		SelectHighwayScreen.i.Hide();
		
		ConnectingUI.i.Show();
	}

	public void HideMenus()
	{
		for (int i = 0; i < mainMenuButtons.Length; i++)
		{
			mainMenuButtons[i].Hide();
		}

		TwitterButtonUI.i.Hide(true);
		FacebookButtonUI.i.Hide(true);
		MuteButtonUI.i.Hide(true);
		GasCapsUI.i.Hide(true);
		HeartButtonUI.i.Hide(true);
	}

	IEnumerator TrickHelper()
	{
		while (true)
		{
			// Waits a random 5 to 20 s between taunts.
			yield return new WaitForSeconds(Random.Range(5f, 20f));

			if (!Store.i.Visible)
			{
				// After 30 s in the scene, Random.Range(0, 2) returns 0 or 1, so half of the lines
				// are the funny set.
				if (Time.timeSinceLevelLoad > 30 && Random.Range(0, 2) == 0)
				{
					VOManager.i.Play(VOManager.Type.MenuIdleFunny);
				}
				else
				{
					VOManager.i.Play(VOManager.Type.MenuIdle);
				}
				
				animatedMotorcycle.Taunt();
			}
		}
	}

	void StartSingleplayer(GameType gametype)
	{
		// Saved to PlayerPrefs under "GameType" before NewGameHelper loads the Game scene.
		PlayerPrefs.SetInt("GameType", (int)gametype);
		VOManager.i.Play(VOManager.Type.MenuLetsRide);
		StartCoroutine(NewGameHelper());

		animatedMotorcycle.GetComponentInChildren<Animation>().Play("whellie");

		var analyticsDict = new Dictionary<string, string>();
		var analyticsString = gametype == GameType.Arcade ? "Selected Arcade" : "Selected Fugitive";

		analyticsDict["Gas Caps"] = CharacterManager.i.GasCaps.ToString();
		analyticsDict["Unclaimed SessionM Achievements"] = SessionMManager.UnclaimedSessionCount().ToString();
		analyticsDict["Player Skin"] = CharacterManager.i.GetBodyIndex(CharacterManager.i.SelectedCharacter.id).ToString();
		analyticsDict["Bike Skin"] = CharacterManager.i.GetBikeIndex(CharacterManager.i.SelectedCharacter.id).ToString();
		analyticsDict["Boosts"] = BoostManager.i.Boosts.ToString();
		analyticsDict["Selected Rider"] = CharacterManager.i.SelectedCharacter.id.ToString();
		analyticsDict["Camera View"] = GameCamera.i.CameraType.ToString();

		Analytics.TrackEvent(analyticsString, analyticsDict);
	}

	void MultiplayerGameStart()
	{
		ConnectingUI.i.Hide();

		PlayerPrefs.SetInt("GameType", (int)GameType.ArcadeMultiplayer);

		VOManager.i.Play(VOManager.Type.MenuLetsRide);
		StartCoroutine(NewGameHelper());

		var analyticsDict = new Dictionary<string, string>();
		
		analyticsDict["Gas Caps"] = CharacterManager.i.GasCaps.ToString();
		analyticsDict["Unclaimed SessionM Achievements"] = SessionMManager.UnclaimedSessionCount().ToString();
		analyticsDict["Player Skin"] = CharacterManager.i.GetBodyIndex(CharacterManager.i.SelectedCharacter.id).ToString();
		analyticsDict["Bike Skin"] = CharacterManager.i.GetBikeIndex(CharacterManager.i.SelectedCharacter.id).ToString();
		analyticsDict["Boosts"] = BoostManager.i.Boosts.ToString();
		analyticsDict["Selected Rider"] = CharacterManager.i.SelectedCharacter.id.ToString();

		Analytics.TrackEvent("Selected Multiplayer", analyticsDict);
	}

	IEnumerator ShowGameTypesHelper()
	{
		for (int i = 0; i < mainMenuButtons.Length; i++)
		{
			mainMenuButtons[i].Hide();
			yield return new WaitForSeconds(0.25f);
		}
		
		SelectHighwayScreen.i.Show();

		for (int i = 0; i < gameMenuButtons.Length; i++)
		{
			gameMenuButtons[i].Show();
			yield return new WaitForSeconds(0.25f);
		}

		// Set only after the reveal ends. A back press during the reveal still sees
		// selectingGameType as false.
		selectingGameType = true;
		shouldShowBackButton = true;
		timeSinceBackButtonVisible = 0;
	}

	IEnumerator ShowMainMenuHelper()
	{
		selectingGameType = false;
		shouldShowBackButton = false;
		
		SelectHighwayScreen.i.Hide();

		for (int i = 0; i < gameMenuButtons.Length; i++)
		{
			gameMenuButtons[i].Hide();
			yield return new WaitForSeconds(0.25f);
		}

		for (int i = 0; i < mainMenuButtons.Length; i++)
		{
			mainMenuButtons[i].Show();
			yield return new WaitForSeconds(0.25f);
		}

		TwitterButtonUI.i.Show();
		FacebookButtonUI.i.Show();
		MuteButtonUI.i.Show();
		HeartButtonUI.i.Show();
		GasCapsUI.i.Show();
	}

	/// <summary>
	/// Eases the brightness of every shared material in darkenRenderers from start to end over 1 s.
	/// Objects sharing those materials change too. The last pass sets the exact end value, for
	/// example 0.82 for the store.
	/// </summary>
	IEnumerator FadeColor(float start, float end)
	{
		// Darken out the highway
		float timer = 0;
		float length = 1;
		
		while (timer < length)
		{
			float col = Mathfx.Hermite(start, end, timer / length);

			foreach (Renderer rend in darkenRenderers)
			{
				rend.sharedMaterial.color = Color.white * col;
			}

			timer += Time.deltaTime;
			yield return null;
		}

		foreach (Renderer rend in darkenRenderers)
		{
			rend.sharedMaterial.color = Color.white * end;
		}
	}
	
	public void ShowStore()
	{
		Analytics.TrackScreen("Store");

		HideMenus();
		StartCoroutine("ShowStoreHelper");
	}

	IEnumerator ShowStoreHelper()
	{
		Store.i.Show();
		MusicManager.i.PlayMusic();
		// Idle taunts pause while the store is open. HideStoreHelper restarts them.
		StopCoroutine("TrickHelper");

		// The pan lasts 2 s while the field of view narrows to 38. LateUpdate then keeps the
		// camera on customizeTransform.
		CameraUtilities.PanCamera(mainTransform, customizeTransform, 2, true);
		CameraUtilities.ZoomCamera(CameraUtilities.defaultFOV, 38, 2);

		animatedMotorcycle.ShowName();

		shouldShowBackButton = true;
		timeSinceBackButtonVisible = 0;

		yield return new WaitForSeconds(0.5f);
		// Darkening begins 0.5 s into the store transition.
		StartCoroutine(FadeColor(1, 0.82f));
	}

	IEnumerator HideStoreHelper()
	{
		Store.i.Hide();
		
		// Starts from the camera's current pose, so the return works even while a pan is still
		// running.
		CameraUtilities.PanCamera(cameraTransform, mainTransform, 2.4f, false);
		CameraUtilities.ZoomCamera(38, CameraUtilities.defaultFOV, 2.4f);

		VOManager.i.Play(VOManager.Type.CloseCall);

		if (!MusicManager.i.Muted)
		{
			MusicManager.i.PlayTitleMusic();
		}
		else
		{
			MusicManager.i.StopMusic();
		}

		// Make sure that the selected customization actually gets changed
		if (animatedMotorcycle.GetComponent<Motorcycle>().characterID != CharacterManager.i.SelectedCharacter.id)
		{
			SpawnCharacter(CharacterManager.i.SelectedCharacterID);
		}

		animatedMotorcycle.HideName();
		// Taunt(-1) is called on the bike as the store closes.
		animatedMotorcycle.Taunt(-1);
		StartCoroutine("TrickHelper");

		animatedMotorcycle.SetFlames(false);

		shouldShowBackButton = false;
		StartCoroutine(FadeColor(0.82f, 1));

		yield return null;
	}

	IEnumerator HonkHornHelper()
	{
		while (true)
		{
			yield return new WaitForSeconds(Random.Range(15f, 30f));
			hornCrumb.Play();
		}
	}

	/// <summary>
	/// Hides all menus, waits 0.3 s, drives the bike away over 1.8 s, fades to black for 1 s, then
	/// loads the Game scene.
	/// </summary>
	IEnumerator NewGameHelper()
	{
		float timer = 0;
		float length = 1.8f;
		
		for (int i = 0; i < gameMenuButtons.Length; i++)
		{
			gameMenuButtons[i].Hide();
		}

		for (int i = 0; i < mainMenuButtons.Length; i++)
		{
			mainMenuButtons[i].Hide();
		}

		GasCapsUI.i.Hide(true);

		StopCoroutine("TrickHelper");

		yield return new WaitForSeconds(0.3f);

		SelectHighwayScreen.i.Hide();

		animatedMotorcycle.StopDriving(false);
		
		engineRevCrumb.Play();

        var startPos = animatedMotorcycle.transform.position;
        // TransformDirection turns the local (0, 0, -25) into world space, so the bike moves 25
        // units along its own backward axis.
        var endPos = startPos + animatedMotorcycle.transform.TransformDirection(new Vector3(0, 0, -25));
		
		while (timer < length)
		{
			animatedMotorcycle.transform.position = Vector3x.Hermite(startPos, endPos, timer / length); 
			timer += Time.deltaTime;
			yield return null;
		}

		wooshCrumb.Play();

		yield return Fader.i.FadeToBlack(1);

		Application.LoadLevel("Game");
	}

	/// <summary>
	/// Replaces the display bike. The spawned prefab's own Motorcycle component, score collider and
	/// rear light are turned off, and an AnimatedMotorcycle is added to drive the display.
	/// </summary>
	public void SpawnCharacter(int characterID)
	{
		if (animatedMotorcycle)
		{
			Destroy(animatedMotorcycle.gameObject);
		}

		var moto = Instantiate(CharacterManager.i.CharacterPrefab(characterID),
			motorcycleTransform.position, motorcycleTransform.rotation);

		moto.enabled = false;
		moto.ScoreCollider.enabled = false;
		moto.RearLight.enabled = false;

		animatedMotorcycle = moto.gameObject.AddComponent<AnimatedMotorcycle>();
        animatedMotorcycle.bikeRenderer = moto.BikeRenderer;
        animatedMotorcycle.bikerRenderer = moto.BikerRenderer;
		// Setting material rather than sharedMaterial gives each renderer its own material
		// instance. The chosen body and bike skins therefore do not change the prefab's shared
		// material.
		animatedMotorcycle.bikerRenderer.material.mainTexture = CharacterManager.i.BodyTexture(
			characterID, CharacterManager.i.GetBodyIndex(characterID));
		animatedMotorcycle.bikeRenderer.material.mainTexture = CharacterManager.i.BikeTexture(
			characterID, CharacterManager.i.GetBikeIndex(characterID));
		
		// Scales the display bike to 1.25 times its size.
		animatedMotorcycle.transform.localScale *= 1.25f;

		if (Store.i.Visible)
		{
			animatedMotorcycle.ShowName();
		}

		animatedMotorcycle.StartDriving();
	}

	void Update()
	{
		// Returning here also skips the Escape check and the back-button timer.
		if (titleTruck == null || highway == null)
			return;
		
		// Moves the highway backward at 110 units per second. At 60 fps that is about 1.83 units
		// per frame.
		highway.transform.position += highway.transform.forward * Time.deltaTime * 110 * -1;

		// Application.Quit if ESC is pressed
		if (Input.GetKey("escape"))
		{
			Application.Quit();
		}

		timeSinceBackButtonVisible += Time.deltaTime;
	}

	void LateUpdate()
	{
		if (animatedMotorcycle == null)
			return;

		// Re-aimed every frame at a point 0.7 units above the bike, so the store view follows the
		// bike even after a respawn.
		customizeTransform.LookAt(animatedMotorcycle.transform.position+(Vector3.up*0.7f));

		// Make the camera track the store if we're not panning away from it
		if (!CameraUtilities.panning && Store.i.Visible)
		{
			cameraTransform.position = customizeTransform.position;
			cameraTransform.rotation = customizeTransform.rotation;
		}
	}

	void BackButtonPressed()
	{
		// While connected, leaving the match returns to the main menu. Otherwise the action
		// depends on whether the game-type list or the store is showing.
		if (MultiplayerManager.i.connected)
		{
			MultiplayerManager.i.LeaveMatch();
			StartCoroutine("ShowMainMenuHelper");
		}
		else
		{
			if (selectingGameType)
			{
				StartCoroutine("ShowMainMenuHelper");
			}

			if (Store.i.Visible)
			{
				StartCoroutine("ShowMainMenuHelper");
				StartCoroutine("HideStoreHelper");
			}
		}

		ConnectingUI.i.Hide();

		backCrumb.Play();
	}

	public void MuteButtonPressed()
	{
		MusicManager.i.Muted = !MusicManager.i.Muted;

		if (MusicManager.i.Muted)
		{
			MusicManager.i.StopMusic();
			Analytics.TrackEvent("Pressed Music Audio Off Button");
		}
		else
		{
			MusicManager.i.PlayTitleMusic();
			Analytics.TrackEvent("Pressed Music Audio On Button");
		}
	}

	void FullscreenButtonPressed()
	{
		if (!Screen.fullScreen)
		{
			// Going fullscreen uses the display's current resolution, and going windowed uses a
			// fixed 1024x640.
			Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
		}
		else
		{
			Screen.SetResolution(1024, 640, false);
		}
	}

	void FacebookButtonPressed()
	{
		SocialManager.i.FacebookButtonPressed();
		Analytics.TrackEvent("Pressed Facebook Button");
	}

	void TwitterButtonPressed()
	{
		SocialManager.i.TwitterButtonPressed();
		Analytics.TrackEvent("Pressed Twitter Button");
	}

	void Bought1kGasCaps()
	{
		// No gas caps are granted when the device reports as jailbroken.
		if (DeviceManager.i.IsJailbroken())
		{
			return;
		}
		
		CharacterManager.i.GiveGasCaps(1000);
	}

	void Bought10kGasCaps()
	{
		if (DeviceManager.i.IsJailbroken())
		{
			return;
		}
		
		CharacterManager.i.GiveGasCaps(10000);
	}

	void Bought100kGasCaps()
	{
		if (DeviceManager.i.IsJailbroken())
		{
			return;
		}
		
		CharacterManager.i.GiveGasCaps(100000);
	}

	void BoostPressed()
	{
		ShowStore();
	}

	void SettingsPressed()
	{
		var dialog = Instantiate(settingsDialog);
		// Wires the dialog's "Done Button" to call Close on the new dialog instance.
		dialog.SetEvent("Done Button", dialog.gameObject, "Close");
	}

	void ShowMoreApps()
	{
		// Records real time, which does not depend on timeScale.
		timeOfLastAd = Time.realtimeSinceStartup;

		Analytics.TrackScreen("More Apps");
		ChartboostAndroid.showMoreApps(string.Empty);
	}

	float timeOfLastAd;

    void OnApplicationPause(bool pause)
    {
		if (Time.timeSinceLevelLoad < 1)
			return;

		if (!pause) { }
    }
}
