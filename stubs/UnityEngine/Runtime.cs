// Stand-in for the engine: Time, Input, Screen, Application, Debug and PlayerPrefs. Devices are fed by the Host.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		Mouse0 = 323, Mouse1, Mouse2
	}

	public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
		Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
		Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
		Ukrainian, Vietnamese, Unknown, Hungarian = Hugarian
	}
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static partial class Time
	{
		internal static float s_deltaTime = 0.02f;
		internal static bool s_inFixed;
		public static float time { get; internal set; }
		public static float deltaTime { get { return s_inFixed ? fixedDeltaTime : s_deltaTime; } }
		public static float fixedDeltaTime = 0.02f;
		public static int frameCount { get; internal set; }
	}

	public static partial class Input
	{
		internal static HashSet<KeyCode> s_held = new HashSet<KeyCode>(), s_down = new HashSet<KeyCode>();
		internal static Dictionary<string, float> s_axes = new Dictionary<string, float>();
		internal static bool[] s_mouse = new bool[3];
		public static Vector3 mousePosition { get; internal set; }
		public static DeviceOrientation deviceOrientation { get; internal set; }
		public static bool GetKey(KeyCode key) { return s_held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }
		// An axis set by the host, else the default axes' keys.
		public static float GetAxis(string axisName)
		{
			float v;
			if (s_axes.TryGetValue(axisName, out v) && v != 0) return v;
			if (axisName == "Horizontal") return Keys(KeyCode.RightArrow, KeyCode.D) - Keys(KeyCode.LeftArrow, KeyCode.A);
			// An unknown axis name gives 0 here, where Unity throws. The key axes jump straight to
			// -1, 0 or 1 with no smoothing.
			return axisName == "Vertical" ? Keys(KeyCode.UpArrow, KeyCode.W) - Keys(KeyCode.DownArrow, KeyCode.S) : 0;
		}
		static float Keys(KeyCode key, KeyCode other) { return GetKey(key) || GetKey(other) ? 1 : 0; }
		public static bool GetMouseButton(int button) { return s_mouse[button]; }
	}

	public static partial class Screen
	{
		public static int width { get; internal set; }
		public static int height { get; internal set; }
	}

	public static partial class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		public static string loadedLevelName { get; internal set; }
		public static bool isPlaying { get { return true; } }
		public static NetworkReachability internetReachability { get; internal set; }
		public static SystemLanguage systemLanguage { get; internal set; }
		public static void LoadLevel(string name) { Host.RequestLoad(name, false); }
		public static void LoadLevelAdditive(string name) { Host.RequestLoad(name, true); }
		/// <summary>
		/// Unity logs nothing on Quit, but here the quit shows in Host.Logs and reaches log
		/// listeners.
		/// </summary>
		public static void Quit() { Host.QuitRequested = true; Debug.Log("Application.Quit"); }
		internal static void RaiseLog(string condition, string stackTrace, LogType type) { if (logMessageReceived != null) logMessageReceived(condition, stackTrace, type); }
		internal static void ClearLogListeners() { logMessageReceived = null; }
	}

	public static partial class Debug
	{
		static void Write(object message, LogType type)
		{
			string text = message == null ? "Null" : message.ToString();
			string line = type == LogType.Log ? text : type + ": " + text;
			Console.WriteLine(line);
			Host.Logs.Add(line);
			Application.RaiseLog(text, Environment.StackTrace, type);
		}
		public static void Log(object message) { Write(message, LogType.Log); }
		public static void Log(object message, Object context) { Write(message, LogType.Log); }
		public static void LogWarning(object message) { Write(message, LogType.Warning); }
		public static void LogWarning(object message, Object context) { Write(message, LogType.Warning); }
		public static void LogError(object message) { Write(message, LogType.Error); }
		public static void LogError(object message, Object context) { Write(message, LogType.Error); }
		/// <summary>
		/// Only the exception's type name and message are logged, with no stack trace, unlike
		/// Unity.
		/// </summary>
		public static void LogException(Exception exception) { Write(exception.GetType().Name + ": " + exception.Message, LogType.Exception); }
		public static void LogException(Exception exception, Object context) { LogException(exception); }
		public static void Break() { Host.Paused = true; }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	public static partial class PlayerPrefs
	{
		/// <summary>
		/// Values live only in memory for the process, while Unity keeps PlayerPrefs on disk.
		/// </summary>
		internal static Dictionary<string, string> s_values = new Dictionary<string, string>();
		public static string GetString(string key) { string v; return s_values.TryGetValue(key, out v) ? v : ""; }
		public static void SetString(string key, string value) { s_values[key] = value; }
	}
}
