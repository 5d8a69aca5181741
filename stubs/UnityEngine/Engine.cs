// Stand-in for the Unity engine (not Unity itself): the host's side. A program builds its scene
// with GameObjects, then calls Frame; touches and keys are injected between frames. Messages are
// found by name as Unity finds them, the most derived declaration of each.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public struct DrawnText
	{
		public string text;
		public Rect rect;
		public Color color;
	}

	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

		internal static double now;
		internal static float delta;
		internal static int frame;
		internal static bool inEndOfFrame;
		internal static System.Random random = new System.Random(0);
		internal static Touch[] touches = new Touch[0];
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
		private static int fingerState;
		private static Vector2 fingerPosition;
		private static Vector2 lastFingerPosition;

		/// <summary>Every line the stand-ins printed since the last Reset.</summary>
		public static readonly List<string> log = new List<string>();
		/// <summary>Exceptions thrown by the game's messages and coroutines, logged as Unity does.</summary>
		public static readonly List<Exception> exceptions = new List<Exception>();
		/// <summary>What GUI.Label and GUI.Button drew in the last frame.</summary>
		public static readonly List<DrawnText> drawn = new List<DrawnText>();
		/// <summary>The cameras rendered in the last frame, in order.</summary>
		public static readonly List<Camera> rendered = new List<Camera>();
		public static bool echo = true;

		public static void Print(string line)
		{
			log.Add(line);
			if (echo)
				Console.WriteLine(line);
		}

		/// <summary>
		/// Destroys the whole scene (with its OnDisable and OnDestroy messages), then sets the screen,
		/// platform, PlayerPrefs file (null keeps them in memory) and random seed.
		/// </summary>
		public static void Reset(int width = 480, int height = 800, float dpi = 160f, RuntimePlatform platform = RuntimePlatform.LinuxPlayer, string prefsFile = null, int seed = 0)
		{
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null)
					pendingDestroy.Add(go);
			DestroyPending();
			objects.Clear();
			FingerGestures.ClearHandlers();
			PlayGameServices.Clear();
			PlayerPrefs.Open(prefsFile);
			Screen.width = width;
			Screen.height = height;
			Screen.dpi = dpi;
			Application.platform = platform;
			random = new System.Random(seed);
			now = 0;
			delta = 0;
			frame = 0;
			fingerState = 0;
			touches = new Touch[0];
			keysDown.Clear();
			pendingKeys.Clear();
			log.Clear();
			exceptions.Clear();
			drawn.Clear();
			rendered.Clear();
		}

		/// <summary>An object that stays out of the scene, as an original for Instantiate.</summary>
		public static GameObject Prefab(string name)
		{
			return new GameObject(name, true);
		}

		public static IEnumerable<GameObject> Objects
		{
			get { return objects.ToArray(); }
		}

		// ---- Input ----

		public static void Press(float x, float y)
		{
			fingerState = 1;
			fingerPosition = lastFingerPosition = new Vector2(x, y);
		}

		public static void MoveFinger(float x, float y)
		{
			fingerPosition = new Vector2(x, y);
		}

		public static void Release()
		{
			if (fingerState == 1)
				Frame();
			if (fingerState == 2)
				fingerState = 3;
		}

		public static void Tap(float x, float y)
		{
			Press(x, y);
			Frame();
			Release();
			Frame();
		}

		public static void Swipe(float x1, float y1, float x2, float y2)
		{
			Press(x1, y1);
			Frame();
			for (int i = 1; i <= 3; ++i)
			{
				MoveFinger(x1 + (x2 - x1) * i / 3f, y1 + (y2 - y1) * i / 3f);
				Frame();
			}
			Release();
			Frame();
		}

		public static void Key(KeyCode key)
		{
			pendingKeys.Add(key);
			Frame();
		}

		public static void Wait(float seconds)
		{
			int frames = Mathf.RoundToInt(seconds * 60f);
			for (int i = 0; i < frames; ++i)
				Frame();
		}

		// ---- The frame loop ----

		public static void Frame(float dt = 1f / 60f)
		{
			frame++;
			now += dt;
			delta = dt;
			ReadInput();

			foreach (MonoBehaviour mb in Behaviours())
				if (mb.enableCalled && !mb.started && !mb.destroyed)
				{
					mb.started = true;
					Send(mb, "Start");
				}
			foreach (MonoBehaviour mb in Behaviours())
				if (mb.enableCalled && mb.started && !mb.destroyed)
					Send(mb, "Update");
			ResumeCoroutines(false);
			foreach (MonoBehaviour mb in Behaviours())
				if (mb.enableCalled && mb.started && !mb.destroyed)
					Send(mb, "LateUpdate");

			rendered.Clear();
			// Cameras render in the order of the objects list, which is creation order. Unity
			// instead sorts them by Camera.depth.
			foreach (GameObject go in objects.ToArray())
			{
				Camera cam = go.GetComponent<Camera>();
				if (cam && cam.enabled && go.activeInHierarchy)
					Render(cam);
			}

			drawn.Clear();
			// OnGUI runs once per frame here. Unity calls it several times per frame: for layout,
			// for repaint and for each input event.
			foreach (MonoBehaviour mb in Behaviours())
				if (mb.enableCalled && !mb.destroyed)
					Send(mb, "OnGUI");

			inEndOfFrame = true;
			ResumeCoroutines(true);
			inEndOfFrame = false;
			// Pending destroys are carried out only here, after rendering and OnGUI. Unity carries
			// them out after the update loop but before rendering.
			DestroyPending();
		}

		private static void ReadInput()
		{
			keysDown.Clear();
			keysDown.UnionWith(pendingKeys);
			pendingKeys.Clear();
			TouchPhase phase;
			switch (fingerState)
			{
				case 1:
					phase = TouchPhase.Began;
					fingerState = 2;
					break;
				case 2:
					phase = fingerPosition == lastFingerPosition ? TouchPhase.Stationary : TouchPhase.Moved;
					break;
				case 3:
					phase = TouchPhase.Ended;
					fingerState = 0;
					break;
				default:
					touches = new Touch[0];
					return;
			}
			// Input.touches holds at most one touch, always with fingerId 0, unlike Unity on
			// multi-touch devices.
			touches = new[] { new Touch { fingerId = 0, position = fingerPosition, deltaPosition = fingerPosition - lastFingerPosition, phase = phase } };
			lastFingerPosition = fingerPosition;
		}

		internal static void Render(Camera cam)
		{
			Send(cam.gameObject, "OnPreRender");
			rendered.Add(cam);
			// OnRenderImage gets a new, empty texture of the camera's size with nothing drawn in
			// it, unlike Unity, where the source holds the rendered image.
			RenderTexture source = new RenderTexture(cam.pixelWidth, cam.pixelHeight, 24);
			Send(cam.gameObject, "OnRenderImage", source, cam.targetTexture);
			Send(cam.gameObject, "OnPostRender");
		}

		private static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray())
				if (go.live && go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is MonoBehaviour mb)
							list.Add(mb);
			return list;
		}

		// ---- Messages ----

		internal static MethodInfo FindMessage(Type type, string name)
		{
			if (messages.TryGetValue((type, name), out MethodInfo found))
				return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				found = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly), m => m.Name == name);
				if (found != null)
					break;
			}
			messages[(type, name)] = found;
			return found;
		}

		internal static void Send(MonoBehaviour mb, string name, params object[] args)
		{
			MethodInfo method = FindMessage(mb.GetType(), name);
			if (method == null)
				return;
			try
			{
				method.Invoke(mb, method.GetParameters().Length == 0 ? null : args);
			}
			catch (TargetInvocationException e)
			{
				Report(e.InnerException);
			}
		}

		private static void Send(GameObject go, string name, params object[] args)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb && mb.enableCalled)
					Send(mb, name, args);
		}

		private static void Report(Exception e)
		{
			exceptions.Add(e);
			Print("Exception: " + e);
		}

		internal static void Wake(MonoBehaviour mb)
		{
			if (!mb.awoken)
			{
				mb.awoken = true;
				Send(mb, "Awake");
			}
			if (mb.enabled && !mb.enableCalled && !mb.destroyed && mb.gameObject.activeInHierarchy)
				CallEnable(mb);
		}

		internal static void CallEnable(MonoBehaviour mb)
		{
			mb.enableCalled = true;
			Send(mb, "OnEnable");
		}

		internal static void CallDisable(MonoBehaviour mb)
		{
			if (!mb.enableCalled)
				return;
			mb.enableCalled = false;
			Send(mb, "OnDisable");
		}

		// ---- Hierarchy ----

		internal static List<GameObject> Subtree(GameObject root)
		{
			List<GameObject> list = new List<GameObject> { root };
			for (int i = 0; i < list.Count; ++i)
				foreach (Transform child in list[i].transform.children)
					list.Add(child.gameObject);
			return list;
		}

		private static List<GameObject> ActiveIn(GameObject root)
		{
			return Subtree(root).FindAll(go => go.activeInHierarchy);
		}

		internal static void ChangeActive(GameObject root, bool value, bool recursive)
		{
			List<GameObject> before = ActiveIn(root);
			foreach (GameObject go in recursive ? Subtree(root) : new List<GameObject> { root })
				go.activeFlag = value;
			if (!root.live)
				return;
			List<GameObject> after = ActiveIn(root);
			foreach (GameObject go in before)
				if (!after.Contains(go))
					foreach (Component c in go.components.ToArray())
						if (c is MonoBehaviour mb)
						{
							CallDisable(mb);
							mb.StopAllCoroutines();
						}
			foreach (GameObject go in after)
				if (!before.Contains(go))
					Activate(go);
		}

		private static void Activate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb && go.activeInHierarchy && go.live)
					Wake(mb);
		}

		// ---- Instantiate and Destroy ----

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<Component> sources = new List<Component>();
			GameObject root = CloneTree(source, null, map, sources);
			root.name = source.name + "(Clone)";
			foreach (Component c in sources)
				CopyFields(c, (Component)map[c], map);
			if (position.HasValue)
				root.transform.localPosition = position.Value;
			if (rotation.HasValue)
				root.transform.localRotation = rotation.Value;
			foreach (GameObject go in Subtree(root))
				if (go.activeInHierarchy)
					Activate(go);
			return map[original];
		}

		private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<Component> sources)
		{
			GameObject go = new GameObject(source.name);
			go.tag = source.tag;
			go.activeFlag = source.activeFlag;
			if (parent != null)
				go.transform.parent = parent;
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localScale = source.transform.localScale;
			go.transform.localRotation = source.transform.localRotation;
			map[source] = go;
			map[source.transform] = go.transform;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed)
					continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.gameObject = go;
				go.components.Add(copy);
				map[c] = copy;
				sources.Add(c);
			}
			foreach (Transform child in source.transform.children.ToArray())
				CloneTree(child.gameObject, go.transform, map, sources);
			return go;
		}

		/// <summary>
		/// Copies what Unity serializes: public and [SerializeField] fields of the game's classes,
		/// every field of the engine's and plug-ins' own components, and the enabled flag.
		/// References into the original's hierarchy point at the clone's counterparts.
		/// </summary>
		private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
			{
				if (t == typeof(MonoBehaviour))
					continue;
				bool engineType = t.Assembly == typeof(Engine).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
						continue;
					if (f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType))
						continue;
					f.SetValue(to, MapValue(f.GetValue(from), map));
				}
			}
		}

		private static object MapValue(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o && map.TryGetValue(o, out Object mapped))
				return mapped;
			if (value is Object[] array)
			{
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; ++i)
					copy.SetValue(MapValue(array[i], map), i);
				return copy;
			}
			// Any other value, such as an int array or a List, is assigned as it is, so the clone
			// shares it with the original. Unity gives a clone its own copy of such serialized
			// fields.
			return value;
		}

		internal static void DestroyPending()
		{
			while (pendingDestroy.Count > 0)
			{
				Object obj = pendingDestroy[0];
				pendingDestroy.RemoveAt(0);
				if (obj.destroyed)
					continue;
				if (obj is GameObject go)
					DestroyObject(go);
				else if (obj is Component c)
					DestroyComponent(c);
			}
		}

		private static void DestroyObject(GameObject root)
		{
			List<GameObject> tree = Subtree(root);
			foreach (GameObject go in tree)
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour mb)
						CallDisable(mb);
			foreach (GameObject go in tree)
				foreach (Component c in go.components.ToArray())
					DestroyComponent(c);
			foreach (GameObject go in tree)
			{
				go.destroyed = true;
				objects.Remove(go);
			}
			if (root.transform.parent != null)
				root.transform.parent.children.Remove(root.transform);
		}

		private static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				CallDisable(mb);
				mb.StopAllCoroutines();
				if (mb.awoken && mb.gameObject.live)
					Send(mb, "OnDestroy");
			}
			c.destroyed = true;
			if (!(c is Transform))
				c.gameObject.components.Remove(c);
		}

		// ---- Coroutines ----

		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { owner = owner, routine = routine, name = name };
			owner.coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopRoutine(Coroutine co)
		{
			co.done = true;
			co.owner.coroutines.Remove(co);
		}

		private static void Step(Coroutine co)
		{
			bool more;
			try
			{
				more = co.routine.MoveNext();
			}
			catch (Exception e)
			{
				Report(e);
				more = false;
			}
			if (!more || co.done)
			{
				StopRoutine(co);
				return;
			}
			co.wait = co.routine.Current;
			co.yieldFrame = frame;
			co.yieldTime = now;
			co.yieldAtEnd = inEndOfFrame;
		}

		private static void ResumeCoroutines(bool endOfFrame)
		{
			List<Coroutine> waiting = new List<Coroutine>();
			foreach (MonoBehaviour mb in Behaviours())
				waiting.AddRange(mb.coroutines);
			foreach (Coroutine co in waiting)
				if (!co.done && IsReady(co, endOfFrame))
					Step(co);
		}

		private static bool IsReady(Coroutine co, bool endOfFrame)
		{
			if (co.wait is WaitForEndOfFrame)
				return endOfFrame && (co.yieldFrame < frame || !co.yieldAtEnd);
			if (endOfFrame || co.yieldFrame >= frame)
				return false;
			if (co.wait is WaitForSeconds w)
				return now >= co.yieldTime + w.seconds - 1e-6;
			return true;
		}
	}
}
