// Stand-in for the engine: the host. Its public members are not the engine's API: they register and load scenes,
// make prefabs, run frames and feed the devices, as the example and the tests do.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public static partial class Host
	{
		internal static List<GameObject> s_objects = new List<GameObject>();
		internal static List<KeyValuePair<float, Object>> s_destroyQueue = new List<KeyValuePair<float, Object>>();
		internal static List<Coroutine> s_coroutines = new List<Coroutine>();
		internal static List<KeyValuePair<float, KeyValuePair<MonoBehaviour, string>>> s_invokes = new List<KeyValuePair<float, KeyValuePair<MonoBehaviour, string>>>();
		internal static bool s_building;
		static bool s_busy;
		static float s_fixedTime;
		static Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
		static List<KeyValuePair<string, bool>> s_loads = new List<KeyValuePair<string, bool>>();
		static Dictionary<KeyValuePair<Type, string>, MethodInfo> s_methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

		public static bool Paused;
		public static bool QuitRequested;
		public static List<string> Logs = new List<string>();
		public static event Action OnReset;

		public static IEnumerable<string> Scenes { get { return s_scenes.Keys; } }
		public static void RegisterScene(string name, Action build) { s_scenes[name] = build; }

		// A prefab: an object kept out of the scene, for Instantiate to clone. Children parented to it stay out too.
		public static GameObject Prefab(string name) { return new GameObject(name, true); }

		// Empties the scene, the clock, the devices and the registered scenes, for a fresh start.
		public static void Reset()
		{
			foreach (GameObject go in s_objects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
			s_objects.Clear(); s_destroyQueue.Clear(); s_coroutines.Clear(); s_invokes.Clear(); s_loads.Clear(); s_scenes.Clear();
			s_building = s_busy = Paused = QuitRequested = false;
			Logs.Clear();
			Time.time = s_fixedTime = 0; Time.frameCount = 0; Time.s_deltaTime = 0.02f;
			Input.s_held.Clear(); Input.s_down.Clear(); Input.s_axes.Clear(); Input.s_mouse = new bool[3]; Input.mousePosition = Vector3.zero;
			Input.deviceOrientation = DeviceOrientation.Unknown;
			Screen.width = 1024; Screen.height = 768;
			// Network reachability is a fixed local-network value until Reachability changes it,
			// not the device's real state as in Unity.
			Application.loadedLevelName = ""; Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			Application.systemLanguage = SystemLanguage.English; Application.ClearLogListeners();
			// PlayerPrefs values are wiped at each Reset, unlike Unity, where they persist between
			// runs.
			PlayerPrefs.s_values.Clear(); GUI.s_press = null; GUI.s_typed.Clear(); GUI.s_lastDrawn.Clear(); GUI.skin = null;
			// Random's generator gets a fixed seed of 1 here, where Unity starts from a seed that
			// varies between runs.
			Random.s_random = new System.Random(1);
			PhysicsStep.Reset();
			WalkableArea = null;
			if (OnReset != null) OnReset();
		}

		static Host() { Screen.width = 1024; Screen.height = 768; Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; Application.loadedLevelName = ""; }

		// Devices.
		public static void Key(KeyCode key, bool down)
		{
			if (down && Input.s_held.Add(key)) Input.s_down.Add(key);
			if (!down) Input.s_held.Remove(key);
		}
		public static void Axis(string name, float value) { Input.s_axes[name] = value; }
		public static void Mouse(float x, float y, bool down) { Input.mousePosition = new Vector3(x, y, 0); Input.s_mouse[0] = down; }
		public static void Orientation(DeviceOrientation orientation) { Input.deviceOrientation = orientation; }
		public static void Reachability(NetworkReachability reachability) { Application.internetReachability = reachability; }
		public static void Language(SystemLanguage language) { Application.systemLanguage = language; }
		public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }
		public static void Press(string button) { GUI.s_press = button; }
		public static void Type(int field, string text) { GUI.s_typed[field] = text; }

		// What the screen shows: the GUI drawn in the last frame.
		public static string ScreenText() { return string.Join("; ", GUI.s_lastDrawn); }

		public static string ObjectsText()
		{
			StringBuilder sb = new StringBuilder();
			foreach (GameObject go in s_objects.Where(g => g.live))
				sb.Append(sb.Length > 0 ? "; " : "").Append(go.name).Append(' ').Append(go.transform.position);
			return sb.ToString();
		}

		public static void Run(float seconds)
		{
			int frames = Mathf.RoundToInt(seconds / Time.s_deltaTime);
			for (int i = 0; i < frames; i++) Frame();
		}

		public static void Frame()
		{
			if (Paused) return;
			s_busy = true;
			Time.frameCount++;
			// Time moves by the fixed s_deltaTime each frame, 0.02 s after Reset, rather than by
			// real elapsed time as in Unity. Run(1) thus runs Mathf.RoundToInt(1 / 0.02) = 50
			// frames.
			Time.time += Time.s_deltaTime;
			foreach (Behaviour b in Behaviours())
				if (b.m_onEnabled && !b.m_started) { b.m_started = true; Call(b, "Start", null); }
			while (s_fixedTime + Time.fixedDeltaTime <= Time.time + 1e-4f)
			{
				s_fixedTime += Time.fixedDeltaTime;
				Time.s_inFixed = true;
				Each("FixedUpdate");
				PhysicsStep.Run(Time.fixedDeltaTime);
				Time.s_inFixed = false;
			}
			Each("Update");
			foreach (var inv in s_invokes.Where(i => i.Key <= Time.time + 1e-5f).ToArray())
			{
				s_invokes.Remove(inv);
				if (inv.Value.Key) Call(inv.Value.Key, inv.Value.Value, null);
			}
			foreach (Coroutine co in s_coroutines.ToArray())
				if (!co.m_done && co.m_owner && co.m_owner.gameObject.live && co.Ready()) co.Step();
			s_coroutines.RemoveAll(co => co.m_done || !co.m_owner);
			Each("LateUpdate");
			Render();
			GUI.BeginFrame();
			// OnGUI runs once a frame here, where Unity calls it several times, once per GUI event
			// such as layout, repaint and input.
			Each("OnGUI");
			GUI.EndFrame();
			foreach (var d in s_destroyQueue.Where(d => d.Key <= Time.time + 1e-5f).ToArray())
			{
				s_destroyQueue.Remove(d);
				DestroyNow(d.Value);
			}
			Input.s_down.Clear();
			s_busy = false;
			LoadPending();
		}

		static partial void Render();

		static List<Behaviour> Behaviours()
		{
			return s_objects.Where(g => g.live).SelectMany(g => g.m_components.OfType<Behaviour>()).Where(b => !Doomed(b)).ToList();
		}

		// Destroyed, its destruction waiting for the frame's end: it gets no more messages.
		static bool Doomed(Component c)
		{
			foreach (var d in s_destroyQueue)
				if (d.Key <= Time.time + 1e-5f)
					for (Transform t = c.transform; t != null; t = t.parent)
						if (d.Value == c || d.Value == t.gameObject) return true;
			return false;
		}

		static void Each(string message)
		{
			foreach (Behaviour b in Behaviours())
				if (b.m_onEnabled && b.m_started && b) Call(b, message, null);
		}

		// Scene loading: a load asked for inside a frame or another load happens when that ends.
		internal static void RequestLoad(string name, bool additive)
		{
			s_loads.Add(new KeyValuePair<string, bool>(name, additive));
			if (!s_busy) LoadPending();
		}

		static void LoadPending()
		{
			while (s_loads.Count > 0)
			{
				KeyValuePair<string, bool> load = s_loads[0];
				s_loads.RemoveAt(0);
				Action build;
				if (!s_scenes.TryGetValue(load.Key, out build))
				{
					Debug.LogError("Level '" + load.Key + "' (-1) couldn't be loaded because it has not been added to the build settings.");
					continue;
				}
				s_busy = true;
				if (!load.Value)
					foreach (GameObject go in s_objects.ToArray())
						if (go.transform.parent == null && !go.m_keepOnLoad) DestroyNow(go);
				int first = s_objects.Count;
				s_building = true;
				build();
				s_building = false;
				Application.loadedLevelName = load.Key;
				foreach (GameObject go in s_objects.Skip(first).ToArray())
					if (go.live) foreach (Component c in go.m_components.ToArray()) Wake(c);
				s_busy = false;
			}
		}

		// The life cycle.
		internal static void Wake(Component c)
		{
			if (c.m_destroyed) return;
			if (!c.m_awoken) { c.m_awoken = true; Call(c, "Awake", null); }
			Behaviour b = c as Behaviour;
			if (b != null && b.m_enabled && !b.m_onEnabled && !b.m_destroyed && b.gameObject.live) Enable(b);
		}

		internal static void Enable(Behaviour b) { b.m_onEnabled = true; Call(b, "OnEnable", null); }

		internal static void Disable(Behaviour b)
		{
			if (!b.m_onEnabled) return;
			b.m_onEnabled = false;
			Call(b, "OnDisable", null);
		}

		internal static void Activate(GameObject go)
		{
			if (s_building || !go.live) return;
			foreach (Transform t in go.transform.Hierarchy())
				if (t.gameObject.live) foreach (Component c in t.gameObject.m_components.ToArray()) Wake(c);
		}

		internal static void Deactivate(GameObject go)
		{
			foreach (Transform t in go.transform.Hierarchy())
				foreach (Component c in t.gameObject.m_components.ToArray())
				{
					if (c is Behaviour) Disable((Behaviour)c);
					foreach (Coroutine co in s_coroutines) if (co.m_owner == c) co.m_done = true;
				}
		}

		internal static void DestroyNow(Object obj)
		{
			if (!obj) return;
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if (go != null)
			{
				List<Transform> all = go.transform.Hierarchy();
				foreach (Transform t in all)
					foreach (Behaviour b in t.gameObject.m_components.OfType<Behaviour>().ToArray()) Disable(b);
				foreach (Transform t in all)
					foreach (Component c in t.gameObject.m_components.ToArray())
					{
						if (c.m_awoken) Call(c, "OnDestroy", null);
						c.m_destroyed = true;
					}
				foreach (Transform t in all) { t.gameObject.m_destroyed = true; s_objects.Remove(t.gameObject); }
				if (go.transform.m_parent != null) go.transform.m_parent.m_children.Remove(go.transform);
			}
			else if (comp != null && !(comp is Transform))
			{
				if (comp is Behaviour) Disable((Behaviour)comp);
				if (comp.m_awoken) Call(comp, "OnDestroy", null);
				comp.m_destroyed = true;
				comp.gameObject.m_components.Remove(comp);
			}
			else if (comp == null) obj.m_destroyed = true;
		}

		// Messages: found by name on the class and its base classes, whatever their access.
		static MethodInfo Method(Type type, string name)
		{
			KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
			MethodInfo m;
			if (s_methods.TryGetValue(key, out m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length <= 1);
			return s_methods[key] = m;
		}

		internal static bool Call(object target, string name, object arg)
		{
			if (Method(target.GetType(), name) == null) return false;
			Invoke(target, name, arg);
			return true;
		}

		internal static object Invoke(object target, string name, object arg)
		{
			MethodInfo m = Method(target.GetType(), name);
			if (m == null) return null;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
			catch (ArgumentException) { Debug.LogError("Failed to call function " + name + " of class " + target.GetType().Name + ": it can't take " + arg); return null; }
		}
	}
}
