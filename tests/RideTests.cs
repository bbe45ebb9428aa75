using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// Rides as a player takes them: saved progress written first when a test needs it, then the
/// host's commands (tap, wait, hold, tilt); steering reads where the bike and the traffic are, as a
/// player looks at the road.
/// </summary>
static class Ride
{
	/// <summary>A fresh data folder holding prefs (key, value pairs; a key "$NAME" sets that
	/// setting instead), then the level loaded.</summary>
	public static void Begin(string level, params object[] prefs)
	{
		Begin(1, level, prefs);
	}

	public static void Begin(int seed, string level, params object[] prefs)
	{
		Session.Start("Intro", seed);
		for (int i = 0; i < prefs.Length; i += 2)
		{
			if (((string)prefs[i]).StartsWith("$"))
				Environment.SetEnvironmentVariable(((string)prefs[i]).Substring(1), (string)prefs[i + 1]);
			else if (prefs[i + 1] is string)
				PlayerPrefs.SetString((string)prefs[i], (string)prefs[i + 1]);
			else
				PlayerPrefs.SetInt((string)prefs[i], (int)prefs[i + 1]);
		}
		HostSession.Start(level);
	}

	/// <summary>A ride in the Game level of that type (0 Arcade, 2 Police Outrun) past its first
	/// ride of the session, so the short intro runs; waits until the rider is in control.</summary>
	public static void Start(int gameType, params object[] prefs)
	{
		Start(1, gameType, prefs);
	}

	public static void Start(int seed, int gameType, params object[] prefs)
	{
		object[] all = new object[prefs.Length + 4];
		all[0] = "GameType"; all[1] = gameType; all[2] = "FirstRunOfSession"; all[3] = 1;
		Array.Copy(prefs, 0, all, 4, prefs.Length);
		Begin(seed, "Game", all);
		Assert.True(Until(() => GameManager.i.GameActive, 10), "the ride never started");
	}

	/// <summary>Runs a tenth of a second at a time until cond holds; false if it never did.</summary>
	public static bool Until(Func<bool> cond, float seconds)
	{
		for (float t = 0; t < seconds; t += 0.1f)
		{
			if (cond())
				return true;
			HostSession.Execute("wait 0.1");
		}
		return cond();
	}

	public static Motorcycle Bike { get { return GameManager.i.Player; } }

	public static bool Shows(string text) { return HostSession.Screen().Contains(text); }

	/// <summary>One frame of steering toward x by tilting, as a player leans to line up.</summary>
	public static void SteerToward(float x)
	{
		Motorcycle bike = Bike;
		float heading = Mathf.DeltaAngle(180, bike.transform.eulerAngles.y);
		float want = Mathf.Clamp((x - bike.transform.position.x) * 3f, -25, 25);
		float tilt = Mathf.Clamp((want - heading) * 0.15f, -1, 1);
		HostSession.Execute("tilt " + tilt.ToString(CultureInfo.InvariantCulture));
		HostSession.Execute("wait 0.0167");
	}

	/// <summary>The nearest live car at least ahead units in front of the bike.</summary>
	public static Car CarAhead(float ahead = 3)
	{
		Car best = null;
		float z = Bike.transform.position.z;
		foreach (Car c in HighwayGameManager.i.CarsList)
			if (c.IsAlive() && c.transform.position.z > z + ahead && c.transform.position.x > -7 && c.transform.position.x < 7 && (best == null || c.transform.position.z < best.transform.position.z))
				best = c;
		return best;
	}

	/// <summary>Rides past the next car in the lanes with its middle gap units to the side (the
	/// side the bike is on); returns when the car is behind.</summary>
	public static void PassCar(float gap)
	{
		Car car = null;
		Assert.True(Until(() => (car = CarAhead(20)) != null, 20), "no traffic came");
		float side = Bike.transform.position.x >= car.transform.position.x ? 1 : -1;
		for (int f = 0; f < 900 && Bike.IsAlive() && car.transform.position.z > Bike.transform.position.z - 10; f++)
			SteerToward(car.transform.position.x + side * gap);
		HostSession.Execute("tilt 0");
	}

