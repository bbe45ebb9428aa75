// Plain stand-in of the Unity 4 scripting API: GameObject (components, tags, active state, Find, messages).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> m_components = new List<Component>();
		internal Transform m_transform;
		internal bool m_activeSelf = true;
		internal bool m_activeInHierarchy;   // active chain, prefab status ignored
		internal bool m_asset;               // inside a prefab asset (not in the scene)
		internal bool m_assetRoot;           // marked by Engine.MakePrefab or Resources.Register
		internal bool m_dontDestroy;
		string m_tag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			m_transform = new Transform();
			m_transform.m_go = this;
			m_components.Add(m_transform);
			m_activeInHierarchy = true;
			Engine.s_objects.Add(this);
		}

		// Shell used by Instantiate: no transform yet, not active until the clone is complete.
		internal GameObject(string name, bool bare)
		{
			this.name = name;
			Engine.s_objects.Add(this);
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string is stored as the tag here, unlike Unity, which rejects a tag that is not
		/// defined in the tag manager.
		/// </summary>
		public string tag { get { return m_tag; } set { m_tag = value; } }
		public int layer { get; set; }

		// Live = active in the hierarchy of the scene (prefab assets never are).
		internal bool IsLive { get { return m_activeInHierarchy && !m_asset && !m_destroyed; } }

		public bool activeSelf { get { return m_activeSelf; } }
		public bool activeInHierarchy { get { return IsLive; } }
		// Unity 4's obsolete "active": reads the hierarchy state, writes activeSelf.
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (m_destroyed || m_activeSelf == value) return;
			m_activeSelf = value;
			RefreshActive();
		}

		public void SetActiveRecursively(bool state)
		{
			if (m_destroyed) return;
			SetSelfRecursive(m_transform, state);
			RefreshActive();
		}

		static void SetSelfRecursive(Transform t, bool state)
		{
			t.m_go.m_activeSelf = state;
			for (int i = 0; i < t.m_children.Count; i++) SetSelfRecursive(t.m_children[i], state);
		}

		// Recomputes the active chain below this object and runs the lifecycle of what changed.
		internal void RefreshActive()
		{
			List<GameObject> changed = new List<GameObject>();
			Recompute(this, changed);
			for (int i = 0; i < changed.Count; i++)
			{
				GameObject g = changed[i];
				if (g.IsLive) Engine.OnBecameLive(g); else Engine.OnBecameDead(g);
			}
		}

		static void Recompute(GameObject g, List<GameObject> changed)
		{
			bool wasLive = g.IsLive;
			Transform p = g.m_transform.m_parent;
			if ((object)p == null) { g.m_activeInHierarchy = g.m_activeSelf; g.m_asset = g.m_assetRoot; }
			else { g.m_activeInHierarchy = g.m_activeSelf && p.m_go.m_activeInHierarchy; g.m_asset = g.m_assetRoot || p.m_go.m_asset; }
			if (g.IsLive != wasLive) changed.Add(g);
			List<Transform> ch = g.m_transform.m_children;
			for (int i = 0; i < ch.Count; i++) Recompute(ch[i].m_go, changed);
		}

		// ---- components ----

		public Component AddComponent(Type componentType) { return Engine.AddComponent(this, componentType); }
		public T AddComponent<T>() where T : Component { return (T)Engine.AddComponent(this, typeof(T)); }

		public Component GetComponent(Type type)
		{
			for (int i = 0; i < m_components.Count; i++)
			{
				Component c = m_components[i];
				if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
			}
			return null;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public Component GetComponent(string type)
		{
			for (int i = 0; i < m_components.Count; i++)
			{
				Component c = m_components[i];
				if (!c.m_destroyed && c.GetType().Name == type) return c;
			}
			return null;
		}

		public Component[] GetComponents(Type type)
		{
			List<Component> found = new List<Component>();
			Collect(this, type, found, false, false);
			return ToArray(found, type);
		}

		public T[] GetComponents<T>() where T : Component { return (T[])GetComponents(typeof(T)); }

		public Component GetComponentInChildren(Type type) { return FirstInChildren(m_transform, type); }
		public T GetComponentInChildren<T>() where T : Component { return (T)FirstInChildren(m_transform, typeof(T)); }

		static Component FirstInChildren(Transform t, Type type)
		{
			if (!t.m_go.m_activeInHierarchy) return null;
			Component c = t.m_go.GetComponent(type);
			if (c != null) return c;
			for (int i = 0; i < t.m_children.Count; i++)
			{
				c = FirstInChildren(t.m_children[i], type);
				if ((object)c != null) return c;
			}
			return null;
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			List<Component> found = new List<Component>();
			Collect(this, type, found, true, includeInactive);
			return ToArray(found, type);
		}

		public T[] GetComponentsInChildren<T>() where T : Component { return (T[])GetComponentsInChildren(typeof(T), false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return (T[])GetComponentsInChildren(typeof(T), includeInactive); }

		static void Collect(GameObject g, Type type, List<Component> found, bool recurse, bool includeInactive)
		{
			if (recurse && !includeInactive && !g.m_activeInHierarchy) return;
			for (int i = 0; i < g.m_components.Count; i++)
			{
				Component c = g.m_components[i];
				if (!c.m_destroyed && type.IsInstanceOfType(c)) found.Add(c);
			}
			if (!recurse) return;
			List<Transform> ch = g.m_transform.m_children;
			for (int i = 0; i < ch.Count; i++) Collect(ch[i].m_go, type, found, true, includeInactive);
		}

		static Component[] ToArray(List<Component> found, Type type)
		{
			Component[] a = (Component[])Array.CreateInstance(typeof(Component).IsAssignableFrom(type) ? type : typeof(Component), found.Count);
			for (int i = 0; i < found.Count; i++) a[i] = found[i];
			return a;
		}

		// ---- Unity 4 shortcuts ----
		public Renderer renderer { get { return (Renderer)GetComponent(typeof(Renderer)); } }
		public AudioSource audio { get { return (AudioSource)GetComponent(typeof(AudioSource)); } }
		public Collider collider { get { return (Collider)GetComponent(typeof(Collider)); } }
		public Rigidbody rigidbody { get { return (Rigidbody)GetComponent(typeof(Rigidbody)); } }
		public Camera camera { get { return (Camera)GetComponent(typeof(Camera)); } }
		public Animation animation { get { return (Animation)GetComponent(typeof(Animation)); } }
		public Light light { get { return (Light)GetComponent(typeof(Light)); } }
		public ParticleEmitter particleEmitter { get { return (ParticleEmitter)GetComponent(typeof(ParticleEmitter)); } }

		// ---- messages ----
		public void SendMessage(string methodName) { Messages.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver, 0); }
		public void SendMessage(string methodName, object value) { Messages.Send(this, methodName, value, true, SendMessageOptions.RequireReceiver, 0); }
		public void SendMessage(string methodName, SendMessageOptions options) { Messages.Send(this, methodName, null, false, options, 0); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Messages.Send(this, methodName, value, true, options, 0); }
		public void BroadcastMessage(string methodName) { Messages.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver, 1); }
		public void BroadcastMessage(string methodName, object parameter) { Messages.Send(this, methodName, parameter, true, SendMessageOptions.RequireReceiver, 1); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { Messages.Send(this, methodName, null, false, options, 1); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { Messages.Send(this, methodName, parameter, true, options, 1); }
		public void SendMessageUpwards(string methodName) { Messages.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver, 2); }
		public void SendMessageUpwards(string methodName, object value) { Messages.Send(this, methodName, value, true, SendMessageOptions.RequireReceiver, 2); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { Messages.Send(this, methodName, null, false, options, 2); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { Messages.Send(this, methodName, value, true, options, 2); }

		// ---- finding ----

		// By name, or by "a/b" path ("/a/b" starts at a root); only active objects are found.
		public static GameObject Find(string name)
		{
			List<GameObject> all = Engine.s_objects;
			if (name.IndexOf('/') < 0)
			{
				for (int i = 0; i < all.Count; i++)
					if (all[i].IsLive && all[i].name == name) return all[i];
				return null;
			}
			bool absolute = name.StartsWith("/");
			string path = absolute ? name.Substring(1) : name;
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			string rest = slash < 0 ? "" : path.Substring(slash + 1);
			for (int i = 0; i < all.Count; i++)
			{
				GameObject g = all[i];
				if (!g.IsLive || g.name != first || (absolute && g.m_transform.m_parent != null)) continue;
				Transform t = rest.Length == 0 ? g.m_transform : g.m_transform.Find(rest);
				if (t != null && t.m_go.IsLive) return t.m_go;
			}
			return null;
		}

		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

		/// <summary>
		/// A tag that is not defined simply matches nothing here and gives null, unlike Unity,
		/// which throws for an undefined tag.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			List<GameObject> all = Engine.s_objects;
			for (int i = 0; i < all.Count; i++)
				if (all[i].IsLive && all[i].m_tag == tag) return all[i];
			return null;
		}
	}
}
