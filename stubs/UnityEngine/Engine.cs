// Stand-in for the Unity engine's player loop (not Unity's code), and the host API that example/ and tests/ use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Engine
	{
		internal static List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		internal static List<Coroutine> s_coroutines = new List<Coroutine>();
		static List<(Object obj, float time)> s_destroys = new List<(Object, float)>();
		static List<(float time, Action act)> s_later = new List<(float, Action)>();
		static float s_fixedAccumulator;
		static string s_tempData;
		internal static event Action ResetHooks;

		/// <summary>Scene builders that Application.LoadLevel runs, by level name.</summary>
		public static Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		/// <summary>Prefabs that Resources.Load gives, by path.</summary>
		public static Dictionary<string, Func<GameObject>> Prefabs = new Dictionary<string, Func<GameObject>>();
		/// <summary>Every line logged through Debug, and every exception a script threw.</summary>
		public static List<string> Logs = new List<string>();
		public static List<Exception> Exceptions = new List<Exception>();
		public static string LastURL;
		public static bool Quiet;

		public static float DeltaTime = 1f / 60f;
		public static int ScreenWidth = 1024, ScreenHeight = 768;
		public static SystemLanguage Language = SystemLanguage.English;
		public static string PersistentDataPath;
		public static Vector3 Acceleration;
		/// <summary>The file PlayerPrefs are kept in (key=value lines), read when set; null keeps them in memory only.</summary>
		public static string PlayerPrefsPath { get { return s_prefsPath; } set { s_prefsPath = value; PlayerPrefs.Load(); } }
		static string s_prefsPath;
		internal static Touch[] s_nextTouches = new Touch[0];

		static Engine() { Reset(); }

		/// <summary>An empty world: no objects, time 0, default settings, a new empty data folder, no PlayerPrefs, Random seeded from the clock.</summary>
		public static void Reset()
		{
			foreach (var g in GameObject.s_all) g.m_destroyed = true;
			GameObject.s_all.Clear();
			s_behaviours.Clear(); s_coroutines.Clear(); s_destroys.Clear(); s_later.Clear();
			Scenes.Clear(); Prefabs.Clear(); Logs.Clear(); Exceptions.Clear();
			LastURL = null; s_fixedAccumulator = 0f;
			DeltaTime = 1f / 60f; ScreenWidth = 1024; ScreenHeight = 768;
			Language = SystemLanguage.English; Acceleration = new Vector3(0f, -1f, 0f);
			if (s_tempData != null && Directory.Exists(s_tempData)) Directory.Delete(s_tempData, true);
			PersistentDataPath = s_tempData = Path.Combine(Path.GetTempPath(), "potatoyz-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(PersistentDataPath);
			s_nextTouches = new Touch[0];
			Time.Reset(); Input.Reset(); PlayerPrefsPath = null; QualitySettings.Reset();
			Application.loadedLevelName = ""; Application.targetFrameRate = -1;
			ResetHooks?.Invoke();
		}

		/// <summary>A known seed for Random (Reset seeds it from the clock, as Unity does at each start).</summary>
		public static void Seed(int seed) { Random.Seed(seed); }

		/// <summary>The touches of the next frame (none when not set).</summary>
		public static void SetTouches(params Touch[] touches) { s_nextTouches = touches; }
		public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }
		public static void Seconds(float s) { Frames(Mathf.CeilToInt(s / DeltaTime)); }

		/// <summary>One frame in Unity's order.</summary>
		public static void Frame()
		{
			Time.Advance(DeltaTime);
			Input.NewFrame(s_nextTouches);
			s_nextTouches = new Touch[0];
			foreach (var l in s_later.Where(l => l.time <= Time.time).ToArray()) { s_later.Remove(l); Guard(l.act); }
			RunStarts();
			s_fixedAccumulator += Time.deltaTime;
			Time.s_inFixed = true;
			while (s_fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
			{
				s_fixedAccumulator -= Time.fixedDeltaTime;
				Send("FixedUpdate");
				Physics.InternalFixedStep();
				Resume(0);
			}
			Time.s_inFixed = false;
			Send("Update");
			Resume(1);
			Send("LateUpdate");
			Send("OnGUI");
			Camera.InternalEndOfFrame();
			Resume(2);
			foreach (var d in s_destroys.Where(d => d.time <= Time.time + 1e-5f).ToArray()) { s_destroys.Remove(d); DestroyNow(d.obj); }
			Time.frameCount++;
		}

		/// <summary>OnApplicationQuit to every script.</summary>
		public static void Quit() { foreach (var m in s_behaviours.ToArray()) if (!m.m_destroyed) m.Call("OnApplicationQuit"); }

		internal static void Later(float delay, Action a) { s_later.Add((Time.time + delay, a)); }
		/// <summary>Runs an action at the start of the next frame (for the stand-ins of outside services).</summary>
		public static void InternalLater(Action a) { s_later.Add((Time.time, a)); }

		static void Guard(Action a) { try { a(); } catch (Exception ex) { Fail(ex); } }
		internal static void Fail(Exception ex)
		{
			Exceptions.Add(ex);
			Debug.LogError(ex.GetType().Name + ": " + ex.Message + "\n" + ex.StackTrace);
		}

		static bool Live(MonoBehaviour m) { return !m.m_destroyed && m.enabled && m.m_gameObject.activeInHierarchy; }

		// scripts made during a Start start in the same pass, before the frame's Update and coroutines
		static void RunStarts()
		{
			for (bool again = true; again; )
			{
				again = false;
				foreach (var m in s_behaviours.ToArray())
					if (!m.m_started && m.m_awoken && Live(m)) { m.m_started = true; m.Call("Start"); again = true; }
			}
		}

		static void Send(string message)
		{
			foreach (var m in s_behaviours.ToArray())
				if (m.m_started && Live(m)) m.Call(message);
		}

		static void Resume(int phase)
		{
			foreach (var c in s_coroutines.ToArray())
			{
				if (c.m_done) { s_coroutines.Remove(c); continue; }
				if (c.Due(phase)) c.Step();
			}
		}

		internal static void ScheduleDestroy(Object o, float time) { s_destroys.Add((o, time)); }

		internal static void DestroyNow(Object o)
		{
			if (o.m_destroyed) return;
			if (o is GameObject g) { DestroyTree(g); if (g.transform.m_parent != null) g.transform.m_parent.m_children.Remove(g.transform); }
			else if (o is Transform t) DestroyNow(t.gameObject);
			else if (o is Component c) { DestroyComponent(c); c.m_gameObject.m_components.Remove(c); }
			else o.m_destroyed = true;
		}

		static void DestroyTree(GameObject g)
		{
			foreach (var ch in g.transform.m_children.ToArray()) DestroyTree(ch.gameObject);
			foreach (var c in g.m_components.ToArray()) DestroyComponent(c);
			g.m_destroyed = true;
			GameObject.s_all.Remove(g);
		}

		static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour m)
			{
				if (m.m_awoken)
				{
					if (m.enabled && m.m_gameObject.activeInHierarchy) m.Call("OnDisable");
					m.Call("OnDestroy");
				}
				m.StopAllCoroutines();
				s_behaviours.Remove(m);
			}
			c.m_destroyed = true;
		}

		internal static void LoadLevel(string name)
		{
			foreach (var g in GameObject.s_all.ToArray())
				if (!g.m_destroyed && g.transform.m_parent == null && !g.m_keep) DestroyNow(g);
			Application.loadedLevelName = name;
			Time.s_levelLoadTime = Time.time;
			if (Scenes.TryGetValue(name, out var build)) Guard(build);
			else Debug.LogError("Level '" + name + "' couldn't be loaded: no scene builder registered");
		}
	}

	public static class Time
	{
		// in FixedUpdate and after WaitForFixedUpdate: fixedDeltaTime, as in Unity
		public static float deltaTime { get { return s_inFixed ? fixedDeltaTime : s_unscaled * timeScale; } }
		internal static bool s_inFixed;
		public static float unscaledDeltaTime { get { return s_unscaled; } }
		/// <summary>
		/// Inside FixedUpdate this still gives the frame's time, unlike Unity, which returns
		/// Time.fixedTime there.
		/// </summary>
		public static float time { get; private set; }
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		/// <summary>
		/// This advances only by each simulated frame's unscaled step in Advance, unlike Unity,
		/// where it is wall-clock time since startup.
		/// </summary>
		public static float realtimeSinceStartup { get; private set; }
		public static float timeSinceLevelLoad { get { return time - s_levelLoadTime; } }
		public static int frameCount { get; internal set; }
		internal static float s_unscaled = 1f / 60f, s_levelLoadTime;

		internal static void Reset() { time = 0f; realtimeSinceStartup = 0f; timeScale = 1f; fixedDeltaTime = 0.02f; s_levelLoadTime = 0f; frameCount = 0; s_unscaled = 1f / 60f; }
		internal static void Advance(float dt) { s_unscaled = dt; time += dt * timeScale; realtimeSinceStartup += dt; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
		public int tapCount { get; set; }
		public Touch(int fingerId, Vector2 position, TouchPhase phase, Vector2 deltaPosition = default(Vector2))
		{
			this.fingerId = fingerId; this.position = position; this.phase = phase; this.deltaPosition = deltaPosition; tapCount = 1;
		}
	}

	// a touch screen: the mouse is emulated from the first touch, as on a phone
	public static class Input
	{
		public static Touch[] touches { get; private set; } = new Touch[0];
		public static int touchCount { get { return touches.Length; } }
		public static Vector3 mousePosition { get; private set; }
		public static Vector3 acceleration { get { return Engine.Acceleration; } }
		static bool s_down, s_held, s_up;

		internal static void Reset() { touches = new Touch[0]; mousePosition = Vector3.zero; s_down = s_held = s_up = false; }
		internal static void NewFrame(Touch[] t)
		{
			touches = t;
			s_down = s_up = false;
			if (t.Length == 0) { s_held = false; return; }
			mousePosition = new Vector3(t[0].position.x, t[0].position.y, 0f);
			s_down = t[0].phase == TouchPhase.Began;
			s_up = t[0].phase == TouchPhase.Ended || t[0].phase == TouchPhase.Canceled;
			s_held = !s_up;
		}
		public static bool GetMouseButtonDown(int b) { return b == 0 && s_down; }
		public static bool GetMouseButton(int b) { return b == 0 && s_held; }
		public static bool GetMouseButtonUp(int b) { return b == 0 && s_up; }
	}

	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = LandscapeLeft }
	public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

	public static class Screen
	{
		public static int width { get { return Engine.ScreenWidth; } }
		public static int height { get { return Engine.ScreenHeight; } }
		public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}

	/// <summary>
	/// No member takes 18, 40 or 41, unlike Unity, which has Hungarian at 18 and simplified and
	/// traditional Chinese at 40 and 41; the explicit Icelandic = 19 and Unknown = 42 keep the
	/// remaining members at Unity's numbers.
	/// </summary>
	public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Icelandic = 19, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown = 42 }

	public static class Application
	{
		/// <summary>
		/// This is the temp folder that Engine.Reset deletes and creates anew under a random name,
		/// so saved files do not outlast a Reset, unlike Unity's folder, which persists from one
		/// run to the next.
		/// </summary>
		public static string persistentDataPath { get { return Engine.PersistentDataPath; } }
		public static SystemLanguage systemLanguage { get { return Engine.Language; } }
		public static string loadedLevelName { get; internal set; } = "";
		public static int targetFrameRate = -1;

		/// <summary>
		/// The old scene is torn down and the builder runs at once, inside this call, whereas Unity
		/// finishes a non-async level load in the next frame.
		/// </summary>
		public static void LoadLevel(string name) { Engine.LoadLevel(name); }
		public static AsyncOperation LoadLevelAsync(string name)
		{
			var op = new AsyncOperation();
			Engine.InternalLater(() => { Engine.LoadLevel(name); op.isDone = true; });
			return op;
		}
		/// <summary>
		/// This only logs the address and records it in Engine.LastURL, unlike Unity, which hands
		/// it to the system to open.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); Engine.LastURL = url; }
	}

	// kept in the host's file (Engine.PlayerPrefsPath) when it names one: read when named, written at each SetInt
	public static class PlayerPrefs
	{
		static Dictionary<string, int> s_values = new Dictionary<string, int>();
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return s_values.TryGetValue(key, out var v) ? v : defaultValue; }
		public static void SetInt(string key, int value)
		{
			s_values[key] = value;
			if (Engine.PlayerPrefsPath != null) File.WriteAllLines(Engine.PlayerPrefsPath, s_values.Select(kv => kv.Key + "=" + kv.Value));
		}
		internal static void Load()
		{
			s_values.Clear();
			if (Engine.PlayerPrefsPath == null || !File.Exists(Engine.PlayerPrefsPath)) return;
			foreach (string line in File.ReadAllLines(Engine.PlayerPrefsPath))
			{
				int eq = line.LastIndexOf('=');
				if (eq > 0 && int.TryParse(line.Substring(eq + 1), out int v)) s_values[line.Substring(0, eq)] = v;
			}
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Write(message?.ToString() ?? "Null"); }
		public static void LogWarning(object message) { Write("Warning: " + message); }
		public static void LogError(object message) { Write("Error: " + message); }
		static void Write(string s) { Engine.Logs.Add(s); if (!Engine.Quiet) Console.WriteLine(s); }
	}

	public static class QualitySettings
	{
		static int s_level;
		public static float shadowDistance = 150f;
		internal static void Reset() { s_level = 5; shadowDistance = 150f; }
		public static int GetQualityLevel() { return s_level; }
		public static void DecreaseLevel() { if (s_level > 0) s_level--; }
	}

	public static class RenderSettings { public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f); }

	public static class GUI
	{
		// true when the emulated mouse went down inside the rect (GUI space: top-left origin) this frame
		public static bool Button(Rect r, string text)
		{
			Vector3 m = Input.mousePosition;
			// This reports the press itself and draws nothing, unlike Unity's GUI.Button, which
			// draws the button and reports the click when the press is released over it.
			return Input.GetMouseButtonDown(0) && r.Contains(new Vector2(m.x, Screen.height - m.y));
		}
	}
}
