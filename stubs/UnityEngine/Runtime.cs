// Stand-in for Unity's runtime services (UnityEngine): Time, Input, Screen, Application, PlayerPrefs, Resources,
// Debug and the device Ping. The host sets input, screen size and platform; nothing reads the wall clock.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// Frame state moves only when the engine calls BeginFrame and EndFrame, and Reset clears it.
	/// Key codes, axes and preferences follow the simpler rules noted below.
	/// </summary>
	public static class Time
	{
		static float scaledDelta;
		internal static bool inFixedStep;
		/// <summary>
		/// Unity gives the fixed-step time while FixedUpdate runs; this stub gives the frame time
		/// there too.
		/// </summary>
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : scaledDelta; } }
		public static float unscaledDeltaTime { get; private set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }
		internal static void BeginFrame(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			unscaledTime += dt;
			scaledDelta = dt * timeScale;
			time += scaledDelta;
		}
		internal static void Reset()
		{
			time = unscaledTime = scaledDelta = unscaledDeltaTime = 0f;
			frameCount = 0; fixedDeltaTime = 0.02f; timeScale = 1f; inFixedStep = false;
		}
	}

	/// <summary>
	/// The numeric values differ from Unity's KeyCode, so int casts do not match.
	/// </summary>
	public enum KeyCode
	{
		None, Backspace, Tab, Return, Escape, Space, Delete, UpArrow, DownArrow, RightArrow, LeftArrow,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		LeftShift, RightShift, LeftControl, RightControl, Mouse0, Mouse1, Mouse2
	}
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch
	{
		public int fingerId;
		public Vector2 position, deltaPosition;
		public float deltaTime;
		public int tapCount;
		public TouchPhase phase;
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly bool[] buttons = new bool[3], buttonsDown = new bool[3], buttonsUp = new bool[3];
		public static Vector3 mousePosition { get; set; }
		public static Touch[] touches { get; set; } = new Touch[0];
		public static int touchCount { get { return touches.Length; } }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		/// <summary>
		/// Unity throws for an unknown key name; here it maps to None and gives false.
		/// </summary>
		public static bool GetKeyDown(string name) { return down.Contains(KeyFor(name)); }
		/// <summary>
		/// Unity throws for an axis that is not set up and smooths key axes; here an unknown name
		/// gives 0, and a known one gives exactly what the host set.
		/// </summary>
		public static float GetAxis(string name) { return axes.TryGetValue(name, out float v) ? v : 0f; }
		public static bool GetMouseButton(int button) { return buttons[button]; }
		public static bool GetMouseButtonDown(int button) { return buttonsDown[button]; }
		public static bool GetMouseButtonUp(int button) { return buttonsUp[button]; }
		public static void ResetInputAxes()
		{
			axes.Clear(); held.Clear();
			for (int i = 0; i < 3; i++) buttons[i] = false;
		}

		/// <summary>Unity's key names ("space", "escape", "up", "a" ...) as key codes.</summary>
		public static KeyCode KeyFor(string name)
		{
			switch (name.ToLowerInvariant())
			{
				case "up": return KeyCode.UpArrow;
				case "down": return KeyCode.DownArrow;
				case "left": return KeyCode.LeftArrow;
				case "right": return KeyCode.RightArrow;
				case "enter": return KeyCode.Return;
			}
			foreach (KeyCode k in Enum.GetValues(typeof(KeyCode))) if (string.Equals(k.ToString(), name, StringComparison.OrdinalIgnoreCase)) return k;
			return KeyCode.None;
		}

		// Host side: what the player does before the next frame. Down and up hold for one frame.
		public static void SetKey(KeyCode key, bool pressed)
		{
			if (pressed && held.Add(key)) down.Add(key);
			if (!pressed && held.Remove(key)) up.Add(key);
		}
		public static void SetAxis(string name, float value) { axes[name] = value; }
		public static void SetMouseButton(int button, bool pressed)
		{
			if (pressed && !buttons[button]) buttonsDown[button] = true;
			if (!pressed && buttons[button]) buttonsUp[button] = true;
			buttons[button] = pressed;
		}
		internal static void EndFrame()
		{
			down.Clear(); up.Clear();
			for (int i = 0; i < 3; i++) buttonsDown[i] = buttonsUp[i] = false;
		}
		internal static void Reset()
		{
			EndFrame(); ResetInputAxes();
			mousePosition = Vector3.zero; touches = new Touch[0];
		}
	}

	public static class SleepTimeout { public const int SystemSetting = -2; }
	public static class Screen
	{
		public static int width { get; set; } = 1024;
		public static int height { get; set; } = 768;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public static class Application
	{
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsEditor;
		public static void LoadLevel(string name) { Engine.RequestLoad(name, null); }
		public static AsyncOperation LoadLevelAsync(string name)
		{
			var op = new AsyncOperation();
			Engine.RequestLoad(name, op);
			return op;
		}
		/// <summary>
		/// Unity ignores Quit in the editor; here it always logs and sets the quit flag.
		/// </summary>
		public static void Quit()
		{
			Debug.Log("Application.Quit");
			Engine.QuitRequested = true;
		}
	}

	/// <summary>Player preferences kept in a file (Engine.PrefsPath), so they last between runs.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static Dictionary<string, string> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, string>();
				if (File.Exists(Engine.PrefsPath))
					foreach (string line in File.ReadAllLines(Engine.PrefsPath))
					{
						int tab = line.IndexOf('\t');
						if (tab > 0) values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
					}
				return values;
			}
		}
		internal static void Reload() { values = null; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out string v) ? v : defaultValue; }
		public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f)
		{
			return Values.TryGetValue(key, out string v) && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float f) ? f : defaultValue;
		}
		/// <summary>
		/// Unity writes preferences on Save or at quit; here each set rewrites the file.
		/// </summary>
		public static void SetString(string key, string value) { Values[key] = value; Save(); }
		public static void SetInt(string key, int value) { SetString(key, value.ToString()); }
		public static void SetFloat(string key, float value) { SetString(key, value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
		public static void Save()
		{
			var lines = new List<string>();
			foreach (var pair in Values) lines.Add(Uri.EscapeDataString(pair.Key) + "\t" + Uri.EscapeDataString(pair.Value));
			File.WriteAllLines(Engine.PrefsPath, lines);
		}
	}

	public static class Resources
	{
		public static Object Load(string path) { return Engine.FindTemplate(path); }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Log(message == null ? "Null" : message.ToString()); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Log(message); }
		public static void LogError(object message) { Log(message); Engine.Errors.Add(message?.ToString()); }
		public static void LogException(Exception exception)
		{
			Engine.Errors.Add(exception.ToString());
			Engine.Log(exception.ToString());
		}
		public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0f) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f) { }
	}

	/// <summary>The device's ping. This stand-in has no network of its own: a ping never completes.</summary>
	public sealed class Ping
	{
		public Ping(string address) { ip = address; }
		public string ip { get; }
		public bool isDone { get { return false; } }
	}
}