	/// <summary>Rides on between the lanes until cond holds or the time is up; false if it never did.
	/// A roadblock ahead is passed through the open lane.</summary>
	public static bool Cruise(Func<bool> cond, float seconds)
	{
		for (int f = 0; f < seconds * 60; f++)
		{
			if (cond())
				return true;
			float target = 0;
			foreach (RoadBlock block in HighwayGameManager.i.RoadBlocksList)
			{
				float ahead = block.transform.position.z - Bike.transform.position.z;
				if (block.enabled && ahead > -3 && ahead < 150)
					target = block.name.Contains("Left") ? 4 : -4;
			}
			SteerToward(target);
		}
		HostSession.Execute("tilt 0");
		return cond();
	}

	/// <summary>Steers into the next car until the bike crashes.</summary>
	public static void CrashIntoTraffic()
	{
		for (int f = 0; f < 1800 && Bike.IsAlive(); f++)
		{
			Car car = CarAhead();
			SteerToward(car != null ? car.transform.position.x : Bike.transform.position.x);
		}
		HostSession.Execute("tilt 0");
		Assert.False(Bike.IsAlive(), "the bike never hit a car");
	}

	/// <summary>Crashes into traffic and taps the medical bill away; returns once the end screen
	/// takes taps.</summary>
	public static void CrashAndSkipToEnd()
	{
		CrashIntoTraffic();
		HostSession.Execute("wait 0.5");
		SkipToEnd();
	}

	/// <summary>Taps the medical bill away; returns once the end screen takes taps.</summary>
	public static void SkipToEnd()
	{
		HostSession.Execute("tapat 512 384");
		Assert.True(Until(() => Shows("Ride Again Button: Ride Again"), 5), "no end screen");
		HostSession.Execute("wait 1");
	}

	/// <summary>Captures the log lines (standard output) until disposed.</summary>
	public sealed class Log : IDisposable
	{
		readonly TextWriter old = Console.Out;
		readonly StringWriter lines = new StringWriter();
		public Log() { Console.SetOut(lines); }
		public string Text { get { return lines.ToString(); } }
		public void Dispose() { Console.SetOut(old); }
	}
}

public class RideTests
{
	[Fact]
	public void SinglePlayerRidesTheSelectedRiderPastTrafficForPoints()
	{
		Ride.Begin("Title", "UnlockedCharacters", "1001", "SelectedCharacter", 1001);
		Session.Run("wait 1", "tapat 512 384");
		Assert.True(Ride.Until(() => HostSession.FindTarget("Start Button") != null, 10));
		Session.Run("wait 1", "tap Start Button", "wait 2", "tap Single Player Button");
		Assert.True(Ride.Until(() => Engine.LoadedLevelName == "Game", 10), "Game never loaded");

		Assert.Equal("Jade Body 1", Ride.Bike.BikerRenderer.material.mainTexture.name);
		Assert.Equal("Jade Bike 1", Ride.Bike.BikeRenderer.material.mainTexture.name);
		Assert.True(Ride.Until(() => GameManager.i.GameActive, 20), "the ride never started");
		string hud = Session.Screen();
		Assert.Contains("Speed: 57", hud);
		Assert.Contains("Close Calls: 0", hud);
		Assert.Contains("Boost Tanks: 3", hud);

		// Tilting moves the bike across the road.
		float x = Ride.Bike.transform.position.x;
		Session.Run("tilt 0.4", "wait 0.3", "tilt -0.4", "wait 0.3", "tilt 0");
		Assert.True(Ride.Bike.transform.position.x > x + 1, "tilt did not steer");

		// Traffic comes from ahead; a car passed 2 units off scores 3 and speeds the bike up.
		Ride.PassCar(2.0f);
		Assert.True(Ride.Bike.IsAlive());
		Session.Run("wait 0.2");
		string screen = Session.Screen();
		Assert.Contains("Close Calls: 1", screen);
		Assert.Contains("Dangerous! +3", screen);
		Assert.Equal(3, GameManager.i.EarnedGasCaps);
		Assert.Contains("Speed: 63", screen);

		// Q taunts (the rider's trick plays); E boosts, draining the tank and speeding up.
		Session.Run("hold Q 0.1");
		Assert.True(Ride.Bike.Animation.IsPlaying("drive-act-2"), "no taunt");
		Assert.Contains("Boost Tanks: 4", Session.Screen());
		float fuel = BoostManager.i.Boosts + BoostManager.i.CurrentBoostTankAmount;
		float speed = Ride.Bike.Speed;
		Session.Run("hold E 1.5");
		Assert.InRange(fuel - BoostManager.i.Boosts - BoostManager.i.CurrentBoostTankAmount, 0.45f, 0.55f);
		Assert.Contains("Boost Tanks: 3", Session.Screen());
		Assert.True(Ride.Bike.Speed > speed + 20, "boost did not speed up");
	}

