/*
 * Keeps a fixed pool of cars, hazards and roadblocks and places pooled entries 200 units ahead of
 * the leading motorcycle. NewGame places the highway. Then NewGameHelper, run in single-player or
 * on the server, picks a prefab index for each pool slot, sends those lists to the peer in
 * multiplayer, and PreSpawnObjects builds the pools and starts the spawning coroutines. Each
 * coroutine picks an idle slot and calls SpawnObject directly, or in multiplayer calls
 * SpawnObjectAtTime, which broadcasts the slot and delays both peers to the same network time. The
 * roadblock loop raises spawningRoadBlock, and the car and hazard loops stall while it is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HighwayGameManager : SingletonScript<HighwayGameManager> {
    /// <summary>
    /// Lanes 1..laneCount are driving lanes, with shoulders at 0 and laneCount+1.
    /// LaneNumberToPosition only knows 2 or 3 lanes. Every spawn interval is divided by
    /// laneCount*0.5, so 2 lanes leaves it unchanged and 3 lanes shortens it by a third.
    /// </summary>
    public int laneCount = 2;

    Highway highway;
    public Highway Highway { get { return highway; } }

    public Transform vehiclesTransform;
    public Transform backgroundTransform;
    public Transform hazardTransform;
    public Transform roadBlocksTransform;

    public Car[] botPrefabs;
    public Hazard[] hazardPrefabs;
    public PoliceCar policePrefab;
    public RoadBlock[] roadBlockPrefabs;

    /// <summary>
    /// SPAWN_OBJECT packets address pool slots by list index, so both peers must fill these lists
    /// from the same index lists in the same order.
    /// </summary>
    List<Car> carsList = new List<Car>();
    public List<Car> CarsList { get { return carsList; } }

    List<Hazard> hazardsList = new List<Hazard>();
    public List<Hazard> HazardsList { get { return hazardsList; } }
    
    List<RoadBlock> roadBlocksList = new List<RoadBlock>();
    public List<RoadBlock> RoadBlocksList { get { return roadBlocksList; } }
    
    /// <summary>
    /// Fixed pool sizes; the index lists given to PreSpawnObjects must hold at least this many
    /// entries.
    /// </summary>
    public int CarPoolCount { get { return 30; } }
    public int HazardPoolCount { get { return 12; } }
    public int RoadBlockPoolCount { get { return 12; } }

    Vector3 initialHighwayPos;
    Quaternion initialHighwayRot;

    /// <summary>
    /// True during the roadblock lead-in; the car and hazard loops wait on it before scheduling
    /// their next spawn.
    /// </summary>
    bool spawningRoadBlock = false;

    /// <summary>
    /// Recounted every physics step; DistanceToNextRoadBlock returns early when it is zero.
    /// </summary>
    int roadblocksActive;

    /// <summary>
    /// Set by EmergencyVehicleIncoming and cleared by NewGame.
    /// </summary>
    public bool inPursuit = false;


    void Awake() {
        initialHighwayPos = Vector3.zero;
        initialHighwayRot = Quaternion.Euler(0, 0, 0);
    }


    /// <summary>
    /// The highway is instantiated once from HighwayManager's current prefab. After that it is only
    /// moved back to the origin and shown again.
    /// </summary>
    public void NewGame() {
        inPursuit = false;
        if (highway == null) {
            highway = Instantiate(HighwayManager.i.CurrentHighwayPrefab, initialHighwayPos, initialHighwayRot);
        }
        else {
            highway.transform.position = initialHighwayPos;
            highway.transform.rotation = Quaternion.identity;
        }
        highway.Show();
    }

    public void NewGameHelper() {
        // Only single-player or the server chooses the pools; the server also sends them out in a
        // PRE_SPAWN_OBJECTS packet.
        if ((!GameManager.i.MultiplayerGame) || MultiplayerManager.i.isServer) {
            List<int> carIndexList = new List<int>();
            List<int> hazardIndexList = new List<int>();
            List<int> roadBlockIndexList = new List<int>();
            Debugx.Log("ng11");
       
            for (int i=0; i<CarPoolCount;i++) {
                // Prefabs are assigned round-robin: with 4 bot prefabs the 30 car slots get
                // 0,1,2,3,0,1 and so on, so each prefab appears 7 or 8 times. An empty prefab
                // array makes the modulo throw.
                int index = i%botPrefabs.Length;
                carIndexList.Add(index);
            }
            for (int i=0; i<HazardPoolCount;i++) {
                int index = i%hazardPrefabs.Length;
                hazardIndexList.Add(index);
            }   
            for (int i=0; i<RoadBlockPoolCount;i++) {
                int index = i%roadBlockPrefabs.Length;
                roadBlockIndexList.Add(index);
            }   
            Debugx.Log("ng12");
            if (GameManager.i.MultiplayerGame && MultiplayerManager.i.isServer) {
                // Packet layout is the type id, then 30 car, 12 hazard and 12 roadblock indices in
                // that order, and the receiver must read them back in the same order.
                ByteStream stream = new ByteStream();
                stream.Serialize((int)PacketType.PRE_SPAWN_OBJECTS);

                for (int i=0; i<CarPoolCount;i++) {
                    stream.Serialize(carIndexList[i]);
                }
                for (int i=0; i<HazardPoolCount;i++) {
                    stream.Serialize(hazardIndexList[i]);
                }   
                for (int i=0; i<RoadBlockPoolCount;i++) {
                    stream.Serialize(roadBlockIndexList[i]);
                }
                Debugx.Log("sending prespawn message");              
                MultiplayerManager.SendPacket(stream.Bytes, true);                
            }
            // The server builds its own pools from the same lists it sent.
            PreSpawnObjects(carIndexList, hazardIndexList, roadBlockIndexList);
        }
    }  

    public void PreSpawnObjects(List<int> carIndexList, List<int> hazardIndexList, List<int> roadBlockIndexList) {
        // Clearing first makes the new slots start at index 0, matching the indices used in spawn
        // packets.
        carsList.Clear();
        hazardsList.Clear();
        roadBlocksList.Clear();

        for (int i=0; i<CarPoolCount;i++) {
            int index = carIndexList[i];
            Car car;
            // In Fugitive, slots 0, 8, 16 and 24 become police cars whatever their index, so 4 of
            // the 30 cars are police.
            if (GameManager.i.GameType == GameType.Fugitive && i%8 == 0) {
                car = Instantiate(policePrefab);
            }
            else
            {
                car = Instantiate(botPrefabs[index]);                
            }
            car.transform.parent = vehiclesTransform;
            car.Setup();
            carsList.Add(car);
        }
        for (int i=0; i<HazardPoolCount;i++) {
            int index = hazardIndexList[i];
            Hazard hazard = Instantiate(hazardPrefabs[index]);
            hazard.transform.parent = hazardTransform;
            hazard.Setup();
            hazardsList.Add(hazard);
        }
        for (int i=0; i<RoadBlockPoolCount;i++) {
            int index = roadBlockIndexList[i];
            RoadBlock roadblock = Instantiate(roadBlockPrefabs[index]);
            roadblock.transform.parent = roadBlocksTransform;
            roadblock.Setup();
            roadBlocksList.Add(roadblock);
        }

        // Spawn loops run only in single-player or on the server; elsewhere objects appear only
        // through SpawnObjectAtTime calls.
        if ((!GameManager.i.MultiplayerGame) || MultiplayerManager.i.isServer) {
            if (GameManager.i.GameType == GameType.Fugitive) {
                // Coroutines are started by name; Fugitive adds the roadblock loop.
                StartCoroutine("SpawnCarHelper");
                StartCoroutine("SpawnHazardHelper");   
                StartCoroutine("SpawnRoadBlockHelper");   
            }
            else {
                StartCoroutine("SpawnCarHelper");
                StartCoroutine("SpawnHazardHelper");               
            }
        }
        

        Debugx.Log("prespawning objects");
    }

    /// <summary>
    /// Waits for the match in multiplayer and adds 9 seconds on the first single-player run of the
    /// session. It then spawns at most one car per pass, forever.
    /// </summary>
    IEnumerator SpawnCarHelper() {
        while (GameManager.i.MultiplayerGame && !MultiplayerManager.i.MatchReady()) {
            yield return null;
        }

        if (!GameManager.i.MultiplayerGame && GameManager.i.FirstRunOfSession) {
            yield return new WaitForSeconds(9f);            
        }

        yield return new WaitForSeconds(1f);

        while (true) {
            int carNum = -1;
            int backCar = -1;
            bool found = false;
            // Up to 200 random probes look for a slot that is neither alive nor reserved. While
            // probing, backCar keeps the busy car with the lowest z seen so far.
            for (int iterations = 0; iterations<200; iterations++) {
                int randomCar = Random.Range(0, carsList.Count);
                if (!carsList[randomCar].IsAlive() && !carsList[randomCar].IsReserved()) {
                    found = true;
                    carNum = randomCar;
                    break;
                }
                else if (backCar != -1 && carsList[randomCar].transform.position.z >= carsList[backCar].transform.position.z) {
                    continue;
                }
                else {
                    backCar = randomCar;
                }
            }

            // With no free slot during play, the rearmost probed car is shown again ahead of the
            // player. Outside Playing, carNum stays -1 and the pass spawns nothing.
            if (!found && GameManager.i.GameState == GameState.Playing) {
                carNum = backCar;
                Debugx.Log("no cars available");
            }

            if (carNum != -1) {
                int laneNumber = GetRandomLane(true); 
                float laneOffset = Car.LaneOffset();
                float secondsUntilSignal = Random.Range(0f, 5f);
                float secondsUntilLaneChange = Random.Range(0f, 1.5f);
                
                // One car in three gets 30-second delays for its signal and its lane change.
                if (Random.Range(0,3) == 0) {
                    secondsUntilSignal = 30;
                    secondsUntilLaneChange = 30;
                }

                if (!GameManager.i.MultiplayerGame) {
                    SpawnObject(0, carNum, laneNumber, laneOffset, secondsUntilSignal, secondsUntilLaneChange);
                }
                else {
                    // Scheduled 2 seconds ahead on network time, and SpawnObjectAtTimeHelper holds
                    // the spawn until that time on each peer.
                    SpawnObjectAtTime(0, carNum, laneNumber, laneOffset, secondsUntilSignal, secondsUntilLaneChange, NetworkTime.Time()+2f);
                }
            }

            // Holds back the next delay until the roadblock lead-in ends.
            while (spawningRoadBlock) {
                yield return null;
            }          

            float playerSpeed = GameManager.i.Player.Speed;
            if (GameManager.i.MultiplayerGame) {
                playerSpeed = GameManager.i.MultiplayerMotorcycleSpeed;
            }
            // The interval eases from 4.5 s at speed 85 or below to 0.32 s at 200 or above
            // (InverseLerp clamps). At 142.5 it is 2.41 s, randomized to 2.41–2.89 s, and with 3
            // lanes divided by 1.5 to about 1.61–1.93 s.
            float createCarsSpeed = Mathf.Lerp(4.5f, 0.32f, Mathf.InverseLerp(85, 200, playerSpeed));
            float createInSeconds = Random.Range(createCarsSpeed, createCarsSpeed*1.2f);            
            createInSeconds /= laneCount * 0.5f;
            yield return new WaitForSeconds(createInSeconds);        
        }
    }

    /// <summary>
    /// Hazards start 3 seconds after the initial wait and are placed only on a shoulder, since
    /// GetRandomLane(false) returns shoulders alone.
    /// </summary>
    IEnumerator SpawnHazardHelper() {
        while (GameManager.i.MultiplayerGame && !MultiplayerManager.i.MatchReady()) {
            yield return null;
        }

        if (!GameManager.i.MultiplayerGame && GameManager.i.FirstRunOfSession) {
            yield return new WaitForSeconds(9f);            
        }

        yield return new WaitForSeconds(3f);

        while (true) {
            // Each pass spawns a hazard with a one-in-three chance, taking the first idle slot
            // found within 200 probes. Unlike cars, nothing is recycled when no slot is free.
            if (Random.Range(0, 3) == 0) {
                for (int iterations = 0; iterations<200; iterations++) {
                    int randomHazard = Random.Range(0, hazardsList.Count);
                    if (!hazardsList[randomHazard].IsAlive() && !hazardsList[randomHazard].IsReserved()) {
                        int laneNumber = GetRandomLane(false); 
                        float laneOffset = 0;

                        if (!GameManager.i.MultiplayerGame) {
                            SpawnObject(1, randomHazard, laneNumber, laneOffset, 0, 0);
                        }
                        else {
                            SpawnObjectAtTime(1, randomHazard, laneNumber, laneOffset, 0, 0, NetworkTime.Time()+2f);
                        }

                        break;
                    }
                }
            }

            while (spawningRoadBlock) {
                yield return null;
            }

            float playerSpeed = GameManager.i.Player.Speed;
            if (GameManager.i.MultiplayerGame) {
                playerSpeed = GameManager.i.MultiplayerMotorcycleSpeed;
            }
            // The interval runs from 2 s at speed 85 or below to 0.4 s at 200 or above, so at
            // speed 85 with 2 lanes a pass comes every 2–2.4 s.
            float createCarsSpeed = Mathf.Lerp(2f, 0.4f, Mathf.InverseLerp(85, 200, playerSpeed));
            float createInSeconds = Random.Range(createCarsSpeed, createCarsSpeed*1.2f);       
            createInSeconds /= laneCount * 0.5f;     
            yield return new WaitForSeconds(createInSeconds);      

        }
    }

    /// <summary>
    /// Uses the same slot search and recycling as SpawnCarHelper, but with a 3-second start, no
    /// 30-second delay branch, a wider signal window, a narrower lane-change window and the hazard
    /// loop's pacing.
    /// </summary>
    IEnumerator SpawnPoliceHelper() {
        while (GameManager.i.MultiplayerGame && !MultiplayerManager.i.MatchReady()) {
            yield return null;
        }

        if (!GameManager.i.MultiplayerGame && GameManager.i.FirstRunOfSession) {
            yield return new WaitForSeconds(9f);            
        }

        yield return new WaitForSeconds(3f);

        while (true) {
            int carNum = -1;
            int backCar = -1;
            bool found = false;
            for (int iterations = 0; iterations<200; iterations++) {
                int randomCar = Random.Range(0, carsList.Count);
                if (!carsList[randomCar].IsAlive() && !carsList[randomCar].IsReserved()) {
                    found = true;
                    carNum = randomCar;
                    break;
                }
                else if (backCar != -1 && carsList[randomCar].transform.position.z >= carsList[backCar].transform.position.z) {
                    continue;
                }
                else {
                    backCar = randomCar;
                }
            }

            if (!found && GameManager.i.GameState == GameState.Playing) {
                carNum = backCar;
                Debugx.Log("no cars available");
            }

            if (carNum != -1) {
                int laneNumber = GetRandomLane(true); 
                float laneOffset = Car.LaneOffset();
                float secondsUntilSignal = Random.Range(0f, 8f);
                float secondsUntilLaneChange = Random.Range(0f, 0.6f);
                if (!GameManager.i.MultiplayerGame) {
                    SpawnObject(0, carNum, laneNumber, laneOffset, secondsUntilSignal, secondsUntilLaneChange);
                }
                else {
                    SpawnObjectAtTime(0, carNum, laneNumber, laneOffset, secondsUntilSignal, secondsUntilLaneChange, NetworkTime.Time()+2f);
                }
            }

            while (spawningRoadBlock) {
                yield return null;
            }          

            float playerSpeed = GameManager.i.Player.Speed;
            if (GameManager.i.MultiplayerGame) {
                playerSpeed = GameManager.i.MultiplayerMotorcycleSpeed;
            }
            float createCarsSpeed = Mathf.Lerp(2f, 0.4f, Mathf.InverseLerp(85, 200, playerSpeed));
            float createInSeconds = Random.Range(createCarsSpeed, createCarsSpeed*1.2f);            
            createInSeconds /= laneCount * 0.5f;
            yield return new WaitForSeconds(createInSeconds);        

        }
    }

    /// <summary>
    /// Roadblocks wait 5 extra seconds on a first single-player run, then 10 seconds, before the
    /// first lead-in.
    /// </summary>
    IEnumerator SpawnRoadBlockHelper() {
        while (GameManager.i.MultiplayerGame && !MultiplayerManager.i.MatchReady()) {
            yield return null;
        }

        if (!GameManager.i.MultiplayerGame && GameManager.i.FirstRunOfSession) {
            yield return new WaitForSeconds(5f);            
        }

        yield return new WaitForSeconds(10f);

        while (true) {
            // Speed is sampled once per pass and drives both the lead-in and the gap after it.
            float playerSpeed = GameManager.i.Player.Speed;
            if (GameManager.i.MultiplayerGame) {
                playerSpeed = GameManager.i.MultiplayerMotorcycleSpeed;
            }
            // The lead-in lasts 8 s at speed 85 or below, down to 1.5 s at 200 or above. During it
            // the car and hazard loops schedule nothing new.
            float roadblockSpawnLength = Mathf.Lerp(8f, 1.5f, Mathf.InverseLerp(85, 200, playerSpeed));
            spawningRoadBlock = true;
            yield return new WaitForSeconds(roadblockSpawnLength);
            spawningRoadBlock = false;
            for (int iterations = 0; iterations<200; iterations++) {
                int randomRoadblock = Random.Range(0, roadBlocksList.Count);
                if (!roadBlocksList[randomRoadblock].IsAlive() && !roadBlocksList[randomRoadblock].IsReserved()) {
                    // The lane is sent over the network, but SpawnObject places roadblocks at x=0
                    // without using it.
                    int laneNumber = GetRandomLane(false); 
                    float laneOffset = 0;

                    if (!GameManager.i.MultiplayerGame) {
                        SpawnObject(2, randomRoadblock, laneNumber, laneOffset, 0, 0);                        
                    }
                    else {
                        SpawnObjectAtTime(2, randomRoadblock, laneNumber, laneOffset, 0, 0, NetworkTime.Time()+2f);
                    }

                    break;
                }
            }

            // The gap between roadblocks runs from 30 s down to 10 s; at speed 200 with 2 lanes
            // that is 10–12 s, following a 1.5 s lead-in.
            float createCarsSpeed = Mathf.Lerp(30f, 10f, Mathf.InverseLerp(85, 200, playerSpeed));
            float createInSeconds = Random.Range(createCarsSpeed, createCarsSpeed*1.2f);
            createInSeconds /= laneCount * 0.5f;
            yield return new WaitForSeconds(createInSeconds);        
        }
    }

    /// <summary>
    /// type selects the pool: 0 for cars, 1 for hazards, 2 for roadblocks. Out-of-range indices are
    /// dropped without a message, as are multiplayer calls while the game is inactive.
    /// </summary>
    public void SpawnObject(int type, int index, int laneNumber, float laneOffset, float secondsUntilSignal, float secondsUntilLaneChange) {
        if (GameManager.i.MultiplayerGame && !GameManager.i.GameActive)
            return;

        if (type == 0 && index >= carsList.Count)
            return;
        if (type == 1 && index >= hazardsList.Count)
            return;
        if (type == 2 && index >= roadBlocksList.Count)
            return;
        Motorcycle player = GameManager.i.Player;
        if (GameManager.i.MultiplayerGame) {
            // In multiplayer, objects are placed relative to whichever motorcycle is further along
            // z, so they appear ahead of the leading rider.
            if (GameManager.i.Opponent.transform.position.z > GameManager.i.Player.transform.position.z ) {
                player = GameManager.i.Opponent;
            }
        }
        float playerPosition = player.transform.position.z;
        float spawnOffset = 200;

        // While crashing, spawns follow the ragdoll body's z rather than the motorcycle's.
        if (GameManager.i.GameState == GameState.Crashing && player.RiderRagdoll != null) {
            playerPosition = player.RiderRagdoll.body.transform.position.z;
        }

        if (type == 0) {
            // Cars spawn at x=0 with their lane passed to Show. Hazards get x from
            // LaneNumberToPosition, and roadblocks use y=0 rather than the road height.
            Vector3 spawnPosition = new Vector3(0, highway.RoadHeight(), playerPosition + spawnOffset);
            carsList[index].Show(spawnPosition, laneNumber, laneOffset, secondsUntilSignal, secondsUntilLaneChange);
        }
        else if (type == 1) {
            Vector3 spawnPosition = new Vector3(LaneNumberToPosition(laneNumber), highway.RoadHeight(), playerPosition + spawnOffset);
            hazardsList[index].Show(spawnPosition, laneNumber);
        }
        else if (type == 2) {
            Vector3 spawnPosition = new Vector3(0, 0, playerPosition + spawnOffset);
            roadBlocksList[index].Show(spawnPosition);
        }
    }

    /// <summary>
    /// Local calls broadcast a SPAWN_OBJECT packet carrying every argument; remote=true skips the
    /// broadcast. Both paths then run the same delayed spawn.
    /// </summary>
    public void SpawnObjectAtTime(int type, int index, int laneNumber, float laneOffset, float secondsUntilSignal, float secondsUntilLaneChange, float time, bool remote = false) {
        if (!remote) {
            ByteStream stream = new ByteStream();
            stream.Serialize((int)PacketType.SPAWN_OBJECT);
            stream.Serialize(type);
            stream.Serialize(index);
            stream.Serialize(laneNumber);
            stream.Serialize(laneOffset);
            stream.Serialize(secondsUntilSignal);
            stream.Serialize(secondsUntilLaneChange);
            stream.Serialize(time);
            MultiplayerManager.SendPacket(stream.Bytes, true);
        }

        StartCoroutine(SpawnObjectAtTimeHelper(type, index, laneNumber, laneOffset, secondsUntilSignal, secondsUntilLaneChange, time));
    }

    /// <summary>
    /// Bad indices are logged and abandoned before anything is reserved.
    /// </summary>
    IEnumerator SpawnObjectAtTimeHelper(int type, int index, int laneNumber, float laneOffset, float secondsUntilSignal, float secondsUntilLaneChange, float time) {
        float waitTime = 0;
        if (type == 0 && index >= carsList.Count) {
            Debug.Log("car index too large: " + index);
        }        
        if (type == 1 && index >= hazardsList.Count) {
            Debug.Log("hazard index too large: " + index);
        }        
        if (type == 2 && index >= roadBlocksList.Count) {
            Debug.Log("roadblock index too large: " + index);
        }             
        if (type == 0 && index >= carsList.Count)
            yield break;
        if (type == 1 && index >= hazardsList.Count)
            yield break;
        if (type == 2 && index >= roadBlocksList.Count)
            yield break;

        // Reserving the slot stops the spawner loops, which skip reserved slots, from picking it
        // while this waits.
        if (type == 0) {
            carsList[index].Reserve();
        }
        else if (type == 1) {
            hazardsList[index].Reserve();
        }
        else if (type == 2) {
            roadBlocksList[index].Reserve();
        }

        // Polls each frame until the shared time arrives. Once more than 5 seconds of frame time
        // have passed while the match is active, the spawn is abandoned.
        while (NetworkTime.Time() < time) {
            if (waitTime > 5 && MultiplayerManager.i.MatchActive) {
                Debug.Log ("wait time too long, bailing on: " + type);
                yield break;
            }

            waitTime += Time.deltaTime;
            yield return null;
        }
        // Placement uses player positions from the moment the time is reached, not from when the
        // spawn was scheduled.
        SpawnObject(type, index, laneNumber, laneOffset, secondsUntilSignal, secondsUntilLaneChange);
    }

    /// <summary>
    /// Keeps the background 400 units ahead of the camera in z and leaves x and y untouched;
    /// LateUpdate runs after every Update call in the frame.
    /// </summary>
    void LateUpdate() {
        Vector3 pos = backgroundTransform.position;
        pos.z = GameCamera.i.CameraTransform.position.z + 400;
        backgroundTransform.position = pos;
    }


    void FixedUpdate() {
        // Counts the pooled roadblocks whose component is enabled.
        roadblocksActive = 0;
        for (int i=0; i<roadBlocksList.Count; i++) {
            if (roadBlocksList[i].enabled) {
                roadblocksActive++;
            }
        }
    }

    public void EmergencyVehicleIncoming() {
        // Every pooled car is told, including idle ones.
        for (int i=0; i<carsList.Count; i++) {
            carsList[i].EmergencyVehicleIncoming();
        }
        inPursuit = true;
    }

    /// <summary>
    /// Removes the pooled entries, empties the lists and stops every coroutine, including pending
    /// delayed spawns, so none of them later indexes the emptied lists.
    /// </summary>
    public void EndGame() {
        for (int i=0; i<carsList.Count; i++) {
            Destroy(carsList[i]);
        }
        for (int i=0; i<hazardsList.Count; i++) {
            Destroy(hazardsList[i]);
        }
        for (int i=0; i<roadBlocksList.Count; i++) {
            Destroy(roadBlocksList[i]);
        }

        carsList.Clear();
        hazardsList.Clear();
        roadBlocksList.Clear();

        StopAllCoroutines();
    }

    public float DistanceToNextRoadBlock(float zPos) {
        // A copy is filtered and sorted so the pool's order, which spawn indices depend on, stays
        // intact.
        List<RoadBlock> copyRoadblocksList = new List<RoadBlock>(this.roadBlocksList);
        // -100 means no roadblock lies ahead.
        if (roadblocksActive == 0)
            return -100;

        // Drops roadblocks behind zPos and sorts the rest nearest first. With zPos 100 and
        // roadblocks at 50, 180 and 320, the result is 80.
        copyRoadblocksList.RemoveAll(delegate (RoadBlock a) { return a.transform.position.z < zPos; });
        copyRoadblocksList.Sort(delegate(RoadBlock a, RoadBlock b) {
            return a.transform.position.z.CompareTo(b.transform.position.z);
        });
        if (copyRoadblocksList.Count > 0) {
            return copyRoadblocksList[0].transform.position.z - zPos;
        }
        return -100;
    }

    public int GetRandomLane(bool forCar) {
        int lane = 0;
        // Integer Random.Range excludes its max, so cars get lanes 1..laneCount. Outside Fugitive,
        // one car in five is moved to a shoulder.
        if (forCar){
            lane = Random.Range(1, laneCount+1);
            if (GameManager.i.GameType != GameType.Fugitive && Random.Range(0, 5) == 0) {
                lane = Random.Range(0,2) == 0 ? 0 : laneCount+1;
            }
        }
        else{
            // Non-cars only go on shoulders, 0 or laneCount+1, with equal odds.
            lane = Random.Range(0, 2) == 0 ? 0 : laneCount+1;
        }
        return lane;
    }

    /// <summary>
    /// The arrays run from left shoulder to right shoulder, so with 2 lanes, lane 0 is -11, 1 is
    /// -4, 2 is 4 and 3 is 11. Any other laneCount returns -1.
    /// </summary>
    public float LaneNumberToPosition(int lane) {    
        if (laneCount == 2) {
            float[] lanePositionsTwo = new float[]{-11f, -4f, 4f, 11f};
            return lanePositionsTwo[lane];        
        }
        else if (laneCount == 3) {
            float[] lanePositionsThree = new float[]{-17f, -10f, 0f, 10f, 17f};
            return lanePositionsThree[lane];        
        }
        return -1;
    }

    public bool LaneIsShoulder(int laneNumber) {
        return (laneNumber == 0 || laneNumber == laneCount+1);
    }

    /// <summary>
    /// Picks a random neighbour and turns back if that neighbour is a shoulder. With laneCount 2,
    /// lane 2 and diff +1 hits shoulder 3, so 1 is returned; with 3 lanes, lane 2 goes to 1 or 3.
    /// </summary>
    public int ClosestAvailableLane(int laneNumber) {
        int diff = Random.Range(0,2) == 0 ? 1 : -1;
        if (LaneIsShoulder(laneNumber+diff)) {
            return laneNumber-diff;
        }
        else {
            return laneNumber+diff;
        }
    }
}
