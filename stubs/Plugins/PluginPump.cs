// Shared by the plug-in stand-ins in this folder (no outside plug-in of its own): a hidden
// main-thread pump. The plug-ins answer later, as the services they stand in for do; their
// answers are queued here (from the game's thread or from a socket thread) and raised inside this
// pump's Update, on the thread that runs the frames.
using System;
using System.Collections.Generic;
using UnityEngine;

public class PluginPump : MonoBehaviour
{
	class Pending
	{
		public int frame;
		public float due;
		public Action action;
	}

	static readonly object gate = new object();
	static readonly List<Pending> pending = new List<Pending>();
	static int frame;
	static PluginPump pump;

	// Set on the plug-ins' own threads: they may queue work but never touch the scene.
	[ThreadStatic] static bool onWorker;

	internal static void MarkWorkerThread()
	{
		onWorker = true;
	}

	// Creates the pump object on first use; only ever called on the game's thread.
	internal static void Ensure()
	{
		if (onWorker || pump != null)
			return;
		GameObject go = new GameObject("PluginPump");
		UnityEngine.Object.DontDestroyOnLoad(go);
		pump = go.AddComponent<PluginPump>();
	}

	// Runs the action in the pump's Update of a later frame.
	internal static void Post(Action action)
	{
		Ensure();
		lock (gate)
			pending.Add(new Pending { frame = frame, due = -1.0f, action = action });
	}

	// Runs the action once this many seconds have passed (unscaled time).
	internal static void After(float seconds, Action action)
	{
		Ensure();
		float due = Time.realtimeSinceStartup + seconds;
		lock (gate)
			pending.Add(new Pending { frame = frame, due = due, action = action });
	}

	void Update()
	{
		GPGMultiplayer.Pace();
		float now = Time.realtimeSinceStartup;
		List<Action> ready = new List<Action>();
		lock (gate)
		{
			for (int i = 0; i < pending.Count; i++)
			{
				Pending p = pending[i];
				bool isDue = p.due < 0.0f ? p.frame < frame : p.due <= now;
				if (isDue)
				{
					ready.Add(p.action);
					pending.RemoveAt(i);
					i--;
				}
			}
		}
		for (int i = 0; i < ready.Count; i++)
		{
			try
			{
				ready[i]();
			}
			catch (Exception e)
			{
				Debug.Log("plug-in event handler failed: " + e);
			}
		}
	}

	void LateUpdate()
	{
		lock (gate)
			frame++;
	}
}
