// Stand-in for UnityEngine.PlayerPrefs: int, float and string keys kept in one JSON file
// (prefs.json) in a folder that the host names.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		static string folder;

		/// The folder of the prefs file; a fresh temporary folder unless the host names one.
		public static string Folder
		{
			get
			{
				if (folder == null)
					folder = Path.Combine(Path.GetTempPath(), "playerprefs-" + Guid.NewGuid().ToString("N"));
				return folder;
			}
		}

		static string FilePath
		{
			get { return Path.Combine(Folder, "prefs.json"); }
		}

		/// Uses that folder, loading its file if there is one, else starting empty.
		public static void SetFolder(string dir)
		{
			folder = Path.GetFullPath(dir);
			Load();
		}

		/// Drops what is in memory and reads the file again (empty when there is none).
		public static void Load()
		{
			values.Clear();
			if (!File.Exists(FilePath))
				return;
			JObject o = JObject.Parse(File.ReadAllText(FilePath));
			foreach (JProperty p in o.Properties())
			{
				JToken v = p.Value;
				if (v.Type == JTokenType.Integer)
					values[p.Name] = v.Value<int>();
				else if (v.Type == JTokenType.Float)
					values[p.Name] = v.Value<float>();
				else if (v.Type == JTokenType.String)
					values[p.Name] = v.Value<string>();
			}
		}

		public static void Save()
		{
			Directory.CreateDirectory(Folder);
			JObject o = new JObject();
			foreach (KeyValuePair<string, object> p in values)
				o[p.Key] = p.Value is float f ? new JValue(f) : JToken.FromObject(p.Value);
			File.WriteAllText(FilePath, o.ToString(Formatting.Indented));
		}

		public static bool HasKey(string key)
		{
			return values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			values.Remove(key);
		}

		public static void SetInt(string key, int value)
		{
			values[key] = value;
		}

		public static void SetFloat(string key, float value)
		{
			values[key] = value;
		}

		public static void SetString(string key, string value)
		{
			values[key] = value ?? "";
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			return values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		}
	}
}
