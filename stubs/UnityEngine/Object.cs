// Plain stand-in of the Unity 4 scripting API: Object (identity, Unity's null rules, Destroy, Find).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSave = 4, NotEditable = 8, HideAndDontSave = 13 }

	public class Object
	{
		static int s_nextId;
		internal int m_id;
		internal bool m_destroyed;
		string m_name = "";

		public Object() { m_id = ++s_nextId; }

		public string name { get { return GetName(); } set { SetName(value); } }
		internal virtual string GetName() { return m_name; }
		internal virtual void SetName(string value) { m_name = value ?? ""; }

		public HideFlags hideFlags { get; set; }
		/// <summary>
		/// Ids count up from 1 for every object, unlike Unity, where objects made at run time get
		/// negative ids.
		/// </summary>
		public int GetInstanceID() { return m_id; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		// A destroyed object counts as null, as in Unity.
		internal static bool IsDead(Object o) { return (object)o == null || o.m_destroyed; }

		public static implicit operator bool(Object o) { return !IsDead(o); }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsDead(a), bn = IsDead(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object o)
		{
			if (o != null && !(o is Object)) return false;
			return this == (Object)o;
		}

		public override int GetHashCode() { return m_id; }

		internal Object CloneShallow() { Object o = (Object)MemberwiseClone(); o.m_id = ++s_nextId; o.m_destroyed = false; return o; }

		public static Object Instantiate(Object original) { return Cloner.Clone(original, false, Vector3.zero, Quaternion.identity); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, true, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, false, Vector3.zero, Quaternion.identity); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Clone(original, true, position, rotation); }

		// Destroyed at the end of the frame (or after t seconds of game time).
		public static void Destroy(Object obj, float t = 0f) { if (!IsDead(obj)) Engine.QueueDestroy(obj, t); }
		/// <summary>
		/// allowDestroyingAssets is ignored here; Unity refuses to destroy an asset unless it is
		/// true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) { if (!IsDead(obj)) Engine.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject g = target as GameObject;
			if ((object)g == null && target is Component) g = ((Component)target).gameObject;
			if (!IsDead(g)) g.m_dontDestroy = true;
		}

		// Unity 4: only objects active in the hierarchy are found.
		public static Object FindObjectOfType(Type type)
		{
			List<GameObject> all = Engine.s_objects;
			for (int i = 0; i < all.Count; i++)
			{
				GameObject g = all[i];
				if (g.m_destroyed || !g.IsLive) continue;
				if (type.IsInstanceOfType(g)) return g;
				List<Component> cs = g.m_components;
				for (int j = 0; j < cs.Count; j++)
					if (!cs[j].m_destroyed && type.IsInstanceOfType(cs[j])) return cs[j];
			}
			return null;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		// Every live scene object of the type, active or not (prefab assets excluded).
		public static Object[] FindObjectsOfType(Type type)
		{
			// Objects on inactive game objects are included here, unlike Unity 4, which leaves
			// them out; callers such as the physics step filter on activeInHierarchy themselves.
			List<Object> found = new List<Object>();
			List<GameObject> all = Engine.s_objects;
			for (int i = 0; i < all.Count; i++)
			{
				GameObject g = all[i];
				if (g.m_destroyed || g.m_asset) continue;
				if (type.IsInstanceOfType(g)) found.Add(g);
				List<Component> cs = g.m_components;
				for (int j = 0; j < cs.Count; j++)
					if (!cs[j].m_destroyed && type.IsInstanceOfType(cs[j])) found.Add(cs[j]);
			}
			Object[] result = (Object[])Array.CreateInstance(type.IsSubclassOf(typeof(Object)) || type == typeof(Object) ? type : typeof(Object), found.Count);
			for (int i = 0; i < found.Count; i++) result[i] = found[i];
			return result;
		}

		public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }
	}
}
