/*
 * Drives one motorcycle in the game: its forward speed, steering and lean animation, boost flames
 * and audio, tricks, scoring, the crash sequence and slow motion. Awake sets up animation layers
 * and cached renderers, and Start runs the intro as a coroutine: it spawns a hidden ragdoll, waits
 * out the opening delay and starts the helper coroutines that log distance and time alive.
 * FixedUpdate reads the input flags and the game type to change speed, then writes the rigidbody
 * velocity, while Update drives a network-controlled ghost bike through MultiplayerUpdate using
 * targets set by MultiplayerUpdateTargets. Crash ends the `alive` state that most per-frame
 * methods check first, and it shares the `burstingFlames` and `usingBoost` flags with the flame
 * logic.
 */
using UnityEngine;
using System.Collections;

public class Motorcycle : MonoBehaviour {

	private int score = 0;

	public Transform firstPersonViewTransform;
	public Transform thirdPersonViewTransform;
	public Transform birdseyeViewTransform;

	public int characterID = 1000;

	public GameObject rider;
	public Transform mesh;
	public GameObject riderMesh;
	public GameObject bikeMesh;
	public Renderer shadowRenderer;
	public Transform frontTireTransform;
	public Transform rearTireTransform;
	public Transform headlightTransform;
	public GameObject crashCollidersGO;
	public ScoreCollider scoreCollider;

	private bool playerControlled = true;
	public float turnAnimationMultilpier = 1.0f;
	
	private Renderer bikeRenderer;
	private Renderer bikerRenderer;
	private Animation animationTarget;
	
	public FloatingText floatingText;
	public GameObject crashParticlesPrefab;
	public RearLights rearLight;
	public ParticleEmitter[] flameEmitters;
	public Light flameLight;
	public ParticleEmitter backSmokeEmitter;
	public TextMesh nameTextMesh;
	public TextMesh recordTextMesh;
	
	public AudioClip engineLoopClip;
	public AudioCrumb engineRevCrumb;
	
	/// <summary>
	/// Created in Awake, separate from the engine's own AudioSource, so boost sounds can play while
	/// the engine keeps playing.
	/// </summary>
	private AudioSource boosterSource;
	private AudioCrumb[] carHitCrumbs;
	private AudioCrumb[] constructionHitCrumbs;
	private AudioClip boostStartClip;
	private AudioClip boostClip;
	private AudioClip boostEndClip;
	
	private Ragdoll riderRagdoll;
	private bool alive = true;
	public bool isAccelerating;
	public bool isBraking;
	public bool isBoosting;
	/// <summary>
	/// True while a single-player boost is running; it makes the start and end effects of a boost
	/// fire once per boost rather than every physics step.
	/// </summary>
	private bool usingBoost;
	/// <summary>
	/// Set only by BurstFlamesHelper; while true, FixedUpdate's non-boost branches leave the flames
	/// alone so a short burst isn't switched off early.
	/// </summary>
	private bool burstingFlames;
	private float speed = 0.0f;
	private float distanceTraveled;
	
	private bool doingTrick;
	
	private AnimationState leftLean;
	private AnimationState rightLean;
	
	/// <summary>
	/// The next four pairs are interpolation endpoints for a network-controlled bike, written by
	/// MultiplayerUpdateTargets and read each frame by MultiplayerUpdate.
	/// </summary>
	private float targetXPosition;
	
	private float startZOffset;
	private float targetZOffset;
	
	private Quaternion startRotation;
	private Quaternion targetRotation;
	
	private float startSpeed;
	private float targetSpeed;
	
	private float startNetworkTime;
	private float targetNetworkTime;
	
	private float turnValue;
	
	public bool slowMo;
	/// <summary>
	/// True while a slow-motion ramp in or out is running; Slowdown and Speedup refuse to start
	/// while it is set.
	/// </summary>
	private bool adjustingSpeed;

	public bool PlayerControlled{
		get{ return playerControlled; }
		set{ playerControlled = value; }
	}
	
	public int Score{
		get{ return score; }
	}
	
	public ScoreCollider ScoreCollider{
		get{ return scoreCollider; }	
	}
	
	public Renderer BikeRenderer{
		get{ return bikeRenderer; }
	}
	
	public Renderer BikerRenderer{
		get{ return bikerRenderer; }	
	}
	
	public Animation Animation{
		get{ return animationTarget; }	
	}
	
	public RearLights RearLight{
		get{ return rearLight; }	
	}
	
	public Ragdoll RiderRagdoll{
		get{ return riderRagdoll; }	
	}
	
	public float Speed{
		get{ return speed; }	
	}
	
	/// <summary>
	/// Upper speed limit, also the top of the range used for engine pitch and VisibleSpeed.
	/// </summary>
	public static float MaxSpeed{
		get{ return 230.0f; }
	}
					
