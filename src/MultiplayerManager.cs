/*
 * Runs a two-player real-time match over Play Games Services rooms. Platform callbacks arrive
 * through the handlers subscribed in OnEnable. Raw messages are queued, then decoded on the main
 * thread in Update, and ReceivePacket passes each one to a responder according to its leading
 * PacketType int. A connection moves through four stages. First comes a handshake, in which
 * WaitForMatchConnect and OpponentReadyMessage swap character data and pick a server by random
 * seed. Then comes a clock sync through NetworkTime, then a start-time agreement in
 * BeginMatchHelper, and finally the in-game packets. It ends through EndMatch, Rematch or
 * OpponentDisconnect, and Reset clears the shared flags and coroutines before each new room.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Reached everywhere through the singleton instance i, including from the static ReceivePacket and
/// SendPacket.
/// </summary>
public class MultiplayerManager : SingletonScript<MultiplayerManager> {
	#region member variables

	
	/// <summary>
	/// Set true by Reset and false by OpponentDisconnect; while false, ReceivePacket drops every
	/// message and OpponentDisconnect returns at once.
	/// </summary>
	public bool connected = false;
	/// <summary>
	/// Chosen in OpponentReadyMessage by seed comparison; the server picks the match start time and
	/// answers time requests, while the client runs the clock sync and adopts the server's highway.
	/// </summary>
	public bool isServer = false;
	/// <summary>
	/// Set when an OPPONENT_READY arrives; the handshake loop needs this and opponentReady both
	/// true.
	/// </summary>
	private bool opponentConnected = false;
	/// <summary>
	/// Set when our ready message has been acknowledged, which stops the resending in
	/// WaitForMatchConnect.
	/// </summary>
	private bool opponentReady = false;
	/// <summary>
	/// Random value drawn in Reset and sent in every ready message; the side holding the larger one
	/// becomes server.
	/// </summary>
	private float handshakeSeed = 0.0f;
	private bool matchReady = false;
	private bool opponentMatchReady = false;
	/// <summary>
	/// Match start in NetworkTime.Time seconds; -1 means none chosen yet, which BeginMatchHelper
	/// tests with a negative check.
	/// </summary>
	public float matchStartTime = 0.0f;
	
	private bool matchActive = false;
	private bool opponentInGame = false;
	
	public string opponentName = "Name_Sample";
	public string winnersName = "";
	public string endGameReason = "";
	private int opponentBodyTex = 1;
	private int opponentCharacterID = 1000;
	private int opponentBikeTex = 1;
	private int opponentEnvironment = 1;
	private bool rematchReady = false;
	private bool opponentWantsRematch = false;
	private bool settingUpScene = false;
	
	/// <summary>
	/// Filled by the platform message event and emptied in Update, so packets are handled in
	/// arrival order on the main thread.
	/// </summary>
	private Queue<byte[]> packetQueue = new Queue<byte[]>();
	
	/// <summary>
	/// Timestamp of the newest applied MOTORCYCLE_UPDATE; packets not newer than this are dropped.
	/// </summary>
	private float lastMotorcycleUpdateTime = 0.0f;
	public static event Action opponentDisconnectedEvent;
	
	
	#endregion
	
	#region getters
	public int OpponentBodyTex {
		get {
			return this.opponentBodyTex;
		}
	}
	public int OpponentCharacterID {
		get {
			return this.opponentCharacterID;
		}
	}
	public int OpponentBikeTex {
		get {
			return this.opponentBikeTex;
		}
	}
	public int OpponentEnvironment {
		get {
			return opponentEnvironment;
		}
	}
	public bool MatchActive {
		get {
			return this.matchActive;
		}
	}
	public bool OpponentInGame {
		get {
			return this.opponentInGame;
		}
	}
	#endregion
	
	#region handling handshake
	/// <summary>
	/// Each subscription here is removed in OnDisable, so a disabled manager receives no platform
	/// callbacks.
	/// </summary>
	void OnEnable() {
		// Listen to all the events relating to real time multiplayer.
		  // For more information about the multiplayer events see GPGMultiplayerManager.cs
		GPGManager.authenticationSucceededEvent += HandleauthenticationSucceededEvent;
		GPGMultiplayerManager.onWaitingRoomCompletedEvent += HandleonWaitingRoomCompletedEvent;
		GPGMultiplayerManager.onJoinedRoomEvent += HandleonJoinedRoomEvent;
		GPGMultiplayerManager.onRoomConnectedEvent += HandleonRoomConnectedEvent;
		GPGMultiplayerManager.onRoomCreatedEvent += HandleonRoomCreatedEvent;
		GPGMultiplayerManager.onConnectedToRoomEvent += HandleonConnectedToRoomEvent;
		GPGMultiplayerManager.onInvitationReceivedEvent += HandleonInvitationReceivedEvent;
		GPGMultiplayerManager.onRealTimeMessageReceivedEvent += HandleonRealTimeMessageReceivedEvent;
		EtceteraAndroidManager.alertButtonClickedEvent += HandleAlertButtonClickedEvent;
	}

	void OnDisable() {
		GPGManager.authenticationSucceededEvent -= HandleauthenticationSucceededEvent;
		GPGMultiplayerManager.onWaitingRoomCompletedEvent -= HandleonWaitingRoomCompletedEvent;
		GPGMultiplayerManager.onJoinedRoomEvent -= HandleonJoinedRoomEvent;
		GPGMultiplayerManager.onRoomConnectedEvent -= HandleonRoomConnectedEvent;
		GPGMultiplayerManager.onRoomCreatedEvent -= HandleonRoomCreatedEvent;
		GPGMultiplayerManager.onConnectedToRoomEvent -= HandleonConnectedToRoomEvent;
		GPGMultiplayerManager.onInvitationReceivedEvent -= HandleonInvitationReceivedEvent;
		GPGMultiplayerManager.onRealTimeMessageReceivedEvent -= HandleonRealTimeMessageReceivedEvent;
		EtceteraAndroidManager.alertButtonClickedEvent -= HandleAlertButtonClickedEvent;
	}
	
	
	
	void Awake () {
		this.connected = false;
	}
	
	void Update() {
		// Handles at most 100 packets per frame and leaves the rest queued; for example, 250
		// waiting packets take three frames to clear.
		for(int i=0; this.packetQueue.Count > 0 && i < 100; i++) {
			byte[] packet = this.packetQueue.Dequeue();
			ReceivePacket(packet);
		}
	}

	/// <summary>
	/// Returns an empty string when no local player info is available.
	/// </summary>
	public string Alias() {
		if(PlayGameServices.getLocalPlayerInfo() == null) {
			return "";
		}
		return PlayGameServices.getLocalPlayerInfo().name;
	}
	
	/// <summary>
	/// Restores a fresh-connection state. It draws a new seed, marks the connection as live and
	/// empties the packet queue, so packets from an earlier room are not applied. The StopCoroutine
	/// calls by name work because every coroutine here is started by name.
	/// </summary>
	private void Reset() {
		this.winnersName = "";
		this.matchStartTime = -1.0f;
		
		this.opponentMatchReady = false;
		this.opponentInGame = false;
		this.matchReady = false;
		this.endGameReason = "";
		this.lastMotorcycleUpdateTime = 0.0f;
		this.handshakeSeed = UnityEngine.Random.Range(-500, 1000.0f);
		
		this.opponentConnected = false;
		this.opponentReady = false;
		this.connected = true;
		this.matchActive = false;
		
		StopCoroutine("WaitForMatchConnect");
		StopCoroutine("BeginMatchHelper");
		StopCoroutine("WaitForRematch");
		
		this.packetQueue.Clear();
		Debug.Log("reseting multiplayer");
	}
	
	/// <summary>
	/// Without sign-in, this only starts authentication, and the user must call it again
	/// afterwards. With sign-in, it clears both managers and opens the selector for exactly one
	/// opponent.
	/// </summary>
	public void ShowMatchmaker() {
		Debug.Log("showing matchmaker");
		if(!PlayGameServices.isSignedIn()) {
			Debug.Log("authing");
			PlayGameServices.authenticate();
		} else {
			this.Reset();
			NetworkTime.Reset();
			GPGMultiplayer.showPlayerSelector(1, 1);
		
			// In the editor no room ever forms, so the game is started directly.
			if(Application.isEditor) {
				connected = true;
				TitleManager.i.gameObject.SendMessage("MultiplayerGameStart");
			}
			
			
		}
	}
	#endregion
	
	#region playservice event responders
	/// <summary>
	/// Static so that it can be called with any raw packet; it does nothing after a disconnect.
	/// </summary>
	public static void ReceivePacket(byte[] packet) {
		if(!MultiplayerManager.i.connected) {
			return;
		}
		ByteStream bs = new ByteStream(packet);
		// The first int of every packet is its PacketType, and each responder reads the rest in
		// the order the sender wrote it. Types without a case are ignored.
		int pType = 0;
		bs.Deserialize(ref pType);
		switch((PacketType)pType) {
			case PacketType.DISCONNECT:
				MultiplayerManager.i.OpponentDisconnect(DisconnectReason.OpponentLeft);
				break;
			case PacketType.OPPONENT_READY:
				MultiplayerManager.i.OpponentReadyMessage(bs);
				break;
			case PacketType.OPPONENT_READY_ACK:
				MultiplayerManager.i.OpponentReadyAckMessage(bs);
				break;
			case PacketType.MATCH_START_TIME:
				MultiplayerManager.i.MatchStartTime(bs);
				break;
			case PacketType.TIME_REQUEST:
				NetworkTime.i.recieveTimeRequest(bs);
				break;
			case PacketType.CLOCK_SYNC:
				NetworkTime.i.clockSyncComplete();
				break;
			case PacketType.OPPONENT_IN_GAME:
				MultiplayerManager.i.OpponentStartedGame();
				break;
			case PacketType.PRE_SPAWN_OBJECTS:
				MultiplayerManager.i.PreSpawnObjects(bs);
				break;
			case PacketType.INCREASE_SPEED:
				MultiplayerManager.i.IncreaseSpeed(bs);
				break;
			case PacketType.MOTORCYCLE_UPDATE:
				MultiplayerManager.i.MotorcycleUpdate(bs);
				break;
			case PacketType.SPAWN_OBJECT:
				MultiplayerManager.i.SpawnObject(bs);
				break;
			case PacketType.SCORE:
				MultiplayerManager.i.Score(bs);
				break;
			case PacketType.CRASH:
				MultiplayerManager.i.Crash(bs);
				break;
			case PacketType.OPPONENT_WANTS_REMATCH:
				MultiplayerManager.i.OpponentWantsRematch();
				break;
		}
	}

	/// <summary>
	/// After sign-in, joins the room of any invitation that launched the app.
	/// </summary>
	private void HandleauthenticationSucceededEvent(string userID) {
		string invitation = PlayGameServices.getLaunchInvitation();
		if(invitation != null) {
			GPGMultiplayer.joinRoomWithInvitation(invitation);
		}
	}
	private void HandleonWaitingRoomCompletedEvent(bool success) {
		Debug.Log("on waiting room copmleted "+success);
	}
	
	/// <summary>
	/// Joining a room reloads the title scene through SetupMatch before the handshake.
	/// </summary>
	private void HandleonJoinedRoomEvent(GPGRoom room, GPGRoomUpdateStatus status) {
		Debug.Log("on room joined");
		StartCoroutine("SetupMatch");
	}
	private void HandleonConnectedToRoomEvent() {
		Debug.Log(" on room connected");
	}
	/// <summary>
	/// Once everyone in the room is connected, the handshake begins.
	/// </summary>
	private void HandleonRoomConnectedEvent(GPGRoom room, GPGRoomUpdateStatus status) {
		Debug.Log("on room connected");
		StartCoroutine("WaitForMatchConnect");
	}
	private void HandleonRoomCreatedEvent(GPGRoom room, GPGRoomUpdateStatus status) {
		Debug.Log("on room created");
	}
	private void HandleonInvitationReceivedEvent(string invitationID) {
		GPGMultiplayer.showInvitationInbox();
		Debug.Log("got invitation");
	}
	/// <summary>
	/// Runs inside the platform callback, so decoding is deferred to Update.
	/// </summary>
	private void HandleonRealTimeMessageReceivedEvent(string senderParticipantId, byte[] message) {
		this.packetQueue.Enqueue(message);
	}
	
	
	#endregion
	
	
	#region handshake coroutines
	/// <summary>
	/// Answers the "Okay" button of the disconnect alerts by leaving game-type selection.
	/// </summary>
	private void HandleAlertButtonClickedEvent(string buttonName) {
		if(buttonName == "Okay") {
			if(FindObjectOfType(typeof(TitleManager)) != null && TitleManager.i.SelectingGameType) {
				TitleManager.i.ReturnToMainMenu(2.0f);
			}
		}
	}
	
	/// <summary>
	/// Reloads the title scene with the ForceMultiplayer preference set. It then waits three
	/// seconds and keeps waiting until both TitleManager and CharacterManager exist, while
	/// settingUpScene stays true.
	/// </summary>
	IEnumerator SetupMatch() {
		this.settingUpScene = true;
		this.Reset();
		NetworkTime.Reset();
		PlayerPrefs.SetInt("ForceMultiplayer", 1);
		Application.LoadLevel("Title");
		Debug.Log("loading title");
		yield return new WaitForSeconds(3.0f);
		while(!TitleManager.Exists() || !CharacterManager.Exists()) {
			yield return null;
		}
		this.settingUpScene = false;
	}
	
	public void ManualConnect() {
		StartCoroutine("WaitForMatchConnect");
	}
	
	/// <summary>
	/// Runs the handshake, then waits for the clock sync and finally starts the multiplayer game on
	/// the title screen.
	/// </summary>
	private IEnumerator WaitForMatchConnect() {
		
		float timer = 0.0f;
		// The timer counts 0.2-second steps rather than measured time, so the timeout comes after
		// 300 rounds.
		while((!this.opponentConnected || !this.opponentReady) && timer < 60.0f) {
			
			// Our ready packet is resent each round until the opponent acknowledges it.
			if(!this.opponentReady) {
				ByteStream bs = new ByteStream();
				bs.Serialize((int)PacketType.OPPONENT_READY);
				bs.Serialize(this.handshakeSeed);
				bs.Serialize(CharacterManager.i.GetBodyIndex(CharacterManager.i.SelectedCharacterID));
				bs.Serialize(CharacterManager.i.SelectedCharacterID);
				bs.Serialize(CharacterManager.i.GetBikeIndex(CharacterManager.i.SelectedCharacterID));
				bs.Serialize(HighwayManager.i.CurrentHighway);
				SendPacket(bs.Bytes, true);
			}
			timer += 0.2f;
			yield return new WaitForSeconds(0.2f);
		}
		// Reaching the limit is treated as a disconnect.
		if(timer >= 60.0f) {
			Debug.Log("timeout trying to connect");
			
			this.OpponentDisconnect(DisconnectReason.Timeout);
			yield break;
		}
		
		Debugx.Log("waiting for match to connect");
		
		// Only the client drives the sync; the server's loop below ends when the client's
		// CLOCK_SYNC packet arrives.
		if(!isServer) {
			NetworkTime.SyncWithPeer();
		}
		while(!NetworkTime.clockSyncIsComplete) {
			yield return new WaitForSeconds(0.1f);
		}
		Debug.Log(">>>>>>>>> Handshake complete");
		
		TitleManager.i.gameObject.SendMessage("MultiplayerGameStart");
		
		yield return null;
	}
	#endregion
	
	#region packet responders
	/// <summary>
	/// Reads the fields in the order WaitForMatchConnect writes them. Every ready packet gets its
	/// own ack, so a repeat ready still receives an answer.
	/// </summary>
	public void OpponentReadyMessage(ByteStream packet) {
		float oppSeed = 0.0f;
		packet.Deserialize(ref oppSeed);
		packet.Deserialize(ref this.opponentBodyTex);
		packet.Deserialize(ref this.opponentCharacterID);
		packet.Deserialize(ref this.opponentBikeTex);
		packet.Deserialize(ref this.opponentEnvironment);
		if(!opponentConnected) {
			Debug.Log(">>>>>>>>> Received Opponent Ready!");
			opponentConnected = true;
		}
		ByteStream bs = new ByteStream();
		bs.Serialize((int)PacketType.OPPONENT_READY_ACK);
		bs.Serialize(Alias());
		SendPacket(bs.Bytes, true);
		// For example, with our seed at 300.5 and theirs at -20, we become server, and the other
		// side, running the same test with the values swapped, becomes client.
		if(this.handshakeSeed > oppSeed) {
			isServer = true;
			Debug.Log("we're the server");
		} else {
			isServer = false;
			Debug.Log("we're not the server");
		}

		// The client switches to the server's highway so that both sides play the same
		// environment.
		if(!this.isServer) {
			HighwayManager.i.SetHighway(this.opponentEnvironment);
		}

		
	}
	/// <summary>
	/// The ack carries the opponent's alias, which later names a winner.
	/// </summary>
	public void OpponentReadyAckMessage(ByteStream packet) {
		this.opponentReady = true;
		packet.Deserialize(ref this.opponentName);
		Debug.Log(">>>>>>>>> Got Opponent Ack Message");
	}
	
	public bool MatchReady() {
		return this.matchReady;
	}
	
	public void BeginMatch() {
		StartCoroutine("BeginMatchHelper");
		
	}
	
	/// <summary>
	/// Clears the match flags and then waits for the start-time exchange; the match becomes active
	/// only after it completes.
	/// </summary>
	private IEnumerator BeginMatchHelper() {
		this.opponentWantsRematch = false;
		this.matchReady = false;
		this.matchStartTime = -1.0f;
		this.opponentInGame = false;
		
		Debug.Log(">>>>>>>>> Beginning match");
		// The editor skips the wait entirely.
		while(!this.opponentMatchReady && !Application.isEditor) {
			if(this.isServer) {
				Debugx.Log("server waiting");
				// The server sends a start time four seconds ahead, and sends a new one once that
				// time has passed with no reply. For example, a time of 104 sent at 100 is
				// replaced by 108 at 104.
				if(this.matchStartTime < 0 || this.matchStartTime < NetworkTime.Time()) {
					// Nothing is sent while the tutorial is showing; the loop keeps polling.
					if(!MultiplayerTutorial.visible) {				
						ByteStream bs = new ByteStream();
						this.matchStartTime = NetworkTime.Time() + 4.0f;
						bs.Serialize((int)PacketType.MATCH_START_TIME);
						bs.Serialize(this.matchStartTime);
						Debug.Log(this.matchStartTime + " " + NetworkTime.Time());
						Debug.Log ("sending match start time");
						SendPacket(bs.Bytes, true);
					}
				}
			} else {
				Debugx.Log("client waiting");
			}
			yield return new WaitForSeconds(0.1f);
		}
		this.matchReady = true;
		this.matchActive = true;
	}
	
	/// <summary>
	/// This packet plays both roles in the agreement. On the client it carries the server's start
	/// time; on the server it is the client's bare reply, confirming that reply.
	/// </summary>
	public void MatchStartTime(ByteStream packet) {
		if(isServer) {
			this.opponentMatchReady = true;
			Debug.Log(">>>>>>>>> Opponent (client) ready to begin match " + this.matchStartTime);
		} else {
			// The client confirms only when its tutorial is not showing, so the server keeps
			// resending until then.
			packet.Deserialize(ref this.matchStartTime);
			if(!MultiplayerTutorial.visible) {
				this.opponentMatchReady = true;
				Debug.Log(">>>>>>>>> Opponent (server) ready to begin match " + this.matchStartTime);
				ByteStream bs = new ByteStream();
				bs.Serialize((int)PacketType.MATCH_START_TIME);
				SendPacket(bs.Bytes, true);
			}
		}
	}
	
	/// <summary>
	/// Reads fields in the sender's order: timestamp, x, z, rotation, speed, braking and
	/// accelerating as 0 or 1, and lean.
	/// </summary>
	public void MotorcycleUpdate(ByteStream packet) {
		float timestamp = 0.0f;
		float xpos = 0.0f;
		float zpos = 0.0f;
		Quaternion rotation = new Quaternion();
		float currentSpeed = 0.0f;
		int braking = 0;
		int accelerating = 0;
		float leanRot = 0.0f;
		
		packet.Deserialize(ref timestamp);
		packet.Deserialize(ref xpos);
		packet.Deserialize(ref zpos);
		packet.Deserialize(ref rotation);
		packet.Deserialize(ref currentSpeed);
		packet.Deserialize(ref braking);
		packet.Deserialize(ref accelerating);
		packet.Deserialize(ref leanRot);
		
		// Applied only during an active game with an opponent present, and only for packets newer
		// than the last one applied.
		if(GameManager.i.GameActive && GameManager.i.Opponent != null && timestamp > lastMotorcycleUpdateTime) {
			Motorcycle moto = GameManager.i.Opponent;
			Vector3 position = moto.transform.position;
			position.x = xpos;
			// Only the server takes the opponent's z position; the client keeps its local z.
			if(MultiplayerManager.i.isServer) {
				position.z = zpos;
			}
			moto.rigidbody.MoveRotation(rotation);
			
			moto.isBraking = (braking == 1);
			moto.isAccelerating = (accelerating == 1);
			
			moto.SetLeanRotation(leanRot);
			
			// The elapsed time between the two packets' timestamps is passed along with the
			// targets.
			moto.MultiplayerUpdateTargets(position, rotation, currentSpeed, timestamp-lastMotorcycleUpdateTime);
			lastMotorcycleUpdateTime = timestamp;
		}
		
	}
	/// <summary>
	/// Marks the opponent as in game, and replies only if the local player already exists.
	/// </summary>
	public void OpponentStartedGame() {
		bool alreadyInGame = this.opponentInGame;
		this.opponentInGame = true;
		
		Debugx.Log("opponent in game");
		
		// Answered once, so the two copies do not echo the message back and forth.
		if(!alreadyInGame && GameManager.Exists() && GameManager.i.Player != null) {
			//also send
			ByteStream bs = new ByteStream();
			bs.Serialize((int)PacketType.OPPONENT_IN_GAME);
			SendPacket(bs.Bytes, true);	
		}
	}
	/// <summary>
	/// The number of indexes read per list comes from the local pool sizes, so the sender must
	/// write the same counts, in car, hazard, roadblock order.
	/// </summary>
	public void PreSpawnObjects(ByteStream packet) {
		List<int> carIndexes = new List<int>();
		List<int> hazardIndexes = new List<int>();
		List<int> roadblockIndexes = new List<int>();
		for(int i=0; i<HighwayGameManager.i.CarPoolCount; i++) {
			int index = 0;
			packet.Deserialize(ref index);
			Debug.Log(index);
			carIndexes.Add(index);
		}
		for(int i=0; i<HighwayGameManager.i.HazardPoolCount; i++) {
			int index = 0;
			packet.Deserialize(ref index);
			Debug.Log(index);
			hazardIndexes.Add(index);
		}
		for(int i=0; i<HighwayGameManager.i.RoadBlockPoolCount; i++) {
			int index = 0;
			packet.Deserialize(ref index);
			Debug.Log(index);
			roadblockIndexes.Add(index);
		}
		Debug.Log("got message to prespawn objects");
		HighwayGameManager.i.PreSpawnObjects(carIndexes, hazardIndexes, roadblockIndexes);
	}
	public void IncreaseSpeed(ByteStream packet) {
		float speed = 0.0f;
		packet.Deserialize(ref speed);
		GameManager.i.SetMultiplayerSpeed(speed);
	}
	/// <summary>
	/// Reads the fields in the sender's order and passes true as the last argument to the spawn
	/// call.
	/// </summary>
	public void SpawnObject(ByteStream packet) {
		int poolIndex = 0;
		int size = 0;
		int lane = 0;
		float x = 0;
		float dist = 0;
		float speed = 0;
		float time = 0;
		
		packet.Deserialize(ref poolIndex);
		packet.Deserialize(ref size);
		packet.Deserialize(ref lane);
		packet.Deserialize(ref x);
		packet.Deserialize(ref dist);
		packet.Deserialize(ref speed);
		packet.Deserialize(ref time);
		
		
		HighwayGameManager.i.SpawnObjectAtTime(poolIndex, size, lane, x, dist, speed, time, true);
		
	}
	/// <summary>
	/// The packet holds nothing past its type; the opponent is scored with -1.
	/// </summary>
	public void Score(ByteStream packet) {
		GameManager.i.Score(GameManager.i.Opponent, -1.0f);
		Debug.Log(">>>>>>>>> Other player scored");
	}
	/// <summary>
	/// Ignored once the match is no longer active, so it records one result per match.
	/// </summary>
	public void EndMatch(MatchEnd endReason, Motorcycle winner) {
		if(!this.matchActive) {
			return;
		}
		
		// For a high score or a player leaving, winner is the player who won.
		if(endReason == MatchEnd.HighScore || endReason == MatchEnd.PlayerLeft
			) {
			if(winner == GameManager.i.Player) {
				this.winnersName = this.Alias();
			} else {
				this.winnersName = opponentName;
			}
		} else if(endReason == MatchEnd.Crash) {
			if(winner == GameManager.i.Player) {
				this.winnersName = opponentName;
			} else {
				this.winnersName = this.Alias();
			}
		}
		this.rematchReady = false;
		this.matchActive = false;
	}
	/// <summary>
	/// Reads the opponent's end reason, crashes their bike and ends the match as their crash.
	/// </summary>
	public void Crash(ByteStream packet) {
		if(!this.matchActive) {
			return;
		}
		packet.Deserialize(ref this.endGameReason);
		GameManager.i.Opponent.Crash(-1);
		EndMatch(MatchEnd.Crash, GameManager.i.Opponent);
		
		Debug.Log(">>>>>>>>> Other player crashed");
	}
	
	/// <summary>
	/// Tells the opponent before leaving the room, then clears local state.
	/// </summary>
	public void LeaveMatch() {
		Debug.Log("leaving match");
		ByteStream bs = new ByteStream();
		bs.Serialize((int)PacketType.DISCONNECT);
		SendPacket(bs.Bytes, true);
		GPGMultiplayer.leaveRoom();
		this.Reset();
		NetworkTime.Reset();
	}
	#endregion
	
	#region rematch
	/// <summary>
	/// A second press is ignored while a rematch request is already pending.
	/// </summary>
	public void Rematch() {
		if(this.rematchReady) {
			return;
		}
		Debug.Log(">>>>>>>>>>> Player Wants Rematch");
		this.Reset();
		this.lastMotorcycleUpdateTime = 0.0f;
		StartCoroutine("WaitForRematch");
	}
	
	/// <summary>
	/// Announces the rematch, then waits for the opponent's request before restarting the game.
	/// </summary>
	IEnumerator WaitForRematch() {
		this.rematchReady = true;
		ByteStream packet = new ByteStream();
		packet.Serialize((int)PacketType.OPPONENT_WANTS_REMATCH);
		SendPacket(packet.Bytes, true);
		Debug.Log("waiting for rematch");
		float timer = 0.0f;
		// Resends the request roughly every second until the opponent's request arrives; the
		// editor skips the wait.
		while(!this.opponentWantsRematch && !Application.isEditor) {
			if(timer > 1.0f) {
				ByteStream packet2 = new ByteStream();
				packet2.Serialize((int)PacketType.OPPONENT_WANTS_REMATCH);
				SendPacket(packet2.Bytes, true);
				timer = 0.0f;
			}
			yield return new WaitForSeconds(0.1f);
			timer += 0.1f;
		}
		Debug.Log("waiting for rematch2");
		this.matchActive = true;
		GameManager.i.Rematch();
		this.opponentWantsRematch = false;
	}
	
	/// <summary>
	/// True after we asked for a rematch but before the opponent's request has arrived.
	/// </summary>
	public bool WaitingForRematch() {
		return this.rematchReady && !this.opponentWantsRematch;
	}
	
	public void OpponentWantsRematch() {
		this.opponentWantsRematch = true;
		Debug.Log(">>>>>>>>> Other player wants rematch");
	}
	#endregion
	
	#region disconnect handling
	
	/// <summary>
	/// The connected guard makes this run once per connection, whether it comes from a timeout or
	/// from a DISCONNECT packet.
	/// </summary>
	private void OpponentDisconnect(DisconnectReason reason) {
		
		if(!this.connected) {
			return;
		}
		// A live game is ended as a win for the local player.
		if(this.matchActive && GameManager.i.GameActive) {
			this.endGameReason = "opponent disconnected";
			EndMatch(MatchEnd.PlayerLeft, GameManager.i.Player);
			GameManager.i.EndGame(EndGameType.OpponentQuit);
		}
		this.connected = false;
		this.matchReady = false;
		this.matchActive = false;
		
		Debug.Log("opponent disconnected");
		
		StopCoroutine("WaitForMatchConnect");
		StopCoroutine("BeginMatchHelper");
		StopCoroutine("WaitForRematch");
		
		// The alert and the return to the menu happen only while the title scene is loaded.
		if(FindObjectOfType(typeof(TitleManager)) != null) {
			
			if(reason == DisconnectReason.OpponentLeft) {
				EtceteraAndroid.showAlert("Opponent Left", "Your opponent has left the match", "Okay");
			} else if(reason == DisconnectReason.Timeout) {
				EtceteraAndroid.showAlert("Timeout", "Connection timed out", "Okay");
			}
			
			
			TitleManager.i.ReturnToMainMenu(2.0f);
			
		}
		
		if(opponentDisconnectedEvent != null) {
			opponentDisconnectedEvent();
		}
	}
	
	#endregion
	
	#region unmodified player grab and release
	//this is for the match results screen
	public Motorcycle WinnerMotorcycle() {
		// The winner is identified by comparing names with the local alias.
		if(winnersName == Alias()) {
			return CharacterManager.i.PlayerMotorcyclePrefab();
		}
		return CharacterManager.i.OpponentMotorcyclePrefab();
	}
	
	public int WinnerCharacterID() {
		if(winnersName == Alias()) {
			return CharacterManager.i.SelectedCharacterID;
		}
		return this.OpponentCharacterID;
	}
	
	/// <summary>
	/// An active match is left on quit so that the opponent gets a DISCONNECT packet.
	/// </summary>
	void OnApplicationQuit() {
		if(this.matchActive) {
			this.LeaveMatch();
		}
	}
	
	/// <summary>
	/// Reliable messages go through the platform's reliable channel and the others through the
	/// unreliable one, both to every participant in the room.
	/// </summary>
	public static void SendPacket(byte[] bytes, bool reliable) {
		if(reliable) {
			GPGMultiplayer.sendReliableRealtimeMessageToAll(bytes);
		} else {
			GPGMultiplayer.sendUnreliableRealtimeMessageToAll(bytes);
		}
	}
	#endregion
	
}
