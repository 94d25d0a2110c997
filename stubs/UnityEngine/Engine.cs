// Plain stand-in for the part of Unity that runs a game: scene registry and loading, the frame
// loop and lifecycle messages, coroutines, deferred destruction and Instantiate. Its public
// members are what a host program (the player) calls; the game's scripts never call them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<(Object obj, float at)> toDestroy = new List<(Object, float)>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static bool building;
		static int pendingScene = -1;
		static GameObject hovered;

		public static int currentScene { get; private set; } = -1;
		public static bool quitRequested { get; internal set; }
		public static readonly List<string> errors = new List<string>();

		public static void RegisterScene(string name, Action build) { scenes.Add((name, build)); }
		public static void ClearScenes() { scenes.Clear(); }

		internal static void RequestLoad(int index) { pendingScene = index; }
		internal static void RequestLoad(string name) { pendingScene = scenes.FindIndex(s => s.name == name); }

		/// <summary>Loads a scene at once: every object destroyed, the builder run, then Awake and OnLevelWasLoaded.</summary>
		public static void LoadScene(int index)
		{
			foreach (GameObject g in objects.ToList()) DestroyNow(g);
			objects.Clear();
			coroutines.Clear();
			toDestroy.Clear();
			hovered = null;
			currentScene = index;
			Time.levelStart = Time.time;
			building = true;
			try { scenes[index].build(); }
			finally { building = false; }
			foreach (GameObject g in objects.ToList()) Wake(g);
			foreach (MonoBehaviour m in Live().ToList()) Call(m, "OnLevelWasLoaded", index);
		}

		/// <summary>Removes everything and forgets the static state of the loop (tests start clean with it).</summary>
		public static void Reset()
		{
			foreach (GameObject g in objects.ToList()) DestroyNow(g);
			objects.Clear(); coroutines.Clear(); toDestroy.Clear(); errors.Clear();
			pendingScene = -1; currentScene = -1; quitRequested = false; hovered = null;
			Time.Reset(); Input.Reset(); Shader.globals.Clear();
			RenderTexture.active = null;
		}

		/// <summary>Makes a hierarchy a prefab: a template the frame loop doesn't run.</summary>
		public static GameObject MakePrefab(GameObject g)
		{
			foreach (Transform t in g.GetComponentsInChildren<Transform>(true)) t.gameObject.isPrefab = true;
			return g;
		}

		public static IEnumerable<GameObject> Objects() => objects.Where(g => !g.destroyed && !g.isPrefab);
		internal static IEnumerable<Component> AllComponents() => Objects().SelectMany(g => g.components).ToList();
		static IEnumerable<MonoBehaviour> Live() =>
			Objects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>())
				.Where(m => m.awoken && m.enabled && !m.destroyed).ToList();

		internal static void Register(GameObject g) { objects.Add(g); }

		internal static void ComponentAdded(Component c)
		{
			if (!building && !c.go.isPrefab && c.go.activeInHierarchy && c is MonoBehaviour m) Awake(m);
		}

		internal static void ActiveChanged(GameObject g) { if (!building) Wake(g); }

		static void Wake(GameObject g)
		{
			if (g.isPrefab || g.destroyed || !g.activeInHierarchy) return;
			foreach (GameObject d in g.Descendants(false).ToList())
			{
				foreach (AudioSource a in d.components.OfType<AudioSource>())
					if (a.playOnAwake && !a.awoken && a.enabled) { a.awoken = true; a.Play(); }
				foreach (MonoBehaviour m in d.components.OfType<MonoBehaviour>().ToList())
					if (!m.awoken) Awake(m);
			}
		}

		/// <summary>
		/// Only Awake is sent here; Unity follows Awake with OnEnable for an enabled script, and
		/// this stub never sends OnEnable.
		/// </summary>
		static void Awake(MonoBehaviour m) { m.awoken = true; Call(m, "Awake"); }

		/// <summary>Runs one frame of the loop.</summary>
		public static void Frame()
		{
			Time.Advance();
			Physics.Sync();
			UpdateHover();
			RunStarts();
			// FixedUpdate runs exactly once per frame here, whatever the frame's length, unlike
			// Unity, which runs it on a fixed timestep, zero or several times a frame.
			foreach (MonoBehaviour m in Live()) if (m.started && Alive(m)) Call(m, "FixedUpdate");
			RunStarts();
			foreach (MonoBehaviour m in Live()) if (m.started && Alive(m)) Call(m, "Update");
			StepCoroutines(false);
			foreach (MonoBehaviour m in Live()) if (m.started && Alive(m)) Call(m, "LateUpdate");
			Render();
			GUI.labels.Clear();
			foreach (MonoBehaviour m in Live()) if (m.started && Alive(m)) Call(m, "OnGUI");
			StepCoroutines(true);
			foreach (var d in toDestroy.Where(d => d.at <= Time.time).ToList()) { toDestroy.Remove(d); DestroyNow(d.obj); }
			Input.EndFrame();
			if (pendingScene >= 0) { int s = pendingScene; pendingScene = -1; LoadScene(s); }
		}

		static bool Alive(MonoBehaviour m) => !m.destroyed && m.enabled && m.go.activeInHierarchy;

		static void RunStarts()
		{
			foreach (MonoBehaviour m in Live()) if (!m.started && Alive(m)) { m.started = true; Call(m, "Start"); }
		}

		static void Render()
		{
			foreach (Camera cam in Objects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Camera>())
				.Where(c => c.enabled).OrderBy(c => c.depth).ToList())
			{
				var ms = cam.go.components.OfType<MonoBehaviour>().Where(m => m.awoken).ToList();
				foreach (MonoBehaviour m in ms) if (Alive(m)) Call(m, "OnPreRender");
				// The source handed to OnRenderImage is a new screen-sized texture, not the
				// camera's rendered image as in Unity.
				RenderTexture src = new RenderTexture(Screen.width, Screen.height, 0), dst = cam.targetTexture;
				foreach (MonoBehaviour m in ms) if (Alive(m)) Call(m, "OnRenderImage", src, dst);
				foreach (MonoBehaviour m in ms) if (Alive(m)) Call(m, "OnPostRender");
			}
		}

		static void UpdateHover()
		{
			Camera cam = Camera.main;
			GameObject now = null;
			if (cam != null && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, Mathf.Infinity, cam.cullingMask & Physics.DefaultRaycastLayers))
				now = hit.collider.gameObject;
			if (now == hovered) return;
			if (hovered != null) hovered.SendMessage("OnMouseExit");
			hovered = now;
			if (now != null) now.SendMessage("OnMouseEnter");
		}

		/// <summary>Calls a lifecycle method by name (public, private or virtual), as Unity's messages do.</summary>
		internal static void Call(MonoBehaviour m, string name, params object[] args)
		{
			MethodInfo mi = Find(m.GetType(), name, args.Length);
			if (mi == null) return;
			try
			{
				object r = mi.Invoke(m, mi.GetParameters().Length == 0 ? null : args);
				if (r is IEnumerator e) StartCoroutine(m, e);
			}
			catch (TargetInvocationException ex) { Report(ex.InnerException); }
		}

		static void Report(Exception ex)
		{
			string s = ex.GetType().Name + ": " + ex.Message + "\n" + ex.StackTrace;
			errors.Add(s);
			Console.Error.WriteLine(s);
		}

		static MethodInfo Find(Type t, string name, int argc)
		{
			if (methods.TryGetValue((t, name), out MethodInfo found)) return found;
			for (Type c = t; c != null && c != typeof(MonoBehaviour); c = c.BaseType)
			{
				found = c.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(mi => mi.Name == name && (mi.GetParameters().Length == argc || mi.GetParameters().Length == 0));
				if (found != null) break;
			}
			return methods[(t, name)] = found;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine { owner = owner };
			co.stack.Push(routine);
			Step(co);
			if (!co.done) coroutines.Add(co);
			return co;
		}

		static void StepCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToList())
			{
				if (co.done || co.owner.destroyed || !co.owner.go.activeInHierarchy) { co.done = true; continue; }
				if ((co.waiting is WaitForEndOfFrame) != endOfFrame) continue;
				if (co.waiting is WaitForSeconds && Time.time < co.resumeAt) continue;
				if (co.waiting is Coroutine inner && !inner.done) continue;
				Step(co);
			}
			coroutines.RemoveAll(c => c.done);
		}

		static void Step(Coroutine co)
		{
			while (co.stack.Count > 0)
			{
				IEnumerator e = co.stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex) { Report(ex); co.done = true; return; }
				if (!more) { co.stack.Pop(); continue; }
				co.waiting = e.Current;
				if (e.Current is IEnumerator nested) { co.stack.Push(nested); continue; }
				if (e.Current is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
				return;
			}
			co.done = true;
		}

		internal static void ScheduleDestroy(Object obj, float t) { toDestroy.Add((obj, Time.time + t)); }

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject g)
			{
				foreach (Transform c in g.transform.children.ToList()) DestroyNow(c.gameObject);
				// Unity sends OnDisable to each enabled script before OnDestroy; this stub sends
				// only OnDestroy.
				foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToList()) if (m.awoken) Call(m, "OnDestroy");
				foreach (Component c in g.components) c.destroyed = true;
				g.transform.parent_?.children.Remove(g.transform);
				g.destroyed = true;
				objects.Remove(g);
				if (hovered == (object)g) hovered = null;
			}
			else if (obj is Component c)
			{
				if (c is MonoBehaviour m && m.awoken) Call(m, "OnDestroy");
				c.destroyed = true;
				c.go.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		// Instantiate: clones the hierarchy, copies the serialized fields and points references that
		// lead inside the original at their counterparts in the clone.
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent)
		{
			GameObject root = original is Component oc ? oc.go : (GameObject)original;
			var map = new Dictionary<Object, Object>();
			bool was = building;
			building = true;
			GameObject copy;
			try
			{
				copy = CloneObject(root, map);
				foreach (var pair in map.ToList())
					if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
			}
			finally { building = was; }
			copy.name = root.name + "(Clone)";
			if (parent != null) copy.transform.SetParent(parent, false);
			if (position.HasValue) copy.transform.position = position.Value;
			if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			if (!building) Wake(copy);
			return original is Component ? map[original] : copy;
		}

		static GameObject CloneObject(GameObject g, Dictionary<Object, Object> map)
		{
			GameObject c = new GameObject(g.name, g.transform is RectTransform) { tag = g.tag, layer = g.layer, activeSelf_ = g.activeSelf_ };
			map[g] = c;
			map[g.transform] = c.transform;
			foreach (Component comp in g.components.Skip(1)) map[comp] = c.AddComponent(comp.GetType());
			foreach (Transform child in g.transform.children)
			{
				GameObject cc = CloneObject(child.gameObject, map);
				cc.transform.parent_ = c.transform;
				c.transform.children.Add(cc.transform);
			}
			return c;
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Engine).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					if (f.DeclaringType == typeof(Transform) && f.Name != "localPosition" && f.Name != "localRotation" && f.Name != "localScale") continue;
					if (f.DeclaringType == typeof(MonoBehaviour)) continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map));
				}
			}
		}

		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			switch (v)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out Object m) ? m : o;
				// A cloned UnityEvent starts empty here, while Unity's Instantiate copies its
				// persistent listeners.
				case Events.UnityEventBase e: return Activator.CreateInstance(e.GetType());
				case string _: return v;
				case Array a:
					Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
					return na;
				case IList l when v.GetType().IsGenericType:
					IList nl = (IList)Activator.CreateInstance(v.GetType());
					foreach (object x in l) nl.Add(CopyValue(x, map));
					return nl;
			}
			Type t = v.GetType();
			if (t.IsClass && t.IsSerializable)
			{
				object n = Activator.CreateInstance(t, true);
				CopyFields(v, n, map);
				return n;
			}
			return v;
		}
	}
}
