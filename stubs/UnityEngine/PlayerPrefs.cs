// Plain stand-in of the Unity 4 scripting API: PlayerPrefs, kept in prefs.txt under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// PlayerPrefs values live in a dictionary that is read from prefs.txt on first use. Each
	/// SetInt, SetFloat or SetString, each DeleteKey that removes a key, and each DeleteAll
	/// rewrites the whole file at once through a temporary file. Unity instead keeps changes in
	/// memory until Save is called or the application quits.
	/// </summary>
	public sealed class PlayerPrefs
	{
		// One key a line: type (i, f or s), tab, key, tab, value; backslash, tab and line breaks escaped.
		static Dictionary<string, KeyValuePair<char, string>> s_data;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "prefs.txt"); } }

		static Dictionary<string, KeyValuePair<char, string>> Data
		{
			get
			{
				if (s_data != null) return s_data;
				s_data = new Dictionary<string, KeyValuePair<char, string>>();
				if (File.Exists(FilePath))
				{
					foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
					{
						string[] f = line.Split('\t');
						if (f.Length != 3 || f[0].Length != 1) continue;
						s_data[Unescape(f[1])] = new KeyValuePair<char, string>(f[0][0], Unescape(f[2]));
					}
				}
				return s_data;
			}
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			StringBuilder b = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c != '\\' || i + 1 >= s.Length) { b.Append(c); continue; }
				char n = s[++i];
				b.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
			}
			return b.ToString();
		}

		static void Set(string key, char type, string value)
		{
			Data[key] = new KeyValuePair<char, string>(type, value);
			Save();
		}

		static string Get(string key, char type)
		{
			KeyValuePair<char, string> e;
			return Data.TryGetValue(key, out e) && e.Key == type ? e.Value : null;
		}

		public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, 's', value ?? ""); }

		public static int GetInt(string key, int defaultValue = 0)
		{
			string v = Get(key, 'i');
			return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			string v = Get(key, 'f');
			return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture);
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return Get(key, 's') ?? defaultValue;
		}

		public static bool HasKey(string key) { return Data.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Data.Remove(key)) Save(); }
		public static void DeleteAll() { Data.Clear(); Save(); }

		public static void Save()
		{
			StringBuilder b = new StringBuilder();
			foreach (KeyValuePair<string, KeyValuePair<char, string>> e in Data)
				b.Append(e.Value.Key).Append('\t').Append(Escape(e.Key)).Append('\t').Append(Escape(e.Value.Value)).Append('\n');
			string tmp = FilePath + ".tmp";
			File.WriteAllText(tmp, b.ToString(), new UTF8Encoding(false));
			File.Move(tmp, FilePath, true);
		}

		// Forgets what was read, so the next access reads the file of the current data folder.
		internal static void Reload() { s_data = null; }
	}
}
