/*
 * Estimates the offset between this device's clock and the peer's, so both can agree on match
 * times. The client's SyncWithPeerHelper sends timestamped TIME_REQUEST packets one at a time, and
 * the server's recieveTimeRequest answers each with its own time. The client turns those round
 * trips into an offset kept in static fields, which Time and TimeMS add to the local realtime
 * clock. clockSyncIsComplete becomes true on the client when it finishes and on the server when
 * CLOCK_SYNC arrives.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Orders results by ping, the z component, in rounded milliseconds, so pings within about half a
/// millisecond compare as equal.
/// </summary>
public class PingSorter : IComparer<Vector3> {
	public int Compare(Vector3 x, Vector3 y) {
		return Mathf.RoundToInt(x.z*1000) - Mathf.RoundToInt(y.z*1000);
	}
}

public class NetworkTime : SingletonScript<NetworkTime> {
	/// <summary>
	/// Number of round trips per sync; the three arrays are sized by it.
	/// </summary>
	public int clockSyncIterations = 9;
	public float waitTimePerIteration = 0.3f;//using realtime - still good if keeping under 5 Serializations per second
	
	public static int usedClockDelta = 0;
	public static void SyncWithPeer() {
		NetworkTime.i.StartCoroutine("SyncWithPeerHelper");
	}
	public static void Reset() {
		NetworkTime.i.ResetLocal();
	}
	/// <summary>
	/// Setting the arrays to null makes the client ignore late replies until a new sync allocates
	/// them.
	/// </summary>
	public void ResetLocal() {
		sentTimesCount = 0;
		recievedTimesCount = 0;
		sentTimes = null;
		recievedTimes = null;
		pings = null;
		recievedLastIteration = 0.0f;
		usedClockDelta = 0;
		usedClockDeltaF = 0.0f;
		waitingOnTimeRequest = false;
		clockSyncIsComplete = false;
	}
	
	int sentTimesCount;
	public int recievedTimesCount; 

	float[] sentTimes;//the client and server record these for the ones they have sent
	float[] recievedTimes;//.. for the ones they recieved
	float[] pings;//only the client uses these to determine mean,median,std deviation, and average time delta

	float recievedLastIteration = 0.0f;
	
	public static float usedClockDeltaF = 0.0f;//used to more accurately display elapsedTime with Time.realtimeSinceStartup
	
	bool waitingOnTimeRequest;
	
	IEnumerator SyncWithPeerHelper() {
		sentTimes = new float[clockSyncIterations];
		recievedTimes = new float[clockSyncIterations];
		pings = new float[clockSyncIterations];
		while(sentTimesCount<clockSyncIterations) {
			// Only one request is outstanding at a time, and the next waits until
			// waitTimePerIteration has passed since the last reply.
			if(!waitingOnTimeRequest && UnityEngine.Time.realtimeSinceStartup-recievedLastIteration > waitTimePerIteration) {
				sentTimes[sentTimesCount] = Time();
				ByteStream packet = new ByteStream();
				packet.Serialize((int)PacketType.TIME_REQUEST);
				packet.Serialize(sentTimesCount);
				packet.Serialize(sentTimes[sentTimesCount]);
				MultiplayerManager.SendPacket(packet.Bytes, true);
				sentTimesCount++;
				waitingOnTimeRequest = true;
			}
			yield return null;
		}
		while(recievedTimesCount<clockSyncIterations) {
			yield return null;
		}
		List<Vector3> timeRequestResults = new List<Vector3>();
		for(int i=0;i<clockSyncIterations;i++) {
			timeRequestResults.Add(new Vector3(sentTimes[i],recievedTimes[i],pings[i]));
		}
		PingSorter sorter = new PingSorter();
		timeRequestResults.Sort(sorter);
		// calculate mean
		float mean = 0.0f;
		for(int i=0;i<clockSyncIterations;i++) {
			mean+=timeRequestResults[i].z;// using third column only
		}
		mean/=clockSyncIterations;
		// calculate std dev
		float stdDev = 0.0f;
		for(int i=0;i<clockSyncIterations;i++) {
			stdDev+=(timeRequestResults[i].z-mean)*(timeRequestResults[i].z-mean);
		}
		stdDev/=clockSyncIterations;
		stdDev = Mathf.Sqrt(stdDev);
		// calculate median
		int medianIndex = Mathf.FloorToInt(clockSyncIterations * 0.5f);
		float median = timeRequestResults[medianIndex].z;// median is third value in sorted list
		// new list comprising accepted results
		List<Vector3> acceptedResults = new List<Vector3>();
		for(int i=0;i<clockSyncIterations;i++) {
			float diff = timeRequestResults[i].z-median;
			if(diff<0) {
				diff = -diff;
			}
			// The median's own entry has a difference of zero, so at least one result is accepted
			// and the average below never divides by zero.
			if(diff<=stdDev) {
				acceptedResults.Add(timeRequestResults[i]);
			}
		}
		// update new clocksyncdelta by averaging results within std deviation of the median
		float newClockDeltaF = 0.0f;
		for(int i=0;i<acceptedResults.Count;i++) {
			// The offset is the server time minus half the ping, minus our send time. For example,
			// a send at 10.0, a reply of 15.2 and a ping of 0.4 give 15.2 - 0.2 - 10.0 = 5.0.
			newClockDeltaF += (acceptedResults[i].y-acceptedResults[i].z*0.5f)-acceptedResults[i].x;
		}
		newClockDeltaF/=acceptedResults.Count;
		NetworkTime.usedClockDeltaF = newClockDeltaF;
		NetworkTime.usedClockDelta = Mathf.RoundToInt(newClockDeltaF * 1000.0f);
		clockSyncIsComplete = true;
		ByteStream packet_ = new ByteStream();
		packet_.Serialize((int)PacketType.CLOCK_SYNC);
		MultiplayerManager.SendPacket(packet_.Bytes, true);
	}
	
	public void clockSyncComplete() {
		NetworkTime.clockSyncIsComplete = true;
	}
	/// <summary>
	/// The server echoes each request with its own current time; the client records the reply and
	/// that request's ping.
	/// </summary>
	public void recieveTimeRequest(ByteStream packet) {
		int iter = 0;
		float time = 0.0f;
		packet.Deserialize(ref iter);
		packet.Deserialize(ref time);
		if(MultiplayerManager.i.isServer) {
			recievedTimesCount++;
			ByteStream packet_ = new ByteStream();
			packet_.Serialize((int)PacketType.TIME_REQUEST);
			packet_.Serialize(iter);
			packet_.Serialize(Time());
			MultiplayerManager.SendPacket(packet_.Bytes, true);
		} else {
			if(sentTimes == null || recievedTimes == null || pings == null) {
				return;
			}
			// Replies with an index outside the arrays are dropped.
			if(iter < 0 || iter >= sentTimes.Length || iter >= recievedTimes.Length || iter >= pings.Length) {
				return;
			}
			waitingOnTimeRequest = false;
			recievedLastIteration = UnityEngine.Time.realtimeSinceStartup;
			recievedTimesCount++;
			recievedTimes[iter] = time;
			pings[iter] = Time() - sentTimes[iter];
		}
	}
	
	/// <summary>
	/// The local realtime clock in milliseconds plus the rounded offset, for integer timing.
	/// </summary>
	public static int TimeMS() {
		return (int)((UnityEngine.Time.realtimeSinceStartup) * 1000) + usedClockDelta;
	}
	
	public static bool clockSyncIsComplete;
	
	public static float Time() {
		return UnityEngine.Time.realtimeSinceStartup + usedClockDeltaF;
	}
}
