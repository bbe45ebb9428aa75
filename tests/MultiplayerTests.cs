using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>
/// This process runs one copy and a child process runs the host as the second copy; both
/// tap Multiplayer and pair through the room stand-in on a free loopback port.
/// </summary>
public class MultiplayerTests
{
	[Fact]
	public void TwoCopiesPairRaceRematchAndTheOtherIsToldWhenOneLeaves()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		string port = ((IPEndPoint)probe.LocalEndpoint).Port.ToString();
		probe.Stop();
		Environment.SetEnvironmentVariable("GAME_ROOM_PORT", port);
		Session.Start();
		string me = PlayGameServices.getLocalPlayerInfo().name;

		string peerData = Path.Combine(Path.GetTempPath(), "game-tests-peer-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(peerData);
		ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\"");
		info.UseShellExecute = false;
		info.RedirectStandardInput = true;
		info.RedirectStandardOutput = true;
		info.Environment["GAME_ROOM_PORT"] = port;
		info.Environment["GAME_DATA_PATH"] = peerData;
		info.Environment["GAME_PLAYER_NAME"] = "Bob";
		info.Environment["GAME_RANDOM_SEED"] = "2";
		info.Environment.Remove("GAME_CONFIG_HOST");
		StringBuilder peerOut = new StringBuilder();
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Process peer = Process.Start(info);
		try
		{
			peer.OutputDataReceived += delegate (object s, DataReceivedEventArgs e) { lock (peerOut) peerOut.Append(e.Data).Append('\n'); };
			peer.BeginOutputReadLine();
			// The peer is fed its commands a little ahead; the room keeps the two clocks together.
			Action<string> tell = delegate (string commands) { peer.StandardInput.Write(commands.Replace(";", "\n") + "\n"); peer.StandardInput.Flush(); };
			tell("wait 18;tap Start Button;wait 2;tap Multiplayer Button;wait 1;screen;wait 1;screen");
			Session.Run("wait 18", "tap Start Button", "wait 2", "tap Multiplayer Button");

			// Paired and racing: the opponent's bike carries its name; then the first crash ends it.
			bool sawOpponent = false, sawScores = false;
			string screen = "";
			for (int s = 0; s < 150 && !screen.Contains("MP End Text"); s++)
			{
				screen = Ride(tell);
				sawOpponent |= screen.Contains("Rider Name: Bob");
				sawScores |= screen.Contains("Close Calls: 0");
			}
			Assert.True(sawOpponent && sawScores, screen);
			bool iWon = screen.Contains("MP End Text: You Won!");
			Assert.True(iWon || screen.Contains("MP End Text: You Lost"), screen);
			Assert.Contains("Ride Again Button: Ride Again", screen);

			// Rematch: once both end stages are up both ask for it and a new race starts; a few seconds
			// into it this copy leaves from the race.
			Session.Run("wait 6");
			tell("wait 6;screen;tap Ride Again Button");
			Session.Run("tap Ride Again Button");
			for (int s = 0; s < 30 && (screen.Contains("MP End Text") || !screen.Contains("Back Button: Back")); s++)
				screen = Ride(tell);
			for (int s = 0; s < 6; s++)
				screen = Ride(tell);
			Assert.DoesNotContain("MP End Text", screen);
			Assert.DoesNotContain("Waiting for opponent", screen);
			Assert.Contains("Back Button: Back", screen);
			Console.SetOut(log);
			Session.Run("tap Back Button", "wait 3");
			Console.SetOut(console);
			Assert.Contains("[alert] Leave Match", log.ToString());
			Assert.Equal("Title", Engine.LoadedLevelName);

			tell("wait 3;screen");
			peer.StandardInput.Close();
			Assert.True(peer.WaitForExit(30000), "the second copy did not finish");
			peer.WaitForExit();
			string peerLog;
			lock (peerOut)
				peerLog = peerOut.ToString();
			Assert.Contains("Rider Name: " + me, peerLog);
			// The peer's first end stage is the other side of this copy's result.
			int firstEnd = peerLog.IndexOf("MP End Text: ");
			Assert.True(firstEnd >= 0, peerLog);
			Assert.StartsWith(iWon ? "MP End Text: You Lost" : "MP End Text: You Won!", peerLog.Substring(firstEnd));
			string last = peerLog.Substring(peerLog.LastIndexOf("--- screen ---"));
			Assert.Contains("MP End Text: You Won!", last);
			Assert.Contains("MP Opponent Left: Your opponent left the match", last);
			Assert.DoesNotContain("Ride Again", last);
		}
		finally
		{
			Console.SetOut(console);
			Environment.SetEnvironmentVariable("GAME_ROOM_PORT", null);
			if (!peer.HasExited)
				peer.Kill(true);
			peer.Dispose();
		}
	}

	// One second on this copy, and one more second (with its screen) queued for the other.
	static string Ride(Action<string> tell)
	{
		Session.Run("wait 1");
		tell("wait 1;screen");
		return Session.Screen();
	}
}
