// Stand-in for UnityEngine.PlayerPrefs (Unity engine core): key/value preferences kept in a JSON file.
// Path: PlayerPrefs.StoragePath, default env var PLAYERPREFS_PATH, else playerprefs.json in the current directory.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static readonly object gate = new object();
		static string storagePath;
		static Dictionary<string, object> values;

		/// <summary>The JSON file the prefs live in. Setting it drops the in-memory copy.</summary>
		public static string StoragePath
		{
			get
			{
				lock (gate)
				{
					if (storagePath == null)
					{
						string env = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH");
						storagePath = string.IsNullOrEmpty(env) ? Path.Combine(Directory.GetCurrentDirectory(), "playerprefs.json") : env;
					}
					return storagePath;
				}
			}
			set
			{
				lock (gate)
				{
					storagePath = value;
					values = null;
				}
			}
		}

		/// <summary>Forgets the in-memory copy (EngineLoop.Reset); the next access reads the file again.</summary>
		internal static void ClearCache()
		{
			lock (gate)
				values = null;
		}

		static Dictionary<string, object> Values
		{
			get
			{
				if (values == null)
					values = Read(StoragePath);
				return values;
			}
		}

		static Dictionary<string, object> Read(string path)
		{
			Dictionary<string, object> result = new Dictionary<string, object>();
			if (!File.Exists(path))
				return result;
			try
			{
				JObject root = JObject.Parse(File.ReadAllText(path));
				foreach (JProperty p in root.Properties())
				{
					switch (p.Value.Type)
					{
						case JTokenType.Integer:
							result[p.Name] = (int)(long)p.Value;
							break;
						case JTokenType.Float:
							result[p.Name] = (float)(double)p.Value;
							break;
						case JTokenType.String:
							result[p.Name] = (string)p.Value;
							break;
					}
				}
			}
			catch (Exception e)
			{
				Debug.LogError("PlayerPrefs: cannot read " + path + ": " + e.Message);
			}
			return result;
		}

		static void Write()
		{
			string path = StoragePath;
			JObject root = new JObject();
			foreach (KeyValuePair<string, object> kv in values)
				root[kv.Key] = JToken.FromObject(kv.Value);
			string dir = Path.GetDirectoryName(Path.GetFullPath(path));
			if (!string.IsNullOrEmpty(dir))
				Directory.CreateDirectory(dir);
			string tmp = path + ".tmp";
			File.WriteAllText(tmp, root.ToString(Formatting.Indented));
			File.Move(tmp, path, true);
		}

		static void Set(string key, object value)
		{
			lock (gate)
			{
				Values[key] = value;
				Write();
			}
		}

		static T Get<T>(string key, T defaultValue)
		{
			lock (gate)
			{
				object v;
				if (key != null && Values.TryGetValue(key, out v) && v is T)
					return (T)v;
				return defaultValue;
			}
		}

		public static void SetInt(string key, int value)
		{
			Set(key, value);
		}

		public static int GetInt(string key)
		{
			return Get(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			return Get(key, defaultValue);
		}

		public static void SetString(string key, string value)
		{
			Set(key, value ?? "");
		}

		public static string GetString(string key)
		{
			return Get(key, "");
		}

		public static string GetString(string key, string defaultValue)
		{
			return Get(key, defaultValue);
		}

		public static void DeleteAll()
		{
			lock (gate)
			{
				Values.Clear();
				Write();
			}
		}

		/// <summary>Every change is already written through; this writes the file again.</summary>
		public static void Save()
		{
			lock (gate)
			{
				if (values != null)
					Write();
			}
		}
	}
}
