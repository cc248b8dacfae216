// Stand-in for Unity 4's UnityEngine (the engine is not available here): Time, Input (keys, buttons and axes set
// by the host), PlayerPrefs (in memory, loaded from and saved to a file by the host), Debug (standard error),
// Application, Screen, QualitySettings, RenderSettings and Resources (the prefabs the host registers).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Clock, input, preferences and device settings that exist only as state held in memory.
	/// Internal hooks move it along: BeginFrame adds a scaled step to time, FixedStep advances the
	/// separate fixed clock, and NextFrame makes the queued presses current. Each class's Reset
	/// clears it for a fresh run. While inFixed is set, time and deltaTime report the fixed clock
	/// instead.
	/// </summary>
	public static class Time
	{
		static double t, ft, real;
		static float dtv, scale = 1;
		internal static bool inFixed;
		public static float time => (float)(inFixed ? ft : t);
		public static float deltaTime => inFixed ? fixedDeltaTime : dtv;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get => scale; set => scale = Math.Max(0, value); }
		public static float realtimeSinceStartup => (float)real;
		public static int frameCount { get; private set; }
		internal static void BeginFrame(float dt)
		{
			frameCount++; real += dt;
			dtv = dt * scale; t += dtv;
		}
		internal static void FixedStep(float dt) => ft += dt;
		internal static void Reset() { t = ft = real = 0; dtv = 0; scale = 1; fixedDeltaTime = 0.02f; frameCount = 0; inFixed = false; }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt
	}

	public static class Input
	{
		static HashSet<string> next = new HashSet<string>(), now = new HashSet<string>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static string Norm(string name)
		{
			var n = name.Replace(" ", "").ToLowerInvariant();
			return n == "up" || n == "down" || n == "left" || n == "right" ? n + "arrow" : n == "enter" ? "return" : n;
		}
		public static void Press(string name) => next.Add(Norm(name));
		public static void SetAxis(string name, float value) => axes[Norm(name)] = value;
		internal static void NextFrame() { now = next; next = new HashSet<string>(); }
		internal static void Reset() { next.Clear(); now.Clear(); axes.Clear(); }

		/// <summary>
		/// Presses last one frame here, because NextFrame replaces the current set. GetKey is
		/// therefore true only in the frame after Press, and GetKeyDown and the button calls make
		/// the same test. In Unity, GetKey stays true while the key is held and GetKeyDown is true
		/// only in its first frame.
		/// </summary>
		public static bool GetKey(KeyCode key) => now.Contains(Norm(key.ToString()));
		public static bool GetKeyDown(KeyCode key) => GetKey(key);
		public static bool GetKey(string name) => now.Contains(Norm(name));
		public static bool GetKeyDown(string name) => GetKey(name);
		public static bool GetButton(string name) => GetKey(name);
		public static bool GetButtonDown(string name) => GetKey(name);
		public static float GetAxis(string name) => axes.TryGetValue(Norm(name), out var v) ? v : 0;
	}

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
		public static string path;
		static readonly CultureInfo inv = CultureInfo.InvariantCulture;
		public static void SetInt(string key, int value) => prefs[key] = value;
		public static void SetFloat(string key, float value) => prefs[key] = value;
		public static void SetString(string key, string value) => prefs[key] = value ?? "";
		public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0) => prefs.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
		public static string GetString(string key, string defaultValue = "") => prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
		public static bool HasKey(string key) => prefs.ContainsKey(key);
		static string Text(object v) => v is float f ? f.ToString("R", inv) : v is string s ? s.Replace("\\", "\\\\").Replace("\n", "\\n") : Convert.ToString(v, inv);
		public static IEnumerable<string> Lines() => prefs.Keys.OrderBy(k => k, StringComparer.Ordinal).Select(k => k + "=" + Text(prefs[k])).ToArray();
		public static void Save()
		{
			if (path == null) return;
			File.WriteAllLines(path, prefs.Keys.OrderBy(k => k, StringComparer.Ordinal)
				.Select(k => k + "=" + (prefs[k] is int ? "int" : prefs[k] is float ? "float" : "string") + ":" + Text(prefs[k])));
		}
		public static void Load()
		{
			if (path == null || !File.Exists(path)) return;
			foreach (var line in File.ReadAllLines(path))
			{
				int eq = line.IndexOf('='), colon = eq < 0 ? -1 : line.IndexOf(':', eq);
				if (colon < 0) continue;
				string key = line.Substring(0, eq), type = line.Substring(eq + 1, colon - eq - 1), val = line.Substring(colon + 1);
				if (type == "int" && int.TryParse(val, NumberStyles.Integer, inv, out var i)) prefs[key] = i;
				else if (type == "float" && float.TryParse(val, NumberStyles.Float, inv, out var f)) prefs[key] = f;
				else if (type == "string") prefs[key] = Unescape(val);
			}
		}
		static string Unescape(string s)
		{
			var sb = new System.Text.StringBuilder();
			for (int i = 0; i < s.Length; i++)
				if (s[i] == '\\' && i + 1 < s.Length) { i++; sb.Append(s[i] == 'n' ? '\n' : s[i]); }
				else sb.Append(s[i]);
			return sb.ToString();
		}
		internal static void Reset() { prefs.Clear(); path = null; }
	}

	public static class Debug
	{
		public static void Log(object message) => Console.Error.WriteLine(message);
		public static void Log(object message, Object context) => Log(message);
		public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
		public static void LogError(object message, Object context) => LogError(message);
		public static void LogException(Exception e) => Console.Error.WriteLine("Exception: " + e);
		public static void LogException(Exception e, Object context) => LogException(e);
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
		WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, WP8Player = 20
	}

	public static class Application
	{
		public static int loadedLevel { get; internal set; }
		/// <summary>
		/// This is fixed to Android here.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static void LoadLevel(int index) => Engine.RequestLoad(index, null);
		public static AsyncOperation LoadLevelAsync(int index) { var op = new AsyncOperation(); Engine.RequestLoad(index, op); return op; }
		public static void OpenURL(string url) => Console.WriteLine("open " + url);
		public static void Quit() => Engine.quitRequested = true;
	}

	public static class Screen
	{
		public static int width => 1280;
		public static int height => 720;
	}

	public static class QualitySettings
	{
		internal const int defaultLevel = 2;
		static int level = defaultLevel;
		public static int GetQualityLevel() => level;
		public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) => level = Mathf.Clamp(index, 0, 5);
	}

	public static class RenderSettings
	{
		public static Material skybox;
		public static bool fog;
	}

	public static class Resources
	{
		public static Object Load(string path) => Engine.prefabs.TryGetValue(path, out var p) ? p : null;
		public static Object Load(string path, Type type) => Load(path) is Object o && type.IsInstanceOfType(o) ? o : null;
	}
}