	void Awake(){
		// Prepare name and record text
		nameTextMesh.text = string.Empty;
		recordTextMesh.text = string.Empty;
						
		// Create booster audio source
		boosterSource = gameObject.AddComponent<AudioSource>();
		
		// Move shadow off the ground
		shadowRenderer.transform.localPosition = new Vector3(shadowRenderer.transform.localPosition.x, -0.11f, shadowRenderer.transform.localPosition.z);
		
		// Save the animation target
		animationTarget = mesh.animation;
		
		// Generate Birdseye View Position
		birdseyeViewTransform = new GameObject("Birdseye View").transform;
		birdseyeViewTransform.parent = thirdPersonViewTransform.parent;
		birdseyeViewTransform.transform.localPosition = new Vector3(0.62f, 4.0f, -10.5f);
		birdseyeViewTransform.transform.localRotation = new Quaternion(0.087f, 0.0f, 0.0f, 0.996f);
		
		// Setup Animations
		animationTarget["drive-loop"].wrapMode = WrapMode.Loop;
		animationTarget["drive-loop"].blendMode = AnimationBlendMode.Additive;
		animationTarget["drive-loop"].speed = 1.0f;
		animationTarget["drive-loop"].layer = 10;
		animationTarget["drive-loop"].enabled = true;
		animationTarget["drive-loop"].weight = 1.0f;

		animationTarget["drive-act-1"].layer = 5;
		animationTarget["drive-act-1"].blendMode = AnimationBlendMode.Additive;
		animationTarget["drive-act-1"].speed = 1.5f;
		
		animationTarget["drive-act-2"].layer = 5;
		animationTarget["drive-act-2"].blendMode = AnimationBlendMode.Additive;

		animationTarget["whellie"].layer = 5;
		animationTarget["whellie"].blendMode = AnimationBlendMode.Additive;
		
		// The leans have speed 0 so they never advance by themselves; SetLeanRotation sets their
		// normalizedTime to pose the rider by hand.
		leftLean = animationTarget["drive-left"];
		leftLean.wrapMode = WrapMode.Loop;
		leftLean.blendMode = AnimationBlendMode.Blend;
		leftLean.layer = 1;
		leftLean.speed = 0.0f;
		
		rightLean = animationTarget["drive-right"];
		rightLean.wrapMode = WrapMode.Loop;
		rightLean.blendMode = AnimationBlendMode.Blend;
		rightLean.layer = 1;
		rightLean.speed = 0.0f;
		
		// NOTE: Unity does not support playing Lean Left and Lean Right
		// in the same layer, regardless of wrap mode setting.
		// We must instead scale their weight values to 0.01
		leftLean.enabled = true;
		rightLean.enabled = true;
		leftLean.weight = 0.01f;
		rightLean.weight = 0.01f;
		leftLean.normalizedTime = 0.0f;
		rightLean.normalizedTime = 0.0f;
		
		// Cached here and handed out through BikeRenderer and BikerRenderer.
		bikeRenderer = bikeMesh.renderer;
		bikerRenderer = riderMesh.renderer;
		// If low quality, switch to unlit textures
		if(QualitySettings.GetQualityLevel() == 0 || QualitySettings.GetQualityLevel() == 1){
			riderMesh.renderer.material.shader = Shader.Find("Unlit/Texture");
			bikeMesh.renderer.material.shader = Shader.Find("Unlit/Texture");
			// Disable Projector Light too
			headlightTransform.GetComponent<Projector>().enabled = false;
		}
		else{
			headlightTransform.GetComponent<Projector>().enabled = false;
		}
	}
	
