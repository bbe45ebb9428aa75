// Plain stand-in of the Unity 4 scripting API: Component, Behaviour and SendMessage by reflection.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public class Component : Object
	{
		internal GameObject m_go;

		public GameObject gameObject { get { return m_go; } }
		public Transform transform { get { return (object)m_go == null ? null : m_go.m_transform; } }
		public string tag { get { return m_go.tag; } set { m_go.tag = value; } }
		internal override string GetName() { return (object)m_go == null ? "" : m_go.name; }
		internal override void SetName(string value) { if ((object)m_go != null) m_go.name = value; }

		public Component GetComponent(Type type) { return m_go.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return m_go.GetComponent<T>(); }
		public Component GetComponent(string type) { return m_go.GetComponent(type); }
		public Component[] GetComponents(Type type) { return m_go.GetComponents(type); }
		public T[] GetComponents<T>() where T : Component { return m_go.GetComponents<T>(); }
		public Component GetComponentInChildren(Type type) { return m_go.GetComponentInChildren(type); }
		public T GetComponentInChildren<T>() where T : Component { return m_go.GetComponentInChildren<T>(); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return m_go.GetComponentsInChildren(type, includeInactive); }
		public T[] GetComponentsInChildren<T>() where T : Component { return m_go.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return m_go.GetComponentsInChildren<T>(includeInactive); }

		// ---- Unity 4 shortcuts ----
		public Renderer renderer { get { return m_go.renderer; } }
		public AudioSource audio { get { return m_go.audio; } }
		public Collider collider { get { return m_go.collider; } }
		public Rigidbody rigidbody { get { return m_go.rigidbody; } }
		public Camera camera { get { return m_go.camera; } }
		public Animation animation { get { return m_go.animation; } }
		public Light light { get { return m_go.light; } }
		public ParticleEmitter particleEmitter { get { return m_go.particleEmitter; } }

		// ---- messages ----
		public void SendMessage(string methodName) { m_go.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { m_go.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { m_go.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_go.SendMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName) { m_go.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, object parameter) { m_go.BroadcastMessage(methodName, parameter); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { m_go.BroadcastMessage(methodName, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { m_go.BroadcastMessage(methodName, parameter, options); }
		public void SendMessageUpwards(string methodName) { m_go.SendMessageUpwards(methodName); }
		public void SendMessageUpwards(string methodName, object value) { m_go.SendMessageUpwards(methodName, value); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { m_go.SendMessageUpwards(methodName, options); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { m_go.SendMessageUpwards(methodName, value, options); }
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				OnEnabledChanged();
			}
		}

		internal virtual void OnEnabledChanged() { }
	}

	// SendMessage, BroadcastMessage and SendMessageUpwards: every script on the (active) object that has
	// a method of that name gets it, private ones too; a method without parameter is called even when
	// the message carries a value.
	internal static class Messages
	{
		internal static void Send(GameObject g, string method, object value, bool hasValue, SendMessageOptions options, int mode)
		{
			// A destroyed object quietly receives nothing in this stub, while Unity throws a
			// MissingReferenceException when a destroyed GameObject is asked to send a message.
			if (Object.IsDead(g)) return;
			int received = 0;
			if (mode == 0) received = SendTo(g, method, value, hasValue);
			else if (mode == 1) received = Broadcast(g.m_transform, method, value, hasValue);
			else for (Transform t = g.m_transform; t != null; t = t.m_parent) received += SendTo(t.m_go, method, value, hasValue);
			if (received == 0 && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver!");
		}

		static int Broadcast(Transform t, string method, object value, bool hasValue)
		{
			int n = SendTo(t.m_go, method, value, hasValue);
			Transform[] children = t.m_children.ToArray();
			for (int i = 0; i < children.Length; i++) n += Broadcast(children[i], method, value, hasValue);
			return n;
		}

		static int SendTo(GameObject g, string method, object value, bool hasValue)
		{
			if (!g.IsLive) return 0;
			int received = 0;
			Component[] cs = g.m_components.ToArray();
			for (int i = 0; i < cs.Length; i++)
			{
				MonoBehaviour b = cs[i] as MonoBehaviour;
				if ((object)b == null || b.m_destroyed) continue;
				MethodInfo[] ms = ScriptInfo.Get(b.GetType()).Message(method);
				MethodInfo none = ms[0], one = ms[1];
				if (none == null && one == null) continue;
				received++;
				if (hasValue && one != null && Accepts(one, value))
					Engine.Call(b, one, new object[] { value });
				else if (none != null)
					Engine.Call(b, none, null);
				else if (!hasValue)
					Debug.LogError("Failed to call function " + method + " of class " + b.GetType().Name + "\nCalling function " + method + " with no parameters but the function requires 1.");
				else
					Debug.LogError("Failed to call function " + method + " of class " + b.GetType().Name + ": the parameter does not match.");
			}
			return received;
		}

		static bool Accepts(MethodInfo m, object value)
		{
			Type p = m.GetParameters()[0].ParameterType;
			return value == null ? !p.IsValueType || Nullable.GetUnderlyingType(p) != null : p.IsInstanceOfType(value);
		}
	}
}
