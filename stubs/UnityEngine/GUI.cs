// Stand-in for the Unity engine's immediate-mode GUI and input, which are not rebuilt: nothing is
// drawn or laid out; each control is a line of the engine's text screen, and a typed command
// (click, type, select, slide, key) answers it.
using System;
using System.Globalization;

namespace UnityEngine {
	public enum TextAnchor { MiddleLeft }

	public enum KeyCode { None, Return, Escape }

	public struct Rect {
		public float x, y, width, height;

		public Rect (float x, float y, float width, float height) {
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public class GUIStyleState {
		public Color textColor;
	}

	public class GUIStyle {
		public TextAnchor alignment;
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyleState hover = new GUIStyleState();

		public GUIStyle () { }

		public GUIStyle (GUIStyle other) {
			alignment = other.alignment;
			normal.textColor = other.normal.textColor;
			hover.textColor = other.hover.textColor;
		}
	}

	public class GUISkin : Object {
		public Font font;
		public GUIStyle label = new GUIStyle();
		public GUIStyle button = new GUIStyle();
	}

	public class GUILayoutOption { }

	public class Event {
		public static Event current;
		public KeyCode keyCode;
		public int button;
	}

	public static class Input {
		/// <summary>
		/// Unity's GetKey is true in every frame the key is held. Here it is true only in the frame
		/// of a typed key command.
		/// </summary>
		public static bool GetKey (KeyCode key) {
			return key == Engine.key;
		}
	}

	public static class GUI {
		private static GUISkin currentSkin = new GUISkin();
		public static Matrix4x4 matrix;

		// A null skin falls back to a default one.
		public static GUISkin skin {
			get { return currentSkin; }
			set { currentSkin = value ?? new GUISkin(); }
		}

		public static bool Button (Rect position, string text, GUIStyle style) {
			return Engine.Press(text, "Button \"" + text + "\"");
		}

		public static void Label (Rect position, string text) {
			GUILayout.Label(text);
		}

		/// <summary>
		/// Unity returns the position the user scrolled to; here it comes back unchanged, so
		/// nothing ever scrolls.
		/// </summary>
		public static Vector2 BeginScrollView (Rect position, Vector2 scrollPosition, Rect viewRect) {
			return scrollPosition;
		}

		public static void EndScrollView () { }
	}

	public static class GUILayout {
		/// <summary>
		/// Layout groups and areas do nothing here, while Unity uses them to place and clip
		/// controls.
		/// </summary>
		public static void BeginArea (Rect screenRect, GUIStyle style) { }

		public static void EndArea () { }

		public static void BeginHorizontal (GUIStyle style = null) { }

		public static void EndHorizontal () { }

		public static void BeginVertical () { }

		public static void EndVertical () { }

		public static void Space (float pixels) { }

		public static Vector2 BeginScrollView (Vector2 scrollPosition) {
			return scrollPosition;
		}

		public static void EndScrollView () { }

		public static GUILayoutOption Width (float width) {
			return new GUILayoutOption();
		}

		public static GUILayoutOption Height (float height) {
			return new GUILayoutOption();
		}

		public static void Label (string text, GUIStyle style = null) {
			Engine.screen.Add("Label \"" + text + "\"");
		}

		public static void Label (Texture image) {
			Engine.screen.Add("Label [" + image.name + "]");
		}

		public static bool Button (string text, GUIStyle style = null, params GUILayoutOption[] options) {
			return Engine.Press(text, "Button \"" + text + "\"");
		}

		public static bool Button (Texture image, GUIStyle style, params GUILayoutOption[] options) {
			return Engine.Press(image.name, "Button [" + image.name + "]");
		}

		public static bool Toggle (bool value, string text, params GUILayoutOption[] options) {
			value ^= Engine.Hit("click", text);
			Engine.screen.Add("Toggle " + (value ? "on" : "off") + " \"" + text + "\"");
			return value;
		}

		public static string TextField (string text, int maxLength, params GUILayoutOption[] options) {
			if (Engine.Hit("type", null)) {
				text = Engine.value.Length > maxLength ? Engine.value.Substring(0, maxLength) : Engine.value;
			}
			Engine.screen.Add("TextField \"" + text + "\"");
			return text;
		}

		public static int SelectionGrid (int selected, string[] texts, int xCount, params GUILayoutOption[] options) {
			if (Engine.Hit("select", null)) {
				selected = int.Parse(Engine.value);
			}
			Engine.screen.Add("SelectionGrid " + selected + " \"" + string.Join("|", texts) + "\"");
			return selected;
		}

		public static float HorizontalSlider (float value, float leftValue, float rightValue, params GUILayoutOption[] options) {
			if (Engine.Hit("slide", null)) {
				value = Math.Clamp(float.Parse(Engine.value, CultureInfo.InvariantCulture), leftValue, rightValue);
			}
			Engine.screen.Add("Slider " + Engine.Number(value));
			return value;
		}
	}
}
