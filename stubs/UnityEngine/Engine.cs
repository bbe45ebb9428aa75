// Plain stand-in of the Unity 4 scripting API: the player loop and the host-facing Engine class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	// What the host calls: levels, frames, the visible text. Inside: the scene's objects and the player
	// loop at a fixed 1/60 s frame (Start, FixedUpdate, physics, Update, coroutines, LateUpdate, end of
	// frame: destroys and a pending level load).
	public static class Engine
	{
		internal static readonly List<GameObject> s_objects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();   // awoken scripts
		static List<MonoBehaviour> s_pendingStart = new List<MonoBehaviour>();
		static List<KeyValuePair<Object, double>> s_destroyQueue = new List<KeyValuePair<Object, double>>();
		static readonly Dictionary<string, Action> s_levels = new Dictionary<string, Action>();
		static readonly List<string> s_levelOrder = new List<string>();
		static string s_levelName = "";
		internal static int s_levelIndex = -1;
		static string s_pendingLevel;
		static bool s_loading, s_inStep, s_quitPending;

		// ---- host API ----

		// Levels are numbered in the order they are registered (Application.LoadLevel(int), loadedLevel).
		public static void RegisterLevel(string name, Action build)
		{
			if (!s_levels.ContainsKey(name)) s_levelOrder.Add(name);
			s_levels[name] = build;
		}

		// Loads at once (Application.LoadLevel waits for the end of the frame).
		public static void LoadLevel(string name) { DoLoadLevel(name); }

		public static string LoadedLevelName { get { return s_levelName; } }

		public static bool QuitRequested { get; private set; }

		// Makes a GameObject tree a prefab asset: out of the scene (no lifecycle, not found, not active in
		// the hierarchy, kept across levels) and its clones are active. Build its children after this call,
		// or inside a level builder.
		public static GameObject MakePrefab(GameObject root)
		{
			if (Object.IsDead(root)) return root;
			root.m_activeSelf = true;
			MarkAsset(root);
			return root;
		}

		internal static void MarkAsset(GameObject g)
		{
			g.m_assetRoot = true;
			g.RefreshActive();
		}

		public static void Step()
		{
			if (s_inStep) return;
			s_inStep = true;
			try
			{
				Time.Advance();
				Input.BeginFrame();
				RunStarts();
				FixedSteps();
				RunStarts();
				RunUpdates(1);
				Scheduler.Resume(Scheduler.Wait.Frame);
				RunUpdates(2);
				Scheduler.Resume(Scheduler.Wait.EndOfFrame);
				ProcessDestroys();
				if (s_quitPending) { s_quitPending = false; DoQuit(); }
				if (s_pendingLevel != null)
				{
					string level = s_pendingLevel;
					s_pendingLevel = null;
					DoLoadLevel(level);
				}
				Compact();
			}
			finally { s_inStep = false; }
		}

		// Steps until that much unscaled time has passed (or the game quits).
		public static void Run(float seconds)
		{
			int frames = (int)Math.Round(seconds / Time.Frame);
			for (int i = 0; i < frames && !QuitRequested; i++) Step();
		}

		// "name: text" of each non-empty text mesh whose object is active, whose renderer (if any) is enabled
		// and whose layer some enabled camera draws, in creation order.
		public static List<string> VisibleText()
		{
			List<string> lines = new List<string>();
			Object[] found = Object.FindObjectsOfType(typeof(TextMesh));
			Array.Sort(found, (a, b) => a.m_id.CompareTo(b.m_id));
			int drawn = 0;
			foreach (Camera c in Camera.allCameras) drawn |= c.cullingMask;
			foreach (TextMesh tm in found)
			{
				if (!tm.gameObject.IsLive || string.IsNullOrEmpty(tm.text) || (drawn & (1 << tm.gameObject.layer)) == 0) continue;
				Renderer r = tm.renderer;
				if ((object)r != null && !r.enabled) continue;
				lines.Add(tm.gameObject.name + ": " + tm.text);
			}
			return lines;
		}

		// The app goes to the background for that many seconds of the device's clock and comes back.
		public static void Background(float seconds)
		{
			Pause(true);
			Time.s_unscaled += seconds;
			Pause(false);
		}

		// OnApplicationPause(paused) to every script on an active object.
		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour b in s_behaviours.ToArray())
				if (!b.m_destroyed && b.m_go.IsLive && b.Info.OnApplicationPause != null)
					Call(b, b.Info.OnApplicationPause, new object[] { paused });
		}

		// For tests: everything destroyed, levels and registrations forgotten, clocks at 0, input released,
		// PlayerPrefs read again from the current GAME_DATA_PATH, Random seeded again.
		public static void Reset()
		{
			s_pendingLevel = null;
			s_quitPending = false;
			QuitRequested = false;
			foreach (GameObject g in s_objects.ToArray())
				if (!g.m_destroyed && (object)g.m_transform != null && (object)g.m_transform.m_parent == null) DestroyNow(g);
			foreach (GameObject g in s_objects) g.m_destroyed = true;
			s_objects.Clear();
			s_behaviours.Clear();
			s_pendingStart.Clear();
			s_destroyQueue.Clear();
			Scheduler.Clear();
			s_levels.Clear();
			s_levelOrder.Clear();
			s_levelName = "";
			s_levelIndex = -1;
			s_loading = false;
			Time.Reset();
			Input.Clear();
			Screen.Reset();
			Application.Reset();
			PlayerPrefs.Reload();
			Random.Reseed();
			Resources.Clear();
		}

		// ---- levels and quitting ----

		internal static string LevelName(int index) { return index >= 0 && index < s_levelOrder.Count ? s_levelOrder[index] : "#" + index; }

		internal static void RequestLevel(string name) { s_pendingLevel = name; }

		internal static void RequestQuit()
		{
			QuitRequested = true;
			if (s_inStep) s_quitPending = true; else DoQuit();
		}

		static void DoQuit()
		{
			foreach (MonoBehaviour b in s_behaviours.ToArray())
				if (!b.m_destroyed && b.m_go.IsLive && b.Info.OnApplicationQuit != null)
					Call(b, b.Info.OnApplicationQuit, null);
		}

		static void DoLoadLevel(string name)
		{
			int index = s_levelOrder.IndexOf(name);
			if (index < 0)
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			bool first = s_levelIndex < 0;
			foreach (GameObject g in s_objects.ToArray())
				if (!g.m_destroyed && (object)g.m_transform.m_parent == null && !g.m_dontDestroy && !g.m_asset) DestroyNow(g);
			Compact();
			s_levelName = name;
			s_levelIndex = index;
			Time.s_levelLoadTime = Time.s_time;
			s_loading = true;
			try { s_levels[name](); }
			catch (Exception e) { Debug.LogException(e); }
			finally { s_loading = false; }
			foreach (GameObject g in s_objects.ToArray())
				if (g.IsLive) OnBecameLive(g);
			if (first) return;   // as Unity, not sent for the first level
			foreach (MonoBehaviour b in s_behaviours.ToArray())
			{
				MethodInfo m = b.Info.OnLevelWasLoaded;
				if (m != null && !b.m_destroyed && b.m_go.IsLive)
					Call(b, m, m.GetParameters().Length == 1 ? new object[] { index } : null);
			}
		}

		// ---- components and their lifecycle ----

		internal static Component AddComponent(GameObject g, Type t)
		{
			if (Object.IsDead(g)) return null;
			if (t == null || !typeof(Component).IsAssignableFrom(t) || t.IsAbstract || t == typeof(Transform) || t == typeof(Component))
			{
				Debug.LogError("AddComponent asking for invalid type " + t);
				return null;
			}
			foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type req in new Type[] { r.m_Type0, r.m_Type1, r.m_Type2 })
					if (req != null && (object)g.GetComponent(req) == null) AddComponent(g, req);
			Component c;
			try { c = (Component)Activator.CreateInstance(t, true); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
			c.m_go = g;
			g.m_components.Add(c);
			MonoBehaviour b = c as MonoBehaviour;
			if ((object)b != null && g.IsLive && !s_loading)
			{
				Awaken(b);
				RefreshLive(b);
			}
			return c;
		}

		internal static void OnBecameLive(GameObject g)
		{
			if (s_loading) return;   // the level's objects wake up together once the host has built them
			foreach (Component c in g.m_components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if ((object)b == null) continue;
				if (!g.IsLive) return;
				Awaken(b);
				RefreshLive(b);
			}
		}

		internal static void OnBecameDead(GameObject g)
		{
			foreach (Component c in g.m_components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if ((object)b == null) continue;
				RefreshLive(b);
				Scheduler.Stop(b, null);
			}
		}

		static void Awaken(MonoBehaviour b)
		{
			if (b.m_awoken || b.m_destroyed) return;
			b.m_awoken = true;
			ScriptInfo info = b.Info;
			b.m_update = Bind(b, info.Update);
			b.m_fixedUpdate = Bind(b, info.FixedUpdate);
			b.m_lateUpdate = Bind(b, info.LateUpdate);
			s_behaviours.Add(b);
			s_pendingStart.Add(b);
			Call(b, info.Awake, null);
		}

		static Action Bind(MonoBehaviour b, MethodInfo m) { return m == null ? null : (Action)Delegate.CreateDelegate(typeof(Action), b, m); }

		// OnEnable / OnDisable when "enabled and on an active object" changes.
		internal static void RefreshLive(MonoBehaviour b)
		{
			bool live = b.m_awoken && !b.m_destroyed && b.m_enabled && (object)b.m_go != null && b.m_go.IsLive;
			if (live == b.m_live) return;
			b.m_live = live;
			Call(b, live ? b.Info.OnEnable : b.Info.OnDisable, null);
		}

		// Calls a script method; an exception is logged and the game goes on, as in Unity.
		internal static object Call(MonoBehaviour b, MethodInfo m, object[] args)
		{
			if (m == null) return null;
			try { return m.Invoke(b, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (Exception e) { Debug.LogException(e); }
			return null;
		}

		// ---- the frame ----

		static void RunStarts()
		{
			if (s_pendingStart.Count == 0) return;
			List<MonoBehaviour> list = s_pendingStart, waiting = new List<MonoBehaviour>();
			s_pendingStart = new List<MonoBehaviour>();
			foreach (MonoBehaviour b in list)
			{
				if (b.m_destroyed || b.m_started) continue;
				if (!b.m_live) { waiting.Add(b); continue; }
				b.m_started = true;
				IEnumerator routine = Call(b, b.Info.Start, null) as IEnumerator;
				if (routine != null && !b.m_destroyed && b.m_go.IsLive) Scheduler.Start(b, routine, null);
			}
			s_pendingStart.InsertRange(0, waiting);
		}

		static void FixedSteps()
		{
			int steps = 0;
			while (Time.s_fixedTime + Time.fixedDeltaTime <= Time.s_time + 1e-7)
			{
				if (++steps > 20) { Time.s_fixedTime = Time.s_time; break; }
				float dt = Time.fixedDeltaTime;
				Time.s_fixedTime += dt;
				Time.s_inFixed = true;
				try
				{
					RunUpdates(0);
					try { Physics.Step(dt); }
					catch (Exception e) { Debug.LogException(e); }
					Scheduler.Resume(Scheduler.Wait.Fixed);
				}
				finally { Time.s_inFixed = false; }
			}
		}

		// 0 FixedUpdate, 1 Update, 2 LateUpdate: started scripts that are enabled on active objects.
		static void RunUpdates(int which)
		{
			int n = s_behaviours.Count;
			for (int i = 0; i < n; i++)
			{
				MonoBehaviour b = s_behaviours[i];
				Action a = which == 0 ? b.m_fixedUpdate : which == 1 ? b.m_update : b.m_lateUpdate;
				if (a == null || !b.m_live || !b.m_started) continue;
				try { a(); }
				catch (Exception e) { Debug.LogException(e); }
			}
		}

		static void Compact()
		{
			s_objects.RemoveAll(g => g.m_destroyed);
			s_behaviours.RemoveAll(b => b.m_destroyed);
			Scheduler.Compact();
		}

		// ---- destroying ----

		internal static void QueueDestroy(Object o, float delay)
		{
			s_destroyQueue.Add(new KeyValuePair<Object, double>(o, Time.s_time + delay));
		}

		static void ProcessDestroys()
		{
			for (int round = 0; round < 100 && s_destroyQueue.Count > 0; round++)
			{
				List<Object> due = new List<Object>();
				List<KeyValuePair<Object, double>> keep = new List<KeyValuePair<Object, double>>();
				foreach (KeyValuePair<Object, double> e in s_destroyQueue)
					if (e.Value <= Time.s_time + 1e-9) due.Add(e.Key); else keep.Add(e);
				if (due.Count == 0) return;
				s_destroyQueue = keep;
				foreach (Object o in due) DestroyNow(o);
			}
		}

		internal static void Gather(Transform t, List<GameObject> list)
		{
			list.Add(t.m_go);
			for (int i = 0; i < t.m_children.Count; i++) Gather(t.m_children[i], list);
		}

		// OnDisable, then OnDestroy (for what woke up), then the objects count as null.
		internal static void DestroyNow(Object o)
		{
			if (Object.IsDead(o)) return;
			GameObject g = o as GameObject;
			Component c = o as Component;
			if ((object)g != null)
			{
				List<GameObject> gos = new List<GameObject>();
				Gather(g.m_transform, gos);
				List<MonoBehaviour> scripts = new List<MonoBehaviour>();
				foreach (GameObject x in gos)
					foreach (Component k in x.m_components)
						if (k is MonoBehaviour) scripts.Add((MonoBehaviour)k);
				foreach (MonoBehaviour b in scripts) Disable(b);
				foreach (MonoBehaviour b in scripts) Finish(b);
				foreach (GameObject x in gos)
				{
					foreach (Component k in x.m_components) k.m_destroyed = true;
					x.m_destroyed = true;
					x.m_activeInHierarchy = false;
				}
				Transform p = g.m_transform.m_parent;
				if ((object)p != null) { p.m_children.Remove(g.m_transform); g.m_transform.m_parent = null; }
			}
			else if ((object)c != null)
			{
				if (c is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
				MonoBehaviour b = c as MonoBehaviour;
				if ((object)b != null) { Disable(b); Finish(b); }
				c.m_destroyed = true;
				if ((object)c.m_go != null) c.m_go.m_components.Remove(c);
			}
			else o.m_destroyed = true;
		}

		static void Disable(MonoBehaviour b)
		{
			if (!b.m_live) return;
			b.m_live = false;
			Call(b, b.Info.OnDisable, null);
		}

		static void Finish(MonoBehaviour b)
		{
			Scheduler.Stop(b, null);
			if (b.m_awoken && !b.m_destroyed) Call(b, b.Info.OnDestroy, null);
			Scheduler.Stop(b, null);
			b.m_destroyed = true;
		}
	}
}