	IEnumerator Start(){
		alive = true;
		distanceTraveled = 0.0f;
		// Matches the 115 low end of the engine pitch range in FixedUpdate, so the pitch starts at
		// 0.9.
		speed = 115.0f;
		
		// Grab the selected ragdoll prefab and make an instance
		var ragdollPrefab = CharacterManager.i.CharacterRagdoll(characterID);
		// The ragdoll is a separate, inactive instance until Crash turns it on; OnDestroy removes
		// it.
		riderRagdoll = Instantiate(ragdollPrefab);
		riderRagdoll.gameObject.SetActive(false);
		
		// Ensure flames are off
		SetFlames(false);
		backSmokeEmitter.emit = false;
		
		carHitCrumbs = MotorcycleManager.i.carHitCrumbs;
		constructionHitCrumbs = MotorcycleManager.i.constructionHitCrumbs;
		boostClip = MotorcycleManager.i.boostClip;
		boostEndClip = MotorcycleManager.i.boostEndClip;
		
		// If low quality, do not show smoke
		if(QualitySettings.GetQualityLevel() == 0){
			// Later code checks backSmokeEmitter before using it, because after this Destroy Unity
			// compares the reference equal to null.
			Destroy(backSmokeEmitter.gameObject);	
		}
		
		// Turn off crash colliders
		crashCollidersGO.SetActive(false);
		
		// Monitor Helpers
		StartCoroutine(DistanceTraveledHelper());
		StartCoroutine(AliveHelper());
		
		// Starting riding
		animationTarget.Play("drive-loop");

		if(!GameManager.i.FirstRunOfSession && !GameManager.i.MultiplayerGame){
			// On a single-player restart the bike is shifted 2.82 units along -x before
			// AnimateDriveIn steers it back.
			transform.position = transform.position + Vector3.right * -2.82f;
		}

		// The first run of a session waits 10.8 seconds, later runs wait 0.5; the extra yield
		// first lets one frame pass.
		float waitTime = (GameManager.i.FirstRunOfSession) ? 10.8f : 0.5f;
		
		yield return null;
		
		yield return new WaitForSeconds(waitTime);
		
		if(GameManager.i.MultiplayerGame){
			// Wait for players to get into position
			while(!MultiplayerManager.i.MatchReady()){
				yield return null;	
			}
		}

		// Play Engine Rev
		engineRevCrumb.Play();

		if(!GameManager.i.FirstRunOfSession && !GameManager.i.MultiplayerGame){
			StartCoroutine(AnimateDriveIn());
		}else{
			animationTarget.Play("whellie");
			VOManager.i.Play(VOManager.Type.LevelStart);
		}
		
		// Apply players profile to their bodies	
		if(GameManager.i.MultiplayerGame && GameManager.i.Opponent == this){
			// This bike is the opponent
			riderRagdoll.bodyRenderer.material.mainTexture = CharacterManager.i.BodyTexture(MultiplayerManager.i.OpponentCharacterID, MultiplayerManager.i.OpponentBodyTex);
		}else{
			// This bike is the player
			riderRagdoll.bodyRenderer.material.mainTexture = CharacterManager.i.BodyTexture(CharacterManager.i.SelectedCharacterID,CharacterManager.i.GetBodyIndex(CharacterManager.i.SelectedCharacterID));		
		}
	}
	
	/// <summary>
	/// A scripted swerve in three phases: 0.8 s steering one way, 0.6 s the other way, then
	/// steering back to straight until at least 1.5 s have passed and turnValue has settled within
	/// 0.01 of zero.
	/// </summary>
	IEnumerator AnimateDriveIn(){
		float timer = 0.0f;
		float length = 0.8f;
		
		SetFlames(true, true);
		
		while(timer < length){
			Turn(Mathfx.Sin(0.0f, 0.15f, timer/length));
			timer += Time.deltaTime;
			yield return null;
		}
		
		timer = 0.0f;
		length = 0.6f;
		
		while(timer < length){
			Turn(Mathfx.Sin(0.0f, -0.21f, timer/length));
			timer += Time.deltaTime;
			yield return null;
		}
		
		SetFlames(false, true);
		animationTarget.Play("drive-act-1");
		VOManager.i.Play(VOManager.Type.LevelStart);
		
		timer = 0.0f;
		length = 1.5f;
		
		// Turn only moves turnValue part of the way toward 0 each frame, so this loop keeps
		// calling it until the lean has relaxed.
		while(Mathf.Abs(turnValue) > 0.01f || timer < length){
			Turn(0.0f);
			timer += Time.deltaTime;
			yield return null;
		}
	}

	/// <summary>
	/// With the default -1 a trick is picked at random; any other value must be 0 to 2, since it
	/// indexes the tricks array directly.
	/// </summary>
	public void Taunt(int trickNumI = -1){
		string[] tricks = {"whellie", "drive-act-2", "drive-act-1"};
		int trickNum = (trickNumI == -1) ? Random.Range(0, tricks.Length) : trickNumI;
		
		// While a trick is running the call is ignored, so the voice line and the TAUNT event are
		// only logged for tricks that start.
		if(!doingTrick){
			VOManager.i.Play(VOManager.Type.CloseCall);
			MissionManager.i.LogEvent("TAUNT", 1, true);
			StartCoroutine("TrickHelper", tricks[trickNum]);
		}
	}
	
	/// <summary>
	/// Plays one additive trick, waits its clip length in scaled time, then stops all three trick
	/// clips and sets their weights to zero so none keeps blending into the drive pose.
	/// </summary>
	IEnumerator TrickHelper(string trickName){
		// Perform a trick
		float animationLength = animationTarget[trickName].length;
		doingTrick = true;

		animationTarget.Play(trickName);
		yield return new WaitForSeconds(animationLength);
		
		// Disable all additive animations
		doingTrick = false;
		animationTarget.Stop("whellie");
		animationTarget.Stop("drive-act-1");
		animationTarget.Stop("drive-act-2");
		
		animationTarget["whellie"].weight = animationTarget["drive-act-2"].weight = animationTarget["drive-act-1"].weight = 0.0f;
	}
	
	void Update () {
		// Player is ghost bike and it is time to update with server info
		if(!playerControlled && GameManager.i.GameActive && GameManager.i.MultiplayerGame){
			MultiplayerUpdate();
		}
		
		// Rotate tires
		if(rearTireTransform != null){
			rearTireTransform.Rotate(Vector3.right * Time.deltaTime);
			frontTireTransform.Rotate(Vector3.right * Time.deltaTime);
		}

		// Releasing either Shift key ends slow motion; Speedup does nothing unless slow motion is
		// on.
		if(Input.GetKeyUp(KeyCode.RightShift) || Input.GetKeyUp(KeyCode.LeftShift)){
			Speedup();
		}
		
		// Pitch engine audio based on game speed
		audio.pitch = Time.timeScale;
	}
	
