// Stand-in for the Unity player itself (UnityEngine): the frame loop (Awake, Start, FixedUpdate,
// physics, Update, coroutines, Invoke, delayed Destroy), simulated time at 60 frames a second,
// key states, PlayerPrefs, Resources, build scenes and the console log. Host is the side a
// program hosting the scripts (the example, the tests) talks to; the rest is Unity's API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		public const float FrameTime = 1 / 60f;
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Pending> invokes = new List<Pending>();
		static List<(Object obj, double due)> destroyQueue = new List<(Object, double)>();
		static Dictionary<int, Action> scenes = new Dictionary<int, Action>();
		internal static Dictionary<string, Object> resources = new Dictionary<string, Object>();
		internal static HashSet<KeyCode> keys = new HashSet<KeyCode>(), previousKeys = new HashSet<KeyCode>();
		internal static int loading, activeScene;
		internal static AsyncOperation sceneLoad;
		internal static int sceneLoadFrames;
		static double fixedTimeLeft;

		/// <summary>The project's layer names by number.</summary>
		public static string[] layers = new string[32];
		/// <summary>Every line written through Debug.Log, oldest first.</summary>
		public static List<string> log = new List<string>();
		/// <summary>Set by Application.Quit.</summary>
		public static bool quit;
		/// <summary>Throw a script's exception out of Frame instead of logging it as Unity does.</summary>
		public static bool rethrow;

		internal class Pending
		{
			public MonoBehaviour owner;
			public string method;
			public double due;
		}

		/// <summary>Forgets every object, scene, asset, key, saved pref and the clock.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
				DestroyNow(go);
			objects.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear();
			scenes.Clear(); resources.Clear(); keys.Clear(); previousKeys.Clear(); log.Clear();
			loading = 0; activeScene = 0; sceneLoad = null; quit = false; fixedTimeLeft = 0;
			Time.Reset();
			PlayerPrefs.Load(null);
			Physics2D.Reset();
		}

		public static void RegisterScene(int buildIndex, Action build) => scenes[buildIndex] = build;
		internal static int SceneCount => scenes.Count;
		public static void RegisterResource(string path, Object asset) => resources[path] = asset;

		/// <summary>Holds a key down (true) or lets it go (false) from the next frame on.</summary>
		public static void SetKey(KeyCode key, bool down)
		{
			if (down) keys.Add(key); else keys.Remove(key);
		}

		/// <summary>Runs the builder as a scene load does: every object exists before any Awake.</summary>
		public static void Build(Action build)
		{
			loading++;
			try { build(); }
			finally { loading--; }
			if (loading == 0)
				foreach (GameObject go in objects.ToArray())
					AwakeTree(go);
		}

		/// <summary>Turns an object built here into an asset (a prefab): kept out of the scene, its
		/// scripts never run; Instantiate makes live copies of it.</summary>
		public static GameObject Prefab(GameObject go)
		{
			go.asset = true;
			objects.Remove(go);
			foreach (Transform child in go.transform.children)
				Prefab(child.gameObject);
			return go;
		}

		public static void Run(float seconds)
		{
			for (int i = Mathf.RoundToInt(seconds / FrameTime); i > 0; i--)
				Frame();
		}

		public static void Frame()
		{
			Time.Advance();
			foreach (MonoBehaviour mb in Behaviours())
				if (!mb.started && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy)
				{
					mb.started = true;
					Call(mb, "Start");
				}
			fixedTimeLeft += Time.deltaTime;
			while (fixedTimeLeft >= Time.fixedDeltaTime - 1e-6)
			{
				fixedTimeLeft -= Time.fixedDeltaTime;
				foreach (MonoBehaviour mb in Behaviours())
					if (mb.started && mb.enabled && mb.gameObject.activeInHierarchy)
						Call(mb, "FixedUpdate");
				Physics2D.Step(Time.fixedDeltaTime);
				Resume(w => w is WaitForFixedUpdate);
			}
			foreach (MonoBehaviour mb in Behaviours())
				if (mb.started && mb.enabled && mb.gameObject.activeInHierarchy)
					Call(mb, "Update");
			foreach (Pending p in invokes.Where(i => i.due <= Time.timeAsDouble + 1e-6).ToArray())
			{
				invokes.Remove(p);
				if (p.owner)
					Call(p.owner, p.method);
			}
			Resume(w => w == null || w is WaitForSeconds || w is WaitForSecondsRealtime || w is AsyncOperation);
			Resume(w => w is WaitForEndOfFrame);
			foreach (var d in destroyQueue.Where(d => d.due <= Time.timeAsDouble + 1e-6).ToArray())
			{
				destroyQueue.Remove(d);
				DestroyNow(d.obj);
			}
			coroutines.RemoveAll(c => c.done);
			previousKeys = new HashSet<KeyCode>(keys);
			AdvanceSceneLoad();
		}

		static IEnumerable<MonoBehaviour> Behaviours() =>
			objects.ToArray().SelectMany(g => g.components.OfType<MonoBehaviour>().ToArray()).Where(mb => !mb.destroyed);

		// ---- Awake and messages ----

		internal static void Awake(MonoBehaviour mb)
		{
			if (mb.awoken)
				return;
			mb.awoken = true;
			Call(mb, "Awake");
		}

		internal static void AwakeTree(GameObject go)
		{
			if (loading > 0 || go.asset || !go.activeInHierarchy)
				return;
			foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
				if (!mb.destroyed)
					Awake(mb);
			foreach (Transform child in go.transform.children.ToArray())
				AwakeTree(child.gameObject);
		}

		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static MethodInfo Method(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo m))
				return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
			return methods[(type, name)] = m;
		}

		/// <summary>Calls a Unity message or a method named in Invoke or SendMessage, public or not.</summary>
		internal static void Call(MonoBehaviour mb, string name, params object[] args)
		{
			MethodInfo m = Method(mb.GetType(), name);
			if (m == null || mb.destroyed)
				return;
			int count = m.GetParameters().Length;
			try
			{
				m.Invoke(mb, count == 0 ? null : args.Take(count).ToArray());
			}
			catch (TargetInvocationException e)
			{
				Report(e.InnerException);
			}
		}

		static void Report(Exception e)
		{
			if (rethrow)
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e).Throw();
			Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine { owner = owner, routine = routine };
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because " + owner.gameObject.name + " is inactive");
				return co;
			}
			coroutines.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			try
			{
				if (!co.routine.MoveNext())
				{
					co.done = true;
					return;
				}
			}
			catch (Exception e)
			{
				co.done = true;
				Report(e);
				return;
			}
			if (co.routine.Current is WaitForSeconds w)
				co.resumeAt = Time.timeAsDouble + w.seconds;
			else if (co.routine.Current is WaitForSecondsRealtime r)
				co.resumeAt = Time.realtimeAsDouble + r.seconds;
		}

		static void Resume(Func<object, bool> kind)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done)
					continue;
				if (!co.owner)
				{
					co.done = true;
					continue;
				}
				object w = co.routine.Current;
				if (!kind(w))
					continue;
				if (w is WaitForSeconds && co.resumeAt > Time.timeAsDouble + 1e-6)
					continue;
				if (w is WaitForSecondsRealtime && co.resumeAt > Time.realtimeAsDouble + 1e-6)
					continue;
				if (w is AsyncOperation op && !op.isDone)
					continue;
				Step(co);
			}
		}

		/// <summary>Deactivating an object ends the coroutines running on it.</summary>
		internal static void StopInactiveCoroutines()
		{
			foreach (Coroutine co in coroutines)
				if (co.owner && !co.owner.gameObject.activeInHierarchy)
					co.done = true;
		}

		// ---- destroy and instantiate ----

		internal static void Destroy(Object obj, float t)
		{
			if (obj)
				destroyQueue.Add((obj, Time.timeAsDouble + t));
		}

		static void DestroyNow(Object obj)
		{
			if (obj == null)
				return;
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToArray())
					DestroyNow(child.gameObject);
				go.transform.parent?.children.Remove(go.transform);
				objects.Remove(go);
				foreach (Component c in go.components)
					c.destroyed = true;
				Physics2D.Forget(go);
			}
			else if (obj is Component c)
				c.gameObject.components.Remove(c);
			obj.destroyed = true;
		}

		internal static GameObject Clone(GameObject original)
		{
			var map = new Dictionary<Object, Object>();
			loading++;
			GameObject clone = CloneTree(original, null, map);
			foreach (var pair in map)
				if (pair.Key is Component c && !(c is Transform))
					CopyFields(c, (Component)pair.Value, map);
			loading--;
			AwakeTree(clone);
			return clone;
		}

		static GameObject CloneTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(original.name, original.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0])
			{ tag = original.tag, layer = original.layer, active = original.active };
			map[original] = go;
			map[original.transform] = go.transform;
			go.transform.SetParent(parent, false);
			go.transform.localPosition = original.transform.localPosition;
			go.transform.localScale = original.transform.localScale;
			go.transform.localEulerAngles = original.transform.localEulerAngles;
			foreach (Component c in original.components)
				if (!(c is Transform))
				{
					Component copy = (Component)Activator.CreateInstance(c.GetType());
					copy.gameObject = go;
					go.components.Add(copy);
					map[c] = copy;
				}
			foreach (Transform child in original.transform.children)
				CloneTree(child.gameObject, go.transform, map);
			return go;
		}

		static bool Serialized(FieldInfo f) =>
			!f.IsStatic && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField)));

		static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (Serialized(f))
						yield return f;
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in SerializedFields(from.GetType()))
				f.SetValue(to, Remap(f.GetValue(from), map));
			if (from is Behaviour b)
				((Behaviour)to).enabled = b.enabled;
		}

		/// <summary>A reference into the copied tree points at the copy; lists, arrays and
		/// [Serializable] classes are copied as Unity's serializer copies them.</summary>
		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o)
				return map.TryGetValue(o, out Object copy) ? copy : o;
			if (value is Array a)
			{
				Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
					copy.SetValue(Remap(a.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
					copy.Add(Remap(item, map));
				return copy;
			}
			if (value != null && value.GetType().IsClass && value.GetType().IsSerializable && !(value is string) && !(value is Delegate))
			{
				object copy = Activator.CreateInstance(value.GetType());
				CopyFields(value, copy, map);
				return copy;
			}
			return value;
		}

		/// <summary>As Unity's serializer does for a new component: a null public array or list
		/// becomes empty and a null [Serializable] class a new instance.</summary>
		internal static void FillSerializedFields(object target, int depth)
		{
			if (depth > 7)
				return;
			foreach (FieldInfo f in SerializedFields(target.GetType()))
			{
				Type t = f.FieldType;
				if (f.GetValue(target) != null || typeof(Object).IsAssignableFrom(t) || t == typeof(string) || typeof(Delegate).IsAssignableFrom(t))
					continue;
				if (t.IsArray)
					f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
					f.SetValue(target, Activator.CreateInstance(t));
				else if (t.IsClass && t.IsSerializable && t.GetConstructor(Type.EmptyTypes) != null)
				{
					object value = Activator.CreateInstance(t);
					FillSerializedFields(value, depth + 1);
					f.SetValue(target, value);
				}
			}
		}

		// ---- scenes ----

		internal static void LoadScene(int index)
		{
			if (!scenes.TryGetValue(index, out Action build))
				throw new ArgumentException("Scene with build index " + index + " couldn't be loaded because it has not been added to the build settings");
			foreach (GameObject go in objects.ToArray())
				if (!go.transform.root.gameObject.kept && go.transform.parent == null)
					DestroyNow(go);
			activeScene = index;
			Build(build);
		}

		static void AdvanceSceneLoad()
		{
			if (sceneLoad == null)
				return;
			sceneLoadFrames++;
			sceneLoad.progress = Math.Min(0.9f, sceneLoadFrames * 0.3f);
			if (sceneLoadFrames > 3)
			{
				AsyncOperation op = sceneLoad;
				sceneLoad = null;
				LoadScene(op.buildIndex);
				op.progress = 1;
				op.isDone = true;
			}
		}
	}

	public static class Time
	{
		static double now, real, scaledDelta;
		public static float timeScale = 1;
		public static float time => (float)now;
		internal static double timeAsDouble => now;
		internal static double realtimeAsDouble => real;
		public static float deltaTime => (float)scaledDelta;
		public static float unscaledDeltaTime => Host.FrameTime;
		public static float fixedDeltaTime => 0.02f;
		internal static void Advance()
		{
			scaledDelta = Host.FrameTime * (double)timeScale;
			now += scaledDelta;
			real += Host.FrameTime;
		}
		internal static void Reset()
		{
			now = real = scaledDelta = 0;
			timeScale = 1;
		}
	}

	public enum KeyCode { None, Space, Escape, UpArrow, DownArrow, RightArrow, LeftArrow }

	public static class Input
	{
		public static bool GetKey(KeyCode key) => Host.keys.Contains(key);
		public static bool GetKeyDown(KeyCode key) => Host.keys.Contains(key) && !Host.previousKeys.Contains(key);
		public static bool GetKeyUp(KeyCode key) => !Host.keys.Contains(key) && Host.previousKeys.Contains(key);
	}

	/// <summary>Kept in memory; written through to a file when the host names one.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values = new Dictionary<string, string>();
		static string file;

		/// <summary>Host side: reads the saved prefs from a file (none when null) and writes there after.</summary>
		public static void Load(string path)
		{
			file = path;
			values = new Dictionary<string, string>();
			if (path != null && File.Exists(path))
				foreach (string line in File.ReadAllLines(path))
					if (line.IndexOf('=') > 0)
						values[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
		}
		public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
		public static void SetInt(string key, int value) { values[key] = value.ToString(); Save(); }
		public static void Save()
		{
			if (file != null)
				File.WriteAllLines(file, values.Select(p => p.Key + "=" + p.Value));
		}
	}

	public static class Resources
	{
		public static Object Load(string path) => Host.resources.TryGetValue(path, out Object o) ? o : null;
		public static Object[] LoadAll(string path, Type systemTypeInstance) =>
			Host.resources.Where(p => p.Key.StartsWith(path + "/") && systemTypeInstance.IsInstanceOfType(p.Value)).Select(p => p.Value).ToArray();
	}

	public static class Application
	{
		public static int targetFrameRate = -1;
		public static void OpenURL(string url) => Debug.Log("Application.OpenURL " + url);
		public static void Quit()
		{
			Debug.Log("Application.Quit");
			Host.quit = true;
		}
	}

	public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		public static ScreenOrientation orientation = ScreenOrientation.Portrait;
		public static bool autorotateToPortrait, autorotateToPortraitUpsideDown, autorotateToLandscapeLeft, autorotateToLandscapeRight;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Host.log.Add("" + message);
			Console.WriteLine(message);
		}
		public static void LogError(object message) => Log("Error: " + message);
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public int buildIndex;
	}

	public static class SceneManager
	{
		public static int sceneCountInBuildSettings => Host.SceneCount;
		public static Scene GetActiveScene() => new Scene { buildIndex = Host.activeScene };
		public static void LoadScene(int sceneBuildIndex) => Host.LoadScene(sceneBuildIndex);
		/// <summary>Progress rises over three frames; the fourth destroys the old scene and builds the new one.</summary>
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
		{
			Host.sceneLoad = new AsyncOperation { buildIndex = sceneBuildIndex };
			Host.sceneLoadFrames = 0;
			return Host.sceneLoad;
		}
	}
}

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		internal int buildIndex;
		public bool isDone;
		public float progress;
	}
}
