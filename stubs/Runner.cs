// Stand-in of Unity 4's player loop, scenes, application, time, input, screen and PlayerPrefs, for running
// the game's scripts here. Runner is the stand-in's own class (not Unity API): the start registers the scenes
// in build order and runs frames of 1/30 s on an input script; see shared/STANDIN.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public static class Runner
	{
		public const float FrameTime = 1f / 30f;
		public static TextWriter Out = Console.Out;
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> destroyQueue = new List<Object>();
		internal static List<Invocation> invokes = new List<Invocation>();
		internal static bool building;
		static List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		static int pendingLevel = -1, frame;
		static bool quit;
		static string lastScreen, lastTexts;
		static float lastPrint;
		public static float realTime;
		public static int Seed;

		internal class Invocation { public MonoBehaviour script; public string method; public float next, rate; }

		public static void AddScene(string name, Action builder) { scenes.Add(new KeyValuePair<string, Action>(name, builder)); }
		public static void ClearScenes() { scenes.Clear(); }
		internal static int SceneIndex(string name) { return scenes.FindIndex(s => s.Key == name); }
		internal static int SceneCount { get { return scenes.Count; } }
		internal static string SceneName(int index) { return index >= 0 && index < scenes.Count ? scenes[index].Key : ""; }
		public static void Quit() { quit = true; }

		internal static IEnumerable<GameObject> Live() { return objects.Where(g => !g.destroyed).ToArray(); }

		internal static void Log(string message)
		{
			Out.WriteLine(realTime.ToString("F2", CultureInfo.InvariantCulture) + " " + message);
		}

		// Loads scene 0 and runs frames until the input script quits or ends (one second after its last event).
		// onFrame, when given, is called after each frame with the real time.
		public static void Run(string inputScript, Action<float> onFrame = null)
		{
			foreach (GameObject g in objects) g.destroyed = true;
			objects.Clear(); destroyQueue.Clear(); invokes.Clear();
			Time.Reset(); Random.InitState(Seed); Input.Load(inputScript); PlayerPrefs.Reload(); GUI.Reset();
			AudioListener.volume = 1;
			realTime = 0; frame = 0; quit = false; lastScreen = lastTexts = null;
			Application.loadedLevel = -1;
			Application.LoadLevel(0);
			LoadPending();
			float end = Input.LastEventTime + 1;
			while (!quit && realTime <= end)
			{
				frame++;
				realTime = frame * FrameTime;
				Frame();
				if (onFrame != null) onFrame(realTime);
			}
			PlayerPrefs.Save();
		}

		static void Frame()
		{
			Time.Advance();
			Input.NextFrame(realTime);
			foreach (MonoBehaviour m in Scripts()) EnsureStarted(m);
			foreach (MonoBehaviour m in Scripts()) { EnsureStarted(m); if (Alive(m)) Call(m, "Update"); }
			foreach (MonoBehaviour m in Scripts())
				foreach (Coroutine c in m.coroutines.ToArray())
					if (Alive(m) && !c.done && c.steppedFrame != frame && !Step(m, c)) m.coroutines.Remove(c);
			foreach (Invocation i in invokes.ToArray())
			{
				if (i.script.destroyed) { invokes.Remove(i); continue; }
				if (Time.time < i.next || !i.script.gameObject.active) continue;
				i.next += i.rate;
				Call(i.script, i.method);
			}
			// Physics moves once per frame, after Update and the coroutines. FixedUpdate and
			// LateUpdate are never called, unlike Unity.
			Physics.Simulate();
			GUI.BeginFrame();
			// OnGUI is called once a frame, whereas Unity calls it several times per frame, once
			// for each GUI event such as layout and repaint.
			foreach (MonoBehaviour m in Scripts()) { EnsureStarted(m); if (Alive(m)) Call(m, "OnGUI"); }
			string screen = GUI.EndFrame();
			// Destroyed objects are marked and removed without any OnDestroy or OnDisable call,
			// unlike Unity.
			DestroyQueued();
			LoadPending();
			PlayerPrefs.Save();
			// Printed when the texts shown change; when only places change, at most once a second.
			string texts = System.Text.RegularExpressions.Regex.Replace(screen, @" \([-\d., ]*\)$", "", System.Text.RegularExpressions.RegexOptions.Multiline);
			if (texts != lastTexts || (screen != lastScreen && realTime - lastPrint >= 1))
			{
				lastScreen = screen;
				lastTexts = texts;
				lastPrint = realTime;
				Out.WriteLine("--- " + realTime.ToString("F2", CultureInfo.InvariantCulture) + " " + Application.loadedLevelName + " ---");
				Out.Write(screen);
			}
		}

		static bool Alive(MonoBehaviour m) { return !m.destroyed && m.enabled && m.gameObject.active; }

		internal static MonoBehaviour[] Scripts()
		{
			var list = new List<MonoBehaviour>();
			foreach (GameObject g in Live())
				if (g.active) list.AddRange(g.components.OfType<MonoBehaviour>());
			return list.ToArray();
		}

		static void EnsureStarted(MonoBehaviour m)
		{
			if (m.started || !m.awoken || !Alive(m)) return;
			m.started = true;
			Call(m, "Main");
			object r = Call(m, "Start");
			if (r is IEnumerator) m.StartCoroutine((IEnumerator)r);
		}

		internal static void Awake(MonoBehaviour m)
		{
			if (m.awoken) return;
			m.awoken = true;
			Call(m, "Awake");
		}

		internal static void Activated(GameObject g)
		{
			if (building || g.asset) return;
			foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToArray()) Awake(m);
			foreach (Transform c in g.transform.children.ToArray()) if (c.gameObject.active) Activated(c.gameObject);
		}

		internal static void Deactivated(GameObject g)
		{
			foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>()) m.coroutines.Clear();
			foreach (Transform c in g.transform.children) Deactivated(c.gameObject);
		}

		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		internal static MethodInfo FindMethod(Type t, string name, object arg)
		{
			for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (mi.Name != name) continue;
					ParameterInfo[] p = mi.GetParameters();
					if (p.Length == 0) return mi;
					if (p.Length == 1 && (arg == null ? !p[0].ParameterType.IsValueType : p[0].ParameterType.IsInstanceOfType(arg))) return mi;
				}
			return null;
		}

		static object Call(MonoBehaviour m, string name)
		{
			string key = m.GetType().FullName + "." + name;
			MethodInfo mi;
			if (!methods.TryGetValue(key, out mi)) methods[key] = mi = FindMethod(m.GetType(), name, null);
			return mi == null ? null : Invoke(m, mi, new object[0]);
		}

		internal static object Invoke(MonoBehaviour m, MethodInfo mi, object[] args)
		{
			try { return mi.Invoke(m, args); }
			catch (TargetInvocationException e) { Error(e.InnerException, m.GetType().Name + "." + mi.Name); return null; }
		}

		static void Error(Exception e, string where)
		{
			Log(e.GetType().Name + ": " + e.Message + " (in " + where + ")");
		}

		// Runs a coroutine until its next yield; false when it has ended.
		internal static bool Step(MonoBehaviour m, Coroutine c)
		{
			c.steppedFrame = frame;
			if (c.wait is WaitForSeconds && Time.time < c.until) return true;
			if (c.wait is Coroutine && !((Coroutine)c.wait).done) return true;
			c.wait = null;
			try
			{
				while (c.stack.Count > 0)
				{
					IEnumerator top = c.stack.Peek();
					if (!top.MoveNext()) { c.stack.Pop(); continue; }
					object y = top.Current;
					if (y is IEnumerator) { c.stack.Push((IEnumerator)y); continue; }
					c.wait = y;
					if (y is WaitForSeconds) c.until = Time.time + ((WaitForSeconds)y).seconds;
					return true;
				}
			}
			catch (Exception e) { Error(e, m.GetType().Name + " coroutine"); }
			c.done = true;
			return false;
		}

		static void DestroyQueued()
		{
			foreach (Object o in destroyQueue.ToArray())
			{
				if (o is GameObject) DestroyTree((GameObject)o);
				else if (o is Component)
				{
					o.destroyed = true;
					((Component)o).gameObject.components.Remove((Component)o);
				}
				else o.destroyed = true;
			}
			destroyQueue.Clear();
		}

		static void DestroyTree(GameObject g)
		{
			if (g.transform.parent != null && !g.transform.parent.destroyed) g.transform.SetParent(null);
			g.destroyed = true;
			objects.Remove(g);
			foreach (Component c in g.components) { c.destroyed = true; if (c is MonoBehaviour) ((MonoBehaviour)c).coroutines.Clear(); }
			foreach (Transform t in g.transform.children.ToArray()) DestroyTree(t.gameObject);
		}

		internal static void RequestLoad(int index) { pendingLevel = index; }

		static bool Kept(GameObject g)
		{
			for (Transform t = g.transform; t != null; t = t.parent) if (t.gameObject.keep) return true;
			return false;
		}

		static void LoadPending()
		{
			if (pendingLevel < 0) return;
			int index = pendingLevel;
			pendingLevel = -1;
			foreach (GameObject g in Live()) if (!g.destroyed && !Kept(g)) DestroyTree(g);
			Application.loadedLevel = index;
			var before = new HashSet<GameObject>(objects);
			building = true;
			try { scenes[index].Value(); }
			finally { building = false; }
			foreach (GameObject g in objects.ToArray())
				if (!before.Contains(g) && g.active)
					foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToArray()) Awake(m);
			Application.isLoadingLevel = false;
		}
	}

	public static class Time
	{
		public static float time, deltaTime, timeScale = 1, fixedDeltaTime = 0.02f;
		/// <summary>
		/// No smoothing takes place: this is always the same as deltaTime, unlike Unity's smoothed
		/// value.
		/// </summary>
		public static float smoothDeltaTime { get { return deltaTime; } }
		internal static void Reset() { time = 0; deltaTime = 0; timeScale = 1; fixedDeltaTime = 0.02f; }
		internal static void Advance() { deltaTime = Runner.FrameTime * timeScale; time += deltaTime; }
	}

	public enum RuntimePlatform { OSXEditor, WindowsEditor, Android }

	public static class Application
	{
		/// <summary>
		/// Always Android here, whatever machine runs it, unlike Unity, which reports the platform
		/// actually running.
		/// </summary>
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static string persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DeadWaves");
		public static int loadedLevel = -1;
		public static bool isLoadingLevel;
		public static string loadedLevelName { get { return Runner.SceneName(loadedLevel); } }

		public static void LoadLevel(string name)
		{
			int i = Runner.SceneIndex(name);
			if (i < 0) Runner.Log("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
			else LoadLevel(i);
		}
		public static void LoadLevel(int index)
		{
			if (index < 0 || index >= Runner.SceneCount) { Runner.Log("Level " + index + " couldn't be loaded because it has not been added to the build settings."); return; }
			isLoadingLevel = true;
			Runner.RequestLoad(index);
		}
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed size of 1280 by 720, where Unity reports the real screen.
		/// </summary>
		public static int width = 1280, height = 720;
		public static bool lockCursor, showCursor = true;
		public static int sleepTimeout;
	}

	public enum QualityLevel { Fastest, Fast, Simple, Good, Beautiful, Fantastic }

	public static class QualitySettings
	{
		public static QualityLevel currentLevel = QualityLevel.Good;
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}

	public static class Debug
	{
		public static void Log(object message) { MonoBehaviour.print(message); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0) { }
	}

	// PlayerPrefs kept in a plain file in persistentDataPath, so progress lasts from one run to the next.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs;
		static bool dirty;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		internal static void Reload()
		{
			prefs = new Dictionary<string, object>();
			if (!File.Exists(FilePath)) return;
			foreach (string line in File.ReadAllLines(FilePath))
			{
				string[] p = line.Split('\t');
				if (p.Length != 3) continue;
				prefs[p[1]] = p[0] == "f" ? (object)float.Parse(p[2], CultureInfo.InvariantCulture) : int.Parse(p[2], CultureInfo.InvariantCulture);
			}
		}

		internal static void Save()
		{
			if (!dirty) return;
			dirty = false;
			Directory.CreateDirectory(Application.persistentDataPath);
			var sb = new StringBuilder();
			foreach (var kv in prefs)
				sb.Append(kv.Value is float ? "f\t" : "i\t").Append(kv.Key).Append('\t').Append(Convert.ToString(kv.Value, CultureInfo.InvariantCulture)).Append('\n');
			File.WriteAllText(FilePath, sb.ToString());
		}

		static void Set(string key, object value) { if (prefs == null) Reload(); prefs[key] = value; dirty = true; }
		static object Get(string key) { if (prefs == null) Reload(); object v; return prefs.TryGetValue(key, out v) ? v : null; }
		public static bool HasKey(string key) { return Get(key) != null; }
		public static int GetInt(string key) { object v = Get(key); return v is int ? (int)v : 0; }
		public static float GetFloat(string key) { object v = Get(key); return v is float ? (float)v : 0; }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
	}

	// Input from the input script: one event a line, "TIME COMMAND ARGS" (see the README).
	public static class Input
	{
		static List<string[]> events = new List<string[]>();
		static int next;
		static List<Touch> fingers = new List<Touch>();
		static HashSet<int> taps = new HashSet<int>();
		static HashSet<string> keysDown = new HashSet<string>();
		static Dictionary<string, float> axes = new Dictionary<string, float>();
		static HashSet<int> mouseHeld = new HashSet<int>(), mouseDown = new HashSet<int>();
		internal static float LastEventTime;

		internal static void Load(string script)
		{
			events.Clear(); fingers.Clear(); taps.Clear(); keysDown.Clear(); axes.Clear(); mouseHeld.Clear(); mouseDown.Clear();
			next = 0; LastEventTime = 0;
			foreach (string raw in script.Split('\n'))
			{
				string line = raw.Split('#')[0].Trim();
				if (line.Length == 0) continue;
				string[] p = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
				events.Add(p);
				LastEventTime = Math.Max(LastEventTime, F(p[0]));
			}
			events = events.OrderBy(e => F(e[0])).ToList();
		}

		static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

		internal static void NextFrame(float now)
		{
			keysDown.Clear(); mouseDown.Clear();
			fingers.RemoveAll(t => t.phase == TouchPhase.Ended);
			for (int i = 0; i < fingers.Count; i++)
			{
				Touch t = fingers[i];
				t.deltaPosition = Vector2.zero;
				t.phase = taps.Remove(t.fingerId) ? TouchPhase.Ended : TouchPhase.Stationary;
				fingers[i] = t;
			}
			for (; next < events.Count && F(events[next][0]) <= now + 1e-4f; next++)
			{
				string[] e = events[next];
				switch (e[1])
				{
					case "tap":
						int id = 1000 + next;
						taps.Add(id);
						fingers.Add(new Touch { fingerId = id, position = new Vector2(F(e[2]), F(e[3])), phase = TouchPhase.Began });
						break;
					case "down": fingers.Add(new Touch { fingerId = int.Parse(e[2]), position = new Vector2(F(e[3]), F(e[4])), phase = TouchPhase.Began }); break;
					case "move":
					case "up":
						int i = fingers.FindIndex(t => t.fingerId == int.Parse(e[2]));
						if (i < 0) break;
						Touch f = fingers[i];
						if (e[1] == "up") f.phase = TouchPhase.Ended;
						else
						{
							Vector2 p = new Vector2(F(e[3]), F(e[4]));
							f.deltaPosition = p - f.position;
							f.position = p;
							if (f.phase != TouchPhase.Began) f.phase = TouchPhase.Moved;
						}
						fingers[i] = f;
						break;
					case "key": keysDown.Add(string.Join(" ", e.Skip(2))); break;
					case "axis": axes[string.Join(" ", e.Skip(2).Take(e.Length - 3))] = F(e[e.Length - 1]); break;
					case "mouse":
						int b = int.Parse(e[2]);
						if (e[3] == "down") { mouseHeld.Add(b); mouseDown.Add(b); } else mouseHeld.Remove(b);
						break;
					case "quit": Runner.Quit(); break;
					default: Runner.Log("input script: unknown command " + e[1]); break;
				}
			}
		}

		public static Touch[] touches { get { return fingers.ToArray(); } }
		public static int touchCount { get { return fingers.Count; } }
		public static Touch GetTouch(int index) { return fingers[index]; }
		public static bool GetKeyDown(string name) { return keysDown.Contains(name); }
		public static float GetAxis(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0; }
		public static bool GetMouseButton(int button) { return mouseHeld.Contains(button); }
		public static bool GetMouseButtonDown(int button) { return mouseDown.Contains(button); }
	}
}