	void FixedUpdate(){
		if(!alive){
			return;	
		}
		
		// Camera targets: 72 while boosting, 48 while braking in multiplayer, otherwise the
		// default.
		float normalFOV = CameraUtilities.defaultFOV;
		float boostFOV = 72.0f;
		float slowDownFOV = 48.0f;
		
		// Arcade and Fugitive are the same movement code...
		if(GameManager.i.GameType == GameType.Arcade || GameManager.i.GameType == GameType.Fugitive){
			// Boost button logic
			if(isBoosting && BoostManager.i.IsBoostAvailable()){
				// Mathf.SmoothStep with t = 0.035 moves only about 0.36% of the gap toward 276
				// (1.2 × MaxSpeed) each step; from 115 that is about +0.58.
				speed = Mathf.SmoothStep(speed, MaxSpeed*1.2f, 0.035f);
				BoostManager.i.UseBoost();

				if(!usingBoost){
					SetFlames(true, true);
					BoostsUI.i.ScaleUp();
					usingBoost = true;
				}
				// While slow motion is on this branch leaves the field of view alone, so it
				// doesn't fight the zoom started by the slow-motion ramps.
				if(GameCamera.i.ThirdPersonCamera && !slowMo)
					Camera.main.fieldOfView = Mathf.SmoothStep(Camera.main.fieldOfView, boostFOV, 0.1f);
					
				if(!Vignette.i.Visible && !Vignette.i.Animating && QualitySettings.GetQualityLevel() >= 2)
					Vignette.i.Show();
			}else if(!burstingFlames){
				if(usingBoost){
					SetFlames(false, true);
					BoostsUI.i.ScaleDown();
					usingBoost = false;
				}
				
				if(GameCamera.i.ThirdPersonCamera && !slowMo)
					Camera.main.fieldOfView = Mathf.SmoothStep(Camera.main.fieldOfView, normalFOV, 0.1f);
				
				if(Vignette.i.Visible && !Vignette.i.Animating)
					Vignette.i.Hide(false);
			}
		}else if(GameManager.i.GameType == GameType.ArcadeMultiplayer){
			float mpBikeSpeed = GameManager.i.MultiplayerMotorcycleSpeed;
			
			if(isBraking){
				// Braking and accelerating each move speed by 0.08 per physics step, always
				// clamped to within 10 of the shared multiplayer speed; pressing both cancels out.
				speed = Mathf.Clamp(speed - 0.08f, mpBikeSpeed - 10.0f, mpBikeSpeed + 10.0f);
				rearLight.DoubleSize();
				
				if(GameCamera.i.ThirdPersonCamera)
					Camera.main.fieldOfView = Mathf.SmoothStep(Camera.main.fieldOfView, slowDownFOV, 0.1f);
			}else{
				rearLight.OriginalSize();

				if(GameCamera.i.ThirdPersonCamera)
					Camera.main.fieldOfView = Mathf.SmoothStep(Camera.main.fieldOfView, normalFOV, 0.1f);
			}
			
			// Boost
			if(isAccelerating) {
				speed = Mathf.Clamp(speed + 0.08f, mpBikeSpeed - 10.0f, mpBikeSpeed + 10.0f);
				
				// Multiplayer boost audio loops for as long as acceleration is held, and stops
				// once it is released and no burst is running.
				if(!boosterSource.isPlaying){
					boosterSource.clip = boostClip;
					boosterSource.loop = true;
					boosterSource.Play();
				}

				SetFlames(true);
				
				if(GameCamera.i.ThirdPersonCamera)
					Camera.main.fieldOfView = Mathf.SmoothStep(Camera.main.fieldOfView, boostFOV, 0.1f);
					
			} else {
				
				if(!burstingFlames){
					SetFlames(false);
						
					if(boosterSource.isPlaying){
						boosterSource.Stop();
					}
				}
				
				if(GameCamera.i.ThirdPersonCamera)
					Camera.main.fieldOfView = Mathf.SmoothStep(Camera.main.fieldOfView, normalFOV, 0.1f);
			}
		}
		
	
		// Apply Velocity
		Vector3 targetVelocity = rigidbody.velocity;
		float currentYVelocity = targetVelocity.y;
		// The bike moves along -forward. Time.deltaTime inside FixedUpdate is the fixed step, so
		// at speed 115 and a 0.02 s step this is 2.3 × mass units per second.
		targetVelocity = transform.forward * -speed * Time.deltaTime * rigidbody.mass;
		targetVelocity.y = currentYVelocity;
		rigidbody.velocity = targetVelocity;
		
		// InverseLerp clamps, so pitch runs 0.9 at speed 115 or below up to 1.1 at 230; 172.5
		// gives 1.0.
		audio.pitch = Mathf.Lerp(0.9f, 1.1f, Mathf.InverseLerp(115.0f, MaxSpeed, speed));
	}
	
