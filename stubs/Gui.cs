// Stand-in of Unity 4's IMGUI (GUI, GUISkin, GUIStyle) and of GUITexture and GUIText, for running the game's
// scripts here. Nothing is drawn: what a player would see is printed after each frame when it changed, and a
// touch that begins in a frame clicks the first button drawn whose rect holds it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class GUIStyleState
	{
		public Color textColor = Color.white;
	}

	public class GUIStyle
	{
		public int fontSize;
		public TextAnchor alignment;
		public GUIStyleState normal = new GUIStyleState();
		public RectOffset overflow = new RectOffset();
	}

	public class GUISkin : Object
	{
		public GUIStyle box = new GUIStyle(), button = new GUIStyle(), label = new GUIStyle(), textField = new GUIStyle(),
			horizontalSlider = new GUIStyle(), horizontalSliderThumb = new GUIStyle();
	}

	public static class GUI
	{
		static GUISkin current, defaultSkin;
		static StringBuilder shown;
		static List<Vector2> clicks = new List<Vector2>();

		public static GUISkin skin
		{
			get { return current ? current : defaultSkin; }
			set { current = value; }
		}

		internal static void Reset() { defaultSkin = new GUISkin(); current = null; }

		internal static void BeginFrame()
		{
			shown = new StringBuilder();
			clicks = Input.touches.Where(t => t.phase == TouchPhase.Began).Select(t => new Vector2(t.position.x, Screen.height - t.position.y)).ToList();
		}

		// Prints the GUITexts and GUITextures shown after the IMGUI items of this frame.
		internal static string EndFrame()
		{
			foreach (GameObject g in Runner.Live())
			{
				if (!g.active) continue;
				GUIText t = g.Get<GUIText>();
				if (t != null && t.enabled && !string.IsNullOrEmpty(t.text)) Add("text", t.text, "at " + t.pixelOffset);
				GUITexture x = g.Get<GUITexture>();
				if (x != null && x.enabled) Add("texture", g.name, x.pixelInset.ToString());
			}
			current = null;
			return shown.ToString();
		}

		static void Add(string kind, string text, string where)
		{
			shown.Append("  ").Append(kind).Append(" \"").Append((text ?? "").Replace("\n", "\\n")).Append("\" ").Append(where).Append('\n');
		}

		// The first click of this frame that the rect holds; it is used up.
		static bool Click(Rect r, out Vector2 at)
		{
			int i = clicks.FindIndex(p => r.Contains(p));
			at = i < 0 ? Vector2.zero : clicks[i];
			if (i >= 0) clicks.Clear();
			return i >= 0;
		}

		static string Name(Texture t) { return t ? "[" + (t.name != "" ? t.name : t.width + "x" + t.height) + "]" : "[]"; }

		public static void Box(Rect r, string text) { if (!string.IsNullOrEmpty(text)) Add("box", text, r.ToString()); }
		public static void Box(Rect r, Texture image) { Add("box", Name(image), r.ToString()); }
		public static void Label(Rect r, string text) { if (!string.IsNullOrEmpty(text)) Add("label", text, r.ToString()); }
		public static bool Button(Rect r, string text) { Add("button", text, r.ToString()); return Click(r, out _); }
		public static bool Button(Rect r, Texture image) { Add("button", Name(image), r.ToString()); return Click(r, out _); }

		public static float HorizontalSlider(Rect r, float value, float min, float max)
		{
			Vector2 at;
			if (Click(r, out at)) value = min + Mathf.Clamp01((at.x - r.x) / r.width) * (max - min);
			value = Mathf.Clamp(value, Math.Min(min, max), Math.Max(min, max));
			Add("slider", value.ToString("0.##", CultureInfo.InvariantCulture), r.ToString());
			return value;
		}
	}

	public class GUIElement : Behaviour
	{
		public bool HitTest(Vector3 screenPosition) { return this is GUITexture && ((GUITexture)this).pixelInset.Contains(screenPosition); }
	}

	public class GUITexture : GUIElement
	{
		public Rect pixelInset;
		public Color color = Color.gray;
		public Texture texture;
	}

	public class GUIText : GUIElement
	{
		public string text;
		public Vector2 pixelOffset;
		public int fontSize;
		public TextAnchor anchor;
		public Color color = Color.white;
	}
}
