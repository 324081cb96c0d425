// Stand-in for the engine's player loop, scenes, assets, Time, Input, Application, Debug,
// Resources and Gizmos. StandIn is the stand-in's own door for the host and the tests: register
// scenes and assets, load a scene, run frames and hold input. Our own code, written from the
// game's callers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class StandIn
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		internal static int deferAwake;
		static int pendingLevel = -1;
		static float fixedAccumulator;

		/// <summary>Exceptions the game's messages threw; the engine logs them and goes on.</summary>
		public static readonly List<Exception> errors = new List<Exception>();
		public static bool quitRequested;
		public static int frameCount;

		/// <summary>Destroys every object and asset and forgets scenes, time, input and tweens.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) go.DestroyNow();
			foreach (Object a in assets.Values) DestroyAsset(a);
			objects.Clear(); destroyQueue.Clear(); scenes.Clear(); assets.Clear(); errors.Clear();
			deferAwake = 0; pendingLevel = -1; fixedAccumulator = 0; quitRequested = false; frameCount = 0;
			Time.timeScale = 1; Time.time = 0; Time.deltaTime = 0;
			Input.Clear();
			AudioListener.volume = 1; AudioListener.pause = false;
			Application.loadedLevel = -1; Application.loadedLevelName = "";
			Physics2D.Clear();
			Advertisements.Advertisement.nextResult = Advertisements.ShowResult.Finished;
		}

		static void DestroyAsset(Object a)
		{
			GameObject go = a as GameObject;
			if (go != null) foreach (Transform t in go.GetComponentsInChildren<Transform>()) { t.gameObject.destroyed = true; foreach (Component c in t.gameObject.components) c.destroyed = true; }
			a.destroyed = true;
		}

		public static void AddScene(string name, Action build) { scenes.Add(new KeyValuePair<string, Action>(name, build)); }

		/// <summary>Keeps an asset outside every scene, found by Resources.Load under path.</summary>
		public static void AddAsset(string path, Object asset)
		{
			GameObject go = asset as GameObject;
			if (go != null) MarkAsset(go);
			assets[path] = asset;
		}

		/// <summary>A prefab: a GameObject outside every scene, never awakened or updated.</summary>
		public static GameObject NewPrefab(string name) { return new GameObject(name, true); }

		internal static void MarkAsset(GameObject go)
		{
			go.isAsset = true;
			objects.Remove(go);
			foreach (Transform c in go.transform.children) MarkAsset(c.gameObject);
		}

		internal static Object LoadAsset(string path)
		{
			Object o;
			return assets.TryGetValue(path, out o) ? o : null;
		}

		internal static void Register(GameObject go) { objects.Add(go); }
		// By reference: a destroyed object equals nothing but null.
		internal static void Unregister(GameObject go) { objects.RemoveAll(o => ReferenceEquals(o, go)); }
		internal static List<GameObject> SceneObjects() { return objects.ToList(); }

		internal static void QueueDestroy(Object o) { if (!destroyQueue.Contains(o)) destroyQueue.Add(o); }

		static IEnumerable<Behaviour> Behaviours(IEnumerable<GameObject> gos)
		{
			foreach (GameObject go in gos.ToList())
				foreach (Component c in go.components.ToArray())
					if (c is Behaviour && !c.destroyed) yield return (Behaviour)c;
		}

		// Messages are found by name on the most derived class that declares them, public or not.
		internal static bool Send(object target, string message, params object[] args)
		{
			string key = target.GetType().FullName + ":" + message;
			MethodInfo m;
			if (!methods.TryGetValue(key, out m))
			{
				for (Type t = target.GetType(); t != null && m == null; t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == message && x.GetParameters().Length <= args.Length && !x.IsGenericMethod);
				methods[key] = m;
			}
			if (m == null) return false;
			try { m.Invoke(target, m.GetParameters().Length == 0 ? null : args); }
			catch (TargetInvocationException e) { errors.Add(e.InnerException); Debug.LogException(e.InnerException); }
			return true;
		}

		static void Awaken(Behaviour b)
		{
			if (b.destroyed || b.awoken || !b.gameObject.activeInHierarchy) return;
			b.awoken = true;
			Send(b, "Awake");
			if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) SendEnable(b);
		}

		internal static void SendEnable(Behaviour b) { if (!b.enableSent) { b.enableSent = true; Send(b, "OnEnable"); } }
		internal static void SendDisable(Behaviour b) { if (b.enableSent) { b.enableSent = false; Send(b, "OnDisable"); } }
		internal static void SendDestroy(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b != null && b.awoken) Send(b, "OnDestroy");
		}

		internal static void ComponentAdded(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b != null && deferAwake == 0) Awaken(b);
		}

		internal static void AwakenAll(List<GameObject> gos)
		{
			foreach (Behaviour b in Behaviours(gos)) Awaken(b);
		}

		internal static void ActivationChanged(GameObject go, bool active)
		{
			List<GameObject> affected = new List<GameObject>();
			Collect(go, affected);
			foreach (Behaviour b in Behaviours(affected))
			{
				if (!active) SendDisable(b);
				else if (!b.awoken) { if (deferAwake == 0) Awaken(b); }
				else if (b.enabled) SendEnable(b);
			}
		}
		static void Collect(GameObject go, List<GameObject> into)
		{
			into.Add(go);
			foreach (Transform c in go.transform.children) if (c.gameObject.activeSelf) Collect(c.gameObject, into);
		}

		/// <summary>Runs the builder of a scene at once, as a load at the end of a frame does.</summary>
		public static void LoadScene(string name) { LoadLevel(scenes.FindIndex(s => s.Key == name)); }
		internal static void RequestLoad(int index) { pendingLevel = index; }
		internal static int SceneIndex(string name) { return scenes.FindIndex(s => s.Key == name); }

		static void LoadLevel(int index)
		{
			if (index < 0 || index >= scenes.Count) throw new ArgumentException("Scene is not registered: " + index);
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) go.DestroyNow();
			destroyQueue.Clear();
			Application.loadedLevel = index;
			Application.loadedLevelName = scenes[index].Key;
			HashSet<GameObject> old = new HashSet<GameObject>(objects);
			deferAwake++;
			try { scenes[index].Value(); }
			finally { deferAwake--; }
			AwakenAll(objects.Where(o => !old.Contains(o)).ToList());
			foreach (Behaviour b in Behaviours(objects)) if (b.awoken) Send(b, "OnLevelWasLoaded", index);
		}

		/// <summary>One frame of the player loop.</summary>
		public static void Frame()
		{
			frameCount++;
			Input.NewFrame();
			// Every frame in this stub lasts exactly 1/60 of a second, however long it really
			// takes. Unity measures real elapsed time, so frame timing there varies.
			Time.unscaledDeltaTime = 1f / 60f;
			Time.deltaTime = Time.unscaledDeltaTime * Time.timeScale;
			Time.time += Time.deltaTime;

			RunStarts();
			if (Time.timeScale > 0)
			{
				fixedAccumulator += Time.deltaTime;
				while (fixedAccumulator >= Time.fixedDeltaTime)
				{
					fixedAccumulator -= Time.fixedDeltaTime;
					float dt = Time.deltaTime;
					Time.deltaTime = Time.fixedDeltaTime;
					foreach (Behaviour b in Running()) Send(b, "FixedUpdate");
					Physics2D.Step(Time.fixedDeltaTime);
					Time.deltaTime = dt;
					RunStarts();
				}
			}
			foreach (Behaviour b in Running()) Send(b, "Update");
			foreach (Behaviour b in Running()) Send(b, "LateUpdate");
			foreach (GameObject go in objects.ToList())
				if (go.activeInHierarchy)
					foreach (Component c in go.components.ToArray())
						if (!c.destroyed && (!(c is Behaviour) || ((Behaviour)c).enabled)) c.Advance();

			foreach (Object o in destroyQueue.ToArray()) o.DestroyNow();
			destroyQueue.Clear();
			if (pendingLevel >= 0) { int l = pendingLevel; pendingLevel = -1; LoadLevel(l); }
		}

		public static void Frames(int n) { for (int i = 0; i < n && !quitRequested; i++) Frame(); }

		static void RunStarts()
		{
			bool any = true;
			while (any)
			{
				any = false;
				foreach (Behaviour b in Behaviours(objects))
					if (!b.started && b.awoken && b.enabled && b.gameObject.activeInHierarchy)
					{
						b.started = true; any = true;
						Send(b, "Start");
					}
			}
		}

		static IEnumerable<Behaviour> Running()
		{
			foreach (Behaviour b in Behaviours(objects))
				if (b.started && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) yield return b;
		}

		public static void Press(string name) { Input.Press(name); }
		public static void Release(string name) { Input.Release(name); }
		public static void SetAxis(string name, float value) { Input.axes[name] = value; }
	}

	public static class Time
	{
		public static float deltaTime;
		public static float unscaledDeltaTime;
		public static float fixedDeltaTime = 0.02f;
		public static float time;
		public static float timeScale = 1;
		public static int frameCount { get { return StandIn.frameCount; } }
	}

	public enum KeyCode { None, A, D, S, W, Space, Escape, Return, LeftArrow, RightArrow, UpArrow, DownArrow, Mouse0, Mouse1 }

	public static class Input
	{
		static readonly HashSet<string> held = new HashSet<string>();
		static readonly HashSet<string> fresh = new HashSet<string>();
		static readonly HashSet<string> down = new HashSet<string>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		internal static void Clear() { held.Clear(); fresh.Clear(); down.Clear(); axes.Clear(); }
		internal static void Press(string name) { if (held.Add(name)) fresh.Add(name); }
		internal static void Release(string name) { held.Remove(name); }
		// A press is "down" only in the first frame that sees it.
		internal static void NewFrame() { down.Clear(); down.UnionWith(fresh); fresh.Clear(); }

		/// <summary>
		/// An axis holds whatever value SetAxis last gave it, unsmoothed, and is 0 otherwise. Unity
		/// derives axes such as Horizontal from keys and sticks, so pressing arrow keys here leaves
		/// every axis unchanged.
		/// </summary>
		public static float GetAxis(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0f; }
		public static bool GetButton(string name) { return held.Contains(name); }
		public static bool GetButtonDown(string name) { return down.Contains(name) && held.Contains(name); }
		public static bool GetKey(KeyCode k) { return GetButton(k.ToString()); }
		public static bool GetKeyDown(KeyCode k) { return GetButtonDown(k.ToString()); }
		public static bool GetMouseButton(int b) { return GetButton("Mouse" + b); }
		public static bool GetMouseButtonDown(int b) { return GetButtonDown("Mouse" + b); }
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor }

	public static class Application
	{
		/// <summary>
		/// The platform is fixed at Android and isEditor at false in this stub, whatever machine
		/// the code runs on, unlike Unity, which reports the real platform.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static int loadedLevel = -1;
		public static string loadedLevelName = "";

		/// <summary>The folder named by PERSISTENT_DATA_PATH, else one under the user's data folder.</summary>
		public static string persistentDataPath
		{
			get
			{
				string p = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(p))
					p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "minecart");
				Directory.CreateDirectory(p);
				return p;
			}
		}

		public static void LoadLevel(string name)
		{
			int i = StandIn.SceneIndex(name);
			if (i < 0) Debug.LogError("Level '" + name + "' could not be loaded because it has not been added to the build settings.");
			else StandIn.RequestLoad(i);
		}
		public static void LoadLevel(int index) { StandIn.RequestLoad(index); }
		public static void Quit() { StandIn.quitRequested = true; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine(message); }
		public static void LogException(Exception e) { Console.WriteLine(e); }
		/// <summary>
		/// The DrawLine overloads draw nothing here, while Unity draws the line in the editor's
		/// Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
	}

	public static class Gizmos
	{
		public static Color color;
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}

	public static class Resources
	{
		public static Object Load(string path) { return StandIn.LoadAsset(path); }
	}
}