	void MultiplayerUpdate(){
		// Once the network target time has passed, the bike stops being moved until
		// MultiplayerUpdateTargets sets new targets.
		if(NetworkTime.Time() > targetNetworkTime)
			return;
		
		// Update position and Move player bundle
		Motorcycle player = GameManager.i.Player;
		
		Vector3 newPosition = transform.position;
		// x moves toward the target at 1.5 units per scaled second.
		newPosition.x = Mathf.MoveTowards(transform.position.x, targetXPosition, Time.deltaTime*1.5f);
		
		// Only the server moves the opponent's z, relative to the local player, stepping from the
		// starting offset toward the target offset at 0.15 × speed per second.
		if(MultiplayerManager.i.isServer && GameManager.i.Opponent == this){
			newPosition.z = Mathf.MoveTowards((player.transform.position.z + startZOffset), (player.transform.position.z + targetZOffset), Time.deltaTime*0.15f * speed);
		}
		
		// Any NaN coordinate skips the move for this frame, leaving the position as it was.
		if(!float.IsNaN(newPosition.x) && !float.IsNaN(newPosition.y) && !float.IsNaN(newPosition.z)){
			rigidbody.MovePosition(newPosition);
		}
		
		// Update speed
		float curTimeInterp = (NetworkTime.Time() - startNetworkTime)/(targetNetworkTime - startNetworkTime);
		if(!float.IsNaN(curTimeInterp))
			speed = Mathf.Clamp(Mathf.Lerp(startSpeed, targetSpeed, curTimeInterp), 0.0f, MaxSpeed);
	}
	
	/// <summary>
	/// pos.z is used as an offset from the local player, not a world position; dt is the length of
	/// the window over which MultiplayerUpdate interpolates.
	/// </summary>
	public void MultiplayerUpdateTargets(Vector3 pos, Quaternion rot, float sp, float dt){
		Motorcycle player = GameManager.i.Player;
		
		// Updating position
		startNetworkTime = NetworkTime.Time();
		targetNetworkTime = NetworkTime.Time() + dt;
		
		// Set x position target
		targetXPosition = transform.position.x + ((pos.x - transform.position.x)*2);
		
		// Set z offset target
		startZOffset = transform.position.z - player.transform.position.z;
		targetZOffset = pos.z;
		
		// Set speed target
		startSpeed = speed;
		targetSpeed = sp;
	}
	
	/// <summary>
	/// The score always goes up by 1; earnedGasCaps only picks the text and offset shown.
	/// </summary>
	public void IncreaseScore(int earnedGasCaps){
		score += 1;
		
		// Flames
		if(speed < MaxSpeed){
			StartCoroutine(BurstFlamesHelper(0.5f));
		}
		
		// Boost is earned only when not boosting and not in multiplayer.
		if(!isBoosting && !GameManager.i.MultiplayerGame){
			BoostManager.i.EarnBoost();
			BoostsUI.i.QuickJitter();
		}
		
		// Set new score
		if(!GameManager.i.MultiplayerGame){
			if(score > HighScoreUI.i.record)
				HighScoreUI.i.BeatScore();
		}
		
		// Floating text is shown only for the local player's bike: in world space for the birdseye
		// camera, otherwise through the UI.
		if(GameManager.i.Player == this){
			string[] closeCallTexts = {"Close Call!", "Showoff!", "Dangerous!", "Mad Man!", "Perfect!"};
			Vector3[] gasCapOffsets = {new Vector3(12.0f, 0.25f, 0.0f), new Vector3(11.5f, 0.25f, 0.0f), new Vector3(13.0f, 0.25f, 0.0f), new Vector3(11.8f, 0.25f, 0.0f), new Vector3(11.4f, 0.25f, 0.0f)};
			
			// Spawn floating text
			if(GameCamera.i.BirdsEyeCamera){
				if(!GameManager.i.MultiplayerGame){
					// earnedGasCaps must be 1 to 5 in single player, because it indexes
					// closeCallTexts and gasCapOffsets. Anything else throws.
					floatingText.Spawn(closeCallTexts[earnedGasCaps-1] + " +" + earnedGasCaps);
					floatingText.gasCapRenderer.transform.localPosition = gasCapOffsets[earnedGasCaps-1];
				}else{
					floatingText.Spawn("Close Call!");
				}
			}else{
				if(!GameManager.i.MultiplayerGame){
					FloatingTextUI.i.Show(closeCallTexts[earnedGasCaps-1] + " +" + earnedGasCaps);
				}else{
					FloatingTextUI.i.Show("Close Call!");	
				}
			}
		}
	}
	
