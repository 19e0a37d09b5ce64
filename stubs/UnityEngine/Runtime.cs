// Stand-in for the Unity engine's runtime services: Time, Application, Resources, Debug, Screen, SystemInfo,
// QualitySettings, PlayerPrefs, Input and the inspector attributes. Time and Application are real (fixed frame step,
// data folder on disk, level loading); the device parts are plain data holders with no device behind them.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// Time moves only when Advance is called with a frame step, scaled by timeScale. Resources
	/// caches each load under its path and asked type. The other classes hold fixed values or
	/// in-memory settings.
	/// </summary>
	public static class Time
	{
		static readonly Stopwatch clock = Stopwatch.StartNew();
		static float scale = 1f;
		internal static float levelLoadTime;

		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get; private set; }
		public static float timeScale { get { return scale; } set { scale = Math.Max(0f, value); } }
		public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
		public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }

		internal static void Advance(float step)
		{
			frameCount++;
			unscaledDeltaTime = step;
			unscaledTime += step;
			deltaTime = step * scale;
			time += deltaTime;
		}
		internal static void Reset() { time = deltaTime = unscaledTime = unscaledDeltaTime = levelLoadTime = 0; scale = 1f; frameCount = 0; }
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

	public static class Application
	{
		static string dataPath;

		// The game runs as on its phone: the mobile code paths (store, analytics) are taken.
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isPlaying { get { return true; } }
		public static string loadedLevelName { get; internal set; } = "";
		public static int targetFrameRate { get; set; }
		public static ThreadPriority backgroundLoadingPriority { get; set; }

		// $GAME_DATA_PATH when set, else the folder savedata under the current directory.
		public static string persistentDataPath
		{
			get
			{
				if (dataPath == null)
				{
					string env = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
					dataPath = string.IsNullOrEmpty(env) ? Path.Combine(Directory.GetCurrentDirectory(), "savedata") : env;
				}
				Directory.CreateDirectory(dataPath);
				return dataPath;
			}
		}

		public static void LoadLevel(string name) { EngineLoop.LoadLevel(name, false); }
		public static AsyncOperation LoadLevelAsync(string name) { return EngineLoop.LoadLevel(name, false); }
		public static void LoadLevelAdditive(string name) { EngineLoop.LoadLevel(name, true); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return EngineLoop.LoadLevel(name, true); }
		public static void Quit() { Debug.Log("Application.Quit"); EngineLoop.QuitRequested = true; }
		/// <summary>
		/// The link is only logged; Unity opens it in the device's browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		// A text file under the output's Resources/ folder (any extension) loads as a TextAsset; any other path gives a
		// blank placeholder of the asked type named after the path (a prefab without contents when no type is asked).
		public static Object Load(string path) { return Load(path, null); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		/// <summary>
		/// A path with no file behind it still gives a placeholder object; Unity returns null for a
		/// missing resource.
		/// </summary>
		public static Object Load(string path, Type type)
		{
			string key = path + "|" + (type == null || type == typeof(Object) || type == typeof(GameObject) ? "" : type.Name); // one prefab however asked
			Object o;
			if (loaded.TryGetValue(key, out o) && o != null) return o;
			string file = FindFile(path);
			if (file != null && (type == null || type == typeof(TextAsset) || type == typeof(Object)))
				o = new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
			else if (type == null || type == typeof(Object) || type == typeof(GameObject))
				o = new GameObject(Path.GetFileName(path), false);
			else if (type == typeof(TextAsset))
				return null;
			else
			{
				o = (Object)Activator.CreateInstance(type, true);
				o.name = Path.GetFileName(path);
			}
			loaded[key] = o;
			return o;
		}

		static string FindFile(string path)
		{
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir)) return null;
			foreach (string f in Directory.GetFiles(dir, Path.GetFileName(path) + ".*")) return f;
			return null;
		}

		internal static void Clear() { loaded.Clear(); }

		/// <summary>
		/// Nothing is unloaded; the returned operation is already complete.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { done = true }; }
	}

	public static class Debug
	{
		public static bool isDebugBuild { get { return true; } }
		public static void Log(object message) { Console.WriteLine(message); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception e) { Console.WriteLine("Exception: " + e); }
		/// <summary>
		/// DrawLine, DrawRay and Break do nothing here; Unity draws the line in the Scene view, and
		/// Break pauses the editor.
		/// </summary>
		public static void DrawLine(Vector3 a, Vector3 b, Color c = default(Color), float d = 0f) { }
		public static void DrawRay(Vector3 a, Vector3 dir, Color c = default(Color), float d = 0f) { }
		public static void Break() { }
	}

	public struct Resolution
	{
		public int width, height, refreshRate;
	}
	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }
	public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

	public static class Screen
	{
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		public static float dpi { get { return 320f; } }
		public static bool fullScreen { get; set; } = true;
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
		public static Resolution[] resolutions { get { return new[] { currentResolution }; } }
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static bool autorotateToPortrait { get; set; }
		public static bool autorotateToPortraitUpsideDown { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; } = true;
		public static bool autorotateToLandscapeRight { get; set; } = true;
		public static int sleepTimeout { get; set; }
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
	}

	public static class SystemInfo
	{
		// Memory in megabytes and processor count of the machine the game runs on.
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
	}

	public static class QualitySettings
	{
		static int level = 3;
		public static string[] names { get { return new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" }; } }
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index) { level = Mathf.Clamp(index, 0, names.Length - 1); }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { SetQualityLevel(index); }
		public static void IncreaseLevel() { SetQualityLevel(level + 1); }
		public static void DecreaseLevel() { SetQualityLevel(level - 1); }
		public static int antiAliasing { get; set; }
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Prefs live only in this dictionary, so Save does nothing and the values are lost when
		/// the process ends; Unity writes them to disk.
		/// </summary>
		static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
		public static int GetInt(string key, int def = 0) { object v; return prefs.TryGetValue(key, out v) && v is int ? (int)v : def; }
		public static float GetFloat(string key, float def = 0f) { object v; return prefs.TryGetValue(key, out v) && v is float ? (float)v : def; }
		public static void SetFloat(string key, float value) { prefs[key] = value; }
		public static void Save() { }
	}

	public enum KeyCode { None = 0, Escape = 27, Space = 32, D = 100, E = 101, M = 109, Q = 113, R = 114, S = 115, W = 119, LeftShift = 304, Menu = 319 }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	// No input device: nothing is pressed; the host may put fingers on the screen (Touches).
	public static class Input
	{
		public static readonly List<Touch> Touches = new List<Touch>();
		public static bool GetKey(KeyCode k) { return false; }
		public static bool GetKeyDown(KeyCode k) { return false; }
		public static bool GetKeyUp(KeyCode k) { return false; }
		public static bool GetKey(string k) { return false; }
		public static bool GetKeyDown(string k) { return false; }
		public static bool GetKeyUp(string k) { return false; }
		public static bool GetButton(string b) { return false; }
		public static bool GetMouseButton(int b) { return false; }
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static Vector3 acceleration { get { return Vector3.zero; } }
		public static int touchCount { get { return Touches.Count; } }
		public static Touch[] touches { get { return Touches.ToArray(); } }
		public static Touch GetTouch(int i) { if (i < 0 || i >= Touches.Count) throw new ArgumentException("Index out of bounds."); return Touches[i]; }
	}

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Class)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menu) { } }
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tip) { } }
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1;
		public RequireComponent(Type t) { m_Type0 = t; }
		public RequireComponent(Type t, Type t1) { m_Type0 = t; m_Type1 = t1; }
	}
}

// The engine's root namespace, which MapCity.cs imports.
namespace Unity
{
	internal static class EngineNamespace { }
}
