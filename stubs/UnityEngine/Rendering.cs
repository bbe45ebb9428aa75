// Plain stand-in of the Unity 4 scripting API: renderers, materials, shaders, lights and render settings (nothing is drawn; state is kept).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Renderer, material, shader, light and settings state is kept in memory, and nothing is ever
	/// drawn. Blits, particle emission and lighting values have no visible effect, and renderer
	/// bounds come from the transform rather than from a mesh.
	/// </summary>
	public class Renderer : Component
	{
		bool _enabled = true;
		Material[] _sharedMaterials = new Material[0];
		// The per-renderer copy made by `material`; the engine-core's Instantiate clears this field on clones.
		Material _materialInstance;

		public bool enabled { get { return _enabled; } set { _enabled = value; } }

		public Material sharedMaterial
		{
			get { return _sharedMaterials.Length > 0 ? _sharedMaterials[0] : null; }
			set
			{
				if (_sharedMaterials.Length == 0) _sharedMaterials = new Material[1];
				else _sharedMaterials = (Material[])_sharedMaterials.Clone();
				_sharedMaterials[0] = value;
			}
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])_sharedMaterials.Clone(); }
			set { _sharedMaterials = value == null ? new Material[0] : (Material[])value.Clone(); }
		}

		// The first access copies the shared material into an instance owned by this renderer, which
		// then becomes its shared material too. With no material at all a default one is made.
		public Material material
		{
			get
			{
				Material shared = sharedMaterial;
				if (_materialInstance == null || !ReferenceEquals(shared, _materialInstance))
				{
					_materialInstance = shared != null ? new Material(shared) : new Material(Shader.Find("Diffuse"));
					_materialInstance.name = (shared != null ? shared.name : "Default-Diffuse") + " (Instance)";
					sharedMaterial = _materialInstance;
				}
				return _materialInstance;
			}
			set
			{
				sharedMaterial = value;
				_materialInstance = value;
			}
		}

		// World bounds: a unit box on the transform, or the text's extent for a text mesh.
		public Bounds bounds
		{
			get
			{
				Transform t = transform;
				Vector3 center = Vector3.zero, size = Vector3.one;
				TextMesh tm = GetComponent<TextMesh>();
				if (tm != null) tm.LocalExtent(out center, out size);
				return Bounds.FromOrientedBox(t.TransformPoint(center), t.rotation, Vector3.Scale(size, t.lossyScale));
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

		public Shader() { }
		Shader(string shaderName) { name = shaderName; }

		/// <summary>
		/// Always true here, whereas Unity reports false when the hardware cannot run the shader.
		/// </summary>
		public bool isSupported { get { return true; } }

		// Every shader name is known to the stand-in; the same name gives the same shader.
		public static Shader Find(string name)
		{
			Shader s;
			if (!found.TryGetValue(name, out s) || s == null)
			{
				s = new Shader(name);
				found[name] = s;
			}
			return s;
		}
	}

	public class Material : Object
	{
		Shader _shader;
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();

		public int renderQueue = -1;

		public Material(Shader shader)
		{
			_shader = shader;
			name = shader != null ? shader.name : "";
			colors["_Color"] = Color.white;
		}

		public Material(Material source)
		{
			_shader = source._shader;
			name = source.name;
			hideFlags = source.hideFlags;
			renderQueue = source.renderQueue;
			floats = new Dictionary<string, float>(source.floats);
			colors = new Dictionary<string, Color>(source.colors);
			textures = new Dictionary<string, Texture>(source.textures);
			offsets = new Dictionary<string, Vector2>(source.offsets);
			scales = new Dictionary<string, Vector2>(source.scales);
		}

		public Shader shader { get { return _shader; } set { _shader = value; } }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }

		/// <summary>
		/// Only properties that have been set on this material count here, plus the _Color that the
		/// shader constructor adds, whereas Unity checks the properties that the shader declares.
		/// </summary>
		public bool HasProperty(string propertyName)
		{
			return floats.ContainsKey(propertyName) || colors.ContainsKey(propertyName) || textures.ContainsKey(propertyName);
		}

		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
		public float GetFloat(string propertyName) { float v; return floats.TryGetValue(propertyName, out v) ? v : 0f; }
		public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
		public Color GetColor(string propertyName) { Color v; return colors.TryGetValue(propertyName, out v) ? v : new Color(0f, 0f, 0f, 0f); }
		public void SetTexture(string propertyName, Texture value) { textures[propertyName] = value; }
		public Texture GetTexture(string propertyName) { Texture v; return textures.TryGetValue(propertyName, out v) ? v : null; }
		public void SetTextureOffset(string propertyName, Vector2 value) { offsets[propertyName] = value; }
		public Vector2 GetTextureOffset(string propertyName) { Vector2 v; return offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero; }
		public void SetTextureScale(string propertyName, Vector2 value) { scales[propertyName] = value; }
		public Vector2 GetTextureScale(string propertyName) { Vector2 v; return scales.TryGetValue(propertyName, out v) ? v : Vector2.one; }
	}

	public class Light : Behaviour
	{
		public float intensity = 1f;
		public Color color = Color.white;
	}

	public class Projector : Behaviour
	{
	}

	// The legacy particle emitter: keeps whether it emits; no particles are simulated.
	public class ParticleEmitter : Component
	{
		bool _enabled = true;
		public bool enabled { get { return _enabled; } set { _enabled = value; } }
		public bool emit = true;
		/// <summary>
		/// Emit and ClearParticles have empty bodies here, whereas in Unity they spawn or remove
		/// particles.
		/// </summary>
		public void Emit() { }
		public void ClearParticles() { }
	}

	public static class Graphics
	{
		/// <summary>
		/// Every Blit overload does nothing here, whereas Unity copies source into dest, through
		/// the given material's shader when one is passed.
		/// </summary>
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { }
	}

	public static class RenderSettings
	{
		public static bool fog = false;
		public static Color fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
	}

	public static class QualitySettings
	{
		static readonly string[] levelNames = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		static int level = 2;

		public static string[] names { get { return (string[])levelNames.Clone(); } }
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = Mathf.Clamp(index, 0, levelNames.Length - 1); }
	}

	public sealed class LightmapData
	{
		public Texture2D lightmap;
		public Texture2D lightmapFar { get { return lightmap; } set { lightmap = value; } }
		public Texture2D lightmapNear;
	}

	public static class LightmapSettings
	{
		static LightmapData[] data = new LightmapData[0];
		public static LightmapData[] lightmaps
		{
			get { return (LightmapData[])data.Clone(); }
			set { data = value == null ? new LightmapData[0] : (LightmapData[])value.Clone(); }
		}
	}
}
