// Stand-in for the Unity engine's player loop, which is not rebuilt: it runs the scene's
// behaviours frame by frame, prints a text screen after each frame, and takes one typed command
// a frame in place of mouse, keyboard and physics (see DESIGN.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		public static List<GameObject> objects = new List<GameObject>();
		internal static List<string> screen = new List<string>();
		internal static string copyId;
		internal static bool quit, reload;
		internal static KeyCode key;
		internal static string value;
		private static string command, pending, target;
		private static int index, seen, button, frame;
		private static Dictionary<string, string> messages = new Dictionary<string, string> {
			{ "mousedown", "OnMouseDown" }, { "mouseup", "OnMouseUp" }, { "enter", "OnTriggerEnter" }, { "exit", "OnTriggerExit" }
		};

		public static void Run (Action loadScene, TextReader input, TextWriter output) {
			objects.Clear();
			copyId = Guid.NewGuid().ToString("N");
			quit = false;
			frame = 0;
			Screen.SetResolution(1280, 720, true);
			QualitySettings.SetQualityLevel(0);
			AudioListener.volume = 1;
			Time.timeScale = 1;
			Network.isServer = false;
			Network.isClient = false;
			PlayerPrefs.prefs = null;
			loadScene();
			Frame(loadScene, output);
			string line;
			while (!quit && (line = input.ReadLine()) != null && line != "quit") {
				Parse(line);
				Frame(loadScene, output);
			}
		}

		private static void Parse (string line) {
			command = line;
			value = line;
			pending = Word(ref value);
			target = value;
			value = string.Empty;
			index = 1;
			seen = 0;
			if (pending == "type" || pending == "select" || pending == "slide" || pending == "enter" || pending == "exit") {
				value = target;
				target = Word(ref value);
				int.TryParse(target, out index);
			} else if (pending == "click" || pending == "rclick") {
				button = pending == "rclick" ? 1 : 0;
				pending = "click";
				int mark = target.LastIndexOf('#');
				if (mark > 0) {
					int.TryParse(target.Substring(mark + 1), out index);
					target = target.Substring(0, mark);
				}
			} else if ((pending == "key" && Enum.TryParse(target, out key)) || pending == string.Empty || pending == "frame") {
				pending = null;
			}
		}

		private static string Word (ref string text) {
			int space = text.IndexOf(' ');
			string word = space < 0 ? text : text.Substring(0, space);
			text = space < 0 ? string.Empty : text.Substring(space + 1);
			return word;
		}

		// Start, then the typed mouse or trigger message, then Update, then one OnGUI pass.
		private static void Frame (Action loadScene, TextWriter output) {
			frame++;
			screen.Clear();
			List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
			foreach (GameObject gameObject in objects) {
				foreach (Component component in gameObject.components) {
					if (component is MonoBehaviour) {
						behaviours.Add((MonoBehaviour)component);
					}
				}
			}
			foreach (MonoBehaviour behaviour in behaviours) {
				if (!behaviour.started && behaviour.gameObject.activeInHierarchy) {
					behaviour.started = true;
					Send(behaviour, "Start");
				}
			}
			string message;
			if (pending != null && messages.TryGetValue(pending, out message)) {
				bool trigger = message.StartsWith("OnTrigger");
				GameObject receiver = Find(target);
				GameObject other = trigger ? Find(value) : receiver;
				if (receiver != null && other != null) {
					pending = null;
					foreach (Component component in receiver.components) {
						if (component is MonoBehaviour) {
							Send((MonoBehaviour)component, message, trigger ? new object[] { other.GetComponent<Collider>() } : null);
						}
					}
				}
			}
			foreach (MonoBehaviour behaviour in behaviours) {
				Send(behaviour, "Update");
			}
			Event.current = new Event();
			Event.current.keyCode = key;
			Event.current.button = button;
			// Unity calls OnGUI once or more per frame, once for layout and once for each event
			// such as a repaint. Here it is called exactly once, with a new Event that holds only
			// the typed key and button.
			foreach (MonoBehaviour behaviour in behaviours) {
				Send(behaviour, "OnGUI");
			}
			if (pending != null) {
				output.WriteLine("not there: " + command);
			}
			pending = null;
			key = KeyCode.None;
			button = 0;
			Print(output);
			// The level reload set by Application.LoadLevel happens here, after the frame is
			// printed. The scene is rebuilt and its first frame is printed right away.
			if (reload) {
				reload = false;
				objects.Clear();
				loadScene();
				Frame(loadScene, output);
			}
		}

		/// <summary>
		/// Unity also skips Update and OnGUI on a behaviour that is disabled. These behaviours have
		/// no enabled flag, so only the object's active state counts.
		/// </summary>
		private static void Send (MonoBehaviour behaviour, string message, params object[] args) {
			MethodInfo method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method != null && behaviour.gameObject.activeInHierarchy) {
				method.Invoke(behaviour, args);
			}
		}

		// The first active object of that name that has a collider, as a mouse ray or a trigger finds it.
		private static GameObject Find (string name) {
			return objects.Find(gameObject => gameObject.name == name && gameObject.activeInHierarchy && gameObject.GetComponent<Collider>() != null);
		}

		private static void Print (TextWriter output) {
			output.WriteLine("== frame " + frame + ": " + Screen.width + "x" + Screen.height + (Screen.fullScreen ? " fullscreen" : " windowed") + ", quality " + QualitySettings.names[QualitySettings.level] + ", volume " + Number(AudioListener.volume) + ", timeScale " + Number(Time.timeScale));
			for (int i = 0; i < screen.Count; i++) {
				output.WriteLine("[" + (i + 1) + "] " + screen[i]);
			}
			List<string> active = new List<string>();
			foreach (GameObject gameObject in objects) {
				if (gameObject.activeInHierarchy) {
					Vector3 position = gameObject.transform.position;
					active.Add(gameObject.name + " (" + Number(position.x) + ", " + Number(position.y) + ", " + Number(position.z) + ")");
				}
			}
			output.WriteLine("objects: " + string.Join(", ", active));
		}

		internal static string Number (float number) {
			return number.ToString(CultureInfo.InvariantCulture);
		}

		// A control of that kind (and text) is drawn: true when the typed command aims at it.
		internal static bool Hit (string kind, string text) {
			if (pending != kind || (text != null && text != target) || ++seen != index) {
				return false;
			}
			pending = null;
			return true;
		}

		internal static bool Press (string text, string line) {
			bool hit = Hit("click", text);
			screen.Add(line);
			return hit;
		}
	}
}