	[Fact]
	public void CrashListsTheBillThenTheEndScreenKeepsTheScoreAndCaps()
	{
		Ride.Start(0);
		Ride.PassCar(2.0f);
		Ride.CrashIntoTraffic();
		Assert.True(Ride.Until(() => Regex.IsMatch(Session.Screen(), @"Medical Bill: (Broken|Fractured|Cracked)[A-Za-z ]+ \$[0-9,]+\n"), 20), "no broken bones listed");
		Assert.True(Ride.Until(() => Ride.Shows("Medical Bill: Estimated Medical Expenses: $"), 10), "no total");
		Session.Run("tapat 512 384");
		Assert.True(Ride.Until(() => Ride.Shows("Ride Again Button: Ride Again"), 2), "the tap did not skip to the end");

		string end = Session.Screen();
		Assert.Contains("Score: 1 Close Call", end);
		Assert.Contains("Gas Caps Earned: 3", end);
		Assert.Contains("Best: 1", end);
		Assert.Equal(3, PlayerPrefs.GetInt("GasCaps"));
		Assert.Equal(1, PlayerPrefs.GetInt("HighScore"));
		Assert.Equal(1, PlayerPrefs.GetInt("LocalScore-CLOSE_CALLS0Score"));
		Assert.Equal("Speed Junkie", PlayerPrefs.GetString("LocalScore-CLOSE_CALLS0Name"));

		Session.Run("wait 1", "tap Ride Again Button");
		Assert.True(Ride.Until(() => GameManager.i.GameActive, 10), "Ride Again did not start a ride");
		Assert.Contains("Close Calls: 0", Session.Screen());

		Ride.CrashAndSkipToEnd();
		Session.Run("tap Main Menu Button", "wait 0.5");
		Assert.Equal("Title", Engine.LoadedLevelName);
	}

	[Fact]
	public void PoliceOutrunChasesWithSirensAndKeepsItsOwnBest()
	{
		Ride.Start(6, 2);
		Assert.True(Ride.Cruise(delegate {
			foreach (Car car in HighwayGameManager.i.CarsList)
				if (car is PoliceCar && car.IsAlive() && car.audio.isPlaying && car.audio.clip.name.StartsWith("Siren"))
					return true;
			return false;
		}, 20), "no police car chased with sirens");
		Ride.PassCar(2.0f);
		Assert.True(Ride.Cruise(delegate {
			foreach (RoadBlock block in HighwayGameManager.i.RoadBlocksList)
				if (block.enabled && block.transform.position.z > Ride.Bike.transform.position.z)
					return true;
			return false;
		}, 30), "no roadblock ahead");
		int score = Ride.Bike.Score;
		Assert.True(score > 0);
		Ride.CrashAndSkipToEnd();
		Assert.Equal(score, PlayerPrefs.GetInt("HighScore-Fugitive"));
		Assert.Equal(score, PlayerPrefs.GetInt("LocalScore-CLOSE_CALLS_FUGITIVE0Score"));
		Assert.False(PlayerPrefs.HasKey("HighScore"));
	}

