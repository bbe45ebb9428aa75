using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// The start: does the engine's part and no more. It registers the level builders, loads Intro and
/// reads one command a line from standard input until the input ends or the game quits.
/// Settings (GAME_DATA_PATH, GAME_RANDOM_SEED, GAME_CONFIG_HOST, GAME_ROOM_PORT, GAME_PLAYER_NAME)
/// are environment variables read by the engine and plug-in stand-ins themselves.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		HostSession.Start();
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			string output = HostSession.Execute(line);
			if (output.Length > 0)
				Console.Write(output);
			Console.Out.Flush();
		}
		return 0;
	}
}

/// <summary>
/// The host's command loop, usable in-process: Start() loads the first level, Execute(line) runs one
/// command (wait, tap, tapat, hold, tilt, screen) and returns what it prints.
/// </summary>
public static class HostSession
{
	/// <summary>Frames the pointer is held down for a tap, then frames it is lifted.</summary>
	const int TapDownFrames = 3;
	const int TapUpFrames = 2;

	static bool started;

	/// <summary>Registers the levels and loads the first one (Intro unless told otherwise). A second
	/// call in the same process resets the engine first.</summary>
	public static void Start(string firstLevel = "Intro")
	{
		if (started)
			Engine.Reset();
		started = true;

		Engine.RegisterLevel("Intro", delegate { LoadLevel(IntroLevel.Build); });
		Engine.RegisterLevel("Title", delegate { LoadLevel(TitleLevel.Build); });
		Engine.RegisterLevel("Game", delegate { LoadLevel(GameLevel.Build); });
		Engine.LoadLevel(firstLevel);
	}

	/// <summary>Every level holds the global managers' object (only the first one lives on), then
	/// its own objects; all of them wake together, as a loaded level does.</summary>
	static void LoadLevel(Action build)
	{
		Globals.Build();
		build();
		Build.Activate();
	}

	/// <summary>Runs one command line and returns its printed output ("" for none).</summary>
	public static string Execute(string line)
	{
		string[] parts = line.Trim().Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length == 0 || parts[0].StartsWith("#"))
			return "";
		try
		{
			switch (parts[0].ToLowerInvariant())
			{
			case "wait":
				Wait(Number(parts, 1));
				return "";
			case "tap":
				if (parts.Length < 2)
					return "error: tap needs a name\n";
				return Tap(line.Trim().Substring(parts[0].Length).Trim());
			case "tapat":
				Press(new Vector3(Number(parts, 1), Number(parts, 2), 0));
				return "";
			case "hold":
				return Hold(parts.Length > 1 ? parts[1] : "", Number(parts, 2));
			case "tilt":
				Input.SetAcceleration(new Vector3(Number(parts, 1), 0, 0));
				return "";
			case "screen":
				return Screen();
			case "background":
				Engine.Background(Number(parts, 1));
				return "";
			default:
				return "error: unknown command: " + line.Trim() + "\n";
			}
		}
		catch (FormatException)
		{
			return "error: bad number in: " + line.Trim() + "\n";
		}
	}

	static float Number(string[] parts, int index)
	{
		if (index >= parts.Length)
			throw new FormatException();
		return float.Parse(parts[index], NumberStyles.Float, CultureInfo.InvariantCulture);
	}

	/// <summary>Runs frames for that much time, stopping early if the game quits.</summary>
	public static void Wait(float seconds)
	{
		int frames = Mathf.RoundToInt(seconds * 60f);
		for (int i = 0; i < frames && !Engine.QuitRequested; i++)
			Engine.Step();
	}

	static void Frames(int count)
	{
		for (int i = 0; i < count && !Engine.QuitRequested; i++)
			Engine.Step();
	}

	/// <summary>Presses the pointer at a screen point for a few frames, then lifts it.</summary>
	public static void Press(Vector3 screenPos)
	{
		Input.SetPointer(screenPos, true);
		Frames(TapDownFrames);
		Input.SetPointer(screenPos, false);
		Frames(TapUpFrames);
	}

	/// <summary>Taps the active object named name (or "a/b" path); its screen point comes from the
	/// camera that draws its layer.</summary>
	public static string Tap(string name)
	{
		GameObject go = FindTarget(name);
		if (go == null)
			return "error: nothing active named " + name + "\n";
		Vector3? point = ScreenPoint(go);
		if (point == null)
			return "error: no camera shows " + name + "\n";
		Press(point.Value);
		return "";
	}

	static string Hold(string keyName, float seconds)
	{
		KeyCode key;
		if (!Enum.TryParse<KeyCode>(keyName, true, out key))
			return "error: unknown key: " + keyName + "\n";
		Input.SetKey(key, true);
		Wait(Math.Max(seconds, 1f / 60f));
		Input.SetKey(key, false);
		Frames(1);
		return "";
	}

	/// <summary>The visible text, between markers, as the display would show it.</summary>
	public static string Screen()
	{
		StringBuilder sb = new StringBuilder();
		sb.Append("--- screen ---\n");
		foreach (string text in Engine.VisibleText())
			sb.Append(text).Append('\n');
		sb.Append("---\n");
		return sb.ToString();
	}

	/// <summary>The active object named name, or whose path ends in "a/b". Among several, one with
	/// an enabled collider wins, and the one made last (the newest dialog sits on top).</summary>
	public static GameObject FindTarget(string name)
	{
		string[] path = name.Split('/');
		GameObject best = null;
		bool bestHasCollider = false;
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType(typeof(Transform)))
		{
			GameObject go = t.gameObject;
			if (!go.activeInHierarchy || !PathMatches(t, path))
				continue;
			bool hasCollider = go.collider != null && go.collider.enabled;
			if (bestHasCollider && !hasCollider)
				continue;
			best = go;
			bestHasCollider = hasCollider;
		}
		return best;
	}

	static bool PathMatches(Transform t, string[] path)
	{
		for (int i = path.Length - 1; i >= 0; i--)
		{
			if (t == null || t.name != path[i])
				return false;
			t = t.parent;
		}
		return true;
	}

	/// <summary>Projects the object (its collider's centre if it has one) through the enabled camera
	/// whose culling mask holds its layer, highest depth first.</summary>
	public static Vector3? ScreenPoint(GameObject go)
	{
		Vector3 world = go.collider != null ? go.collider.bounds.center : go.transform.position;
		List<Camera> cameras = new List<Camera>();
		foreach (Camera c in UnityEngine.Object.FindObjectsOfType(typeof(Camera)))
		{
			if (c.enabled && c.gameObject.activeInHierarchy && (c.cullingMask & (1 << go.layer)) != 0)
				cameras.Add(c);
		}
		cameras.Sort(delegate (Camera a, Camera b) { return b.depth.CompareTo(a.depth); });
		foreach (Camera c in cameras)
		{
			Vector3 p = c.WorldToScreenPoint(world);
			if (p.z > 0)
				return new Vector3(p.x, p.y, 0);
		}
		return null;
	}
}
