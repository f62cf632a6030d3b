// Stand-in for Unity's immediate-mode GUI and text components (UnityEngine): records what each pass draws, nothing is drawn
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUISkin : Object { }

	public class GUIText : Behaviour
	{
		public string text = "";
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}

	public static class GUI
	{
		// One drawn control: Kind is "Label", "Button", "TextField" or "ScrollView"; Rect is in screen pixels (top-left origin).
		public class Item
		{
			public string Kind;
			public Rect Rect;
			public string Text;
			public override string ToString() { return Kind + " \"" + Text + "\""; }
		}

		public static List<Item> Drawn = new List<Item>();
		public static GUISkin skin;
		public static Color color = Color.white;

		static List<string> clicks = new List<string>(), armedClicks = new List<string>();
		static string typed, armedTyped;
		static Stack<Vector2> offsets = new Stack<Vector2>();

		static GUI() { Engine.Resetting += Clear; }

		static void Clear()
		{
			Drawn.Clear(); clicks.Clear(); armedClicks.Clear(); offsets.Clear();
			typed = armedTyped = null; skin = null; color = Color.white;
		}

		// Host side: called at the start of each OnGUI pass. Clicks and typing handed in since the last pass
		// apply to this pass only.
		public static void BeginPass()
		{
			Drawn.Clear(); offsets.Clear();
			armedClicks = clicks; clicks = new List<string>();
			armedTyped = typed; typed = null;
		}

		// Called after the pass: clicks and typing nothing took are dropped.
		public static void EndPass()
		{
			armedClicks.Clear(); armedTyped = null; offsets.Clear();
		}

		// Host side: the next pass's Button with this label returns true, once.
		public static void Click(string label) { clicks.Add(label); }

		// Host side: the next TextField drawn returns this text, once.
		public static void Type(string text) { typed = text; }

		static void Add(string kind, Rect r, string text)
		{
			Vector2 o = offsets.Count > 0 ? offsets.Peek() : Vector2.zero;
			Drawn.Add(new Item { Kind = kind, Rect = new Rect(r.x + o.x, r.y + o.y, r.width, r.height), Text = text });
		}

		public static void Label(Rect position, string text) { Add("Label", position, text); }

		public static bool Button(Rect position, string text)
		{
			Add("Button", position, text);
			return armedClicks.Remove(text);
		}

		public static string TextField(Rect position, string text, int maxLength)
		{
			if (armedTyped != null)
			{
				text = armedTyped.Length > maxLength ? armedTyped.Substring(0, maxLength) : armedTyped;
				armedTyped = null;
			}
			Add("TextField", position, text);
			return text;
		}

		// Controls inside the view are recorded at their screen place: view corner minus the scroll position.
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical)
		{
			Add("ScrollView", position, "");
			Vector2 o = offsets.Count > 0 ? offsets.Peek() : Vector2.zero;
			offsets.Push(new Vector2(o.x + position.x - scrollPosition.x, o.y + position.y - scrollPosition.y));
			return scrollPosition;
		}

		public static void EndScrollView()
		{
			if (offsets.Count > 0) offsets.Pop();
		}
	}
}
