// Stands in for part of Unity's UnityEngine: Time, Random, Debug, Application, Screen, QualitySettings, Profiler, Handheld, TouchScreenKeyboard and the exceptions.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class UnityException : Exception
	{
		public UnityException() { }
		public UnityException(string message) : base(message) { }
	}
	public class MissingReferenceException : Exception
	{
		public MissingReferenceException() { }
		public MissingReferenceException(string message) : base(message) { }
	}

	public static class Time
	{
		static float s_Time, s_DeltaTime, s_Unscaled, s_SmoothDelta;
		static int s_FrameCount;
		internal static float s_LevelLoadTime;
		internal static bool s_InFixed;
		static float s_TimeScale = 1f;
		public static float fixedDeltaTime = 0.02f;

		public static float time { get { return s_Time; } }
		public static float deltaTime { get { return s_InFixed ? fixedDeltaTime : s_DeltaTime; } }
		public static float smoothDeltaTime { get { return s_SmoothDelta; } }
		public static float timeScale {
			get { return s_TimeScale; }
			set { if (value < 0f) throw new ArgumentException("Time.timeScale can't be negative"); s_TimeScale = value; }
		}
		public static int frameCount { get { return s_FrameCount; } }
		// simulated: frames go by in fixed steps, so runs repeat exactly
		public static float realtimeSinceStartup { get { return s_Unscaled; } }
		public static float timeSinceLevelLoad { get { return s_Time - s_LevelLoadTime; } }

		internal static void BeginFrame(float step)
		{
			s_FrameCount++;
			s_Unscaled += step;
			s_DeltaTime = step * s_TimeScale;
			s_Time += s_DeltaTime;
			s_SmoothDelta = s_FrameCount == 1 ? s_DeltaTime : s_SmoothDelta + (s_DeltaTime - s_SmoothDelta) * 0.2f;
		}

		internal static void Reset()
		{
			s_Time = s_DeltaTime = s_Unscaled = s_SmoothDelta = s_LevelLoadTime = 0f;
			s_FrameCount = 0;
			s_TimeScale = 1f;
			s_InFixed = false;
			fixedDeltaTime = 0.02f;
		}
	}

	public static class Random
	{
		/// <summary>
		/// Seeded with zero, so every run draws the same numbers; Unity seeds its generator
		/// differently at each start.
		/// </summary>
		static System.Random s_Rng = new System.Random(0);
		static int s_Seed;

		public static int seed { get { return s_Seed; } set { s_Seed = value; s_Rng = new System.Random(value); } }
		// 0 and 1 inclusive
		public static float value { get { return Range(0f, 1f); } }
		// min inclusive, max exclusive (max == min gives min)
		public static int Range(int min, int max) { return max > min ? s_Rng.Next(min, max) : max < min ? s_Rng.Next(max + 1, min + 1) : min; }
		// min and max inclusive
		public static float Range(float min, float max) { return min + (max - min) * (float)(s_Rng.Next(0, 0x1000001) / (double)0x1000000); }
		public static Vector3 insideUnitSphere {
			get { Vector3 v; do { v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); } while (v.sqrMagnitude > 1f); return v; }
		}
		public static Quaternion rotation { get { return Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f)); } }
	}

	public static class Debug
	{
		static void Write(string kind, object message)
		{
			string s = message == null ? "Null" : message.ToString();
			Console.Out.WriteLine(kind + s);
		}
		public static void Log(object message) { Write("", message); }
		/// <summary>
		/// The context object is ignored here; Unity uses it to point to that object in the editor.
		/// </summary>
		public static void Log(object message, Object context) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogError(object message, Object context) { Write("Error: ", message); }
		// one line on standard output, the whole stack on standard error
		public static void LogException(Exception exception)
		{
			string where = "";
			if (exception.StackTrace != null) {
				string[] lines = exception.StackTrace.Split('\n');
				if (lines.Length > 0) where = " (" + lines[0].Trim() + ")";
			}
			Write("Exception: ", exception.GetType().Name + ": " + exception.Message + where);
			Console.Error.WriteLine(exception.ToString());
		}
		public static void LogException(Exception exception, Object context) { LogException(exception); }
		/// <summary>
		/// Nothing is drawn by these; Unity draws the lines in the editor's Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
		/// <summary>
		/// Does nothing; Unity pauses the editor.
		/// </summary>
		public static void Break() { }
	}

	public static class Profiler
	{
		public static bool enabled;
		public static void BeginSample(string name) { }
		public static void BeginSample(string name, Object targetObject) { }
		public static void EndSample() { }
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
		WindowsEditor = 7, IPhonePlayer = 8, XBOX360 = 10, PS3 = 9, Android = 11, LinuxPlayer = 13, FlashPlayer = 15,
		MetroPlayerX86 = 18, MetroPlayerX64 = 19, MetroPlayerARM = 20, WP8Player = 21, BB10Player = 22
	}
	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

	public static class Application
	{
		internal static string s_LoadedLevelName = "";
		static List<string> s_Levels = new List<string>();
		public static bool quitRequested;
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string lastOpenedURL;

		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static string loadedLevelName { get { return s_LoadedLevelName; } }
		/// <summary>
		/// Counts only levels loaded so far, in the order they were first loaded, and is -1 before
		/// any; Unity gives the level's index in the build settings.
		/// </summary>
		public static int loadedLevel { get { return s_Levels.IndexOf(s_LoadedLevelName); } }
		public static string version { get { return "1.0"; } }

		internal static void SetLoadedLevel(string name)
		{
			s_LoadedLevelName = name;
			if (!s_Levels.Contains(name)) s_Levels.Add(name);
		}

		public static void LoadLevel(string name) { Engine.s_PendingLevel = name; }
		public static void LoadLevel(int index) { if (index >= 0 && index < s_Levels.Count) LoadLevel(s_Levels[index]); else Debug.LogError("Level " + index + " couldn't be loaded"); }
		/// <summary>
		/// Only sets a flag; Unity closes the player.
		/// </summary>
		public static void Quit() { quitRequested = true; }
		/// <summary>
		/// Only logs and records the URL; Unity opens it in the browser.
		/// </summary>
		public static void OpenURL(string url) { lastOpenedURL = url; Debug.Log("OpenURL " + url); }
	}

	public struct Resolution
	{
		public int width;
		public int height;
		public int refreshRate;
		public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
	}

	public static class Screen
	{
		// kept between launches in PlayerPrefs, under the keys Unity's player keeps them under
		public static bool fullScreen { get { return PlayerPrefs.GetInt("Screenmanager Is Fullscreen mode", 0) == 1; } }
		public static float dpi = 96f;

		public static int width { get { return PlayerPrefs.GetInt("Screenmanager Resolution Width", 1024); } }
		public static int height { get { return PlayerPrefs.GetInt("Screenmanager Resolution Height", 768); } }
		public static Resolution[] resolutions {
			get {
				// A fixed list, each at 60 Hz; Unity lists the modes the display supports.
				int[,] sizes = { { 800, 600 }, { 1024, 768 }, { 1280, 720 }, { 1280, 800 }, { 1366, 768 }, { 1600, 900 }, { 1920, 1080 } };
				Resolution[] r = new Resolution[sizes.GetLength(0)];
				for (int i = 0; i < r.Length; i++) { r[i].width = sizes[i, 0]; r[i].height = sizes[i, 1]; r[i].refreshRate = 60; }
				return r;
			}
		}
		public static void SetResolution(int width, int height, bool fullscreen) { SetResolution(width, height, fullscreen, 0); }
		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
		{
			PlayerPrefs.SetInt("Screenmanager Resolution Width", width);
			PlayerPrefs.SetInt("Screenmanager Resolution Height", height);
			PlayerPrefs.SetInt("Screenmanager Is Fullscreen mode", fullscreen ? 1 : 0);
		}
	}

	public static class QualitySettings
	{
		public static int antiAliasing;
		public static float shadowDistance = 150f;
		public static int vSyncCount = 1;
		static int s_Level = 3;
		public static string[] names { get { return new string[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" }; } }
		/// <summary>
		/// Only stores the index; Unity applies that level's settings.
		/// </summary>
		public static void SetQualityLevel(int index) { s_Level = index; }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { s_Level = index; }
	}

	public enum FullScreenMovieControlMode { Full = 0, Minimal = 1, CancelOnInput = 2, Hidden = 3 }
	public enum FullScreenMovieScalingMode { None = 0, AspectFit = 1, AspectFill = 2, Fill = 3 }

	public static class Handheld
	{
		public static string lastMovie;
		// no movie is shown; the path is kept
		public static bool PlayFullScreenMovie(string path) { lastMovie = path; return true; }
		public static bool PlayFullScreenMovie(string path, Color bgColor) { lastMovie = path; return true; }
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode) { lastMovie = path; return true; }
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode) { lastMovie = path; return true; }
	}

	public enum TouchScreenKeyboardType { Default = 0, ASCIICapable = 1, NumbersAndPunctuation = 2, URL = 3, NumberPad = 4, PhonePad = 5, NamePhonePad = 6, EmailAddress = 7 }

	public class TouchScreenKeyboard
	{
		internal static TouchScreenKeyboard s_Open;
		public string text;
		public bool done;
		public bool wasCanceled;
		public bool active;

		/// <summary>
		/// Only the text is kept; the keyboard type and the other options, which Unity uses to
		/// shape the on-screen keyboard, are ignored.
		/// </summary>
		public TouchScreenKeyboard(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder)
		{
			this.text = text;
			active = true;
			s_Open = this;
		}
		public static TouchScreenKeyboard Open(string text) { return Open(text, TouchScreenKeyboardType.Default, true, false, false, false, ""); }
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType) { return Open(text, keyboardType, true, false, false, false, ""); }
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection) { return Open(text, keyboardType, autocorrection, false, false, false, ""); }
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder)
		{
			return new TouchScreenKeyboard(text, keyboardType, autocorrection, multiline, secure, alert, textPlaceholder);
		}
		public static bool visible { get { return s_Open != null && s_Open.active && !s_Open.done; } }
		/// <summary>
		/// Always true here; Unity reports true only on platforms with an on-screen keyboard.
		/// </summary>
		public static bool isSupported { get { return true; } }

		// the host's feed: the text of the open keyboard, which is then done
		public static void Feed(string text)
		{
			if (s_Open == null) return;
			s_Open.text = text;
			s_Open.done = true;
			s_Open.active = false;
			s_Open = null;
		}
	}
}
