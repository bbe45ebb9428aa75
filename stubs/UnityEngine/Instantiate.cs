// Plain stand-in of the Unity 4 scripting API: Instantiate, deep copies of object trees.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	// Copies a GameObject tree with its components. Fields that point inside the original tree point
	// inside the copy. Scripts get what Unity serializes (public or [SerializeField] fields of
	// serializable types; other fields keep what the constructor gives); the engine's own components
	// get all their fields, except a renderer's material instance.
	internal static class Cloner
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();
		static readonly Dictionary<Type, bool> s_serializable = new Dictionary<Type, bool>();

		internal static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if (Object.IsDead(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcRoot = original as GameObject;
			if ((object)srcRoot == null && original is Component) srcRoot = ((Component)original).m_go;
			if ((object)srcRoot == null)
			{
				Object copy = original.CloneShallow();
				copy.name = original.name + "(Clone)";
				return copy;
			}

			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<GameObject> gos = new List<GameObject>();
			Engine.Gather(srcRoot.m_transform, gos);
			List<Component> sources = new List<Component>();
			foreach (GameObject g in gos)
			{
				GameObject ng = new GameObject(g.name, true);
				ng.tag = g.tag;
				ng.layer = g.layer;
				ng.hideFlags = g.hideFlags;
				ng.m_activeSelf = g.m_activeSelf;
				map[g] = ng;
				Transform t = g.m_transform, nt = new Transform();
				nt.m_go = ng;
				nt.m_localPosition = t.m_localPosition;
				nt.m_localRotation = t.m_localRotation;
				nt.m_localScale = t.m_localScale;
				ng.m_transform = nt;
				map[t] = nt;
				if (!ReferenceEquals(g, srcRoot))
				{
					nt.m_parent = (Transform)map[t.m_parent];
					nt.m_parent.m_children.Add(nt);
				}
				foreach (Component c in g.m_components)
				{
					if (c.m_destroyed) continue;
					if (ReferenceEquals(c, t)) { ng.m_components.Add(nt); continue; }
					Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
					nc.m_go = ng;
					ng.m_components.Add(nc);
					map[c] = nc;
					sources.Add(c);
				}
			}

			GameObject root = (GameObject)map[srcRoot];
			root.name = srcRoot.name + "(Clone)";
			Transform rt = root.m_transform;
			rt.m_localPosition = place ? position : srcRoot.m_transform.position;
			rt.m_localRotation = place ? rotation : srcRoot.m_transform.rotation;

			foreach (Component c in sources)
			{
				Component nc = (Component)map[c];
				nc.hideFlags = c.hideFlags;
				if (c is Behaviour) ((Behaviour)nc).m_enabled = ((Behaviour)c).m_enabled;
				foreach (FieldInfo f in FieldsOf(c.GetType()))
					f.SetValue(nc, Copy(f, f.GetValue(c), map, 0));
			}

			root.RefreshActive();   // Awake and OnEnable of the copy (deferred while the host builds a level)
			return (Object)map[original];
		}

		static FieldInfo[] FieldsOf(Type type)
		{
			FieldInfo[] result;
			if (s_fields.TryGetValue(type, out result)) return result;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				AddFields(t, list);
			result = list.ToArray();
			s_fields[type] = result;
			return result;
		}

		static void AddFields(Type t, List<FieldInfo> list)
		{
			bool engine = t.Namespace == "UnityEngine";
			foreach (FieldInfo f in t.GetFields(Flags))
			{
				if (f.IsLiteral) continue;
				if (engine)
				{
					if (f.Name != "_materialInstance" && !typeof(Delegate).IsAssignableFrom(f.FieldType)) list.Add(f);
				}
				else if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
					&& IsSerializable(f.FieldType))
					list.Add(f);
			}
		}

		// Unity's rule for what a script field may hold to be serialized.
		static bool IsSerializable(Type t)
		{
			bool r;
			if (s_serializable.TryGetValue(t, out r)) return r;
			s_serializable[t] = false;   // guards recursion
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) r = true;
			else if (t.IsArray) r = t.GetArrayRank() == 1 && IsElement(t.GetElementType());
			else if (IsList(t)) r = IsElement(t.GetGenericArguments()[0]);
			else if (t.IsGenericType || t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t)) r = false;
			else if (t.Namespace == "UnityEngine") r = true;
			else if (t.Namespace != null && (t.Namespace == "System" || t.Namespace.StartsWith("System."))) r = false;
			else r = (t.Attributes & TypeAttributes.Serializable) != 0;
			s_serializable[t] = r;
			return r;
		}

		static bool IsElement(Type e) { return !e.IsArray && !IsList(e) && IsSerializable(e); }
		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		// A script's serialized field comes back from Unity's serialization never null: "" for a string,
		// an empty array or list, a new instance of a serializable class.
		static object Copy(FieldInfo f, object v, Dictionary<object, object> map, int depth)
		{
			if (v != null || f.DeclaringType.Namespace == "UnityEngine") return CopyValue(v, map, depth);
			Type t = f.FieldType;
			if (t == typeof(string)) return "";
			if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
			if (IsList(t)) return Activator.CreateInstance(t);
			if (t.IsClass && !typeof(Object).IsAssignableFrom(t) && depth < 7
				&& t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				return Activator.CreateInstance(t, true);
			return null;
		}

		static object CopyValue(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null) return null;
			object done;
			if (v is Object) return map.TryGetValue(v, out done) ? done : v;
			Type t = v.GetType();
			if (t.IsValueType || v is string || v is Delegate || v is Type || depth > 10) return v;
			if (map.TryGetValue(v, out done)) return done;
			Array a = v as Array;
			if (a != null)
			{
				if (a.Rank != 1) return v;
				Array na = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = na;
				for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return na;
			}
			if (t.IsGenericType)
			{
				Type def = t.GetGenericTypeDefinition();
				if (def == typeof(List<>))
				{
					IList list = (IList)v, nl = (IList)Activator.CreateInstance(t, list.Count);
					map[v] = nl;
					foreach (object item in list) nl.Add(CopyValue(item, map, depth + 1));
					return nl;
				}
				if (def == typeof(Dictionary<,>))
				{
					IDictionary d = (IDictionary)v, nd = (IDictionary)Activator.CreateInstance(t);
					map[v] = nd;
					foreach (DictionaryEntry e in d) nd[CopyValue(e.Key, map, depth + 1)] = CopyValue(e.Value, map, depth + 1);
					return nd;
				}
				return v;
			}
			bool engine = t.Namespace == "UnityEngine";
			if (!engine && !IsSerializable(t)) return v;
			object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
			// Recording the copy before its fields are filled stops endless recursion on cycles
			// and lets every later reference to the same object reuse it, so shared instances stay
			// shared in the clone; Unity serializes plain serializable classes inline, so each
			// reference there gets its own copy.
			map[v] = copy;
			for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
			{
				bool be = bt.Namespace == "UnityEngine";
				foreach (FieldInfo f in bt.GetFields(Flags))
				{
					if (f.IsLiteral) continue;
					if (!be && (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || !IsSerializable(f.FieldType))) continue;
					f.SetValue(copy, Copy(f, f.GetValue(v), map, depth + 1));
				}
			}
			return copy;
		}
	}
}
