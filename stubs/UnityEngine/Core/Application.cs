// Stand-in for UnityEngine.Application and UnityEngine.RuntimePlatform (Unity engine core):
// the player as seen by scripts: version, platform, language, level loading, URL opening and quit.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		Android = 11
	}

	public static class Application
	{
		/// <summary>The app version: env var UNITY_APP_VERSION, else "1.0".</summary>
		public static string version
		{
			get
			{
				string v = Environment.GetEnvironmentVariable("UNITY_APP_VERSION");
				return string.IsNullOrEmpty(v) ? "1.0" : v;
			}
		}

		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.Android; }
		}

		public static bool isEditor
		{
			get { return false; }
		}

		/// <summary>The machine's UI language, English when it is not one of the known ones.</summary>
		public static SystemLanguage systemLanguage
		{
			get
			{
				switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
				{
					case "be": return SystemLanguage.Belarusian;
					case "nl": return SystemLanguage.Dutch;
					case "fr": return SystemLanguage.French;
					case "de": return SystemLanguage.German;
					case "it": return SystemLanguage.Italian;
					case "pl": return SystemLanguage.Polish;
					case "pt": return SystemLanguage.Portuguese;
					case "ro": return SystemLanguage.Romanian;
					case "ru": return SystemLanguage.Russian;
					case "es": return SystemLanguage.Spanish;
					case "uk": return SystemLanguage.Ukrainian;
					default: return SystemLanguage.English;
				}
			}
		}

		/// <summary>A writable folder for the app's files: env var UNITY_PERSISTENT_DATA_PATH, else "persistentData"
		/// beside the PlayerPrefs file (so a test that moves the prefs moves this too).</summary>
		public static string persistentDataPath
		{
			get
			{
				string env = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				if (!string.IsNullOrEmpty(env))
					return env;
				string prefsDir = Path.GetDirectoryName(Path.GetFullPath(PlayerPrefs.StoragePath));
				return Path.Combine(prefsDir, "persistentData");
			}
		}

		public static string loadedLevelName
		{
			get { return SceneRegistry.ActiveName; }
		}

		public static void LoadLevel(string name)
		{
			SceneRegistry.RequestLoad(name);
		}

		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			return SceneRegistry.RequestLoadAsync(levelName);
		}

		/// <summary>No browser here: the URL is logged.</summary>
		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL: " + url);
		}

		/// <summary>Sends OnApplicationQuit; the host decides when its loop ends.</summary>
		public static void Quit()
		{
			Debug.Log("Application.Quit");
			EngineLoop.Quit();
		}
	}
}
