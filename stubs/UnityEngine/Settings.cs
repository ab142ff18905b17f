// Stand-in for the Unity engine, which is not rebuilt: player preferences (kept in PlayerPrefs.txt
// in the current folder), screen, quality, sound, time and application state.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public static class PlayerPrefs {
		internal static Dictionary<string, string> prefs;

		// Read at first use.
		private static Dictionary<string, string> Prefs () {
			if (prefs == null) {
				prefs = new Dictionary<string, string>();
				if (File.Exists("PlayerPrefs.txt")) {
					foreach (string line in File.ReadAllLines("PlayerPrefs.txt")) {
						string[] pair = line.Split('=', 2);
						prefs[pair[0]] = pair[1];
					}
				}
			}
			return prefs;
		}

		public static bool HasKey (string key) {
			return Prefs().ContainsKey(key);
		}

		public static string GetString (string key) {
			return GetString(key, string.Empty);
		}

		public static string GetString (string key, string defaultValue) {
			string value;
			return Prefs().TryGetValue(key, out value) ? value : defaultValue;
		}

		public static int GetInt (string key) {
			// Unity's GetInt gives the default for a key stored as a string. Here a stored value
			// that is not an integer makes int.Parse throw.
			return int.Parse(GetString(key, "0"));
		}

		public static void SetString (string key, string value) {
			Prefs()[key] = value;
		}

		public static void SetInt (string key, int value) {
			SetString(key, value.ToString());
		}

		public static void DeleteKey (string key) {
			Prefs().Remove(key);
		}

		public static void Save () {
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> pair in Prefs()) {
				lines.Add(pair.Key + "=" + pair.Value);
			}
			File.WriteAllLines("PlayerPrefs.txt", lines);
		}
	}

	public static class Screen {
		public static int width { get; private set; }
		public static int height { get; private set; }
		public static bool fullScreen;

		/// <summary>
		/// Unity applies a resolution change only after the current frame; here width and height
		/// change at once.
		/// </summary>
		public static void SetResolution (int width, int height, bool fullscreen) {
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}
	}

	public static class QualitySettings {
		public static string[] names = new string[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		internal static int level;

		public static void SetQualityLevel (int index) {
			level = index;
		}
	}

	public static class AudioListener {
		public static float volume;
	}

	public static class Time {
		public static float timeScale;
	}

	public static class Application {
		// The one scene there is.
		public static int loadedLevel { get { return 0; } }

		public static void LoadLevel (int index) {
			Engine.reload = true;
		}

		public static void Quit () {
			Engine.quit = true;
		}
	}
}
