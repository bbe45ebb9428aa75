using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the rides rest on, driven through the game's own classes inside a running level.
/// </summary>
public class RulesTests
{
	[Fact]
	public void CloseCallPointsFollowTheGapAndEachRaisesTheSpeedUntilTopSpeed()
	{
		Ride.Start(0);
		Motorcycle bike = Ride.Bike;
		float[] gaps = { 1.55f, 1.75f, 1.95f, 2.3f, 2.6f, 9f };
		int[] points = { 5, 4, 3, 2, 1, 1 };
		for (int i = 0; i < gaps.Length; i++)
		{
			int caps = GameManager.i.EarnedGasCaps;
			float speed = bike.Speed;
			GameManager.i.Score(bike, gaps[i]);
			Assert.Equal(points[i], GameManager.i.EarnedGasCaps - caps);
			Assert.Equal(i + 1, bike.Score);
			Assert.Equal(speed + 6, bike.Speed);
		}

		// 115 rises in steps of 6 to 229, one more step passes the top speed of 230, then no more.
		for (int i = 0; i < 20; i++)
			GameManager.i.Score(bike, 9f);
		Assert.Equal(235f, bike.Speed);
		Assert.True(Ride.Until(() => Ride.Shows("Speed: 180"), 5), "the speedometer does not show 180");

		// A rider lying on the road scores nothing.
		Ride.CrashIntoTraffic();
		int score = bike.Score;
		GameManager.i.Score(bike, 2f);
		Assert.Equal(score, bike.Score);
	}

	[Fact]
	public void BoostsDrainATankInThreeSecondsAndCloseCallsRefillIt()
	{
		Ride.Start(0, "Boosts", 1, "BoostTank", 1000);
		BoostManager boosts = BoostManager.i;
		Session.Run("hold E 1.5");
		Assert.Equal(1, boosts.Boosts);
		Assert.InRange(boosts.CurrentBoostTankAmount, 0.47f, 0.53f);

		// A close call while not boosting adds a tenth of a tank.
		float tank = boosts.CurrentBoostTankAmount;
		GameManager.i.Score(Ride.Bike, 9f);
		Assert.Equal(tank + 0.1f, boosts.CurrentBoostTankAmount, 3);

		// The last tank runs dry; then E no longer boosts (a close call meanwhile adds 6).
		Session.Run("hold E 2.2");
		Assert.Equal(0, boosts.Boosts);
		Assert.Contains("Boost Tanks: 0", Session.Screen());
		float speed = Ride.Bike.Speed;
		Session.Run("hold E 0.5");
		Assert.InRange(Ride.Bike.Speed - speed, 0, 6);

		// From empty, close calls start a tank, and ten more fill it and start the next.
		GameManager.i.Score(Ride.Bike, 9f);
		Assert.Equal(1, boosts.Boosts);
		Assert.Equal(0.1f, boosts.CurrentBoostTankAmount, 3);
		for (int i = 0; i < 10; i++)
			GameManager.i.Score(Ride.Bike, 9f);
		Assert.Equal(2, boosts.Boosts);
		Assert.Equal(0.1f, boosts.CurrentBoostTankAmount, 3);

		// What is left when the ride ends is kept.
		Ride.CrashIntoTraffic();
		int left = boosts.Boosts;
		float fill = boosts.CurrentBoostTankAmount;
		Ride.CrashAndSkipToEnd();
		Assert.Equal(left, PlayerPrefs.GetInt("Boosts"));
		Assert.Equal(Mathf.RoundToInt(fill * 1000), PlayerPrefs.GetInt("BoostTank"));
	}

