/*
 * Drives the camera rig, which is the parent of this object, for a motorcycle game. The camera
 * type, stored in PlayerPrefs, picks which of the player's first-person, third-person or
 * bird's-eye view transforms LateUpdate copies while following. The CameraState decides whether
 * LateUpdate, a coroutine or nothing moves the rig. The public coroutine starters script the
 * intro, the pan to the player, the move to the rider's ragdoll and the zoom out from it.
 * SetPlayer must supply the Motorcycle before LateUpdate follows or an intro runs, as they read it
 * without a null check.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameCamera : SingletonScript<GameCamera>
{
  private CameraType cameraType;

  public CameraType CameraType {
    get {
      return cameraType;
    }
  }

  public bool FirstPersonCamera {
    get {
      return cameraType == CameraType.First;
    }
  }

  public bool ThirdPersonCamera {
    get {
      return cameraType == CameraType.Third;
    }
  }

  public bool BirdsEyeCamera {
    get {
      return cameraType == CameraType.Birdseye;
    }
  }

  private CameraState cameraState;
  
  public CameraState CameraState {
    get { return cameraState; } set { cameraState = value; }
  }

  private CameraShake cameraShake;

  public CameraShake CameraShake {
    get { return cameraShake; }
  }

  private CameraSway cameraSway;

  public CameraSway CameraSway {
    get { return cameraSway; }
  }

  private Transform cameraTransform;

  public Transform CameraTransform {
    get { return cameraTransform; }
  }

  public Collider inputBlocker;

  private void OnEnable() {
    GameManager.scoreEvent += scoreEvent;
  }

  private void OnDisable() {
    GameManager.scoreEvent -= scoreEvent;
  }

  private void Awake() {
    cameraTransform = transform.parent;
    cameraShake = gameObject.GetComponent<CameraShake>();
    cameraSway = gameObject.GetComponent<CameraSway>();

    // Third person is the default when nothing is stored; the key holds any CameraType value
    // despite its name.
    cameraType = (CameraType)PlayerPrefs.GetInt("ThirdPersonCamera", (int)CameraType.Third);
  }

  // Use this for initialization
  private void Start() {
    // With no GameManager in the scene, following and shake are switched off, since LateUpdate and
    // the score handler depend on it.
    if (FindObjectOfType(typeof(GameManager)) == null) {
      enabled = false;
      cameraShake.enabled = false;
    }
  }

  public void NewGame ()
  {
    // Restores the crash framing, undoes earlier zoom-outs and clears any offset left by
    // ScoreShake.
    crashCameraOffset = new Vector3 (2.25f, 0.725f, -6.0f);
    crashCameraMultiplier = 1.0f;
    cameraOffset = Vector3.zero;
  }

  Motorcycle player;

  public void SetPlayer(Motorcycle p) {
    player = p;
  }

  public void SetCameraType(CameraType type) {
    cameraType = type;
    PlayerPrefs.SetInt("ThirdPersonCamera", (int)cameraType);
    // While following, the rider model is shown in third-person and bird's-eye views and hidden in
    // first person.
    if (player != null && CameraState == CameraState.FollowingPlayer)
      player.BikerRenderer.enabled = this.ThirdPersonCamera || this.BirdsEyeCamera;
  }

  private Vector3 crashCameraOffset;
  private float crashCameraMultiplier;
  private Vector3 cameraOffset;

  public bool OutlinesEnabled {
    get {
      return PlayerPrefs.GetInt("CharacterOutlines") == 1;
    }
  }


  void LateUpdate ()
  {
    if (GameManager.i.GameState == GameState.Playing && CameraState == CameraState.FollowingPlayer)
    {
      if (player.IsAlive ()) {
        cameraTransform.position = CameraPosForState (CameraState);
        cameraTransform.rotation = CameraRotForState (CameraState);
      }

      // Sway length shrinks with speed: 115 or less gives 1.0, 200 or more gives 0.45, and 157.5
      // gives about 0.725.
      CameraSway.swayLength = Mathf.Lerp (1.0f, 0.45f, Mathf.InverseLerp(115f, 200f, player.Speed));
    }

    if (cameraState == CameraState.Crashing)
    {
      cameraTransform.position = CameraPosForState (cameraState);
      cameraTransform.rotation = CameraRotForState (cameraState);
    }
  }

  public void SetTransform(Transform trans) {
    cameraTransform.position = trans.position;
    cameraTransform.rotation = trans.rotation;
  }

  /// <summary>
  /// Returns Vector3.zero when no player is set, when the state is neither following nor crashing,
  /// or when a crash has no ragdoll.
  /// </summary>
  public Vector3 CameraPosForState (CameraState st)
  {
    Vector3 cameraPos = Vector3.zero;
    if (st == CameraState.FollowingPlayer && player != null)
    {
      if (cameraType == CameraType.First)
        cameraPos = player.firstPersonViewTransform.position;
      else if (cameraType == CameraType.Third)
      {
        Vector3 swayOffset = Vector3.zero;
        cameraPos = player.thirdPersonViewTransform.position + cameraOffset + swayOffset;
      }
      else if (cameraType == CameraType.Birdseye)
      {
        Vector3 swayOffset = Vector3.zero;
        cameraPos = player.birdseyeViewTransform.position + cameraOffset + swayOffset;
      }
    }
    else if (st == CameraState.Crashing && player != null && player.RiderRagdoll != null)
    {
      Vector3 playerRootPos = player.RiderRagdoll.bipedTransform.position;

      Vector3 playerVelocity = player.RiderRagdoll.body.velocity;
      cameraPos = playerRootPos + crashCameraOffset * crashCameraMultiplier;
      // Height follows the ragdoll's vertical velocity, clamped between -5 and 5 times the
      // multiplier, and replaces the offset's y. Falling at -8 clamps to -5, which places the
      // camera 5 units below the root; the check below then raises it to 0 if that is under
      // ground.
      cameraPos.y = Mathf.Clamp(playerVelocity.y * 1.0f, -5.0f, 5.0f * crashCameraMultiplier) + playerRootPos.y;

      if (cameraPos.y < 0.0f)
        cameraPos.y = 0.0f;
    }

    return cameraPos;
  }

  public Quaternion CameraRotForState (CameraState st)
  {
    if (st == CameraState.FollowingPlayer && player != null)
    {
      if (cameraType == CameraType.First)
        return player.firstPersonViewTransform.rotation;
      else if (cameraType == CameraType.Third)
      {
        return player.thirdPersonViewTransform.rotation;
      }
      else if (cameraType == CameraType.Birdseye) {
        return player.birdseyeViewTransform.rotation;
      }
    }
    else if (st == CameraState.Crashing && player != null && player.RiderRagdoll != null)
    {
      return Quaternion.LookRotation(player.RiderRagdoll.bipedTransform.position - CameraPosForState(st));
    }

    return Quaternion.identity;
  }

  public Coroutine IntroAnimation ()
  {
    return StartCoroutine (IntroAnimationHelper ());
  }

  private IEnumerator IntroAnimationHelper ()
  {
    float timer = 0.0f;
    float length = GameManager.i.FirstRunOfSession ? 13.0f : 1.5f;

    Vector3 lookAtOffset = new Vector3(0.0f, 0.0f, 2.5f);
    Vector3 cameraPosOffset = new Vector3(6.0f, 2.5f, -2.5f);
    
    // First runs and multiplayer use a fixed wide offset. Otherwise the loop eases the offset each
    // frame from (3, 1, 0) to (3, 1, -5.5), drawing the camera back along -z.
    if (GameManager.i.FirstRunOfSession || GameManager.i.MultiplayerGame)
      cameraPosOffset = new Vector3(6.0f, 2.5f, -2.5f);
    else
      cameraPosOffset = new Vector3(3.0f,1.0f, -5.5f);

    while (timer < length)
    {
      if (!GameManager.i.FirstRunOfSession && !GameManager.i.MultiplayerGame)
        cameraPosOffset = Vector3x.Hermite(new Vector3(3.0f, 1.0f, 0.0f), new Vector3(3.0f, 1.0f, -5.5f), timer / length);

      Vector3 lookAtPos = player.transform.position + lookAtOffset;
      Vector3 currentPos = player.transform.position + cameraPosOffset;

      if (GameManager.i.MultiplayerGame)
      {
        lookAtPos.x = currentPos.x = 0.0f;
        currentPos.z -= 3.0f;
      }

      cameraTransform.position = currentPos;
      cameraTransform.rotation = Quaternion.LookRotation(lookAtPos - currentPos);

      timer += Time.deltaTime;
      yield return null;
    }

    // In multiplayer the coroutine, and any caller yielding on it, ends only once the match is
    // ready and the tutorial is hidden.
    if (GameManager.i.MultiplayerGame)
    {
      MultiplayerManager.i.BeginMatch ();

      while (!MultiplayerManager.i.MatchReady () || MultiplayerTutorial.visible)
      {
        Vector3 lookAtPos = player.transform.position + lookAtOffset;
        Vector3 currentPos = player.transform.position + cameraPosOffset;

        lookAtPos.x = currentPos.x = 0.0f;
        currentPos.z -= 3.0f;

        cameraTransform.position = currentPos;
        cameraTransform.rotation = Quaternion.LookRotation(lookAtPos - currentPos);

        yield return null;
      }
    }
  }

  public Coroutine PanToPlayer ()
  {
    return StartCoroutine (PanToPlayerHelper ());
  }
	
	private IEnumerator PanToPlayerHelper ()
	{
		float timer = 0.0f;
    float length = 1.75f;

    Vector3 lookAtOffset = new Vector3(0.0f, 0.0f, 2.5f);
    // The start pose uses the intro's offsets, and both start and end poses are recomputed from
    // the moving player each frame, so the blend tracks the bike.
    Vector3 cameraPosOffset = (GameManager.i.FirstRunOfSession || GameManager.i.MultiplayerGame) ? new Vector3(6.0f, 2.5f, -2.5f) : new Vector3(3.0f,1.0f, -5.5f);
		
    while (timer < length)
    {
      Vector3 lookAtPos = player.transform.position + lookAtOffset;
      Vector3 startPos = player.transform.position + cameraPosOffset;

      if (GameManager.i.MultiplayerGame)
      {
        lookAtPos.x = startPos.x = 0.0f;
        startPos.z -= 2.0f;
      }

      Quaternion startRot = Quaternion.LookRotation(lookAtPos - startPos);

      Vector3 endPos = CameraPosForState(CameraState.FollowingPlayer);
      Quaternion endRot = CameraRotForState(CameraState.FollowingPlayer);
      
      cameraTransform.position = Vector3x.Hermite(startPos, endPos, timer / length);
      cameraTransform.rotation = Quaternion.Slerp(startRot, endRot, timer / length);
      
      timer += Time.deltaTime;
      yield return null;
    }

    player.BikerRenderer.enabled = this.ThirdPersonCamera || this.BirdsEyeCamera;
	}

  private IEnumerator FollowPlayerHelper ()
  {
    float timer = 0.0f;
    float length = 1.75f;

    while (timer < length)
    {
      Vector3 endPos = CameraPosForState(CameraState.FollowingPlayer);
      Quaternion endRot = CameraRotForState(CameraState.FollowingPlayer);
      
      cameraTransform.position = endPos;
      cameraTransform.rotation = endRot;
      
      timer += Time.deltaTime;
      yield return null;
    }
  }

  public Coroutine SpinCamera ()
  {
    return StartCoroutine (SpinCameraHelper ());
  }
  
  private IEnumerator SpinCameraHelper ()
  {
    float timer = 0.0f;
    float length = 5.0f;
    Vector3 startOffset = crashCameraOffset;

    CameraState = CameraState.Crashing;

    // Game time runs at 1/200 speed. Dividing deltaTime by timeScale counts real seconds, so the
    // spin lasts 5 real seconds (0.025 seconds of game time) and turns the crash offset 120
    // degrees per real second, 600 degrees in all.
    Time.timeScale = 1.0f / 200.0f;
    while (timer < length)
    {
      crashCameraOffset = Quaternion.Euler(0.0f, 360.0f / 3.0f * timer, 0.0f) * startOffset;

      timer += Time.deltaTime / Time.timeScale;
      yield return null;
    }
    Debug.Log("done");
    Time.timeScale = 1.0f;
  }
  
  public Coroutine MoveCameraToRagdoll ()
  {
    return StartCoroutine (MoveCameraToRagdollHelper ());
  }
  
  private IEnumerator MoveCameraToRagdollHelper ()
  {
    float timer = 0.0f;
    float length = 0.25f;

    // The Moving state stops LateUpdate from writing the rig while this blend runs. Both end poses
    // are recomputed every frame.
    CameraState = CameraState.Moving;
    Camera.main.fieldOfView = CameraUtilities.defaultFOV;

    while (timer < length)
    {
      Vector3 followingPos = CameraPosForState(CameraState.FollowingPlayer);
      Vector3 crashingPos = CameraPosForState(CameraState.Crashing);
      Quaternion followingRot = CameraRotForState(CameraState.FollowingPlayer);
      Quaternion crashingRot = CameraRotForState(CameraState.Crashing);
      
      cameraTransform.position = Vector3.Lerp(followingPos, crashingPos, timer / length);

      cameraTransform.rotation = Quaternion.Slerp(followingRot, crashingRot, timer / length);
      timer += Time.deltaTime;
      yield return null;
    }
    CameraState = CameraState.Crashing;
  }

  public Coroutine ZoomOutFromRagdoll ()
  {
    return StartCoroutine (ZoomOutFromRagdollHelper());
  }
  private IEnumerator ZoomOutFromRagdollHelper ()
  {
    float timer = 0.0f;
    float length = 0.3f;

		float start = crashCameraMultiplier;
		// Each call shrinks the crash offset to 80 percent of its current size, so repeated calls
		// compound: 1.0, 0.8, 0.64.
		float target = crashCameraMultiplier * 0.80f;

    while (timer < length)
    {
      crashCameraMultiplier = Mathfx.Hermite(start, target, timer / length);

      timer += Time.deltaTime;
      yield return null;
    }
  }

  public Coroutine ScoreShake ()
  {
    // Stopping by name first restarts the shake from the current offset instead of running two at
    // once; StopCoroutine by name only stops coroutines that were started by name.
    StopCoroutine ("ScoreShakeHelper");
    return StartCoroutine ("ScoreShakeHelper");
  }

  private IEnumerator ScoreShakeHelper ()
  {
    float timer = 0.0f;
    float length = 0.75f;

    Vector3 startPos = cameraOffset;
    // Eases cameraOffset to 1.05 units along -z over 0.75 seconds, then back to zero over 2
    // seconds; only the third-person and bird's-eye positions add cameraOffset.
    Vector3 targetPos = -Vector3.forward * 1.05f;

    while (timer < length)
    {
      cameraOffset = Vector3x.Hermite(startPos, targetPos, timer / length);

      timer += Time.deltaTime;
      yield return null;
    }

    timer = 0.0f;
    length = 2.0f;

    while (timer < length) {
      cameraOffset = Vector3x.Hermite(targetPos, Vector3.zero, timer / length);

      timer += Time.deltaTime;
      yield return null;
    }

    cameraOffset = Vector3.zero;
  }

  private void scoreEvent (Motorcycle scoringMotorcycle, float carDistance)
  {
    // Single-player scores add a random shake strength between 0.08 and 0.16.
    if (!GameManager.i.MultiplayerGame)
      cameraShake.Add (Random.Range (0.08f, 0.16f));
  }

}
