// Plain stand-in of the Unity 4 scripting API: MonoBehaviour and the reflection cache of its messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_awoken, m_started, m_live;
		internal Action m_update, m_fixedUpdate, m_lateUpdate;
		ScriptInfo m_info;

		internal ScriptInfo Info { get { return m_info ?? (m_info = ScriptInfo.Get(GetType())); } }

		internal override void OnEnabledChanged() { Engine.RefreshLive(this); }

		public Coroutine StartCoroutine(IEnumerator routine) { return StartRoutine(routine, null); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo[] ms = Info.Message(methodName);
			MethodInfo m = value != null ? ms[3] ?? ms[2] : ms[2] ?? ms[3];
			if (m == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object routine = Engine.Call(this, m, m.GetParameters().Length == 1 ? new object[] { value } : null);
			return StartRoutine(routine as IEnumerator, methodName);
		}

		Coroutine StartRoutine(IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (m_destroyed || (object)m_go == null || !m_go.IsLive)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return Scheduler.Start(this, routine, methodName);
		}

		// Stops the coroutines of this script that were started by that method name.
		public void StopCoroutine(string methodName) { Scheduler.Stop(this, methodName); }
		public void StopAllCoroutines() { Scheduler.Stop(this, null); }

		public static void print(object message) { Debug.Log(message); }
	}

	// Per script type: the lifecycle methods and the methods looked up by name, private ones and those of
	// base scripts included (the most derived declaration wins).
	internal sealed class ScriptInfo
	{
		static readonly Dictionary<Type, ScriptInfo> s_cache = new Dictionary<Type, ScriptInfo>();
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		readonly Type m_type;
		readonly Dictionary<string, MethodInfo[]> m_byName = new Dictionary<string, MethodInfo[]>();
		internal MethodInfo Awake, Start, Update, FixedUpdate, LateUpdate, OnEnable, OnDisable, OnDestroy;
		internal MethodInfo OnLevelWasLoaded, OnApplicationPause, OnApplicationQuit;

		internal static ScriptInfo Get(Type t)
		{
			ScriptInfo info;
			if (!s_cache.TryGetValue(t, out info)) { info = new ScriptInfo(t); s_cache[t] = info; }
			return info;
		}

		ScriptInfo(Type t)
		{
			m_type = t;
			Awake = Find("Awake");
			Start = Find("Start");
			Update = FindVoid("Update");
			FixedUpdate = FindVoid("FixedUpdate");
			LateUpdate = FindVoid("LateUpdate");
			OnEnable = Find("OnEnable");
			OnDisable = Find("OnDisable");
			OnDestroy = Find("OnDestroy");
			OnLevelWasLoaded = Find("OnLevelWasLoaded", typeof(int)) ?? Find("OnLevelWasLoaded");
			OnApplicationPause = Find("OnApplicationPause", typeof(bool));
			OnApplicationQuit = Find("OnApplicationQuit");
		}

		MethodInfo Find(string name, params Type[] args)
		{
			for (Type t = m_type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo m = t.GetMethod(name, Flags, null, args, null);
				if (m != null && !m.IsGenericMethodDefinition) return m;
			}
			return null;
		}

		MethodInfo FindVoid(string name)
		{
			MethodInfo m = Find(name);
			return m != null && m.ReturnType == typeof(void) ? m : null;
		}

		// [0] no parameter, [1] one parameter, [2] coroutine without parameter, [3] coroutine with one.
		internal MethodInfo[] Message(string name)
		{
			MethodInfo[] ms;
			if (m_byName.TryGetValue(name, out ms)) return ms;
			ms = new MethodInfo[4];
			for (Type t = m_type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(Flags))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					int n = m.GetParameters().Length;
					if (n > 1) continue;
					if (ms[n] == null) ms[n] = m;
					if (typeof(IEnumerator).IsAssignableFrom(m.ReturnType) && ms[2 + n] == null) ms[2 + n] = m;
				}
			}
			m_byName[name] = ms;
			return ms;
		}
	}
}