	/// <summary>
	/// In single player each call adds 6 while below MaxSpeed, so speed can end up to 6 past it
	/// (228 becomes 234). In multiplayer the difference is added as given; MultiplayerUpdate clamps
	/// speed later.
	/// </summary>
	public void IncreaseSpeed(float difference = 0.0f){
		if(!GameManager.i.MultiplayerGame){
			if(speed < MaxSpeed){
				speed += 6.0f;
			}

			MissionManager.i.LogEvent("SPEED_TARGET", (int)VisibleSpeed());
		}else{
			speed += difference;
		}
	}
	
	/// <summary>
	/// A second burst started while one is running ends at once, so overlapping calls don't stack
	/// or cut each other short.
	/// </summary>
	IEnumerator BurstFlamesHelper(float length = 0.5f){
		if(burstingFlames){
			yield break;
		}
		
		SetFlames(true);
		burstingFlames = true;
		
		yield return new WaitForSeconds(length);
		
		burstingFlames = false;
		SetFlames(false);
	}
	
	public float TurnValue {
		get { return turnValue; }
	}
	
	/// <summary>
	/// The rotation uses the raw input x, at 75 degrees per second for x = 1, while the lean
	/// follows the smoothed turnValue, which closes 8 × deltaTime of its gap each call.
	/// </summary>
	public void Turn(float x) {
		if(!alive)
			return;
	
		turnValue = Mathf.Lerp(turnValue, x, 8.0f*Time.deltaTime);
		
		// Turn
		transform.Rotate(0, x*75.0f*Time.deltaTime, 0);
		
		// Lean
		SetLeanRotation(turnValue);
	}
	
	/// <summary>
	/// Neither weight drops below 0.02, keeping both leans active as Awake requires. For turnVal
	/// 0.5: right weight 0.5, left 0.02, right normalizedTime 0.5 × 0.4 × multiplier, so 0.2 at
	/// multiplier 1.
	/// </summary>
	public void SetLeanRotation(float turnVal){
		leftLean.weight = Mathf.Clamp(-turnVal, 0.02f, 1.0f);
		rightLean.weight = Mathf.Clamp(turnVal, 0.02f, 1.0f);
		leftLean.normalizedTime = Mathf.Clamp(-turnVal * 0.4f * turnAnimationMultilpier, 0.0f, 1.0f);
		rightLean.normalizedTime = Mathf.Clamp(turnVal * 0.4f * turnAnimationMultilpier, 0.0f, 1.0f);
	}
	
	public bool IsAlive(){
		return alive;	
	}
	
	/// <summary>
	/// With updateAudio the booster plays a looping boost clip when on or the one-shot end clip
	/// when off; without it only the light and particles change.
	/// </summary>
	public void SetFlames(bool on, bool updateAudio = false){
		
		if(updateAudio){
			if(on){
				boosterSource.clip = boostClip;
				boosterSource.loop = true;
				boosterSource.Play();
			}else{
				boosterSource.clip = boostEndClip;
				boosterSource.loop = false;
				boosterSource.Play();
			}
		}
		
		if(flameLight){
			flameLight.enabled = on;
		}
		
		foreach(ParticleEmitter emitter in flameEmitters){
			emitter.emit = on;
		}
	}

	void OnCollisionEnter(Collision collision){
		int layer = collision.gameObject.layer;
		// Only these four layers crash the bike, and only the local player's bike, so a network
		// bike never crashes on contact.
		if(layer == Layers.Traffic || layer == Layers.RailMesh || layer == Layers.Construction || layer == Layers.Roadside){
			if(alive && GameManager.i.Player == this){
				Debugx.Log("Crashed into " + collision.gameObject.name);
				Crash(layer);
			}
		}
	}
	
