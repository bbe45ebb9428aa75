// Plain stand-in of the Unity 4 scripting API: coroutines and the yield instructions they wait on.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_seconds;
		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal IEnumerator m_routine;
		internal string m_name;
		internal bool m_done, m_stopped;
		internal Scheduler.Wait m_wait;
		internal double m_until;
		internal object m_waitOn;
		internal int m_lastFrame = -1, m_pass;
		internal List<Coroutine> m_waiters;

		internal Coroutine() { }
	}

	// Runs the coroutines as Unity does: the first step at once, then each one resumes at the point of the
	// frame that its yield asks for. Coroutines stop when their object is deactivated or destroyed.
	internal static class Scheduler
	{
		internal enum Wait { Frame, Seconds, Fixed, EndOfFrame, Routine, Www }

		static List<Coroutine> s_running = new List<Coroutine>();
		static int s_pass;

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
		{
			Coroutine c = new Coroutine();
			c.m_owner = owner;
			c.m_routine = routine;
			c.m_name = name;
			s_running.Add(c);
			Advance(c);
			return c;
		}

		static void Advance(Coroutine c)
		{
			while (true)
			{
				if (c.m_done || c.m_stopped) return;
				bool more;
				try { more = c.m_routine.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); c.m_stopped = true; return; }
				if (c.m_stopped) return;
				if (!more) { Finish(c); return; }
				c.m_lastFrame = Time.s_frameCount;
				c.m_pass = s_pass;
				object y = c.m_routine.Current;
				if (y == null) { c.m_wait = Wait.Frame; return; }
				WaitForSeconds ws = y as WaitForSeconds;
				if (ws != null) { c.m_wait = Wait.Seconds; c.m_until = Time.s_time + ws.m_seconds; return; }
				if (y is WaitForFixedUpdate) { c.m_wait = Wait.Fixed; return; }
				if (y is WaitForEndOfFrame) { c.m_wait = Wait.EndOfFrame; return; }
				if (y is WWW) { c.m_wait = Wait.Www; c.m_waitOn = y; return; }
				Coroutine other = y as Coroutine;
				if ((object)other == null && y is IEnumerator) other = Start(c.m_owner, (IEnumerator)y, null);
				if ((object)other != null)
				{
					if (other.m_done) continue;   // already finished: go on in the same step
					c.m_wait = Wait.Routine;
					if (other.m_waiters == null) other.m_waiters = new List<Coroutine>();
					other.m_waiters.Add(c);       // a stopped coroutine never wakes its waiters, as in Unity
					return;
				}
				c.m_wait = Wait.Frame;
			}
		}

		static void Finish(Coroutine c)
		{
			c.m_done = true;
			if (c.m_waiters == null) return;
			List<Coroutine> waiters = c.m_waiters;
			c.m_waiters = null;
			for (int i = 0; i < waiters.Count; i++) Advance(waiters[i]);
		}

		// Resumes the coroutines waiting for this point of the frame.
		internal static void Resume(Wait point)
		{
			int n = s_running.Count;
			int frame = Time.s_frameCount;
			int pass = ++s_pass;
			for (int i = 0; i < n; i++)
			{
				Coroutine c = s_running[i];
				if (c.m_done || c.m_stopped || c.m_pass == pass) continue;
				bool go;
				switch (c.m_wait)
				{
					case Wait.Frame: go = point == Wait.Frame && c.m_lastFrame < frame; break;
					case Wait.Seconds: go = point == Wait.Frame && c.m_lastFrame < frame && Time.s_time >= c.m_until - 1e-9; break;
					case Wait.Www: go = point == Wait.Frame && ((WWW)c.m_waitOn).isDone; break;
					case Wait.Fixed: go = point == Wait.Fixed; break;
					case Wait.EndOfFrame: go = point == Wait.EndOfFrame; break;
					default: go = false; break;
				}
				if (go) Advance(c);
			}
		}

		internal static void Stop(MonoBehaviour owner, string name)
		{
			for (int i = 0; i < s_running.Count; i++)
			{
				Coroutine c = s_running[i];
				if (ReferenceEquals(c.m_owner, owner) && (name == null || c.m_name == name)) c.m_stopped = true;
			}
		}

		internal static void Compact() { s_running.RemoveAll(c => c.m_done || c.m_stopped); }
		internal static void Clear() { foreach (Coroutine c in s_running) c.m_stopped = true; s_running.Clear(); }
	}
}