	[Fact]
	public void MissionsCountPerRideOrInTotalAndMoveOnWhenDone()
	{
		Ride.Start(0);
		MissionManager missions = MissionManager.i;

		// "Get 5 close calls in one ride": other events do not count, and Ride Again starts again.
		missions.LogEvent("CLOSE_CALLS", 1, true);
		missions.LogEvent("CLOSE_CALLS", 1, true);
		missions.LogEvent("TAUNT", 1, true);
		Assert.Equal(2, missions.CurrentMission.progress);
		Ride.CrashAndSkipToEnd();
		Session.Run("tap Ride Again Button");
		Assert.True(Ride.Until(() => GameManager.i.GameActive, 10), "Ride Again did not start a ride");
		Assert.Equal(0, missions.CurrentMission.progress);
		for (int i = 0; i < 5; i++)
			missions.LogEvent("CLOSE_CALLS", 1, true);
		Assert.True(missions.CurrentMission.completed);
		Assert.Equal(1, PlayerPrefs.GetInt("MissionCompleted"));

		// A finished mission stays finished over a new ride until the missions screen moves on.
		Reload("Game");
		Assert.True(missions.CurrentMission.completed);
		missions.UpdateUI();
		Assert.Equal(2, PlayerPrefs.GetInt("MissionSublevel"));
		for (int i = 0; i < 3; i++)
			missions.LogEvent("TAUNT", 1, true);
		missions.UpdateUI();
		missions.LogEvent("DISTANCE_TRAVELED", 1);
		missions.UpdateUI();
		Assert.Equal(2, PlayerPrefs.GetInt("MissionLevel"));
		Assert.Equal(1, PlayerPrefs.GetInt("MissionSublevel"));

		// "Reach 80 mph" keeps the best reading.
		missions.LogEvent("SPEED_TARGET", 70);
		missions.LogEvent("SPEED_TARGET", 60);
		Assert.Equal(70, missions.CurrentMission.progress);
		missions.LogEvent("SPEED_TARGET", 80);
		Assert.True(missions.CurrentMission.completed);
		missions.UpdateUI();

		// "Get 50 close calls in total" adds up over rides, and counts only in a ride.
		Assert.Equal("Get 50 close calls in total", missions.CurrentMission.description);
		for (int i = 0; i < 3; i++)
			missions.LogEvent("CLOSE_CALLS", 1, true);
		Reload("Game");
		Assert.Equal(3, missions.CurrentMission.progress);
		Reload("Title");
		missions.LogEvent("CLOSE_CALLS", 1, true);
		Assert.Equal(3, missions.CurrentMission.progress);
		missions.UpdateUI();
		Assert.Equal(2, missions.CurrentSublevel);

		// After the last level the list starts again with the totals raised.
		Ride.Start(0, "MissionLevel", 6, "MissionSublevel", 2);
		Assert.Contains("Challenge: Get 100 close calls in total", Session.Screen());
	}

	static void Reload(string level)
	{
		Application.LoadLevel(level);
		Session.Run("wait 0.1");
		Assert.Equal(level, Engine.LoadedLevelName);
	}

	[Fact]
	public void ALowerScoreKeepsTheBestAndJoinsTheLocalTable()
	{
		Ride.Start(0, "HighScore", 50, "HighScore-Fugitive", 7,
			"LocalScore-CLOSE_CALLS0Name", "Ace", "LocalScore-CLOSE_CALLS0Score", 50,
			"LocalScore-CLOSE_CALLS1Name", "Bo", "LocalScore-CLOSE_CALLS1Score", 20);
		Ride.CrashAndSkipToEnd();
		Assert.Equal(50, PlayerPrefs.GetInt("HighScore"));
		Assert.Equal(7, PlayerPrefs.GetInt("HighScore-Fugitive"));
		Assert.Contains("Best: 50", Session.Screen());
		Assert.Equal(20, PlayerPrefs.GetInt("LocalScore-CLOSE_CALLS1Score"));
		Assert.Equal("Speed Junkie", PlayerPrefs.GetString("LocalScore-CLOSE_CALLS2Name"));
		Assert.Equal(0, PlayerPrefs.GetInt("LocalScore-CLOSE_CALLS2Score"));
	}

	[Fact]
	public void AnInterstitialShowsEverySecondRideOrEveryFifthAfterAPurchase()
	{
		using (Ride.Log log = new Ride.Log())
		{
			Ride.Start(0);
			// Without purchases: none after the first ride, one after the second.
			Assert.Equal(new[] { false, true }, new[] { AdAfterRide(log, false), AdAfterRide(log, false) });
			// After a purchase: none after the second since the last ad, one after the fifth.
			PlayerPrefs.SetInt("BoughtSomething", 1205);
			PlayerPrefs.SetInt("PlaysSinceAndroidAd", 1);
			Assert.False(AdAfterRide(log, true));
			Assert.Equal(2, PlayerPrefs.GetInt("PlaysSinceAndroidAd"));
			PlayerPrefs.SetInt("PlaysSinceAndroidAd", 4);
			Assert.True(AdAfterRide(log, true));
			Assert.Equal(0, PlayerPrefs.GetInt("PlaysSinceAndroidAd"));
		}
	}

	/// <summary>Ends the ride (riding again first if one is over) and tells whether an
	/// interstitial showed before the end screen.</summary>
	static bool AdAfterRide(Ride.Log log, bool rideAgain)
	{
		if (rideAgain || !GameManager.i.GameActive)
		{
			Session.Run("tap Ride Again Button");
			Assert.True(Ride.Until(() => GameManager.i.GameActive, 10));
		}
		int before = Count(log.Text, "[ads] showing interstitial");
		Ride.CrashAndSkipToEnd();
		return Count(log.Text, "[ads] showing interstitial") > before;
	}

	static int Count(string text, string part)
	{
		int n = 0;
		for (int i = text.IndexOf(part); i >= 0; i = text.IndexOf(part, i + 1))
			n++;
		return n;
	}

