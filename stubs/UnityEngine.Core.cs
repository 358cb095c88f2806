// Stand-in for the game engine (UnityEngine): objects and the scene, the scripts' life cycle, scaled
// time with Invoke and coroutines, SendMessage, input, saved preferences, resources and scene
// loading. Nothing is drawn, heard or simulated: the host (example/) runs the frames and delivers
// contacts and visibility. Written from the callers in src/ and the example only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public class Object
	{
		private string objectName;
		internal bool destroyed;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		public static implicit operator bool(Object obj)
		{
			return obj is not null && !obj.destroyed;
		}

		/// <summary>
		/// Destroys at once, running OnDisable and OnDestroy inside this call; Unity waits until
		/// after the current Update loop.
		/// </summary>
		public static void Destroy(Object obj)
		{
			Host.Destroy(obj);
		}

		public static void Destroy(Object obj, float t)
		{
			Host.DestroyLater(obj, t);
		}

		/// <summary>
		/// Only prefabs registered with Host.RegisterPrefab can be cloned here, since any other
		/// object fails the cast; Unity clones any object.
		/// </summary>
		public static Object Instantiate(Object original)
		{
			GameObject clone = Host.Build(((Prefab)original).build);
			clone.name += "(Clone)";
			return clone;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject obj = target as GameObject ?? ((Component)target).gameObject;
			obj.kept = true;
		}
	}

	/// <summary>
	/// What Resources.Load gives for a prefab path: Instantiate builds it afresh.
	/// </summary>
	internal sealed class Prefab : Object
	{
		internal Func<GameObject> build;
	}

	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		internal readonly List<Component> components = new List<Component>();
		internal bool kept;
		internal bool live;
		private bool active = true;

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			Host.objects.Add(this);
			live = Host.building == 0;
		}

		public Transform transform { get; }

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return active; }
		}

		internal bool activeInHierarchy
		{
			get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (active != value)
			{
				active = value;
				Host.Sync(this);
			}
		}

		public T GetComponent<T>() where T : Component
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> found = new List<T>(components.OfType<T>());
			foreach (Transform child in transform.children)
			{
				found.AddRange(child.gameObject.GetComponentsInChildren<T>());
			}
			return found.ToArray();
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			Host.components.Add(component);
			if (live)
			{
				Host.Wake(component);
			}
			return component;
		}

		/// <summary>
		/// An undefined tag gives null here, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			return Host.objects.FirstOrDefault(obj => obj.live && obj.tag == tag);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public string tag
		{
			get { return gameObject.tag; }
			set { gameObject.tag = value; }
		}

		public bool CompareTag(string tag)
		{
			return gameObject.tag == tag;
		}

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return gameObject.GetComponentsInChildren<T>();
		}

		/// <summary>
		/// Calls the method of that name, with the value when it takes one, on every script of this
		/// object; the host delivers the engine's callbacks this way too.
		/// </summary>
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			// Scripts are called whether or not the object is active, and a missing receiver
			// throws. Unity sends no messages to inactive objects and only logs an error when no
			// receiver is found.
			bool received = false;
			foreach (MonoBehaviour script in gameObject.components.OfType<MonoBehaviour>().ToArray())
			{
				received |= Host.Call(script, methodName, value);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				throw new MissingMethodException(gameObject.name, methodName);
			}
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;
		internal readonly List<Timer> timers = new List<Timer>();
		internal readonly List<Timer> routines = new List<Timer>();

		public void Invoke(string methodName, float time)
		{
			timers.Add(new Timer { method = methodName, left = time, rate = -1 });
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			timers.Add(new Timer { method = methodName, left = time, rate = repeatRate });
		}

		public void CancelInvoke()
		{
			timers.Clear();
		}

		public void CancelInvoke(string methodName)
		{
			timers.RemoveAll(timer => timer.method == methodName);
		}

		public void StartCoroutine(IEnumerator routine)
		{
			Timer step = new Timer { routine = routine };
			if (Host.Resume(step))
			{
				routines.Add(step);
			}
		}

		public void StartCoroutine(string methodName)
		{
			StartCoroutine((IEnumerator)Host.Find(GetType(), methodName).Invoke(this, null));
		}

		public static void print(object message)
		{
			Console.WriteLine(message);
		}
	}

	/// <summary>
	/// A pending Invoke (method, rate below zero for once) or a running coroutine (routine).
	/// </summary>
	internal sealed class Timer
	{
		internal string method;
		internal float left;
		internal float rate;
		internal IEnumerator routine;
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class Transform : Component
	{
		private Vector3 local;
		private Vector3 localAngles;
		private Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localScale = Vector3.one;

		public Vector3 localPosition
		{
			get { return local; }
			set { local = value; }
		}

		public Vector3 position
		{
			// Adds the parent's position only, ignoring its rotation and scale, which Unity
			// applies when turning local positions into world ones.
			get { return parentTransform == null ? local : parentTransform.position + local; }
			set { local = parentTransform == null ? value : value - parentTransform.position; }
		}

		public Vector3 localEulerAngles
		{
			get { return localAngles; }
			set { localAngles = Wrap(value); }
		}

		public Vector3 eulerAngles
		{
			// World angles are the parent's and the local ones summed per axis. Unity composes the
			// rotations, so the two agree only when both turn about the same single axis.
			get { return parentTransform == null ? localAngles : Wrap(parentTransform.eulerAngles + localAngles); }
			set { localEulerAngles = parentTransform == null ? value : value - parentTransform.eulerAngles; }
		}

		/// <summary>
		/// Setting it keeps the world position.
		/// </summary>
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 world = position;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				position = world;
				Host.Sync(gameObject);
			}
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public void Rotate(Vector3 eulers)
		{
			localEulerAngles = localAngles + eulers;
		}

		private static Vector3 Wrap(Vector3 angles)
		{
			return new Vector3(Wrap(angles.x), Wrap(angles.y), Wrap(angles.z));
		}

		private static float Wrap(float angle)
		{
			angle %= 360;
			if (angle < 0)
			{
				angle += 360;
			}
			return angle >= 360 ? 0 : angle;
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		/// <summary>
		/// The required type is ignored, so AddComponent adds nothing for it; Unity adds the
		/// required component along with the script.
		/// </summary>
		public RequireComponent(Type requiredComponent)
		{
		}
	}

	public static class Time
	{
		public static float deltaTime;
		public static float fixedDeltaTime;
		public static float timeScale = 1;
	}

	public enum KeyCode
	{
		B,
		Escape
	}

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key)
		{
			return Host.keysDown.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return Host.keysUp.Contains(key);
		}
	}

	public enum RuntimePlatform
	{
		LinuxPlayer,
		Android,
		IPhonePlayer
	}

	public static class Application
	{
		public static RuntimePlatform platform
		{
			// Always Linux, so code paths for Android or iPhone never run; Unity reports the
			// platform it runs on.
			get { return RuntimePlatform.LinuxPlayer; }
		}

		public static string loadedLevelName { get; private set; } = string.Empty;

		/// <summary>
		/// Destroys every object not kept by DontDestroyOnLoad, then builds the named scene.
		/// </summary>
		public static void LoadLevel(string name)
		{
			foreach (GameObject obj in Host.objects.Where(obj => obj.transform.parent == null && !obj.kept).ToArray())
			{
				Host.Destroy(obj);
			}
			loadedLevelName = name;
			// The new scene is built inside this call; Unity completes a level load only in the
			// next frame.
			Host.Build(() => { Host.scenes[name](); return null; });
		}
	}

	/// <summary>
	/// Values live in memory for the life of the process.
	/// </summary>
	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, string> values = new Dictionary<string, string>();

		public static void SetString(string key, string value)
		{
			values[key] = value;
		}

		public static string GetString(string key)
		{
			return values.TryGetValue(key, out string value) ? value : string.Empty;
		}

		/// <summary>
		/// Does nothing; Unity writes the values to disk here.
		/// </summary>
		public static void Save()
		{
		}

		public static void DeleteAll()
		{
			values.Clear();
		}
	}

	public static class Resources
	{
		public static Object Load(string path)
		{
			return Host.resources.TryGetValue(path, out Object asset) ? asset : null;
		}

		public static void UnloadUnusedAssets()
		{
		}
	}

	/// <summary>
	/// The host's side of the engine: what the example (and the tests through it) call to register
	/// scenes and resources, press keys and run frames.
	/// </summary>
	public static class Host
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> components = new List<Component>();
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> nextDown = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> nextUp = new HashSet<KeyCode>();
		private static readonly Dictionary<Object, float> doomed = new Dictionary<Object, float>();
		private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal static int building;

		/// <summary>
		/// Scaled seconds run since the host started.
		/// </summary>
		internal static float time;

		public static void RegisterScene(string name, Action build)
		{
			scenes[name] = build;
		}

		public static void RegisterAsset(string path, Object asset)
		{
			resources[path] = asset;
		}

		public static void RegisterPrefab(string path, Func<GameObject> build)
		{
			resources[path] = new Prefab { build = build };
		}

		/// <summary>
		/// The key goes down, or comes up, in the next frame.
		/// </summary>
		public static void Key(KeyCode key, bool down)
		{
			(down ? nextDown : nextUp).Add(key);
		}

		/// <summary>
		/// Runs one frame of the given length: Start where due, FixedUpdate, Update, bodies moved,
		/// then Invoke, coroutines and timed Destroy on scaled time.
		/// </summary>
		public static void Frame(float seconds)
		{
			Time.deltaTime = seconds * Time.timeScale;
			// One FixedUpdate per frame, with the fixed step equal to the frame's step. Unity
			// keeps its own fixed step and may run FixedUpdate zero or several times in a frame.
			Time.fixedDeltaTime = Time.deltaTime;
			time += Time.deltaTime;
			Swap(keysDown, nextDown);
			Swap(keysUp, nextUp);

			bool startedAny = true;
			while (startedAny)
			{
				startedAny = false;
				foreach (MonoBehaviour script in Scripts().Where(script => !script.started && Running(script)))
				{
					script.started = true;
					startedAny = true;
					Call(script, "Start", null);
				}
			}
			foreach (string message in new[] { "FixedUpdate", "Update" })
			{
				foreach (MonoBehaviour script in Scripts())
				{
					if (Running(script))
					{
						Call(script, message, null);
					}
				}
			}
			foreach (Rigidbody body in components.OfType<Rigidbody>().ToArray())
			{
				if (!body.isKinematic && body.gameObject.live)
				{
					// Bodies only drift by their velocity, with no gravity, drag or collisions,
					// all of which Unity's physics would apply.
					body.transform.position += body.velocity * Time.deltaTime;
				}
			}
			foreach (MonoBehaviour script in Scripts())
			{
				Tick(script);
			}
			foreach (Object obj in doomed.Keys.ToArray())
			{
				doomed[obj] -= Time.deltaTime;
				if (doomed[obj] <= 0)
				{
					doomed.Remove(obj);
					Destroy(obj);
				}
			}
		}

		internal static GameObject Build(Func<GameObject> build)
		{
			building++;
			GameObject built;
			try
			{
				built = build();
			}
			finally
			{
				building--;
			}
			if (building == 0)
			{
				foreach (GameObject obj in objects.Where(obj => obj.transform.parent == null).ToArray())
				{
					Sync(obj);
				}
			}
			return built;
		}

		/// <summary>
		/// Brings an object and its children in line with whether they are now active in the
		/// hierarchy: Awake and OnEnable when switched on, OnDisable when switched off.
		/// </summary>
		internal static void Sync(GameObject obj)
		{
			if (building > 0 || obj.destroyed)
			{
				return;
			}
			bool active = obj.activeInHierarchy;
			if (active != obj.live)
			{
				obj.live = active;
				foreach (Component component in obj.components.ToArray())
				{
					if (active)
					{
						Wake(component);
					}
					else if (component is MonoBehaviour script)
					{
						script.routines.Clear();
						if (script.awoken && script.enabled)
						{
							Call(script, "OnDisable", null);
						}
					}
				}
			}
			foreach (Transform child in obj.transform.children.ToArray())
			{
				Sync(child.gameObject);
			}
		}

		internal static void Wake(Component component)
		{
			if (component is ParticleSystem particles)
			{
				particles.startTime = time;
			}
			if (component is MonoBehaviour script)
			{
				if (!script.awoken)
				{
					script.awoken = true;
					Call(script, "Awake", null);
				}
				if (script.enabled && script.gameObject.live && !script.destroyed)
				{
					Call(script, "OnEnable", null);
				}
			}
		}

		/// <summary>
		/// A second Destroy of the same object does nothing.
		/// </summary>
		internal static void Destroy(Object obj)
		{
			if (!obj)
			{
				return;
			}
			obj.destroyed = true;
			if (obj is GameObject gameObject)
			{
				foreach (Transform child in gameObject.transform.children.ToArray())
				{
					Destroy(child.gameObject);
				}
				foreach (Component component in gameObject.components.ToArray())
				{
					Destroy(component);
				}
				gameObject.transform.parent?.children.Remove(gameObject.transform);
				objects.Remove(gameObject);
			}
			else if (obj is Component component)
			{
				components.Remove(component);
				component.gameObject.components.Remove(component);
				if (component is MonoBehaviour script)
				{
					script.timers.Clear();
					script.routines.Clear();
					if (script.awoken)
					{
						if (script.enabled && script.gameObject.live)
						{
							Call(script, "OnDisable", null);
						}
						Call(script, "OnDestroy", null);
					}
				}
			}
		}

		internal static void DestroyLater(Object obj, float t)
		{
			doomed[obj] = t;
		}

		internal static MethodInfo Find(Type type, string name)
		{
			if (!methods.TryGetValue((type, name), out MethodInfo method))
			{
				method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault(m => m.Name == name);
				methods[(type, name)] = method;
			}
			return method;
		}

		/// <summary>
		/// Calls a script's method by name, as the engine does; false when it has none.
		/// </summary>
		internal static bool Call(MonoBehaviour script, string name, object value)
		{
			MethodInfo method = Find(script.GetType(), name);
			if (method == null)
			{
				return false;
			}
			try
			{
				method.Invoke(script, method.GetParameters().Length == 0 ? null : new[] { value });
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
			return true;
		}

		/// <summary>
		/// Runs a coroutine to its next yield; false once it has ended.
		/// </summary>
		internal static bool Resume(Timer step)
		{
			if (!step.routine.MoveNext())
			{
				return false;
			}
			WaitForSeconds wait = step.routine.Current as WaitForSeconds;
			step.left = wait == null ? 0 : wait.seconds;
			return true;
		}

		private static void Tick(MonoBehaviour script)
		{
			foreach (Timer timer in script.timers.ToArray())
			{
				timer.left -= Time.deltaTime;
				while (timer.left <= 0 && script.timers.Contains(timer))
				{
					if (timer.rate < 0)
					{
						script.timers.Remove(timer);
					}
					else
					{
						timer.left += timer.rate;
					}
					Call(script, timer.method, null);
				}
			}
			foreach (Timer step in script.routines.ToArray())
			{
				step.left -= Time.deltaTime;
				if (step.left <= 0 && script.routines.Contains(step) && !Resume(step))
				{
					script.routines.Remove(step);
				}
			}
		}

		private static MonoBehaviour[] Scripts()
		{
			return components.OfType<MonoBehaviour>().ToArray();
		}

		private static bool Running(MonoBehaviour script)
		{
			return !script.destroyed && script.enabled && script.awoken && script.gameObject.live;
		}

		private static void Swap(HashSet<KeyCode> now, HashSet<KeyCode> next)
		{
			now.Clear();
			now.UnionWith(next);
			next.Clear();
		}
	}
}