	public void Crash(int collisionLayer){
		alive = false;
		
		// Freeing every constraint lets the bike tumble in the crash.
		rigidbody.constraints = RigidbodyConstraints.None;
		
		// Stop boosting, other states will stop animating once !alive
		isBoosting = false;
		
		SetFlames(false);
		boosterSource.Stop();
		
		// Remove the shadow
		if(shadowRenderer){
			shadowRenderer.enabled = false;
		}

		// Add the rigidbody's current velocity to scattering pieces
		Vector3 velocity = rigidbody.velocity;
		
		// Ragdoll parameters
		Vector3 position = rider.transform.position + new Vector3(-0.1f, 0.4f, 0.0f);
		
		// Traffic hits add a throw that grows with score: score × 0.1, clamped to 1, scales up to
		// 15, so score 4 gives 6 and 10 or more gives the full 15.
		if(collisionLayer == Layers.Traffic){
			velocity += (Vector3.up*0.75f + transform.forward) * Mathf.Lerp(0.0f, 15.0f, Mathf.Clamp(score * 0.1f, 0.0f, 1.0f));
		}
		
		// Activate and initialize ragdoll prefab
		riderRagdoll.gameObject.SetActive(true);
		riderRagdoll.transform.position = position;
		// Adds 44.5 degrees about z to the rider's current rotation.
		riderRagdoll.transform.rotation = Quaternion.Euler(0, 0, 44.5f) * rider.transform.rotation;
		riderRagdoll.startVel = velocity;
		
		// Turn on crash cones
		crashCollidersGO.SetActive(true);
		Utilityx.SetCollider(crashCollidersGO.transform, true);

		// Stop animating
		leftLean.enabled = false;
		rightLean.enabled = false;
		
		// Hide Texts
		nameTextMesh.renderer.enabled = false;
		recordTextMesh.renderer.enabled = false;
		
		// Disable animation
		animationTarget.enabled = false;
		
		// Only the local player's crash ends the match and tells the other side with a CRASH
		// packet carrying the message; roadside hits share the vehicle lines.
		if(GameManager.i.MultiplayerGame && GameManager.i.Player == this){
			MultiplayerManager.i.EndMatch(MatchEnd.Crash, this);
			
			string crashMessage =  MultiplayerManager.i.Alias() + " crashed";
			
			// Assign a nickname for the crash
			if(collisionLayer == Layers.Traffic || collisionLayer == Layers.Roadside){
				string[] crashLines = {"crashed into a vehicle", "didn't see that vehicle", "smashed into a vehicle"};
				crashMessage =  MultiplayerManager.i.Alias() + " " + crashLines[Random.Range(0, crashLines.Length)];
			}
			else if(collisionLayer == Layers.RailMesh){
				string[] crashLines = {"smacked into a metal railing", "ate some metal", "rode too close to the edge"};
				crashMessage =  MultiplayerManager.i.Alias() + " " + crashLines[Random.Range(0, crashLines.Length)];
			}
			else if(collisionLayer == Layers.Construction){
				string[] crashLines = {"doesn't respect construction equipment", "nailed into some hazards"};
				crashMessage =  MultiplayerManager.i.Alias() + " " + crashLines[Random.Range(0, crashLines.Length)];
			}
			
			ByteStream data = new ByteStream();
			data.Serialize((int)PacketType.CRASH);
			data.Serialize(crashMessage);
			MultiplayerManager.SendPacket(data.Bytes, true);
		}
		
		// Stop smoke emitter
		if(backSmokeEmitter){
			backSmokeEmitter.emit = false;
		}

		// Spawn crash particles
		if(QualitySettings.GetQualityLevel() > 0){
			Instantiate(crashParticlesPrefab, transform.position + Vector3.up*2.5f, transform.rotation);
		}
		
		riderMesh.SetActive(false);
		
		// Send crash notification to game manager
		GameManager.i.Crash(this);
		
		// Sounds
		if(collisionLayer == Layers.Traffic){
			carHitCrumbs[Random.Range(0, carHitCrumbs.Length)].Play();
		}else if(collisionLayer == Layers.Construction || collisionLayer == Layers.RailMesh){
			constructionHitCrumbs[Random.Range(0, constructionHitCrumbs.Length)].Play();
		}
		
		StartCoroutine(ScreamHelper());
		StartCoroutine(CheckForCrashAchievements(collisionLayer));
		StartCoroutine(AddForces());
	}
	
	IEnumerator ScreamHelper(){
		// Play a yell sound
		yield return new WaitForSeconds(Random.Range(0.15f, 0.25f));
		
		CharacterVO charVO = VOManager.i.VOForCharacter(this.characterID);
		if(charVO){
			AudioClip yellClip = charVO.yellingClips[Random.Range(0, charVO.yellingClips.Length)];
			AudioManager.i.PlayClip(yellClip, transform.position, 1.0f, Time.timeScale);
		}
	}
	
	/// <summary>
	/// Waits one frame, resets mass to 60, waits one more, then adds a random torque about the
	/// bike's right axis of ±6500 or ±3000.
	/// </summary>
	IEnumerator AddForces(){
		yield return null;
		
		// To be safe, reset mass
		rigidbody.mass = 60.0f;
		
		yield return null;
		
		// Apply some random rotation forces
		float[] flipForces = new[] {6500.0f, -6500.0f, 3000.0f, -3000.0f};
		rigidbody.AddTorque(transform.right*flipForces[Random.Range(0, flipForces.Length)]);
		
		// Apply upward forces ocasionally
		if(Random.Range(0, 3) == 0){
			float[] upForces = new[] {10000.0f};
			rigidbody.AddForce(Vector3.up*upForces[Random.Range(0, upForces.Length)]);
		}	
	}
	
	IEnumerator CheckForCrashAchievements(int collisionLayer){
		// Wait a half a second so that if if the player is playing with invincibility, we don't count it
		yield return new WaitForSeconds(0.5f);
		
		// Increment construction crash count
		if(collisionLayer == Layers.Construction){
			// The count is kept across sessions; from the fifth construction crash on, every such
			// crash reports the achievement again.
			int constructionCrashes = PlayerPrefs.GetInt("constructioncrash")+1;
			
			if(constructionCrashes >= 5){
				AchievementManager.ReportAchievement("CONSTRUCTION_CRASH", 100.0f);
			}
			
			PlayerPrefs.SetInt("constructioncrash", constructionCrashes);
		}
	}
	