	[Fact]
	public void EscapePausesAndTheCameraAndTutorialButtonsWork()
	{
		Ride.Start(0);
		Session.Run("hold Escape 0.1", "wait 0.1");
		Assert.Contains("Paused: Paused", Session.Screen());
		Assert.True(Time.timeScale < 0.01f, "time still runs");
		float z = Ride.Bike.transform.position.z;
		Session.Run("wait 1");
		Assert.True(Ride.Bike.transform.position.z - z < 1, "the bike rode on while paused");
		Session.Run("tap Resume Button", "wait 0.2");
		Assert.DoesNotContain("Paused", Session.Screen());
		Assert.Equal(1f, Time.timeScale);
		Assert.True(GameManager.i.GameActive && Ride.Bike.transform.position.z - z > 10, "the ride did not go on");

		// The view button steps third person, bird's-eye, first person, and the choice is kept.
		Session.Run("hold Escape 0.1", "wait 0.1", "tap View Button");
		Assert.Equal((int)CameraType.Birdseye, PlayerPrefs.GetInt("ThirdPersonCamera"));
		Session.Run("tap View Button");
		Assert.Equal((int)CameraType.First, PlayerPrefs.GetInt("ThirdPersonCamera"));

		// The tutorial button rides again from the start, with the tutorial cards and that camera.
		Session.Run("tap Tutorial Button", "wait 0.5");
		Assert.Equal(CameraType.First, GameCamera.i.CameraType);
		Assert.True(Ride.Until(() => Ride.Shows("Tilt Tutorial: Tilt to steer"), 16), "no tutorial");
	}

	[Fact]
	public void TauntsCountTowardTheMissionAndTheMissionsScreenMovesOn()
	{
		Ride.Start(0, "MissionSublevel", 2);
		Assert.Contains("Challenge: Taunt 3 times in one ride", Session.Screen());
		for (int i = 0; i < 3; i++)
			Session.Run("hold Q 0.1", "wait 1.6");
		Assert.Equal(1, PlayerPrefs.GetInt("MissionCompleted"));

		Ride.CrashAndSkipToEnd();
		Assert.True(Ride.Until(() => Ride.Shows("Line 1: Taunt 3 times in one ride"), 3), "no missions screen");
		Assert.Contains("Mission Level: Level 1", Session.Screen());
		Session.Run("wait 2.5", "tap Continue Button");
		Assert.True(Ride.Until(() => Ride.Shows("Line 1: Ride 1 mile in one ride"), 3), "the next mission is not shown");
		Assert.Equal(3, PlayerPrefs.GetInt("MissionSublevel"));
		Assert.Equal(0, PlayerPrefs.GetInt("MissionCompleted"));
		Session.Run("wait 1", "tap Continue Button", "wait 1");
		Assert.DoesNotContain("Line 1:", Session.Screen());
	}

	[Fact]
	public void TheRemoteConfigPicksTheAdNetworkAndTheRideWaitsForItsInterstitial()
	{
		using (ConfigServer config = new ConfigServer("AL"))
		using (Ride.Log log = new Ride.Log())
		{
			Ride.Start(0, "$GAME_CONFIG_HOST", config.Url, "PlaysSinceAndroidAd", 1);
			Assert.Contains(config.Requests, path => path.EndsWith("/AdNetwork-Android.txt"));
			Assert.Equal((int)AdNetwork.Alternate, PlayerPrefs.GetInt("AdNetwork"));

			Ride.CrashIntoTraffic();
			Session.Run("wait 0.5", "tapat 512 384");
			Assert.True(Ride.Until(() => log.Text.Contains("[ads] showing video interstitial"), 2), "no interstitial");
			for (int frame = 0; frame < 240 && !Ride.Shows("Ride Again Button"); frame++)
				Session.Run("wait 0.0167");
			Assert.True(Ride.Shows("Ride Again Button"), "no end screen after the ad");
			Assert.Contains("[ads] video interstitial closed", log.Text);
			Assert.Equal(0, PlayerPrefs.GetInt("PlaysSinceAndroidAd"));
		}
	}

	[Fact]
	public void TheVideoOnTheEndScreenGivesFiftyGasCaps()
	{
		Ride.Start(0);
		Ride.CrashAndSkipToEnd();
		// The video is offered from the fifth ride of a session.
		for (int ride = 2; ride <= 5; ride++)
		{
			Assert.False(Ride.Shows("Watch Video Button"));
			Session.Run("tap Ride Again Button");
			Assert.True(Ride.Until(() => GameManager.i.GameActive, 10));
			Ride.CrashAndSkipToEnd();
		}
		int caps = PlayerPrefs.GetInt("GasCaps");
		Session.Run("tap Watch Video Button");
		Assert.True(Ride.Until(() => Ride.Shows("Here's 50 Gas Caps"), 3), "no reward");
		Assert.Equal(caps + 50, PlayerPrefs.GetInt("GasCaps"));
		Session.Run("wait 1", "tap Cancel Button", "wait 1");
		Assert.False(Ride.Shows("Watch Video Button"), "the video can be claimed again");
	}