	[Fact]
	public void ByteStreamReadsBackWhatWasWrittenInOrder()
	{
		ByteStream written = new ByteStream();
		written.Serialize(-123456);
		written.Serialize(3.25f);
		written.Serialize(true);
		written.Serialize("crash Ö!");
		written.Serialize("");
		written.Serialize(new Vector3(1.5f, -2f, 300f));
		written.Serialize(new Quaternion(0.1f, 0.2f, 0.3f, 0.9f));
		written.Serialize(7);

		ByteStream read = new ByteStream(written.Bytes);
		int i = 0; float f = 0; bool b = false; string s = null, empty = null;
		Vector3 v = Vector3.zero; Quaternion q = Quaternion.identity; int last = 0;
		read.Deserialize(ref i);
		read.Deserialize(ref f);
		read.Deserialize(ref b);
		read.Deserialize(ref s);
		read.Deserialize(ref empty);
		read.Deserialize(ref v);
		read.Deserialize(ref q);
		read.Deserialize(ref last);
		Assert.Equal(-123456, i);
		Assert.Equal(3.25f, f);
		Assert.True(b);
		Assert.Equal("crash Ö!", s);
		Assert.Equal("", empty);
		Assert.Equal(new Vector3(1.5f, -2f, 300f), v);
		Assert.Equal(new[] { 0.1f, 0.2f, 0.3f, 0.9f }, new[] { q.x, q.y, q.z, q.w });
		Assert.Equal(7, last);
	}

	[Fact]
	public void ClockSyncFindsThePeersOffsetAndDropsAnOddPing()
	{
		Session.Start("Title");
		Session.Run("wait 1");
		MultiplayerManager.i.connected = true;
		MultiplayerManager.i.isServer = false;
		NetworkTime.Reset();
		NetworkTime.i.waitTimePerIteration = 0;

		// The peer's clock is 5.25 s ahead; each answer comes back 6 frames later, except one
		// that takes a second and is stamped late on its way.
		const float offset = 5.25f;
		NetworkTime.SyncWithPeer();
		for (int iter = 0; iter < 9; iter++)
		{
			if (iter > 0)
				Session.Run("wait 0.0167");
			float sent = NetworkTime.Time();
			int frames = iter == 4 ? 60 : 6;
			float ping = frames / 60f;
			Session.Run("wait " + (ping - 0.001f).ToString(System.Globalization.CultureInfo.InvariantCulture));
			ByteStream answer = new ByteStream();
			answer.Serialize((int)PacketType.TIME_REQUEST);
			answer.Serialize(iter);
			answer.Serialize(sent + offset + ping * (iter == 4 ? 0.9f : 0.5f));
			MultiplayerManager.ReceivePacket(answer.Bytes);
		}
		Session.Run("wait 0.1");
		Assert.True(NetworkTime.clockSyncIsComplete);
		Assert.InRange(NetworkTime.usedClockDeltaF, offset - 0.012f, offset + 0.012f);
		Assert.InRange(NetworkTime.usedClockDelta, 5238, 5262);
		NetworkTime.Reset();
	}

	[Fact]
	public void PacketsCountOnlyWhileConnectedAndGoByTheirType()
	{
		Session.Start("Title");
		Session.Run("wait 0.1");
		MultiplayerManager mm = MultiplayerManager.i;
		NetworkTime.Reset();

		mm.connected = false;
		MultiplayerManager.ReceivePacket(Packet(PacketType.CLOCK_SYNC));
		MultiplayerManager.ReceivePacket(Packet(PacketType.OPPONENT_IN_GAME));
		Assert.False(NetworkTime.clockSyncIsComplete);
		Assert.False(mm.OpponentInGame);

		mm.connected = true;
		mm.isServer = true;
		MultiplayerManager.ReceivePacket(Packet(PacketType.CLOCK_SYNC));
		MultiplayerManager.ReceivePacket(Packet(PacketType.OPPONENT_IN_GAME));
		MultiplayerManager.ReceivePacket(Packet(PacketType.TIME_REQUEST, 0, 1.5f));
		MultiplayerManager.ReceivePacket(Packet((PacketType)99));
		Assert.True(NetworkTime.clockSyncIsComplete);
		Assert.True(mm.OpponentInGame);
		Assert.Equal(1, NetworkTime.i.recievedTimesCount);

		MultiplayerManager.ReceivePacket(Packet(PacketType.DISCONNECT));
		Assert.False(mm.connected);
		MultiplayerManager.ReceivePacket(Packet(PacketType.TIME_REQUEST, 1, 2.5f));
		Assert.Equal(1, NetworkTime.i.recievedTimesCount);
		NetworkTime.Reset();
	}

	static byte[] Packet(PacketType type, int iter = 0, float time = 0)
	{
		ByteStream bytes = new ByteStream();
		bytes.Serialize((int)type);
		if (type == PacketType.TIME_REQUEST)
		{
			bytes.Serialize(iter);
			bytes.Serialize(time);
		}
		return bytes.Bytes;
	}
}
