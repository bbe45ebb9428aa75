/*
 * Covers the main menu: skipping the camera intro, the game type screen, highway purchases, mute,
 * the leaderboard and link buttons, and the return reward. The Title helpers build the starting
 * state; ToMenu and Restart both finish at the menu, and Restart reuses the data folder left by
 * the last Session.Start, so anything saved before it is read back. Title.Logged captures console
 * output for features that only write a log line rather than changing the screen.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Ways into the title menu shared by the title, store and progress tests.</summary>
static class Title
{
	/// <summary>A fresh data folder at the Title level, the camera intro skipped by a tap, the main
	/// menu shown. Gas caps (which only rides earn in numbers) are written to the saved wallet and
	/// read by a restart on the same folder, as a player's saved progress is.</summary>
	public static void ToMenu(int gasCaps = 0)
	{
		// A fresh folder starts at zero caps, so the extra restart below is needed only when a
		// balance is wanted, letting the game read the written wallet as it starts.
		Session.Start("Title");
		if (gasCaps > 0)
		{
			PlayerPrefs.SetInt("GasCaps", gasCaps);
			HostSession.Start("Title");
		}
		SkipIntro();
	}

	/// <summary>The game started again on the same data folder, back at the main menu.</summary>
	public static void Restart()
	{
		// Only the host is restarted; the data folder and its environment variables stay from the
		// last Session.Start, so saved progress carries over.
		HostSession.Start("Title");
		SkipIntro();
	}

	static void SkipIntro()
	{
		// The 1.5 second wait lets the intro run before the tap; the 2 second wait covers the move
		// to the menu.
		Session.Run("wait 1.5", "tapat 512 384", "wait 2");
	}

	/// <summary>Runs the commands and returns the log lines they wrote.</summary>
	public static string Logged(params string[] lines)
	{
		// Console.Out is swapped for a buffer and restored in finally, even if a command throws,
		// so later output reaches the real console. Only console text is returned; what
		// Session.Run returns is dropped.
		TextWriter old = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try { Session.Run(lines); }
		finally { Console.SetOut(old); }
		return log.ToString();
	}

	public static bool MusicPlaying
	{
		// Reads whether the music audio source is playing at this moment.
		get { return MusicManager.i.audio.isPlaying; }
	}
}

public class TitleTests
{
	[Fact]
	public void IntroIsSkippedByATapThenTheMenuAndWidgetsShowAndEscapeQuits()
	{
		Session.Start("Title");
		Session.Run("wait 1.5");
		// At 1.5 seconds, before any tap, the menu is not yet shown, so the tap below is what
		// skips the intro.
		Assert.DoesNotContain("Start Button", Session.Screen());
		Session.Run("tapat 512 384", "wait 2");
		string screen = Session.Screen();
		foreach (string line in new[] { "Start Button: Start", "Store Button: Store", "Scores Button: Scores",
			"Gas Caps: 0", "Mute Button: Music", "Heart Button: More Apps", "Facebook Button: Facebook", "Twitter Button: Twitter" })
			Assert.Contains(line, screen);
		Assert.True(Title.MusicPlaying);
		Assert.Equal("Title Music", MusicManager.i.audio.clip.name);

		// Holding Escape for 0.1 seconds sets the engine's quit request, which the test reads
		// directly.
		Session.Run("hold Escape 0.1");
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void StartShowsHighwaysAndGameTypesAndBackReturns()
	{
		Title.ToMenu();
		Session.Run("tap Start Button", "wait 2");
		string screen = Session.Screen();
		Assert.Contains("Single Player Button: Single Player", screen);
		Assert.Contains("Police Outrun Button: Police Outrun", screen);
		Assert.Contains("Multiplayer Button: Multiplayer", screen);
		Assert.Contains("Highway Name: Coastal Highway", screen);
		Assert.DoesNotContain("Start Button", screen);

		Session.Run("tap Back Button", "wait 2");
		screen = Session.Screen();
		Assert.Contains("Start Button: Start", screen);
		Assert.Contains("Gas Caps: 0", screen);
		Assert.DoesNotContain("Single Player", screen);
		Assert.DoesNotContain("Highway Name", screen);
	}

	[Fact]
	public void UnlockedHighwayIsSavedAndLockedOneIsBoughtForGasCaps()
	{
		Title.ToMenu(2000);
		// Highway icons map to saved ids counting from 1000: icon 1 saves 1000 and icon 3 saves
		// 1002.
		Session.Run("tap Start Button", "wait 2", "tap Highway Icon 1", "wait 0.5");
		Assert.Contains("Highway Name: Canyon Pass", Session.Screen());
		Assert.Equal(1000, PlayerPrefs.GetInt("Highway"));

		Session.Run("tap Highway Icon 3", "wait 0.5");
		Assert.Contains("Would you like to unlock Night City for 1,500 Gas Caps?", Session.Screen());
		// Confirming takes 2000 - 1500 = 500 caps, unlocks the highway and selects it.
		Session.Run("tap Button 1", "wait 0.5");
		string screen = Session.Screen();
		Assert.DoesNotContain("Buy Highway", screen);
		Assert.DoesNotContain("Highway 3 locked", screen);
		Assert.Equal(500, PlayerPrefs.GetInt("GasCaps"));
		Assert.Equal(1002, PlayerPrefs.GetInt("Highway"));

		// After a restart the bought highway is still selected and unlocked, so both come back
		// from saved data.
		Title.Restart();
		Session.Run("tap Start Button", "wait 2");
		screen = Session.Screen();
		Assert.Contains("Highway Name: Night City", screen);
		Assert.DoesNotContain("Highway 3 locked", screen);
	}

	[Fact]
	public void ScoresButtonOpensTheLeaderboardsOverTheMenu()
	{
		Title.ToMenu();
		string log = Title.Logged("tap Scores Button", "wait 1");
		Assert.Contains("[play services] leaderboard", log);
		// The leaderboard is only logged, and the menu stays underneath.
		Assert.Contains("Start Button: Start", Session.Screen());
	}

	[Fact]
	public void MuteIsRememberedAcrossARestart()
	{
		Title.ToMenu();
		Session.Run("tap Mute Button", "wait 0.5");
		Assert.False(Title.MusicPlaying);
		Assert.Equal(1, PlayerPrefs.GetInt("MusicMuted"));

		// The saved MusicMuted of 1 keeps music off after a restart; unmuting writes 0 and plays
		// again.
		Title.Restart();
		Assert.False(Title.MusicPlaying);
		Session.Run("tap Mute Button", "wait 0.5");
		Assert.True(Title.MusicPlaying);
		Assert.Equal(0, PlayerPrefs.GetInt("MusicMuted"));
	}

	[Fact]
	public void SocialAndMoreAppsButtonsOpenTheirPages()
	{
		Title.ToMenu();
		// Link buttons are checked only through the log lines they write.
		string log = Title.Logged("tap Twitter Button", "wait 0.5", "tap Facebook Button", "wait 0.5", "tap Heart Button", "wait 0.5");
		Assert.Contains("OpenURL: http://www.twitter.com/", log);
		Assert.Contains("OpenURL: http://www.facebook.com/", log);
		Assert.Contains("[ads] showing more apps", log);
	}

	[Fact]
	public void ADayInTheBackgroundBringsTheReturnReward()
	{
		Title.ToMenu();
		// Two background periods, 600 seconds then 86400 (one day), come before the return reward
		// of 200 caps, which shows both in the dialog and in the menu counter.
		Session.Run("background 600", "background 86400", "wait 1");
		string screen = Session.Screen();
		Assert.Contains("Title: Lil' Spending Money", screen);
		Assert.Contains("Here's 200 Gas Caps", screen.Replace("\n", " "));
		Assert.Equal(200, PlayerPrefs.GetInt("GasCaps"));
		Assert.Contains("Gas Caps: 200", screen);
	}
}