	IEnumerator DistanceTraveledHelper(){
		// Wait until game starts
		while(!GameManager.i.GameActive){
			yield return null;	
		}
		
		// Figure out distance traveled
		float lastPosition = transform.position.z;
		float distanceCounter = 0.0f;
		
		while(alive){
			// Only z progress counts, scaled by 0.002, so moving back on z lowers the total.
			float dist = (transform.position.z - lastPosition) * 0.002f;
			distanceTraveled += dist;
			distanceCounter += dist;
			lastPosition = transform.position.z;
			
			// The counter reaches 1 after about 500 units of z, then both events are logged and it
			// resets.
			if(distanceCounter >= 1.0f){
				MissionManager.i.LogEvent("DISTANCE_TRAVELED", (int)distanceTraveled);

				if(score == 0){
					MissionManager.i.LogEvent("DISTANCE_NO_SCORE", (int)distanceTraveled);	
				}
				
				distanceCounter = 0.0f;
			}
			
			yield return null;
		}
	}
	
	IEnumerator AliveHelper(){
		// Wait until game starts
		while(!GameManager.i.GameActive){
			yield return null;	
		}
		
		// Count seconds alive
		float aliveTime = 0.0f;
		
		while(alive){
			float timer = 0.0f;
			float length = 1.0f;
			
			// Time.deltaTime follows timeScale, so in slow motion each counted second takes longer
			// in real time. alive is only checked after a full second, so a crash partway through
			// still logs that second.
			while(timer < length){
				timer += Time.deltaTime;
				yield return null;
			}
			
			aliveTime += 1.0f;
			MissionManager.i.LogEvent("ALIVE_TIME", (int)aliveTime);		
		}
	}
	
	public float DistanceTraveled(){
		return distanceTraveled;
	}
	
	/// <summary>
	/// Neither helper clamps: floatAlpha can go below 0 or above 1, and floatLERP extrapolates.
	/// </summary>
	private float floatLERP(float start, float end, float alpha){
		return start*(1.0f-alpha) + end*alpha;
	}
	
	private float floatAlpha(float start, float end, float value){
		return (value-start)/(end-start);
	}
	
	/// <summary>
	/// Maps speed 105 to 47 and 230 to 175; speed 115 gives alpha 0.08, so 47 + 0.08 × 128 = 57.24.
	/// Below 105 the result drops under 47.
	/// </summary>
	public float VisibleSpeed(){
		return this.floatLERP(47.0f, 175.0f, this.floatAlpha(105.0f, MaxSpeed, this.speed));
	}
	
	public void Slowdown(){
		if(slowMo || adjustingSpeed)
			return;
		
		// Started by name so it runs as a named coroutine; the guard above keeps a second ramp
		// from starting while one runs or slow motion is already on.
		StartCoroutine("SlowdownHelper");
	}
	
	IEnumerator SlowdownHelper(){
		float startSpeed = 1.0f;
		float slowDownSpeed = 0.4f;
		
		// slowMo is set at once, not at the end, so Speedup is refused until this ramp finishes.
		slowMo = true;
		adjustingSpeed = true;
		CameraUtilities.ZoomCamera(CameraUtilities.defaultFOV, 65.0f, 0.4f);
		
		float timer = 0.0f;
		float length = 0.6f;
		
		while(timer < length){

			Time.timeScale = Mathf.Lerp(startSpeed, slowDownSpeed, timer/length);
			
			// Time.deltaTime is scaled, so dividing by timeScale makes the 0.6 s ramp run in real
			// time as timeScale falls from 1 toward 0.4.
			timer += Time.deltaTime/Time.timeScale;
			yield return null;
		}
		
		adjustingSpeed = false;
	}
	
	public void Speedup(){
		if(!slowMo || adjustingSpeed)
			return;
		
		StartCoroutine("SpeedupHelper");
	}
	
	IEnumerator SpeedupHelper(){
		float startSpeed = 1.0f;
		float slowDownSpeed = 0.4f;

		adjustingSpeed = true;
		float timer = 0.0f;
		float length = 0.2f;

		// The 0.2 s real-time ramp climbs from 0.4 toward 1, then timeScale is set to exactly 1
		// and slow motion ends.
		while(timer < length){
			Time.timeScale = Mathf.Lerp(slowDownSpeed, startSpeed, timer/length);
			timer += Time.deltaTime/Time.timeScale;
			yield return null;
		}
		
		slowMo = false;
		Time.timeScale = 1.0f;
		CameraUtilities.ZoomCamera(Camera.main.fieldOfView, CameraUtilities.defaultFOV, 1.0f);
		adjustingSpeed = false;
	}
	
	void OnDestroy(){
		// Destroy ragdoll
		if(riderRagdoll){
			Destroy(riderRagdoll.gameObject);	
		}
		
		// Remove VO for character
		if(CharacterManager.Exists() && CharacterManager.i.SelectedCharacterID != characterID){
			VOManager.i.RemoveCharacterVO(characterID);
		}
		
		// Destroy self!!!
		Destroy(this.gameObject);
	}
}
