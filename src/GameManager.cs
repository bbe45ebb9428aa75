/*
 * Runs one round of the motorcycle game from spawn to end screen and back. Awake reads the game
 * type from PlayerPrefs, and Start saves the main camera's culling mask and calls NewGame. NewGame
 * resets time, audio, effects and the per-mode UI, then NewGameHelper spawns the bikes, plays the
 * intro and sets gameActive. During play Score turns a passing car's distance into points and slow
 * motion, while Update and FixedUpdate show the opponent gap and stream the player's state in
 * multiplayer. Crash runs CrashHelper, which for the local rider plays the ragdoll, broken-bone
 * and bill sequence while GetMedicalScores saves single-player stats. Every path ends in EndGame,
 * which stops all coroutines and runs EndGameHelper; ride again, rematch and pause lead back into
 * NewGame or PauseHelper, all gated by gameActive, gameState and paused.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameManager : SingletonScript<GameManager> {
  /// <summary>
  /// Receives true only from the NewGame call in Start; ride again and rematch pass false. It is
  /// raised only when a handler is attached.
  /// </summary>
  public static System.Action<bool> newGameEvent;
  /// <summary>
  /// Raised by Score with the scoring bike and its car distance, before points are worked out, and
  /// only for a live bike while the game is active.
  /// </summary>
  public static System.Action<Motorcycle, float> scoreEvent;
  /// <summary>
  /// Raised once per local single-player crash, after the medical scores are taken and the
  /// screenshot exists, just before the camera zooms out from the ragdoll.
  /// </summary>
  public static System.Action tallyMedicalBillsEvent;

  public GameObject multiplayerManagerPrefab;
  public float multiplayerMotorcycleStartSpeed = 115;
  /// <summary>
  /// Current shared race speed. NewGame resets it to the start value, and SetMultiplayerSpeed moves
  /// it, clamped to 0..200.
  /// </summary>
  float multiplayerMotorcycleSpeed = 115;

  Motorcycle player;
  public Motorcycle Player { get { return player; } }

  Motorcycle opponent;
  public Motorcycle Opponent { get { return opponent; } }

  /// <summary>
  /// Holds the player and, in multiplayer, the opponent. NewGameHelper fills it and EndGame empties
  /// it.
  /// </summary>
  List<Motorcycle> motorcycles;
  public List<Motorcycle> Motorcycles { get { return motorcycles; } }


  /// <summary>
  /// Becomes true only at the end of NewGameHelper, after the intro, and false in EndGame. Update,
  /// Score and the speed ramp wait on it, and EndGame checks it so that only the first end call of
  /// a round does anything.
  /// </summary>
  bool gameActive;
  public bool GameActive { get { return gameActive; } }

  GameType gameType;
  public GameType GameType { get { return gameType; } }

  /// <summary>
  /// Set to Playing by NewGame, Crashing when the local rider crashes, and EndGame by EndGame.
  /// While Crashing, pause is refused and the opponent distance readout stops.
  /// </summary>
  GameState gameState;
  public GameState GameState { get { return gameState; } }

  bool paused;
  public bool Paused { get { return paused; } }

  /// <summary>
  /// Copied from playerStartTransform in Awake so that every round spawns at the same pose.
  /// </summary>
  Vector3 initialPlayerPos;
  Quaternion initialPlayerRot;
  public Transform playerStartTransform;

  public ScoreUI scoreUI;
  public ScoreUI scoreUIAlt;
  public ScoreUI scoreUIPrefab;

  public Speedometer speedometerUI;
  public Speedometer speedometerUIPrefab;

  public BoostsUI boostsUI;
  public BoostsUI boostsUIPrefab;

  public TextMesh multiplayerEndText;
  public TextMesh multiplayerEndSubText;

  public GameObject endGameMultiplayerPrefab;
  GameObject endGameMP;

  public AudioClip endGameHospitalClip;
  public AudioClip endGamePoliceStationClip;

  public AudioCrumb scoreCrumb;
  public AudioCrumb perfectScoreCrumb;
  public AudioCrumb medicalBillCrumb;
  public AudioCrumb medicalBillItemCrumb;
  public AudioCrumb clickCrumb;
  public AudioCrumb wooshCrumb;

  public GameObject highwayAmbientObj;
  public GameObject windAudioObj;
  public GameObject slowMoAudioObj;

  public FloatingText endGameFloatingTextPrefab;

  /// <summary>
  /// Zeroed at each local crash and raised through IncreaseBill. GetMedicalScores replaces a zero
  /// bill with a random preset.
  /// </summary>
  int medicalBill;
  /// <summary>
  /// Set once CrashHelper has taken the scores, so a later tap in SkipMedicalBillHelper does not
  /// save them a second time.
  /// </summary>
  bool medicalScoresTaken;
  /// <summary>
  /// Lifetime total read back from PlayerPrefs plus this crash's bill. NewGame zeroes the in-memory
  /// copy.
  /// </summary>
  int totalMedicalCosts;

  public int CloseCallsScore { get { return player.Score; } }
  public int OpponentScore { get { return opponent.Score; } }

  /// <summary>
  /// Gets every Score result, whichever bike scored, plus any EarnGasCaps amounts. GetMedicalScores
  /// hands the sum to CharacterManager.
  /// </summary>
  int earnedGasCaps;
  public int EarnedGasCaps { get { return earnedGasCaps; } }

  /// <summary>
  /// The stored key reads 0 until NewGameHelper writes 1 after the intro. TutorialButtonPressed
  /// writes 0 again.
  /// </summary>
  public bool FirstRunOfSession { get { return PlayerPrefs.GetInt("FirstRunOfSession") == 0; } }

  public int MultiplayerTargetScore { get { return 30; } }
  public float MultiplayerMotorcycleSpeed {get { return multiplayerMotorcycleSpeed; }}

  /// <summary>
  /// ArcadeMultiplayer is the only multiplayer type, so a type outside the three Awake maps counts
  /// as neither single player nor multiplayer.
  /// </summary>
  public bool SingleplayerGame { get { return gameType == GameType.Arcade || gameType == GameType.Fugitive; } }
  public bool MultiplayerGame { get { return gameType == GameType.ArcadeMultiplayer; } }

  /// <summary>
  /// Handlers attached here are removed in OnDisable, so the static events stop calling this object
  /// once it is disabled.
  /// </summary>
  void OnEnable() {
    EtceteraAndroidManager.alertButtonClickedEvent += alertButtonClickedEvent;
    MultiplayerManager.opponentDisconnectedEvent += opponentDisconnectedEvent;
  }

  void OnDisable() {
    EtceteraAndroidManager.alertButtonClickedEvent -= alertButtonClickedEvent;
    MultiplayerManager.opponentDisconnectedEvent -= opponentDisconnectedEvent;
  }

  void Awake () {
    motorcycles = new List<Motorcycle>();
    initialPlayerPos = playerStartTransform.position;
    initialPlayerRot = playerStartTransform.rotation;

    // Stored values are 0 for arcade, 1 for multiplayer and 2 for fugitive. Any other value is
    // printed and gameType keeps its default.
    switch (PlayerPrefs.GetInt("GameType")) {
      case 0: gameType = GameType.Arcade; break;
      case 1: gameType = GameType.ArcadeMultiplayer; break;
      case 2: gameType = GameType.Fugitive; break;
      default: print("No gametype with index: " + PlayerPrefs.GetInt("GameType")); break;
    }

    gameActive = false;
    paused = false;
  }

  /// <summary>
  /// Saved once in Start because EndGameHelper sets the main camera mask to 0 in single player, and
  /// NewGame restores it from this field.
  /// </summary>
  int renderEverythingCameraMask;
  void Start () {
    renderEverythingCameraMask = GameObject.FindWithTag("MainCamera").camera.cullingMask;

    NewGame(true);
  }

  float timeSinceBackButtonVisible;
  bool shouldShowBackButton;
  public bool ShouldShowBackButton { get { return shouldShowBackButton; } }

  /// <summary>
  /// Undoes everything the previous round may have left behind. Stopping SlowMoHelper and forcing
  /// time scale 1 cancels a slow motion that was cut off. Setting the fader to 1 keeps the screen
  /// covered while the UI is rebuilt, and NewGameHelper later fades it in.
  /// </summary>
  void NewGame(bool firstRun) {
    gameState = GameState.Playing;
    StopCoroutine("SlowMoHelper");
    Time.timeScale = 1;
    playingAgain = false;
    Camera.main.fieldOfView = CameraUtilities.defaultFOV;
    totalMedicalCosts = 0;
    earnedGasCaps = 0;
    Debugx.Log("ng1");
    paused = false;

    Fader.i.Set(1);

    Vignette.i.Reset();
    BlackBars.i.ShowImmediately();

    Debugx.Log("ng2");
    EndGameScreen.i.Hide();
    Debugx.Log("ng3");

    // The screenshot state is reset only in the two single-player modes, which are the only modes
    // that take screenshots.
    if (gameType == GameType.Arcade || gameType == GameType.Fugitive) {
      ScreenshotManager.i.Reset();
    }

    shouldShowBackButton = false;
    timeSinceBackButtonVisible = 0;
    GameCamera.i.NewGame();
    multiplayerMotorcycleSpeed = multiplayerMotorcycleStartSpeed;



    Debugx.Log("ng4");
    PauseScreen.i.Hide();

    // Handlers run after the camera and speed have been reset but before the UI is rebuilt.
    if (newGameEvent != null)
      newGameEvent(firstRun);

    // The opponent-left notice is hidden each round. opponentDisconnectedEvent shows it, and
    // EndGameHelper reads it to decide whether to offer ride again.
    GameObject opponentMonster = GameObject.Find("MP Opponent Left");
    if (opponentMonster) {
      opponentMonster.renderer.enabled = false;
    }

    Debugx.Log("ng5");


    // Recording starts only in single player and only when both support checks pass. EndGameHelper
    // stops it and attaches the rider name and score.
    if (SingleplayerGame) {
      if (Everyplay.IsSupported() && Everyplay.IsRecordingSupported()) {
        Everyplay.StartRecording();
      }
    }



    if (endGameMP != null)
      Destroy(endGameMP.gameObject);

    Debugx.Log("ng1");
    audio.Stop();
    MusicManager.i.PlayMusic();

    multiplayerEndText.renderer.enabled = false;
    multiplayerEndSubText.renderer.enabled = false;

    Debugx.Log("ng2");

    // Old UI objects are destroyed before the mode's set is built, so a round never keeps a
    // duplicate panel.
    if (speedometerUI)
      Destroy(speedometerUI.gameObject);
    if (boostsUI)
      Destroy(boostsUI.gameObject);
    if (scoreUI)
      Destroy(scoreUI.gameObject);
    if (scoreUIAlt)
      Destroy(scoreUIAlt.gameObject);

    Transform uiParent = GameObject.FindWithTag("UICamera").camera.transform;
    // Arcade and fugitive build the same three UI parts. Multiplayer builds two score panels and
    // no speedometer or boosts.
    if (gameType == GameType.Arcade) {
      speedometerUI = Instantiate(speedometerUIPrefab);
      boostsUI = Instantiate(boostsUIPrefab);
      scoreUI = Instantiate(scoreUIPrefab);
      speedometerUI.transform.parent = uiParent;
      boostsUI.transform.parent = uiParent;
      scoreUI.transform.parent = uiParent;
    }
    else if (gameType == GameType.ArcadeMultiplayer) {
      scoreUI = Instantiate(scoreUIPrefab);
      scoreUIAlt = Instantiate(scoreUIPrefab);
      // The alt panel is mirrored across x = 0 and then shifted 0.4. For example, a main panel at
      // x = 3 puts the alt panel at -2.6.
      scoreUIAlt.transform.position = new Vector3(-scoreUI.transform.position.x + 0.4f, scoreUI.transform.position.y, scoreUI.transform.position.z);
      scoreUI.transform.parent = uiParent;
      scoreUIAlt.transform.parent = uiParent;

      scoreUI.SetColor(scoreUI.multiplayerMainColor);
      scoreUIAlt.SetColor(scoreUI.multiplayerAltColor);

      scoreUI.SetMPTexture(0);
      scoreUIAlt.SetMPTexture(1);

      if (speedometerUI)
        Destroy(speedometerUI.gameObject);
      if (boostsUI)
        Destroy(boostsUI.gameObject);


    }
    else if (gameType == GameType.Fugitive) {
      speedometerUI = Instantiate(speedometerUIPrefab);
      boostsUI = Instantiate(boostsUIPrefab);
      scoreUI = Instantiate(scoreUIPrefab);
      speedometerUI.transform.parent = uiParent;
      boostsUI.transform.parent = uiParent;
      scoreUI.transform.parent = uiParent;
    }

    HighwayGameManager.i.NewGame();

    // Every panel starts hidden, and NewGameHelper shows it after the intro. The main and alt
    // panels always pass -2 and 2 to both Hide and Show.
    if (speedometerUI)
      speedometerUI.Hide(true);
    if (boostsUI)
      boostsUI.Hide(true);
    if (scoreUI)
      scoreUI.Hide(true, -2);
    if (scoreUIAlt)
      scoreUIAlt.Hide(true, 2);



    slowMoAudioObj.audio.Stop();
    highwayAmbientObj.audio.Play();

    Vignette.i.Hide(true);

    Debugx.Log("ng5");
    GameObject.FindWithTag("MainCamera").camera.cullingMask = renderEverythingCameraMask;

    BloodManager.i.ClearBlood();

    // Started last, so the reset above is complete before the handshake and spawn. Multiplayer
    // allows the back button at once, while single player waits until the camera pan ends.
    StartCoroutine(NewGameHelper());
    Debugx.Log("ng6");
    if (MultiplayerGame) {
      shouldShowBackButton = true;
    }
  }

  /// <summary>
  /// Waits for the opponent in multiplayer, spawns the bikes, runs the intro camera and shows the
  /// UI, and only then sets gameActive.
  /// </summary>
  IEnumerator NewGameHelper() {
    Debugx.Log("ng10");



    Debugx.Log(gameType.ToString());



    if (scoreUI)
      scoreUI.Reset();

    // Sends the in-game packet, waits up to one second for OpponentInGame, and resends on a
    // timeout. For example, an opponent arriving after 2.4 s causes three sends and ends the loop
    // during the third wait. In the editor the wait is skipped and timer stays 0, so the loop
    // breaks at once.
    if (gameType == GameType.ArcadeMultiplayer) {
      while (true) {
        ByteStream opponentInGameBytes = new ByteStream();
        opponentInGameBytes.Serialize((int)PacketType.OPPONENT_IN_GAME);
        MultiplayerManager.SendPacket(opponentInGameBytes.Bytes, true);
        float timer = 0;
        while (!MultiplayerManager.i.OpponentInGame && !Application.isEditor && timer < 1) {
          timer += Time.deltaTime;
          yield return null;
        }

        if (timer < 1 || Application.isEditor) {
          break;
        }
      }
    }

    HighwayGameManager.i.NewGameHelper();

    // Only the server runs the speed ramp that sends INCREASE_SPEED packets.
    if (MultiplayerGame && MultiplayerManager.i.isServer) {
      StartCoroutine("IncreaseMultiplayerSpeedHelper");
    }

    Debugx.Log("ng13");

    // Only the player's bike gets a MotorcycleInput. The opponent's bike is marked not player
    // controlled and gets no input.
    player = Instantiate(CharacterManager.i.PlayerMotorcyclePrefab(), initialPlayerPos, initialPlayerRot);
    MotorcycleInput motorcycleInput = player.gameObject.AddComponent<MotorcycleInput>();
    motorcycleInput.motorcycle = player;
    motorcycles.Add(player);

    player.BikerRenderer.material.mainTexture = CharacterManager.i.BodyTexture(CharacterManager.i.SelectedCharacterID, CharacterManager.i.GetBodyIndex(CharacterManager.i.SelectedCharacterID));
    player.BikeRenderer.material.mainTexture = CharacterManager.i.BikeTexture(CharacterManager.i.SelectedCharacterID, CharacterManager.i.GetBikeIndex(CharacterManager.i.SelectedCharacterID));

    Debugx.Log("ng14");

    if (gameType == GameType.ArcadeMultiplayer) {
      opponent = Instantiate(CharacterManager.i.OpponentMotorcyclePrefab(), initialPlayerPos, initialPlayerRot);
      opponent.PlayerControlled = false;
      motorcycles.Add(opponent);

      opponent.BikeRenderer.material.mainTexture = CharacterManager.i.BikeTexture(MultiplayerManager.i.OpponentCharacterID, MultiplayerManager.i.OpponentBikeTex);
      opponent.BikerRenderer.material.mainTexture = CharacterManager.i.BodyTexture(MultiplayerManager.i.OpponentCharacterID, MultiplayerManager.i.OpponentBodyTex);

      opponent.BikeRenderer.transform.SetLayer(23);
      opponent.BikerRenderer.transform.SetLayer(23);

      // The server's rider goes 2.2 left and the client's rider 2.2 right, with each side placing
      // the other bike opposite. Both machines therefore agree on the layout: from a start x of 0,
      // the server's rider is at -2.2 on both screens.
      if (MultiplayerManager.i.isServer) {
        Vector3 startPosition = player.transform.position;
        player.transform.position = startPosition - Vector3.right * 2.2f;
        opponent.transform.position = startPosition + Vector3.right * 2.2f;
      }
      else {
        Vector3 startPosition = player.transform.position;
        player.transform.position = startPosition + Vector3.right * 2.2f;
        opponent.transform.position = startPosition - Vector3.right * 2.2f;
      }

      if (Application.isEditor) {
        opponent.nameTextMesh.text = "Babbling_Idoit";
      }
      else {
        opponent.nameTextMesh.text = MultiplayerManager.i.opponentName;
      }
    }

    Debugx.Log("ng15");

    GameCamera.i.SetPlayer(player);
    GameCamera.i.CameraSway.Begin();
    GameCamera.i.CameraState = CameraState.Moving;

    Fader.i.FadeFromBlack(2);

    yield return GameCamera.i.IntroAnimation();

    BlackBars.i.Hide(0.65f);

    if (speedometerUI)
      speedometerUI.Show();
    if (boostsUI)
      boostsUI.Show();
    if (scoreUI)
      scoreUI.Show(-2);
    if (scoreUIAlt)
      scoreUIAlt.Show(2);

    if (SingleplayerGame && MissionManager.i.ShouldShow) {
      ChallengesUI.i.Show();
    }
    if (SingleplayerGame)
      HighScoreUI.i.Show();

    yield return GameCamera.i.PanToPlayer();

    // The back button, FirstRunOfSession and gameActive change only after the pan to the player
    // has finished.
    shouldShowBackButton = true;

    PlayerPrefs.SetInt("FirstRunOfSession", 1);

    GameCamera.i.CameraState = CameraState.FollowingPlayer;
    gameActive = true;

    yield return null;
  }

  /// <summary>
  /// Waits for MatchReady and gameActive, then every 5 s raises the speed by 8, clamped to
  /// Motorcycle.MaxSpeed. It sends the target first and applies it locally 0.1 s later. For
  /// example: 115, then 123, then 131.
  /// </summary>
  IEnumerator IncreaseMultiplayerSpeedHelper() {
    while (MultiplayerGame && !MultiplayerManager.i.MatchReady()) {
      yield return null;
    }

    while (!gameActive)
      yield return null;

    while (true) {
      yield return new WaitForSeconds(5);
      float increaseSpeedTo = Mathf.Clamp(multiplayerMotorcycleSpeed + 8, 0, Motorcycle.MaxSpeed);
      ByteStream bytes = new ByteStream();
      bytes.Serialize((int)PacketType.INCREASE_SPEED);
      bytes.Serialize(increaseSpeedTo);
      MultiplayerManager.SendPacket(bytes.Bytes, true);
      yield return new WaitForSeconds(0.1f);
      SetMultiplayerSpeed(increaseSpeedTo);
    }
  }

  /// <summary>
  /// Passes each bike the change in speed, not the new value, and the change is computed before the
  /// clamp. For example, going from 115 to 123 adds 8 to both bikes. Each bike is checked
  /// separately because either may be absent.
  /// </summary>
  public void SetMultiplayerSpeed(float speed) {
    float diff = speed - multiplayerMotorcycleSpeed;
    multiplayerMotorcycleSpeed = Mathf.Clamp(speed, 0, 200);

    if (player) {
      player.IncreaseSpeed(diff);
    }
    if (opponent) {
      opponent.IncreaseSpeed(diff);
    }
  }

  void Update () {
    // Only while active and unpaused. Once Pause sets paused, this return stops further escape
    // handling, so a held key does not toggle the pause back off.
    if (!gameActive || paused)
      return;

    if (gameType == GameType.ArcadeMultiplayer && gameState != GameState.Crashing) {
      // dist is the opponent's z minus the player's z. The readout appears when the opponent's z
      // is more than 1.2 below the player's: z 100 against 137.6 gives -37.6, shown as "38 ft".
      float dist = opponent.transform.position.z - player.transform.position.z;
      if (dist < -1.2f) {
        OpponentDistanceUI.i.Show();
        OpponentDistanceUI.i.textMesh.text = Mathf.Abs(dist).ToString("n0") + " ft";
      }
      else {
        OpponentDistanceUI.i.Hide();
      }
    }

    if (Input.GetKey("escape")) {
      if (CanPause())
        Pause();
    }
  }

  void FixedUpdate() {
    // Packet fields, in order: type, network time, x, z offset, rotation, speed, braking flag,
    // accelerating flag, turn value. A reader has to take them in this order.
    if (MultiplayerGame && gameActive && MultiplayerManager.i.MatchReady()) {
      ByteStream stateBytes = new ByteStream();
      stateBytes.Serialize((int)PacketType.MOTORCYCLE_UPDATE);
      stateBytes.Serialize(NetworkTime.Time());
      stateBytes.Serialize(player.transform.position.x);
      // The server writes a zero offset. The client writes its own z minus the opponent's z.
      if (MultiplayerManager.i.isServer)
        stateBytes.Serialize(0f);
      else
        stateBytes.Serialize(player.transform.position.z - opponent.transform.position.z);

      stateBytes.Serialize(player.transform.rotation);
      stateBytes.Serialize(player.Speed);
      stateBytes.Serialize(player.isBraking ? 1 : 0);
      stateBytes.Serialize(player.isAccelerating ? 1 : 0);
      stateBytes.Serialize(player.TurnValue);
      MultiplayerManager.SendPacket(stateBytes.Bytes, false);
    }

    // Accumulates only while the back button is allowed. NewGame zeroes it.
    if (shouldShowBackButton) {
      timeSinceBackButtonVisible += Time.deltaTime;
    }

    // The physics step's deltaTime is already game time, so the 0.2 second slow-motion cooldown
    // runs on game time, not real time.
    secondsSinceLastSlowMo += Time.deltaTime;
  }

  /// <summary>
  /// Started by CrashHelper and returns at once in multiplayer. The first press ends the crash
  /// sequence early, except a press in the camera-button corner while that button is visible. On a
  /// 1280x720 screen that corner is x above 960 and y below 144.
  /// </summary>
  IEnumerator SkipMedicalBillHelper() {
    if (MultiplayerGame)
      yield break;

    while (true) {
      if (Inputx.InputDownStart()) {
        UIButton cameraButton = UIButton.Find("Camera Button");
        if (!(cameraButton.Visible &&
            Inputx.InputPosition().x > Screen.width * 0.75f &&
            Inputx.InputPosition().y < Screen.height * 0.2f))
          break;
      }

      yield return null;
    }

    // A tap while the bill is listed comes after the scores were taken for this crash.
    if (!medicalScoresTaken)
      GetMedicalScores();
    // Reports lifetime medical costs as a percentage of 10,000,000. For example, 2,500,000 gives
    // 25.
    AchievementManager.ReportAchievement("INSURANCE_NIGHTMARE", (totalMedicalCosts / 10.0e6f) * 100);

    // EndGame stops all coroutines, including CrashHelper, which cuts off the rest of the bill
    // sequence.
    EndGame(EndGameType.Crashed);
  }

  /// <summary>
  /// Amounts added before the local crash are lost, because CrashHelper zeroes the bill when the
  /// crash starts.
  /// </summary>
  public void IncreaseBill(int amount) {
    medicalBill += amount;
  }

  public void Score(Motorcycle scoringMotorcycle, float carDistance) {
    if (!gameActive || !scoringMotorcycle.IsAlive())
      return;

    scoreEvent(scoringMotorcycle, carDistance);

    // Distance maps onto 1.5..3.5, clamped to 0..1. Results: under 1.7 scores 5 (1.6 gives 0.05),
    // under 1.9 scores 4, under 2.1 scores 3, under 2.5 scores 2, and anything else scores 1. Any
    // distance below 1.5 maps to 0 and scores 5.
    float distance01 = Mathf.InverseLerp(1.5f, 3.5f, carDistance);
    int score = 0;
    if (distance01 < 0.1f)
      score = 5;
    else if (distance01 < 0.2f)
      score = 4;
    else if (distance01 < 0.3f)
      score = 3;
    else if (distance01 < 0.5f)
      score = 2;
    else
      score = 1;

    earnedGasCaps += score;
    scoringMotorcycle.IncreaseScore(score);

    // Only the local rider's total is sent to the peer. The alt panel is updated from
    // opponent.Score.
    if (scoringMotorcycle == player) {
      if (scoreUI)
        scoreUI.SetScore(scoringMotorcycle.Score);

      if (MultiplayerGame) {
        ByteStream packetBytes = new ByteStream();
        packetBytes.Serialize((int)PacketType.SCORE);
        packetBytes.Serialize(scoringMotorcycle.Score);
        MultiplayerManager.SendPacket(packetBytes.Bytes, true);
      }
    }
    else {
      if (scoreUIAlt)
        scoreUIAlt.SetScore(opponent.Score);
    }

    // Reaching 30 ends the match. GetMedicalScores does nothing in multiplayer, so the end comes
    // straight from EndGame.
    if (MultiplayerGame) {
      if (scoringMotorcycle.Score >= MultiplayerTargetScore) {
        MultiplayerManager.i.EndMatch(MatchEnd.HighScore, scoringMotorcycle);
        GetMedicalScores();
        EndGame(EndGameType.FinishedOnline);
      }
    }
    else {
      scoringMotorcycle.IncreaseSpeed(0);
    }

    // A 5-point pass requests slow motion with a screenshot 0.25 s later. SlowMo itself ignores
    // the request in multiplayer or within its 0.2 s cooldown.
    if (score == 5)
      SlowMo(0.25f);
    if (score == 5)
      perfectScoreCrumb.Play();
    else
      scoreCrumb.Play();
  }

  /// <summary>
  /// Grows in FixedUpdate and is zeroed by SlowMo. It is never reset between rounds, so the
  /// cooldown carries across rounds.
  /// </summary>
  float secondsSinceLastSlowMo;
  public void SlowMo(float timeUntilScreenshot) {
    if (secondsSinceLastSlowMo < 0.2f || MultiplayerGame)
      return;

    // Restarting by name means a new slow motion starts again from half speed instead of running
    // alongside an old one.
    StopCoroutine("SlowMoHelper");
    StartCoroutine("SlowMoHelper");

    if (gameType == GameType.Arcade || gameType == GameType.Fugitive) {
      // A screenshot is taken only for a positive delay and a quality level other than 0.
      if (timeUntilScreenshot > 0 && QualitySettings.GetQualityLevel() != 0) {
        ScreenshotManager.i.TakeScreenshotInSeconds(timeUntilScreenshot);
      }
    }

    secondsSinceLastSlowMo = 0;
  }

  /// <summary>
  /// Dividing deltaTime by timeScale counts real seconds. The sequence holds 0.5 real s at half
  /// speed. The scaled WaitForSeconds(1) then lasts about 2 real s at 0.5. A final 1 real s ramps
  /// time scale and pitch back to 1 and fades the slow-motion audio out.
  /// </summary>
  IEnumerator SlowMoHelper() {
    float timer = 0;
    float length = 0.5f;

    Time.timeScale = 0.5f;
    MusicManager.i.SetPitch(0.5f);

    slowMoAudioObj.audio.Play();
    slowMoAudioObj.audio.volume = 1;

    while (timer < length) {
      timer += Time.deltaTime / Time.timeScale;

      yield return null;
    }

    yield return new WaitForSeconds(1);

    timer = 0;
    length = 1;
    while (timer < length) {
      Time.timeScale = Mathf.Lerp(0.5f, 1, timer / length);
      slowMoAudioObj.audio.volume = Mathf.Lerp(1, 0, timer / length);
      MusicManager.i.SetPitch(Mathf.Lerp(0.5f, 1, timer / length));
      timer += Time.deltaTime / Time.timeScale;
      yield return null;
    }

    Time.timeScale = 1;
    MusicManager.i.SetPitch(1);

    slowMoAudioObj.audio.Stop();
  }

  /// <summary>
  /// Fades the music linearly to silence over one real second, using the same timeScale correction
  /// so that slow motion does not stretch it, and then stops it.
  /// </summary>
  IEnumerator FadeOutMusicHelper() {
    float timer = 0;
    float length = 1;
    while (timer < length) {
      MusicManager.i.SetVolume(Mathf.Lerp(1, 0, timer / length));
      timer += Time.deltaTime / Time.timeScale;
      yield return null;
    }

    MusicManager.i.StopMusic();
  }

  public void Crash(Motorcycle motorcycleCrashed) {
    StartCoroutine("CrashHelper", motorcycleCrashed);
  }

  public IEnumerator CrashHelper(Motorcycle motorcycleCrashed) {
    Debugx.Log("crash helper " + gameState);

    if (MultiplayerGame)
      OpponentDistanceUI.i.Hide();

    // When any bike other than the local rider crashes, the round ends after 2 s. This path never
    // sets Crashing.
    if (motorcycleCrashed != player) {
      Debugx.Log("=== starting end game crash");
      yield return new WaitForSeconds(2);
      Debugx.Log("=== end game crash " + gameState);
      GetMedicalScores();
      EndGame(EndGameType.Crashed);
      yield break;
    }

    // From here on, pause and the distance readout are blocked.
    gameState = GameState.Crashing;
    StartCoroutine(FadeOutMusicHelper());
    GameCamera.i.CameraSway.Stop();

    if (QualitySettings.GetQualityLevel() >= 2) {
      Vignette.i.Show();
    }
    GameCamera.i.MoveCameraToRagdoll();

    medicalBill = 0;
    medicalScoresTaken = false;

    if (speedometerUI)
      speedometerUI.Hide(true);
    if (boostsUI)
      boostsUI.Hide(true);
    if (scoreUI)
      scoreUI.Hide(true, -2);
    if (scoreUIAlt)
      scoreUIAlt.Hide(true, 2);
    FloatingTextUI.i.Hide();

    if (SingleplayerGame)
      HighScoreUI.i.Hide();

    StartCoroutine("SkipMedicalBillHelper");

    shouldShowBackButton = false;
    if (!MultiplayerGame) {
      UIButton.Show("Camera Button");
    }

    // Multiplayer ends 5 s after the local crash, without the bill sequence.
    yield return new WaitForSeconds(5.0f);

    if (MultiplayerGame) {
      GetMedicalScores();
      EndGame(EndGameType.Crashed);
      yield break;
    }

    // Waits until the ragdoll body moves at 1 or less, or until 20 s of game time have passed.
    float timeSafety = 0;
    while (motorcycleCrashed.RiderRagdoll.body.velocity.magnitude > 1 && timeSafety < 20) {
      timeSafety += Time.deltaTime;

      yield return null;
    }

    yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.4f));

    VOManager.i.Play(VOManager.Type.Crashed);

    yield return new WaitForSeconds(2.5f);

    UIButton.Hide("Camera Button");

    // Both lists are read by the same index i below, so each bone name pairs with the joint at the
    // same position.
    List<string> brokenBoneNames = motorcycleCrashed.RiderRagdoll.BrokenBoneNames();
    List<RagdollJoint> brokenBoneJoints = motorcycleCrashed.RiderRagdoll.BrokenBoneJoints();

    GetMedicalScores();
    medicalScoresTaken = true;

    // Wait for screenshot to be taken
    while (!ScreenshotManager.i.ScreenshotTaken) {
      yield return null;
    }

    if (tallyMedicalBillsEvent != null) {
      tallyMedicalBillsEvent();
    }

    yield return GameCamera.i.ZoomOutFromRagdoll();

    yield return new WaitForSeconds(0.3f);

    // Each bone gets a label 0.8 above the body, rising 0.675 per second, plus a revealed bone, a
    // sound and a 0.53 s wait. Four bones take about 2.1 s.
    for (int i = 0; i < brokenBoneNames.Count; i++) {
      // When the ragdoll is gone this waits one frame and skips the bone it can no longer show.
      if (motorcycleCrashed == null || motorcycleCrashed.RiderRagdoll == null || motorcycleCrashed.RiderRagdoll.bipedTransform == null) {
        Debug.Log("motorcycle crashed ragdoll bipedtransform is null");
        yield return null;
        continue;
      }

      FloatingText text = Instantiate(endGameFloatingTextPrefab, motorcycleCrashed.RiderRagdoll.bipedTransform.transform.position + Vector3.up * 0.8f, Quaternion.identity);
      text.moveVel = Vector3.up * 0.675f;
      text.Spawn(brokenBoneNames[i]);

      brokenBoneJoints[i].ShowBone();
      medicalBillItemCrumb.Play();

      yield return new WaitForSeconds(0.53f);
    }

    yield return new WaitForSeconds(1);


    if (motorcycleCrashed == null || motorcycleCrashed.RiderRagdoll == null || motorcycleCrashed.RiderRagdoll.bipedTransform == null) {
      Debug.Log("motorcycle crashed ragdoll bipedtransform is null 2");
      yield return null;
    } else {
      // "n0" adds group separators under the current culture. For example, 22250 shows as 22,250.
      FloatingText medicalExpensesText = Instantiate(endGameFloatingTextPrefab, motorcycleCrashed.RiderRagdoll.bipedTransform.transform.position + Vector3.up * 0.8f, Quaternion.identity);
      medicalExpensesText.moveVel = Vector3.up * 0.5f;
      medicalExpensesText.Spawn("Estimated Medical Expenses: $" + medicalBill.ToString("n0"));
    }

    if (!MultiplayerGame)
      AchievementManager.ReportAchievement("INSURANCE_NIGHTMARE", (totalMedicalCosts / 10.0e6f) * 100);

    medicalBillItemCrumb.Play();
    medicalBillCrumb.Play();

    yield return new WaitForSeconds(3);

    // The integer Range(0, 2) returns 0 or 1, so about half of crashes add the gibberish voice,
    // the birds and an extra 3 s.
    if (UnityEngine.Random.Range(0, 2) == 0) {
      VOManager.i.Play(VOManager.Type.Gibberish);
      if (motorcycleCrashed != null && motorcycleCrashed.RiderRagdoll != null && motorcycleCrashed.RiderRagdoll.birdsEmitter)
        motorcycleCrashed.RiderRagdoll.birdsEmitter.emit = true;
      yield return new WaitForSeconds(3);
    }

    yield return new WaitForSeconds(2);

    StopCoroutine("SkipMedicalBillHelper");
    EndGame(EndGameType.Crashed);
  }

  /// <summary>
  /// Does nothing in multiplayer. Each call saves the high score under the mode's key, reports
  /// leaderboards, adds the bill to the lifetime total, gives the gas caps, and counts one accident
  /// plus the distance. This is why CrashHelper marks the scores as taken.
  /// </summary>
  void GetMedicalScores() {
    if (!MultiplayerGame) {

      if (gameType == GameType.Arcade || gameType == GameType.Fugitive) {
        if (!ScreenshotManager.i.ScreenshotTaken) {
          ScreenshotManager.i.TakeScreenshot(true);
        }
      }

      // Only arcade uses "HighScore". Fugitive, the only other mode reaching here, uses the
      // fugitive key.
      string highScoreKey = (gameType == GameType.Arcade) ? "HighScore" : "HighScore-Fugitive";

      int highScore = PlayerPrefs.GetInt(highScoreKey);
      if (player.Score > highScore) {
        PlayerPrefs.SetInt(highScoreKey, player.Score);
        highScore = player.Score;
      }


      if (gameType == GameType.Arcade) {
        LeaderboardManager.i.ReportScore(player.Score, CharacterManager.i.ProfileBitMask(), "CLOSE_CALLS");
      }
      else if (gameType == GameType.Fugitive) {
        LeaderboardManager.i.ReportScore(player.Score, CharacterManager.i.ProfileBitMask(), "CLOSE_CALLS_FUGITIVE");
      }

      if (gameType == GameType.Arcade) {
        LocalHighScoreManager.i.ReportScore(LocalHighScoreManager.i.defaultName, player.Score, CharacterManager.i.SelectedCharacterID.ToString(), "CLOSE_CALLS");
      }
      else if (gameType == GameType.Fugitive) {
        LocalHighScoreManager.i.ReportScore(LocalHighScoreManager.i.defaultName, player.Score, CharacterManager.i.SelectedCharacterID.ToString(), "CLOSE_CALLS_FUGITIVE");
      }

      if (gameType == GameType.Arcade || gameType == GameType.Fugitive) {
        // A crash that added nothing to the bill gets one of the six presets at random.
        if (medicalBill == 0) {
          int[] billPossibilities = new int[] { 10000, 15500, 22250, 40000, 42000, 46000 };
          medicalBill = billPossibilities[UnityEngine.Random.Range(0, billPossibilities.Length)];
        }

        // For example, a stored 100,000 plus a bill of 22,250 saves and reports 122,250.
        totalMedicalCosts = PlayerPrefs.GetInt("totalmedicalcosts") + medicalBill;
        PlayerPrefs.SetInt("totalmedicalcosts", totalMedicalCosts);

        ScreenshotButton.i.UpdateNote();
      }

      LeaderboardManager.i.ReportScore(totalMedicalCosts, "TOTAL_MEDICAL_COSTS");

      CharacterManager.i.GiveGasCaps(earnedGasCaps);

      // The distance is cut to an int before it is added to the stored total.
      int distanceTraveled = PlayerPrefsx.GetInt("distanceTraveled") + (int)player.DistanceTraveled();
      PlayerPrefsx.SetInt("distanceTraveled", distanceTraveled);

      int numAccidents = PlayerPrefsx.GetInt("accidents") + 1;
      PlayerPrefsx.SetInt("accidents", numAccidents);
      LeaderboardManager.i.ReportScore(distanceTraveled, "DISTANCE_TRAVELED");
      LeaderboardManager.i.ReportScore(numAccidents, "TOTAL_ACCIDENTS");

      Scoreboard.i.SetStats(distanceTraveled, numAccidents);

    }
  }

  public void EndGame(EndGameType endType) {
    // Only the first call per round proceeds. Later calls, such as from the skip helper or the
    // target score, return here.
    if (!gameActive)
      return;

    gameActive = false;
    gameState = GameState.EndGame;

    if (!MultiplayerGame) {
      Dictionary<string, string> analyticsDict = new Dictionary<string, string>();
      analyticsDict["Close Calls"] = GameManager.i.CloseCallsScore.ToString();
      analyticsDict["Gas Caps Earned"] = GameManager.i.EarnedGasCaps.ToString();
      analyticsDict["Gas Caps"] = CharacterManager.i.GasCaps.ToString();
      analyticsDict["Unclaimed SessionM Achievements"] = SessionMManager.UnclaimedSessionCount().ToString();
      analyticsDict["Player Skin"] = CharacterManager.i.GetBodyIndex(CharacterManager.i.SelectedCharacter.id).ToString();
      analyticsDict["Bike Skin"] = CharacterManager.i.GetBikeIndex(CharacterManager.i.SelectedCharacter.id).ToString();
      analyticsDict["Boosts"] = BoostManager.i.Boosts.ToString();
      analyticsDict["Selected Rider"] = CharacterManager.i.SelectedCharacter.id.ToString();
      analyticsDict["SessionM Achievements Awarded"] = SessionMManager.AchievementsAwarded().ToString();
      analyticsDict["Mission Number"] = MissionManager.i.CurrentLevel.ToString();
      Analytics.TrackEvent("Game Over", analyticsDict);
    }
    else {
      Dictionary<string, string> analyticsDict = new Dictionary<string, string>();
      analyticsDict["Your Close Calls"] = GameManager.i.CloseCallsScore.ToString();
      analyticsDict["Their Close Calls"] = GameManager.i.OpponentScore.ToString();
      analyticsDict["Gas Caps"] = CharacterManager.i.GasCaps.ToString();
      analyticsDict["Player Skin"] = CharacterManager.i.GetBodyIndex(CharacterManager.i.SelectedCharacter.id).ToString();
      analyticsDict["Bike Skin"] = CharacterManager.i.GetBikeIndex(CharacterManager.i.SelectedCharacter.id).ToString();
      analyticsDict["Boosts"] = BoostManager.i.Boosts.ToString();
      analyticsDict["Selected Rider"] = CharacterManager.i.SelectedCharacter.id.ToString();
      analyticsDict["SessionM Achievements Awarded"] = SessionMManager.AchievementsAwarded().ToString();
      Analytics.TrackEvent("Multiplayer Game Over", analyticsDict);
    }

    Analytics.TrackScreen("End");

    GameCamera.i.CameraState = CameraState.Moving;

    // All coroutines stop here, including slow motion, the crash sequence and the skip helper,
    // which is why time scale, slow-motion audio and FOV are reset below. EndGameHelper is started
    // afterwards so that it survives.
    StopAllCoroutines();
    UIButton.Hide("Camera Button");

    BoostManager.i.SaveBoost();

    HighwayGameManager.i.EndGame();

    // Each bike in the list is destroyed, then the list is cleared for the next NewGameHelper.
    for (int i = 0; i < motorcycles.Count; i++)
      Destroy(motorcycles[i]);
    motorcycles.Clear();

    OpponentDistanceUI.i.Hide();

    Time.timeScale = 1;
    slowMoAudioObj.audio.Stop();
    Camera.main.fieldOfView = CameraUtilities.defaultFOV;
    StartCoroutine(EndGameHelper());
  }

  /// <summary>
  /// Shows the multiplayer winner scene or the single-player end audio, waits for an interstitial
  /// ad and the screenshot, fades in, and only then enables the end buttons.
  /// </summary>
  IEnumerator EndGameHelper() {
    UIButton mainMenuButton = UIButton.Find("End Game Screen/Main Menu Button");
    UIButton rideAgainButton = UIButton.Find("End Game Screen/Replay Buttons/Ride Again Button");

    if (Vignette.i.Visible) {
      Vignette.i.Hide(true);
    }
    highwayAmbientObj.audio.Stop();
    Fader.i.Set(1);

    if (MultiplayerGame) {
      HighwayManager.i.Revert();
    }

    if (MultiplayerGame) {
      if (endGameMP != null)
        Destroy(endGameMP.gameObject);
      // Any previous end scene is destroyed first. The winner bike clone has its controller, score
      // collider and rear light turned off and is driven by AnimatedMotorcycle instead.
      endGameMP = Instantiate(endGameMultiplayerPrefab);
      Transform cameraMultiplayerEndTransform = endGameMP.transform.FindTransform("Camera View");
      Transform motorcycleTransform = endGameMP.transform.FindTransform("Motorcycle Transform");

      Motorcycle moto = Instantiate(MultiplayerManager.i.WinnerMotorcycle(), motorcycleTransform.position, motorcycleTransform.rotation);
      moto.enabled = false;
      moto.ScoreCollider.enabled = false;
      moto.RearLight.enabled = false;
      AnimatedMotorcycle animatedMoto = moto.gameObject.AddComponent<AnimatedMotorcycle>();
      animatedMoto.bikeRenderer = moto.BikeRenderer;
      animatedMoto.bikerRenderer = moto.BikerRenderer;
      animatedMoto.StartDriving();

      int characterID = MultiplayerManager.i.WinnerCharacterID();
      animatedMoto.bikerRenderer.material.mainTexture = CharacterManager.i.BodyTexture(characterID, CharacterManager.i.GetBodyIndex(characterID));
      animatedMoto.bikeRenderer.material.mainTexture = CharacterManager.i.BikeTexture(characterID, CharacterManager.i.GetBikeIndex(characterID));

      animatedMoto.transform.parent = motorcycleTransform;
      animatedMoto.transform.localScale *= 1.25f;

      GameCamera.i.SetTransform(cameraMultiplayerEndTransform);

      yield return null;

      AnimatedMotorcycle.i.Taunt(-1);

      multiplayerEndText.renderer.enabled = true;
      multiplayerEndSubText.renderer.enabled = true;

      GameCamera.i.CameraSway.Begin();

      // The result comes from comparing the winner's name with the local alias. A win shows the
      // local rider's textures; a loss shows the opponent's.
      if (MultiplayerManager.i.winnersName == MultiplayerManager.i.Alias()) {
        multiplayerEndText.text = "You Won!";
        multiplayerEndSubText.text = MultiplayerManager.i.endGameReason;

        AnimatedMotorcycle.i.bikeRenderer.material.mainTexture = CharacterManager.i.BikeTexture(CharacterManager.i.SelectedCharacterID, CharacterManager.i.GetBikeIndex(CharacterManager.i.SelectedCharacterID));
        AnimatedMotorcycle.i.bikerRenderer.material.mainTexture = CharacterManager.i.BodyTexture(CharacterManager.i.SelectedCharacterID, CharacterManager.i.GetBodyIndex(CharacterManager.i.SelectedCharacterID));
      }
      else {
        multiplayerEndText.text = "You Lost";
        multiplayerEndSubText.text = MultiplayerManager.i.endGameReason;

        AnimatedMotorcycle.i.bikeRenderer.material.mainTexture = CharacterManager.i.BikeTexture(MultiplayerManager.i.OpponentCharacterID, MultiplayerManager.i.OpponentBikeTex);
        AnimatedMotorcycle.i.bikerRenderer.material.mainTexture = CharacterManager.i.BodyTexture(MultiplayerManager.i.OpponentCharacterID, MultiplayerManager.i.OpponentBodyTex);
      }

      // Both score panels are raised 1.4 units and shown if hidden, so they appear over the winner
      // scene.
      scoreUI.transform.position = scoreUI.transform.position + Vector3.up * 1.4f;
      scoreUIAlt.transform.position = scoreUIAlt.transform.position + Vector3.up * 1.4f;

      if (!scoreUI.background.activeInHierarchy)
        scoreUI.Show(-2);
      if (!scoreUIAlt.background.activeInHierarchy)
        scoreUIAlt.Show(2);

      if (mainMenuButton) {
        mainMenuButton.Show();
        if (MultiplayerGame) {
          mainMenuButton.transform.Find("Background").renderer.enabled = false;
        }
      }
      // Ride again is offered only while the opponent-left notice is hidden.
      if (rideAgainButton && !GameObject.Find("MP Opponent Left").renderer.enabled)
        rideAgainButton.Show();

    }
    else {
      // A mask of 0 makes the main camera draw nothing behind the end screen. NewGame restores the
      // saved mask.
      GameObject.FindWithTag("MainCamera").camera.cullingMask = 0;
      if (!MusicManager.i.Muted) {
        MusicManager.i.StopMusic();

        if (gameType == GameType.Arcade) {
          audio.clip = endGameHospitalClip;
        }
        else if (gameType == GameType.Fugitive) {
          audio.clip = endGamePoliceStationClip;
        }

        audio.Play();
      }

      // Both buttons refuse input until the fade-in below has finished.
      if (mainMenuButton) {
        mainMenuButton.AcceptsInput = false;
      }
      if (rideAgainButton) {
        rideAgainButton.AcceptsInput = false;
      }
    }

    if (SingleplayerGame) {
      Everyplay.StopRecording();
      Everyplay.SetMetadata("player_name", CharacterManager.i.SelectedCharacter.name);
      Everyplay.SetMetadata("score", player.Score);
    }

    yield return StartCoroutine(ShowMainAd());

    // The pause after a shown ad is longer on AdNetwork.Vungle (0.5 s) than on other networks
    // (0.15 s).
    if (didShowAd) {
      if (AdManager.i.CurrentNetwork == AdNetwork.Vungle) {
        yield return new WaitForSeconds(0.5f);
      }
      else {
        yield return new WaitForSeconds(0.15f);
      }
    }

    if (!MultiplayerGame) {
      EndGameScreen.i.Show();
      if (gameType == GameType.Arcade || gameType == GameType.Fugitive) {
        ScreenshotButton.i.Show();
      }

      if (GameObject.Find("MP Waiting")) {
        GameObject.Find("MP Waiting").renderer.enabled = false;
      }
      if (GameObject.Find("MP Opponent Left")) {
        GameObject.Find("MP Opponent Left").renderer.enabled = false;
      }
    }

    // In single player, the end screen waits for the screenshot to be processed before fading in.
    if (gameType == GameType.Arcade || gameType == GameType.Fugitive) {
      while (!ScreenshotManager.i.ProcessedScreenshot) {
        yield return null;
      }
    }

    Fader.i.FadeFromBlack(0.8f);
    yield return new WaitForSeconds(0.85f);

    // If ride again was already pressed, the buttons stay disabled.
    if (!MultiplayerGame && !playingAgain) {
      if (mainMenuButton) {
        mainMenuButton.AcceptsInput = true;
      }
      if (rideAgainButton) {
        rideAgainButton.AcceptsInput = true;
      }
    }
    yield return new WaitForSeconds(1f);

    // After a single-player round, the completed-mission screen follows only when the current
    // mission is completed.
    if (SingleplayerGame && MissionManager.i.CurrentMission.completed)
      yield return MissionsScreen.i.ShowCompleted(true);
  }

  /// <summary>
  /// Pause is allowed only in single player, while the game is active and the rider is not
  /// crashing.
  /// </summary>
  public bool CanPause() {
    if (MultiplayerGame)
      return false;

    if (!gameActive)
      return false;

    if (gameState == GameState.Crashing)
      return false;

    return true;
  }

  /// <summary>
  /// Set by PlayAgainHelper and cleared by NewGame. It blocks a second ride-again press and stops
  /// EndGameHelper from re-enabling the buttons.
  /// </summary>
  bool playingAgain = false;
  bool didShowAd = false;
  

  // sets didShowAd when an ad was shown
  IEnumerator ShowMainAd() {
    // Every call resets the flag. Multiplayer never shows an ad.
    didShowAd = false;

    if (!MultiplayerGame) {
      int timesSinceDisplayedAd = PlayerPrefsx.GetInt("PlaysSinceAndroidAd", 0);
      // The cap is 5 for a buyer on a device that is not jailbroken, otherwise 2. On Vungle the
      // caps are 1000 and 5.
      int freqCap = (PackManager.HasBoughtSomething() && !DeviceManager.i.IsJailbroken()) ? 5 : 2;
      if (AdManager.i.CurrentNetwork == AdNetwork.Vungle) {
        freqCap = (PackManager.HasBoughtSomething() && !DeviceManager.i.IsJailbroken()) ? 1000 : 5;
      }

      // With a cap of 2 the counter goes 0, then 1, and shows on the second game; a cap of 5 shows
      // every fifth game. On Vungle, anyone who is not a buyer, or who is jailbroken, sees an ad
      // every game.
      bool shouldShowAd = timesSinceDisplayedAd >= freqCap - 1;
      if (AdManager.i.CurrentNetwork == AdNetwork.Vungle) {
        if (!PackManager.HasBoughtSomething() || DeviceManager.i.IsJailbroken()) {
          shouldShowAd = true;
        }
      }

      if (shouldShowAd) {
        PlayerPrefsx.SetInt("PlaysSinceAndroidAd", 0);

        AdManager.i.ShowInterstitial();
        // Game audio is muted for the ad. The showing flags are polled only after a 0.75 s wait,
        // and volume returns to 1 once both report false.
        AudioListener.volume = 0;

        didShowAd = true;

        yield return new WaitForSeconds(0.75f);

        while (AdManager.i.ShowingInterstitial() || AdManager.i.ShowingVideo()) {
          yield return null;
        }

        AudioListener.volume = 1;
      }
      else {
        PlayerPrefsx.SetInt("PlaysSinceAndroidAd", timesSinceDisplayedAd + 1);
      }
    }

    yield return null;
  }

  /// <summary>
  /// Disables the buttons, fades the music, and reaches NewGame 3.25 s later: 1 s, then a 0.75 s
  /// fade to black, then two 0.75 s waits.
  /// </summary>
  IEnumerator PlayAgainHelper() {
    UIButton mainMenuButton = UIButton.Find("End Game Screen/Main Menu Button");
    UIButton rideAgainButton = UIButton.Find("End Game Screen/Replay Buttons/Ride Again Button");

    Dictionary<string, string> analyticsDict = new Dictionary<string, string>();
    analyticsDict["Close Calls"] = GameManager.i.CloseCallsScore.ToString();
    analyticsDict["Gas Caps Earned"] = GameManager.i.EarnedGasCaps.ToString();
    analyticsDict["Gas Caps"] = CharacterManager.i.GasCaps.ToString();
    analyticsDict["Unclaimed SessionM Achievements"] = SessionMManager.UnclaimedSessionCount().ToString();
    analyticsDict["Player Skin"] = CharacterManager.i.GetBodyIndex(CharacterManager.i.SelectedCharacter.id).ToString();
    analyticsDict["Bike Skin"] = CharacterManager.i.GetBikeIndex(CharacterManager.i.SelectedCharacter.id).ToString();
    analyticsDict["Boosts"] = BoostManager.i.Boosts.ToString();
    analyticsDict["Selected Rider"] = CharacterManager.i.SelectedCharacter.id.ToString();
    analyticsDict["SessionM Achievements Awarded"] = SessionMManager.AchievementsAwarded().ToString();
    Analytics.TrackEvent("Ride Again After Game Over", analyticsDict);

    if (mainMenuButton) {
      mainMenuButton.AcceptsInput = false;
    }
    rideAgainButton.AcceptsInput = false;

    playingAgain = true;
    StartCoroutine(FadeOutMusicHelper());

    VOManager.i.Play(VOManager.Type.PlayAgain);

    yield return new WaitForSeconds(1f);

    Fader.i.FadeToBlack(0.75f);

    yield return new WaitForSeconds(0.75f);

    yield return new WaitForSeconds(0.75f);

    NewGame(false);
  }

  public void Rematch() {
    print("new game time");
    NewGame(false);
  }

  /// <summary>
  /// When paused, clearing the flag lets PauseHelper restore time and hide the screen. Otherwise a
  /// new PauseHelper starts. Both branches need CanPause to pass.
  /// </summary>
  public void Pause() {
    if (!CanPause())
      return;

    if (paused)
      paused = false;
    else
      StartCoroutine(PauseHelper());
  }

  /// <summary>
  /// Saves the current scale and drops time to 0.001, then shows the screen one frame later. The
  /// saved scale is restored on resume, so pausing during slow motion resumes at that slowed scale.
  /// </summary>
  IEnumerator PauseHelper() {
    float startTimeScale = Time.timeScale;
    paused = true;
    Time.timeScale = 0.001f;

    yield return null;

    PauseScreen.i.Show();
    while (paused)
      yield return null;

    Time.timeScale = startTimeScale;
    PauseScreen.i.Hide();
  }
  public void EarnGasCaps(int gascaps) {
    earnedGasCaps += gascaps;
  }

  /// <summary>
  /// Acts only while paused, so pressing resume when unpaused never starts a pause.
  /// </summary>
  void ResumeButtonPressed() {
    if (paused)
      Pause();
  }
  void TutorialButtonPressed() {
    // Clearing the flag and reloading "Game" makes the next round count as a first run of the
    // session.
    PlayerPrefs.SetInt("FirstRunOfSession", 0);
    Application.LoadLevel("Game");
  }

  void CameraButtonPressed() {
    // Cycles the camera type 0, 1, 2, then back to 0.
    int nextCameraType = (int)GameCamera.i.CameraType + 1;
    if (nextCameraType >= 3)
      nextCameraType = 0;

    clickCrumb.Play();
    GameCamera.i.SetCameraType((CameraType)nextCameraType);
  }

  void BackButtonPressed() {
    // Ignored on the end screen, before the back button is allowed, or while paused. Multiplayer
    // asks for confirmation through an alert, and its "Leave" answer arrives in
    // alertButtonClickedEvent.
    if (gameState != GameState.EndGame &&
        shouldShowBackButton &&
        !paused) {
      if (MultiplayerGame) {
        EtceteraAndroid.showAlert("Leave Match", "Are you sure you want to leave this match?", "Leave", "Cancel");
      }
      else {
        Pause();
      }
    }
  }

  void RideAgainButtonPressed() {
    // Single player ignores repeated presses through playingAgain. Multiplayer hides the button,
    // shows the waiting notice and asks for a rematch, unless one is already pending.
    if (!MultiplayerGame) {
      if (!playingAgain) {
        wooshCrumb.Play();
        StartCoroutine(PlayAgainHelper());
      }
    }
    else if (!MultiplayerManager.i.WaitingForRematch()) {

        UIButton.Hide("Ride Again Button");
        if (GameObject.Find("MP Waiting")) {
          GameObject.Find("MP Waiting").renderer.enabled = true;
        }
        MultiplayerManager.i.Rematch();
        wooshCrumb.Play();
    }
  }

  void MenuButtonPressed() {
    // Leaves any match before loading "Title", sending a short quit analytics event.
    if (MultiplayerManager.i)
      MultiplayerManager.i.LeaveMatch();

    Dictionary<string, string> analyticsDict = new Dictionary<string, string>();
    analyticsDict["Gas Caps"] = CharacterManager.i.GasCaps.ToString();
    analyticsDict["Unclaimed SessionM Achievements"] = SessionMManager.UnclaimedSessionCount().ToString();
    analyticsDict["Player Skin"] = CharacterManager.i.GetBodyIndex(CharacterManager.i.SelectedCharacter.id).ToString();
    analyticsDict["Bike Skin"] = CharacterManager.i.GetBikeIndex(CharacterManager.i.SelectedCharacter.id).ToString();
    analyticsDict["Boosts"] = BoostManager.i.Boosts.ToString();
    analyticsDict["Selected Rider"] = CharacterManager.i.SelectedCharacter.id.ToString();
    Analytics.TrackEvent("Quit Game", analyticsDict);

    Application.LoadLevel("Title");
  }

  void MainMenuButtonPressed() {
    if (MultiplayerManager.i)
      MultiplayerManager.i.LeaveMatch();

    Dictionary<string, string> analyticsDict = new Dictionary<string, string>();
    analyticsDict["Close Calls"] = GameManager.i.CloseCallsScore.ToString();
    analyticsDict["Gas Caps Earned"] = GameManager.i.EarnedGasCaps.ToString();
    analyticsDict["Gas Caps"] = CharacterManager.i.GasCaps.ToString();
    analyticsDict["Unclaimed SessionM Achievements"] = SessionMManager.UnclaimedSessionCount().ToString();
    analyticsDict["Player Skin"] = CharacterManager.i.GetBodyIndex(CharacterManager.i.SelectedCharacter.id).ToString();
    analyticsDict["Bike Skin"] = CharacterManager.i.GetBikeIndex(CharacterManager.i.SelectedCharacter.id).ToString();
    analyticsDict["Boosts"] = BoostManager.i.Boosts.ToString();
    analyticsDict["Selected Rider"] = CharacterManager.i.SelectedCharacter.id.ToString();
    analyticsDict["SessionM Achievements Awarded"] = SessionMManager.AchievementsAwarded().ToString();
    Analytics.TrackEvent("Main Menu After Game Over", analyticsDict);

    Application.LoadLevel("Title");
  }

  /// <summary>
  /// Gives the same result as the alert handler below: "Leave" quits the match and loads "Title",
  /// and other buttons do nothing.
  /// </summary>
  public void AlertButtonClicked(string buttonName) {
    if (buttonName == "Leave") {
      MultiplayerManager.i.LeaveMatch();
      Application.LoadLevel("Title");
    }
  }

  void alertButtonClickedEvent(string buttonName) {
    if (buttonName == "Leave") {
      MultiplayerManager.i.LeaveMatch();
      Application.LoadLevel("Title");
    }
  }

  /// <summary>
  /// In multiplayer, shows the opponent-left notice, hides the waiting notice and hides ride again.
  /// EndGameHelper also checks that notice.
  /// </summary>
  void opponentDisconnectedEvent() {
    if (GameManager.i.MultiplayerGame) {
      if (GameObject.Find("MP Opponent Left")) {
        GameObject.Find("MP Opponent Left").renderer.enabled = true;
      }
      if (GameObject.Find("MP Waiting")) {
        GameObject.Find("MP Waiting").renderer.enabled = false;
      }
      if (GameObject.Find("Ride Again Button")) {
        GameObject.Find("Ride Again Button").GetComponent<UIButton>().Hide(true);
      }
    }
  }

  void OnApplicationPause(bool p) {
    // Going to the background pauses the game when CanPause allows it. Returning does not resume
    // it.
    if (p == true) {
      if (!paused)
        Pause();
    }
  }
}