	[Fact]
	public void APerfectCloseCallTakesTheCrashPhotoWhichIsSavedSharedAndReplayed()
	{
		using (Ride.Log log = new Ride.Log())
		{
			Ride.Start(0);
			Ride.PassCar(1.6f);
			Assert.Contains("Perfect! +5", Session.Screen());
			Assert.True(Time.timeScale < 1, "no slow motion");
			Session.Run("wait 0.5");
			Assert.True(ScreenshotManager.i.ScreenshotTaken, "no screenshot");

			// The photo button of a crash takes a photo and goes, and its press does not skip the bill.
			Ride.CrashIntoTraffic();
			Session.Run("wait 0.5", "tap Camera Button", "wait 0.5");
			Assert.Contains("Take Picture Pressed", log.Text);
			Assert.DoesNotContain("Camera Button", Session.Screen());
			Assert.True(GameManager.i.GameActive, "the press skipped the bill");
			Ride.SkipToEnd();
			Renderer photo = EndGameScreen.i.screenshotRenderer;
			Assert.True(photo.enabled && photo.sharedMaterial.mainTexture.width == 512, "no crash photo");
			Session.Run("tap Save Photo Button", "wait 0.2");
			string[] saved = Directory.GetFiles(Session.DataPath, "crashphoto*.png");
			Assert.Single(saved);
			Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47 }, File.ReadAllBytes(saved[0])[0..4]);
			Assert.DoesNotContain("Save Photo", Session.Screen());
			Session.Run("tap Tweet Photo Button", "tap Watch Replay Button");
			Assert.Contains("OpenURL: http://www.twitter.com/", log.Text);
			Assert.Matches(@"\[replay\] replaying last recording \([0-9.]+ s\) player_name=Rusty score=1", log.Text);
		}
	}

	[Fact]
	public void TheBestScoreGoesToTheLeaderboardAndABigBillUnlocksItsAchievement()
	{
		using (Ride.Log log = new Ride.Log())
		{
			Ride.Start(0, "totalmedicalcosts", 9990000);
			Ride.PassCar(2.5f);
			Ride.CrashAndSkipToEnd();
			Assert.Contains("[play services] score 1 submitted to LEADERBOARD_CLOSE_CALLS for", log.Text);
			string total = Regex.Match(Session.Screen(), @"Total Medical Costs: \$([0-9,]+)").Groups[1].Value.Replace(",", "");
			Assert.Contains("[play services] score " + total + " submitted to LEADERBOARD_TOTAL_MEDICAL_COSTS", log.Text);
			Assert.Matches(@"\[play services\] achievement (unlocked: )?ACHIEVEMENT_INSURANCE_NIGHTMARE", log.Text);
			Assert.Equal(1, PlayerPrefs.GetInt("INSURANCE_NIGHTMARE"));
		}
	}
}

/// <summary>The game's remote config on this machine: every path answers the same text.</summary>
sealed class ConfigServer : IDisposable
{
	readonly System.Net.HttpListener listener = new System.Net.HttpListener();
	public readonly string Url;
	public readonly System.Collections.Concurrent.ConcurrentQueue<string> Requests = new System.Collections.Concurrent.ConcurrentQueue<string>();

	public ConfigServer(string answer)
	{
		System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		probe.Start();
		int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		Url = "http://127.0.0.1:" + port;
		listener.Prefixes.Add(Url + "/");
		listener.Start();
		byte[] body = System.Text.Encoding.UTF8.GetBytes(answer);
		System.Threading.Tasks.Task.Run(delegate {
			while (listener.IsListening)
			{
				System.Net.HttpListenerContext context;
				try { context = listener.GetContext(); } catch { return; }
				Requests.Enqueue(context.Request.Url.AbsolutePath);
				context.Response.OutputStream.Write(body, 0, body.Length);
				context.Response.Close();
			}
		});
	}

	public void Dispose()
	{
		listener.Close();
	}
}
