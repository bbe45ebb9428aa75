using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game in-process as the host does: a fresh data folder (so saved progress starts
/// empty unless a test writes it), a fixed random seed, then the host's own commands.
/// </summary>
static class Session
{
	public static string DataPath;

	public static void Start(string firstLevel = "Intro", int seed = 1)
	{
		DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(DataPath);
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", DataPath);
		Environment.SetEnvironmentVariable("GAME_RANDOM_SEED", seed.ToString());
		Environment.SetEnvironmentVariable("GAME_CONFIG_HOST", null);
		HostSession.Start(firstLevel);
	}

	/// <summary>Runs each command line; returns what they printed.</summary>
	public static string Run(params string[] lines)
	{
		string output = "";
		foreach (string line in lines)
			output += HostSession.Execute(line);
		return output;
	}

	public static string Screen()
	{
		return HostSession.Screen();
	}
}
