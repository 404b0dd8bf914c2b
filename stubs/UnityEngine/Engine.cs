// Stand-in for the Unity engine's static services (UnityEngine.Time, Input, Screen, Application, SystemInfo, PlayerPrefs, Debug, QualitySettings, RenderSettings, SleepTimeout): plain values that PlayerLoop feeds; Debug writes to standard output.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float time, deltaTime, unscaledDeltaTime, unscaledTime, realtimeSinceStartup;
		public static float timeScale = 1f, fixedDeltaTime = 0.02f, maximumDeltaTime = 0.3333333f;
		public static int frameCount;
		/// <summary>
		/// Returns the raw deltaTime, with no smoothing as in Unity; fixedTime and
		/// timeSinceLevelLoad just return time.
		/// </summary>
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float fixedTime { get { return time; } }
		public static float timeSinceLevelLoad { get { return time; } }
		internal static void Reset() { time = deltaTime = unscaledDeltaTime = unscaledTime = realtimeSinceStartup = 0; timeScale = 1; frameCount = 0; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum IMECompositionMode { Auto, On, Off }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position, deltaPosition, rawPosition;
		public float deltaTime;
		public int tapCount;
		public TouchPhase phase;
	}

	public static class Input
	{
		internal static HashSet<KeyCode> s_pendingKeys = new HashSet<KeyCode>(), s_down = new HashSet<KeyCode>(), s_up = new HashSet<KeyCode>();
		internal static Vector2? s_pendingTouch;
		static Touch[] s_touches = new Touch[0];
		static bool s_mouseDown, s_mouseUp;
		public static Vector3 mousePosition;
		public static bool multiTouchEnabled = true, imeIsSelected;
		public static string inputString = "", compositionString = "";
		public static IMECompositionMode imeCompositionMode;
		public static Vector2 compositionCursorPos;
		public static Vector3 acceleration;

		internal static void BeginFrame()
		{
			s_down = s_pendingKeys; s_pendingKeys = new HashSet<KeyCode>();
			if (s_pendingTouch.HasValue)
			{
				Vector2 p = s_pendingTouch.Value;
				s_pendingTouch = null;
				s_touches = new[] { new Touch { fingerId = 0, position = p, rawPosition = p, tapCount = 1, phase = TouchPhase.Began } };
				mousePosition = p;
				s_mouseDown = true;
			}
		}
		internal static void EndFrame()
		{
			s_up = s_down; s_down = new HashSet<KeyCode>();
			s_mouseUp = s_mouseDown; s_mouseDown = false;
			s_touches = new Touch[0];
			inputString = "";
		}
		internal static void Reset() { s_pendingKeys.Clear(); s_down.Clear(); s_up.Clear(); s_pendingTouch = null; s_touches = new Touch[0]; s_mouseDown = s_mouseUp = false; mousePosition = Vector3.zero; inputString = ""; }

		public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }
		/// <summary>
		/// Same set as GetKeyDown, so a key counts only in the frame it was pressed, while Unity's
		/// GetKey stays true as long as the key is held.
		/// </summary>
		public static bool GetKey(KeyCode key) { return s_down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return s_up.Contains(key); }
		public static bool anyKeyDown { get { return s_down.Count > 0 || s_mouseDown; } }
		public static bool anyKey { get { return anyKeyDown; } }
		public static int touchCount { get { return s_touches.Length; } }
		public static Touch[] touches { get { return (Touch[])s_touches.Clone(); } }
		public static Touch GetTouch(int index) { return s_touches[index]; }
		/// <summary>
		/// Only button 0, fed by touches; GetMouseButton matches GetMouseButtonDown and so holds
		/// only in the press frame, unlike Unity.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_mouseDown; }
		public static bool GetMouseButton(int button) { return button == 0 && s_mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && s_mouseUp; }
		/// <summary>
		/// Axes and buttons always read 0 or false, unlike Unity, which reads them from the input
		/// settings.
		/// </summary>
		public static float GetAxis(string axisName) { return 0f; }
		public static float GetAxisRaw(string axisName) { return 0f; }
		public static bool GetButtonDown(string buttonName) { return false; }
	}

	public static class Screen
	{
		public static int width = 960, height = 640;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
		public static float dpi = 160f;
		public static bool fullScreen;
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public static class Application
	{
		internal static bool s_quit;
		public static ThreadPriority backgroundLoadingPriority = ThreadPriority.BelowNormal;
		public static bool runInBackground;
		public static int targetFrameRate = -1;
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static bool isMobilePlatform { get { return false; } }
		/// <summary>
		/// Fixed values; isEditor and isMobilePlatform are always false, and loadedLevel is always
		/// 0.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static string unityVersion { get { return "4.6.0f1"; } }
		public static int loadedLevel { get { return 0; } }
		public static string loadedLevelName { get { return ""; } }
		public static void Quit() { s_quit = true; }
		/// <summary>
		/// Only logs the URL, while Unity opens it.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
		// UNITY_PERSISTENT_DATA_PATH, or a folder under the system temp folder.
		public static string persistentDataPath
		{
			get
			{
				string p = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(p)) p = Path.Combine(Path.GetTempPath(), "unity_persistent_data");
				Directory.CreateDirectory(p);
				return p;
			}
		}
		public static string temporaryCachePath { get { string p = Path.Combine(Path.GetTempPath(), "unity_cache"); Directory.CreateDirectory(p); return p; } }
		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
		public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
	}

	public static class SystemInfo
	{
		/// <summary>
		/// Built from the machine name's hash and fixed text; deviceModel and the memory sizes are
		/// fixed numbers too.
		/// </summary>
		public static string deviceUniqueIdentifier { get { return ((uint)Environment.MachineName.GetHashCode()).ToString("x8") + "-stand-in-device"; } }
		public static string operatingSystem { get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; } }
		public static string deviceModel { get { return "stand-in"; } }
		public static string deviceName { get { return Environment.MachineName; } }
		public static int maxTextureSize { get { return 4096; } }
		public static int systemMemorySize { get { return 2048; } }
		public static int graphicsMemorySize { get { return 512; } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Values live only in memory, and Save does nothing, so nothing is kept from one run to
		/// the next, unlike Unity, which writes them to disk.
		/// </summary>
		static readonly Dictionary<string, object> s_values = new Dictionary<string, object>();
		public static void SetInt(string key, int value) { s_values[key] = value; }
		public static void SetFloat(string key, float value) { s_values[key] = value; }
		public static void SetString(string key, string value) { s_values[key] = value; }
		public static int GetInt(string key, int defaultValue) { return s_values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static float GetFloat(string key, float defaultValue) { return s_values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static string GetString(string key, string defaultValue) { return s_values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static bool HasKey(string key) { return s_values.ContainsKey(key); }
		public static void DeleteKey(string key) { s_values.Remove(key); }
		public static void DeleteAll() { s_values.Clear(); }
		public static void Save() { }
	}

	public static class Debug
	{
		public static bool isDebugBuild { get { return true; } }
		static void Write(string prefix, object message) { Console.Out.WriteLine(prefix + (message == null ? "Null" : message.ToString())); }
		public static void Log(object message) { Write("", message); }
		public static void Log(object message, Object context) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogError(object message, Object context) { Write("Error: ", message); }
		public static void LogException(Exception exception) { Write("Exception: ", exception); }
		public static void LogException(Exception exception, Object context) { Write("Exception: ", exception); }
		/// <summary>
		/// DrawLine, DrawRay and Break do nothing; the context objects of the log calls are
		/// ignored.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void Break() { }
	}

	public static class QualitySettings
	{
		static int s_level = 2;
		public static int GetQualityLevel() { return s_level; }
		public static void SetQualityLevel(int index) { s_level = index; }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { s_level = index; }
		/// <summary>
		/// The index given to SetQualityLevel is stored as it is, and its second argument is
		/// ignored.
		/// </summary>
		public static string[] names { get { return new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" }; } }
	}

	public static class RenderSettings
	{
		public static bool fog;
		public static Color ambientLight;
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, KeypadEnter = 271, UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt, Menu = 319,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
	}
}
