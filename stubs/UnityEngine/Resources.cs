// Plain stand-in of the Unity 4 scripting API: Resources, serving what the host registered under a path.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Resources
	{
		static readonly Dictionary<string, Object> s_assets = new Dictionary<string, Object>();

		// Host side. A GameObject (or a component's object) becomes an asset: out of the scene.
		public static void Register(string path, Object obj)
		{
			s_assets[path] = obj;
			GameObject g = obj as GameObject;
			if ((object)g == null && obj is Component) g = ((Component)obj).gameObject;
			if ((object)g != null) Engine.MarkAsset(g);
		}

		public static Object Load(string path)
		{
			Object o;
			return s_assets.TryGetValue(path, out o) && !Object.IsDead(o) ? o : null;
		}

		// As Unity: a component type asked of a registered GameObject gives that component.
		public static Object Load(string path, Type systemTypeInstance)
		{
			Object o = Load(path);
			if ((object)o == null || systemTypeInstance.IsInstanceOfType(o)) return o;
			GameObject g = o as GameObject;
			if ((object)g == null && o is Component) g = ((Component)o).gameObject;
			if ((object)g == null) return null;
			if (systemTypeInstance == typeof(GameObject)) return g;
			return typeof(Component).IsAssignableFrom(systemTypeInstance) ? g.GetComponent(systemTypeInstance) : null;
		}

		public static void UnloadUnusedAssets() { }

		internal static void Clear() { s_assets.Clear(); }
	}
}
