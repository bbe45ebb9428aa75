using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Small helpers that make objects as the engine would load them from a level: named game objects
/// in a hierarchy, their components, prefab templates and blank placeholders for missing art and
/// sound.
/// As a level file is read whole before any script wakes, a top object made here starts inactive,
/// so its scripts' public fields can be filled first; Activate() then wakes every such object at
/// once (the host calls it after each level's builder, so builders need not).
/// Prefab templates are kept under one prefab asset root ("Prefabs", Engine.MakePrefab: out of the
/// scene, kept across levels): a template itself stays active, runs nothing and is found by no
/// search, and Instantiate of it gives an active clone at the top of the level, as a prefab does.
/// Inside a class that has its own member named Build (the level builders), name this class through
/// an alias: `using B = Build;` then `B.Obj(...)`.
/// </summary>
public static class Build
{
	/// <summary>Layer of the 2D interface drawn by the "UICamera" (buttons, dialogs, HUD).</summary>
	public const int UILayer = 5;
	/// <summary>Layer of the title's 3D menu words, hit-tested through the main camera.</summary>
	public const int MenuLayer = 29;

	static GameObject prefabRoot;
	static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
	static readonly List<GameObject> pending = new List<GameObject>();

	/// <summary>A new game object, optionally under a parent at a local position. A child gets the
	/// local rotation and scale of a level file's saved one (identity, one), whatever its parent's.
	/// A top object starts inactive until Activate().</summary>
	public static GameObject Obj(string name, Transform parent = null, Vector3? localPos = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent;
			go.transform.localRotation = Quaternion.identity;
			go.transform.localScale = Vector3.one;
			go.layer = parent.gameObject.layer;
		}
		else
		{
			go.SetActive(false);
			pending.Add(go);
		}
		go.transform.localPosition = localPos ?? Vector3.zero;
		return go;
	}

	/// <summary>Keeps a top object inactive when Activate() runs (an object saved inactive).</summary>
	public static GameObject Inactive(GameObject go)
	{
		pending.Remove(go);
		go.SetActive(false);
		return go;
	}

	/// <summary>Wakes every top object made since the last call, in the order they were made.</summary>
	public static void Activate()
	{
		List<GameObject> list = new List<GameObject>(pending);
		pending.Clear();
		foreach (GameObject go in list)
		{
			if (go != null)
				Serialized(go);
		}
		foreach (GameObject go in list)
		{
			if (go != null && go.transform.parent == null)
				go.SetActive(true);
		}
	}

	/// <summary>A camera object. The interface camera of a level is orthographic, tagged "UICamera",
	/// draws only UILayer and looks down +z from z = -10 (so interface objects sit at z >= 0).</summary>
	public static Camera Cam(string name, Transform parent, Vector3 localPos, string tag, int cullingMask, float depth)
	{
		GameObject go = Obj(name, parent, localPos);
		go.tag = tag;
		Camera c = go.AddComponent<Camera>();
		c.cullingMask = cullingMask;
		c.depth = depth;
		return c;
	}

	/// <summary>The level's interface camera ("UI Camera", tag "UICamera"), orthographic with
	/// 1 unit = 100 pixels (the screen spans x -5.12..5.12, y -3.84..3.84), and under it the
	/// disabled full-screen "Input Blocker" collider that dialogs switch on (z = -1, in front of
	/// the interface, behind dialogs at z &lt; -1).</summary>
	public static Camera UICamera()
	{
		Camera c = Cam("UI Camera", null, new Vector3(0, 0, -10), "UICamera", 1 << UILayer, 10);
		c.gameObject.layer = UILayer;
		c.orthographic = true;
		c.orthographicSize = 3.84f;
		GameObject blocker = Obj("Input Blocker", c.transform, new Vector3(0, 0, 9));
		Box(blocker, new Vector3(20, 20, 0.1f)).enabled = false;
		return c;
	}

	/// <summary>A new game object holding one component of type T; returns the component.</summary>
	public static T Obj<T>(string name, Transform parent = null, Vector3? localPos = null) where T : Component
	{
		return Obj(name, parent, localPos).AddComponent<T>();
	}

	/// <summary>A text mesh object: TextMesh with a MeshRenderer and a blank material.</summary>
	public static TextMesh Text(string name, Transform parent, string text, Vector3? localPos = null)
	{
		GameObject go = Obj(name, parent, localPos);
		MeshRenderer r = go.AddComponent<MeshRenderer>();
		r.sharedMaterial = Mat(name);
		TextMesh tm = go.AddComponent<TextMesh>();
		tm.text = text;
		return tm;
	}

	/// <summary>A mesh renderer with a blank material of its own (stands for a model's look).</summary>
	public static MeshRenderer Rend(GameObject go)
	{
		MeshRenderer r = go.AddComponent<MeshRenderer>();
		r.sharedMaterial = Mat(go.name);
		return r;
	}

	/// <summary>A box collider of the given size (default one unit).</summary>
	public static BoxCollider Box(GameObject go, Vector3? size = null, Vector3? center = null, bool trigger = false)
	{
		BoxCollider c = go.AddComponent<BoxCollider>();
		c.size = size ?? Vector3.one;
		c.center = center ?? Vector3.zero;
		c.isTrigger = trigger;
		return c;
	}

	/// <summary>The prefab asset root under which prefab templates wait, kept across levels.</summary>
	public static Transform PrefabRoot
	{
		get
		{
			if (prefabRoot == null)
			{
				prefabRoot = Engine.MakePrefab(new GameObject("Prefabs"));
				prefabs.Clear();
			}
			return prefabRoot.transform;
		}
	}

	/// <summary>Makes a built object a prefab template: moved under the prefab asset root, where it
	/// is itself active (so clones of it are) but wakes nothing.</summary>
	public static GameObject Prefab(GameObject go)
	{
		go.transform.parent = PrefabRoot;
		pending.Remove(go);
		Serialized(go);
		go.SetActive(true);
		return go;
	}

	/// <summary>The template named key, made once by make (later levels reuse it, as an asset is).</summary>
	public static GameObject Prefab(string key, Func<GameObject> make)
	{
		Transform root = PrefabRoot;   // a new root (after an engine reset) forgets the old templates
		GameObject go;
		if (prefabs.TryGetValue(key, out go) && go != null)
			return go;
		go = Prefab(make());
		prefabs[key] = go;
		return go;
	}

	/// <summary>The component T of the template named key, made once by make.</summary>
	public static T Prefab<T>(string key, Func<GameObject> make) where T : Component
	{
		return Prefab(key, make).GetComponent<T>();
	}

	/// <summary>A silent audio clip of the given length.</summary>
	public static AudioClip Clip(string name, float seconds = 1f)
	{
		return new AudioClip(name, seconds);
	}

	/// <summary>Silent clips named name0, name1, ...</summary>
	public static AudioClip[] Clips(string name, int count, float seconds = 1f)
	{
		AudioClip[] clips = new AudioClip[count];
		for (int i = 0; i < count; i++)
			clips[i] = Clip(name + i, seconds);
		return clips;
	}

	/// <summary>A blank texture of the given size.</summary>
	public static Texture2D Tex(string name, int width = 4, int height = 4)
	{
		Texture2D t = new Texture2D(width, height);
		t.name = name;
		return t;
	}

	/// <summary>An audio crumb (the game's clip with pitch and volume) playing a silent clip.</summary>
	public static AudioCrumb Crumb(string name, float seconds = 1f)
	{
		AudioCrumb crumb = new AudioCrumb();
		crumb.clip = Clip(name, seconds);
		return crumb;
	}

	/// <summary>A blank material.</summary>
	public static Material Mat(string name = "Material")
	{
		Material m = new Material(Shader.Find("Diffuse"));
		m.name = name;
		return m;
	}

	/// <summary>Gives every script under go what a level file gives it: its serialized fields
	/// (public, or marked SerializeField) that are still null become "" for strings, empty arrays and
	/// lists, and new instances of serializable classes (such as AudioCrumb), as when loaded.</summary>
	public static void Serialized(GameObject go)
	{
		foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>(true))
			FillFields(mb, 0);
	}

	static void FillFields(object obj, int depth)
	{
		if (obj == null || depth > 7)
			return;
		for (Type t = obj.GetType(); t != null && t.Namespace != "UnityEngine" && t != typeof(object); t = t.BaseType)
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized)
					continue;
				if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false))
					continue;
				object value = f.GetValue(obj);
				Type ft = f.FieldType;
				if (ft == typeof(string))
				{
					if (value == null)
						f.SetValue(obj, "");
				}
				else if (ft.IsArray && ft.GetArrayRank() == 1)
				{
					Type et = ft.GetElementType();
					if (!SerializableType(et))
						continue;
					if (value == null)
						f.SetValue(obj, Array.CreateInstance(et, 0));
					else if (PlainClass(et))
					{
						Array a = (Array)value;
						for (int i = 0; i < a.Length; i++)
						{
							if (a.GetValue(i) == null)
								a.SetValue(Activator.CreateInstance(et), i);
							FillFields(a.GetValue(i), depth + 1);
						}
					}
				}
				else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
				{
					if (value == null && SerializableType(ft.GetGenericArguments()[0]))
						f.SetValue(obj, Activator.CreateInstance(ft));
				}
				else if (PlainClass(ft))
				{
					if (value == null)
					{
						value = Activator.CreateInstance(ft);
						f.SetValue(obj, value);
					}
					FillFields(value, depth + 1);
				}
			}
		}
	}

	/// <summary>A serializable class that is no engine object: made new when null.</summary>
	static bool PlainClass(Type t)
	{
		return t.IsClass && !t.IsAbstract && t.IsSerializable && !typeof(UnityEngine.Object).IsAssignableFrom(t)
			&& !typeof(Delegate).IsAssignableFrom(t) && t != typeof(string) && !t.IsArray && !t.IsGenericType
			&& t.GetConstructor(Type.EmptyTypes) != null;
	}

	static bool SerializableType(Type t)
	{
		return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(UnityEngine.Object).IsAssignableFrom(t)
			|| PlainClass(t) || (t.IsValueType && t.Namespace == "UnityEngine");
	}
}
