/*
 * Drives the end-of-run screen. Start picks background and character art by game type, quality
 * level and selected character. Show reveals the screen together with the crash photo widget, the
 * scoreboard, the score text and the earned gas caps. The static i property caches the instance,
 * which OnEnable sets and OnDisable clears, so it searches the scene only while the cache is null.
 * An optional rewarded video grants 50 gas caps through finishedVideoCallback, whose dialog then
 * closes through CloseDialogEvent, and a replay button plays the last Everyplay recording.
 */
using UnityEngine;
using System.Collections;

public class EndGameScreen : UIScreen {
	
	public Renderer screenshotRenderer;
	public Renderer playerIconRenderer;
	public TextMesh scoreTextMesh;
    public TextMesh gasCapsText;
    public GameObject background;
    public GameObject backgroundCharacter;
    public UIButton watchAdButton;
    public UIButton watchReplayButton;

    float visibleGasCaps;
    float earnedGasCaps;
	
	private static EndGameScreen s_Instance = null;
	public static EndGameScreen i {
		get {
			if (s_Instance == null) {
				s_Instance = FindObjectOfType(typeof(EndGameScreen)) as EndGameScreen;
				if ( s_Instance == null ) {
					Debug.Log("Error: There needs to be exactly one EndGameScreen in the scene.");
				}
			}
			return s_Instance;			
		}
	}
	
	public override void OnDisable () {
		s_Instance = null;
	}
	public override void OnEnable () {
		s_Instance = this;
	}

    void Awake() {
    }

    void Start() {
        if (DeviceManager.i.IsiPad()) {
            transform.localScale = new Vector3(.92f, .92f, 1);
        }
        // Art is loaded only while the shared material has no texture. Because sharedMaterial is
        // shared by every renderer that uses it, a texture set once stays in place for later
        // showings.
        if (background.renderer.sharedMaterial.mainTexture == null) {
            string lvl = (DeviceManager.i.IsiPad() || QualitySettings.GetQualityLevel() >= 1) ? "High" : "Low";
            lvl = ((QualitySettings.GetQualityLevel() >= 1) ? "High" : "Low");
            if (GameManager.i.GameType == GameType.Arcade) {
                background.renderer.sharedMaterial.mainTexture = Resources.Load("Textures/End Game Arcade-"+lvl) as Texture2D;
            } else if (GameManager.i.GameType == GameType.Fugitive) {
                background.renderer.sharedMaterial.mainTexture = Resources.Load("Textures/End Game Fugitive-"+lvl) as Texture2D;
            }
            backgroundCharacter.renderer.sharedMaterial.mainTexture = 
                Resources.Load("Characters/End Game/"+CharacterManager.i.SelectedCharacterID) as Texture2D;
        }
        Texture2D icon = CharacterManager.i.IconTexture(CharacterManager.i.SelectedCharacterID);
        if (icon != null) {
            playerIconRenderer.material.mainTexture = icon;
        }
    }
	
	public override void Show () {

        UIScreen crashPhotoWidget = UIScreen.Find("Crash Photo Widget");

		if (AdManager.i.ShouldShowIncentivizedVideoAd()) {
			AdManager.i.CacheIncentivizedVideo();
			watchAdButton.gameObject.SetActive (true);
		} else {
			watchAdButton.gameObject.SetActive (false);
		}

		base.Show();
		crashPhotoWidget.Show();
		if (GameManager.i.GameType == GameType.Arcade || GameManager.i.GameType == GameType.Fugitive) {
			GameObject savePhotoButton = GameObject.Find ("Save Photo Button");
			GameObject tweetPhotoButton = GameObject.Find ("Tweet Photo Button");
			screenshotRenderer.enabled = true;
			if (savePhotoButton)
				savePhotoButton.SetActive (true);
			if (tweetPhotoButton)
				tweetPhotoButton.SetActive (true);
		        
		}
		StartCoroutine(SlideInHelper());
		if (watchReplayButton != null) {
			if (!Everyplay.IsSupported () || !Everyplay.IsRecordingSupported()) {
				watchReplayButton.Hide(true);
			}
		}

		Scoreboard.i.Show ();
		// A score of 1 reads as "Close Call", and any other value, including 0, takes the plural.
		scoreTextMesh.text = GameManager.i.Player.Score.ToString ("n0") + (GameManager.i.Player.Score != 1 ? " Close Calls" : " Close Call");
		
		visibleGasCaps=0;
		earnedGasCaps = GameManager.i.EarnedGasCaps;
		gasCapsText.text = GameManager.i.EarnedGasCaps.ToString ("n0");
	}
	

	/// <summary>
	/// The icon stays hidden for 0.3 s, then is handed to SlideIn.SlideInTransform with 0.5 s and a
	/// downward offset of 0.9.
	/// </summary>
	IEnumerator SlideInHelper () {
		playerIconRenderer.enabled = false;
		yield return new WaitForSeconds(0.3f);
		playerIconRenderer.enabled = true;
		SlideIn.SlideInTransform( playerIconRenderer.transform, 0.5f, Vector3.up * -0.9f);
	}
	
	public override void Hide () {
        UIScreen crashPhotoWidget = UIScreen.Find("Crash Photo Widget");
        base.Hide();
        crashPhotoWidget.Hide();
        Scoreboard.i.Hide();
	}

	void WatchReplayPressed (UIButton button) {
		Everyplay.PlayLastRecording();
	}

	void WatchVungleAdPressed(UIButton button) {
        AdManager.i.ShowIncentivizedVideo(new AdManager.FinishedVideoPlaybackDelegate(finishedVideoCallback));
	}

    private void finishedVideoCallback() {
        Dialog dialog = DialogManager.ShowOneButtonDialog("Gas Cap Reward", "Here's 50 Gas Caps for your video break.", "Continue");
        dialog.SetEvent ("Cancel Button", gameObject, "CloseDialogEvent");
        CharacterManager.i.GiveGasCaps(50);
        PushRewardManager.i.giveRewardCrumb.Play();
		Analytics.TrackScreen ("Watch Vungle Ad Reward");
    }

    void CloseDialogEvent (Dialog dialog) {
        // The screen is reached through i rather than this, and the ad button is hidden only if
        // the screen is still showing when the dialog closes.
        if (i.Visible) {
            i.watchAdButton.Hide (true);
        }
        dialog.Close ();
    }
}
