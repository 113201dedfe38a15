// Stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement), which can't be had here.
// It keeps objects, components and their lifecycle, runs frames, timers and coroutines, transforms
// about z, circle triggers for 2D physics, prefs and resources, and keeps what audio sources and
// animators were asked to play. It draws nothing. Only the members that src/ and example/ call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	/// <summary>What the engine does between the scripts: frames, lifecycle, clones, scene loads.</summary>
	public static class Engine {
		public const float dt = 1f / 60f;
		/// <summary>Live scene objects in creation order; prefabs (assets) are not among them.</summary>
		public static readonly List<GameObject> objects = new List<GameObject>();
		/// <summary>The builder of each scene, by build index.</summary>
		public static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
		/// <summary>Exceptions that scripts threw; the engine logs them and goes on, as Unity does.</summary>
		public static readonly List<Exception> errors = new List<Exception>();
		/// <summary>Stand-ins clear their own static state here.</summary>
		public static event Action onReset;
		public static float time;
		public static int frameCount;
		public static int loadedScene = -1;

		internal static bool loading;
		static readonly List<Component> pendingAwake = new List<Component>();
		static readonly List<Object> toDestroy = new List<Object>();
		static readonly List<Timer> timers = new List<Timer>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static int? pendingScene;
		static AsyncOperation pendingOp;

		class Timer { public float at; public Action act; public Object owner; }
		class Routine { public MonoBehaviour owner; public IEnumerator it; public Func<bool> ready; }

		public static void Reset() {
			foreach (GameObject go in objects.ToArray()) DestroyNow(go);
			objects.Clear(); pendingAwake.Clear(); toDestroy.Clear(); timers.Clear(); routines.Clear();
			touching.Clear(); errors.Clear(); scenes.Clear();
			pendingScene = null; pendingOp = null; time = 0; frameCount = 0; loadedScene = -1;
			onReset?.Invoke();
		}

		/// <summary>Marks a prefab: no lifecycle calls, no tag search; its clones are scene objects.</summary>
		public static void MarkAsset(GameObject root) {
			foreach (GameObject go in root.Tree()) { go.isAsset = true; objects.Remove(go); }
		}

		public static void After(float seconds, Action act, Object owner = null) {
			timers.Add(new Timer { at = time + seconds - 0.0001f, act = act, owner = owner });
		}

		/// <summary>Calls a method by name, whatever its access, on the most derived class that declares it.</summary>
		public static void Call(object target, string name, params object[] args) {
			Type type = target.GetType();
			if (!methods.TryGetValue((type, name), out MethodInfo m)) {
				for (Type t = type; t != null && m == null; t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
				methods[(type, name)] = m;
			}
			if (m != null) Guard(() => m.Invoke(target, args));
		}

		/// <summary>Runs script code; an exception is logged and the frame goes on.</summary>
		public static void Guard(Action act) {
			try { act(); }
			catch (Exception e) {
				while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
				errors.Add(e);
				Console.Error.WriteLine("Exception: " + e.Message + "\n" + e.StackTrace);
			}
		}

		internal static void Added(Component c) {
			if (loading) pendingAwake.Add(c);
			else if (!c.gameObject.isAsset && c.gameObject.activeInHierarchy) Wake(c);
		}

		internal static void Wake(Component c) {
			if (!c.awoken) { c.awoken = true; Call(c, "Awake"); }
			if (c && (!(c is Behaviour b) || b.enabled)) Call(c, "OnEnable");
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator it) {
			Routine r = new Routine { owner = owner, it = it };
			if (Step(r)) routines.Add(r);
			return new Coroutine();
		}

		static bool Step(Routine r) {
			bool more = false;
			Guard(() => more = r.it.MoveNext());
			if (!more) return false;
			object cur = r.it.Current;
			int frame = frameCount;
			if (cur is WaitForSeconds w) { float at = time + w.seconds - 0.0001f; r.ready = () => time >= at; }
			else if (cur is AsyncOperation op) r.ready = () => op.isDone;
			else r.ready = () => frameCount > frame;
			return true;
		}

		internal static void LoadScene(int index) { pendingScene = index; }

		internal static AsyncOperation LoadSceneAsync(int index) {
			pendingOp = new AsyncOperation { scene = index };
			return pendingOp;
		}

		static void LoadNow(int index) {
			foreach (GameObject go in objects.Where(o => o.transform.parent == null && !o.keep).ToArray()) DestroyNow(go);
			loading = true;
			try { scenes[index](); } finally { loading = false; }
			loadedScene = index;
			Component[] born = pendingAwake.ToArray();
			pendingAwake.Clear();
			foreach (Component c in born)
				if (c && !c.awoken && !c.gameObject.isAsset && c.gameObject.activeInHierarchy) Wake(c);
		}

		static IEnumerable<Component> Live() {
			foreach (GameObject go in objects.ToArray())
				if (go && go.activeInHierarchy)
					foreach (Component c in go.components.ToArray()) yield return c;
		}

		/// <summary>One frame: starts, physics, updates, timers, coroutines, then destroys and scene loads.</summary>
		public static void Frame() {
			frameCount++;
			time += dt;
			foreach (Component c in Live())
				if (c is Behaviour b && b.enabled && c.awoken && !c.started && c) { c.started = true; Call(c, "Start"); }
			Physics();
			foreach (Component c in Live())
				if (c is Behaviour b && b.enabled && c.started && c) Call(c, "Update");
			foreach (Timer t in timers.Where(t => t.at <= time).OrderBy(t => t.at).ToArray()) {
				timers.Remove(t);
				if (t.owner is null || t.owner) Guard(t.act);
			}
			foreach (Routine r in routines.ToArray()) {
				if (!r.owner || !r.owner.gameObject.activeInHierarchy) routines.Remove(r);
				else if (r.ready() && !Step(r)) routines.Remove(r);
			}
			foreach (Object o in toDestroy.ToArray()) {
				toDestroy.Remove(o);
				if (o is GameObject go) DestroyNow(go);
				else if (o is Component c && c) { c.destroyed = true; c.gameObject.components.Remove(c); }
			}
			if (pendingOp != null) {
				AsyncOperation op = pendingOp;
				if (op.progress < 0.9f) op.progress = 0.9f;
				else if (op.allowSceneActivation) { pendingOp = null; LoadNow(op.scene); op.progress = 1f; op.isDone = true; }
			}
			if (pendingScene.HasValue) { int s = pendingScene.Value; pendingScene = null; LoadNow(s); }
		}

		public static void Run(float seconds) {
			for (int i = Mathf.RoundToInt(seconds / dt); i > 0; i--) Frame();
		}

		static void Physics() {
			List<Collider2D> colliders = new List<Collider2D>();
			foreach (Component c in Live()) {
				if (c is Rigidbody2D rb) rb.Step();
				else if (c is Collider2D col && col.enabled) colliders.Add(col);
			}
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++) {
					Collider2D a = colliders[i], b = colliders[j];
					// Only circles are tested, using the x scale. Unlike Unity, neither object
					// needs a Rigidbody2D for the trigger call, and OnTriggerStay2D and
					// OnTriggerExit2D are never sent.
					if (!a.isTrigger && !b.isTrigger) continue;
					Vector3 d = a.transform.position - b.transform.position;
					float reach = a.radius * Mathf.Abs(a.transform.lossyScale.x) + b.radius * Mathf.Abs(b.transform.lossyScale.x);
					bool overlap = d.x * d.x + d.y * d.y < reach * reach;
					if (!overlap) { touching.Remove((a, b)); continue; }
					if (!touching.Add((a, b))) continue;
					foreach (Component s in a.gameObject.components.ToArray()) if (s is MonoBehaviour) Call(s, "OnTriggerEnter2D", b);
					foreach (Component s in b.gameObject.components.ToArray()) if (s is MonoBehaviour) Call(s, "OnTriggerEnter2D", a);
				}
		}

		internal static void Destroy(Object o) { if (o && !toDestroy.Contains(o)) toDestroy.Add(o); }

		static void DestroyNow(GameObject go) {
			if (go.destroyed) return;
			if (go.activeInHierarchy && !go.isAsset)
				foreach (Component c in go.components.ToArray()) Call(c, "OnDisable");
			foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
			go.transform.SetParent(null, false);
			foreach (Component c in go.components) c.destroyed = true;
			go.destroyed = true;
			objects.Remove(go);
		}

		/// <summary>Clones the whole tree; fields that point into it point to the clones.</summary>
		internal static Object Clone(Object original) {
			GameObject root = original is GameObject g ? g : ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<(Component, Component)> pairs = new List<(Component, Component)>();
			GameObject copy = CloneTree(root, null, map, pairs);
			Func<object, object> remap = null;
			remap = v => Remap(v, map, remap);
			foreach ((Component from, Component to) in pairs)
				for (Type t = from.GetType(); t != typeof(Object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsDefined(typeof(NonSerializedAttribute))) f.SetValue(to, remap(f.GetValue(from)));
			copy.name = root.name + "(Clone)";
			foreach ((Component _, Component c) in pairs) Added(c);
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject from, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs) {
			GameObject to = new GameObject(from.name, false) { tag = from.tag, active = from.active };
			map[from] = to;
			foreach (Component c in from.components) {
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = to;
				to.components.Add(n);
				map[c] = n;
				pairs.Add((c, n));
			}
			if (parent != null) { to.transform.parent_ = parent; parent.children.Add(to.transform); }
			foreach (Transform child in from.transform.children) CloneTree(child.gameObject, to.transform, map, pairs);
			return to;
		}

		static object Remap(object v, Dictionary<object, object> map, Func<object, object> remap) {
			if (v == null) return null;
			if (map.TryGetValue(v, out object m)) return m;
			if (v is Array a) {
				Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(remap(a.GetValue(i)), i);
				return n;
			}
			if (v is IEngineClone ec) return ec.CloneWith(remap);
			Type t = v.GetType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) n.Add(remap(e));
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>)) return Activator.CreateInstance(t, v);
			return v;
		}
	}

	/// <summary>Engine types that need more than a field copy when a tree is cloned.</summary>
	internal interface IEngineClone { object CloneWith(Func<object, object> remap); }

	public class Object {
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string objectName;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public static bool operator ==(Object a, Object b) {
			bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !(o is null) && !o.destroyed; }
		public override bool Equals(object o) { return o is Object u ? this == u : o == null && destroyed; }
		public override int GetHashCode() { return base.GetHashCode(); }
		/// <summary>
		/// Gives the bare name, while Unity adds the type in brackets.
		/// </summary>
		public override string ToString() { return name; }

		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			Object o = Engine.Clone(original);
			Transform t = o is GameObject g ? g.transform : ((Component)o).transform;
			t.position = position;
			t.rotation = rotation;
			return o;
		}

		public static void Destroy(Object o) { Engine.Destroy(o); }

		public static void DontDestroyOnLoad(Object o) {
			GameObject go = o is GameObject g ? g : ((Component)o).gameObject;
			go.transform.root.gameObject.keep = true;
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		[NonSerialized] internal bool active = true, keep, isAsset;
		[NonSerialized] internal readonly List<Component> components = new List<Component>();
		[NonSerialized] string goName;

		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool withTransform) {
			goName = name;
			// Every new object gets a RectTransform here, where Unity gives a plain Transform.
			if (withTransform) { RectTransform t = new RectTransform(); t.go = this; components.Add(t); }
			Engine.objects.Add(this);
		}

		public override string name { get { return goName; } set { goName = value; } }
		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy {
			get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public T GetComponent<T>() {
			foreach (Component c in components) if (c is T t && c) return t;
			return default(T);
		}

		public T[] GetComponents<T>() { return components.Where(c => c).OfType<T>().ToArray(); }

		public T AddComponent<T>() where T : Component, new() {
			T c = new T();
			c.go = this;
			components.Add(c);
			Engine.Added(c);
			return c;
		}

		/// <summary>This object and all below it, depth first.</summary>
		public IEnumerable<GameObject> Tree() {
			yield return this;
			foreach (Transform child in transform.children.ToArray())
				foreach (GameObject go in child.gameObject.Tree()) yield return go;
		}

		public void SetActive(bool value) {
			if (active == value) return;
			GameObject[] tree = Tree().ToArray();
			bool[] was = tree.Select(o => o.activeInHierarchy).ToArray();
			active = value;
			if (isAsset || Engine.loading) return;
			for (int i = 0; i < tree.Length; i++) {
				bool now = tree[i].activeInHierarchy;
				if (now && !was[i]) foreach (Component c in tree[i].components.ToArray()) Engine.Wake(c);
				else if (!now && was[i]) foreach (Component c in tree[i].components.ToArray()) Engine.Call(c, "OnDisable");
			}
		}

		public static GameObject FindGameObjectWithTag(string tag) {
			// A tag that is not defined gives null in this stub, unlike Unity, which throws. When
			// several objects match, the first one created is returned.
			return Engine.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
		}
	}

	public class Component : Object {
		[NonSerialized] internal GameObject go;
		[NonSerialized] internal bool awoken, started;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public string tag { get { return go.tag; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
	}

	public class Behaviour : Component {
		/// <summary>
		/// Setting enabled calls neither OnEnable nor OnDisable here, as Unity would.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		public void Invoke(string methodName, float time) {
			Engine.After(time, () => Engine.Call(this, methodName), this);
		}

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
	}

	public class Coroutine { }

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation {
		internal int scene;
		public float progress;
		public bool isDone;
		public bool allowSceneActivation = true;
	}

	public class Transform : Component {
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);
		[NonSerialized] internal Transform parent_;
		[NonSerialized] internal List<Transform> children = new List<Transform>();

		public Transform parent { get { return parent_; } }
		public Transform root { get { return parent_ == null ? this : parent_.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		public Vector3 lossyScale {
			get {
				if (parent_ == null) return localScale;
				Vector3 p = parent_.lossyScale;
				return new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
			}
		}

		public Vector3 position {
			get { return parent_ == null ? localPosition : parent_.TransformPoint(localPosition); }
			set { localPosition = parent_ == null ? value : parent_.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return parent_ == null ? localRotation : Quaternion.Euler(0, 0, parent_.rotation.angle + localRotation.angle); }
			set { localRotation = parent_ == null ? value : Quaternion.Euler(0, 0, value.angle - parent_.rotation.angle); }
		}

		public Vector3 TransformPoint(Vector3 p) {
			Vector3 s = lossyScale;
			return position + Quaternion.Turn(rotation.angle, new Vector3(p.x * s.x, p.y * s.y, p.z * s.z));
		}

		public Vector3 InverseTransformPoint(Vector3 w) {
			Vector3 s = lossyScale, p = Quaternion.Turn(-rotation.angle, w - position);
			return new Vector3(p.x / s.x, p.y / s.y, p.z / s.z);
		}

		public void SetParent(Transform p) { SetParent(p, true); }

		public void SetParent(Transform p, bool worldPositionStays) {
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			if (parent_ != null) parent_.children.Remove(this);
			parent_ = p;
			if (p != null) p.children.Add(this);
			if (worldPositionStays) {
				position = wp;
				rotation = wr;
				Vector3 ps = p == null ? new Vector3(1, 1, 1) : p.lossyScale;
				localScale = new Vector3(ws.x / ps.x, ws.y / ps.y, ws.z / ps.z);
			}
		}

		public void Translate(Vector3 translation) { position += Quaternion.Turn(rotation.angle, translation); }
	}

	public class RectTransform : Transform {
		public enum Axis { Horizontal, Vertical }
		public Rect rect;

		public void SetSizeWithCurrentAnchors(Axis axis, float size) {
			if (axis == Axis.Horizontal) rect.width = size; else rect.height = size;
		}
	}

	public struct Rect {
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 down { get { return new Vector3(0, -1, 0); } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public override string ToString() { return string.Format("({0:0.##}, {1:0.##}, {2:0.##})", x, y, z); }
	}

	/// <summary>A turn about z only: the scripts make no other.</summary>
	public struct Quaternion {
		internal float angle;
		public static Quaternion identity { get { return new Quaternion(); } }
		/// <summary>
		/// Only the z angle is kept, and x and y are dropped, unlike Unity's full 3D rotation.
		/// </summary>
		public static Quaternion Euler(float x, float y, float z) { return new Quaternion { angle = z }; }
		public Vector3 eulerAngles { get { return new Vector3(0, 0, ((angle % 360f) + 360f) % 360f); } }

		internal static Vector3 Turn(float degrees, Vector3 v) {
			float r = degrees * Mathf.Deg2Rad, c = (float)Math.Cos(r), s = (float)Math.Sin(r);
			return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
		}
	}

	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) : this(r, g, b, 1) { }
		public static Color black { get { return new Color(0, 0, 0); } }
		public static Color white { get { return new Color(1, 1, 1); } }
		public static Color red { get { return new Color(1, 0, 0); } }
		public static Color green { get { return new Color(0, 1, 0); } }
		public static Color blue { get { return new Color(0, 0, 1); } }
		public static Color yellow { get { return new Color(1, 0.92f, 0.016f); } }
		public static Color cyan { get { return new Color(0, 1, 1); } }
		public static Color magenta { get { return new Color(1, 0, 1); } }
		public static Color Lerp(Color a, Color b, float t) {
			t = Mathf.Clamp(t, 0f, 1f);
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}
	}

	public static class Mathf {
		public const float Deg2Rad = (float)(Math.PI / 180);
		public const float Rad2Deg = (float)(180 / Math.PI);
		public static float Ceil(float f) { return (float)Math.Ceiling(f); }
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
		public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
		public static int Clamp(int v, int min, int max) { return v < min ? min : v > max ? max : v; }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Abs(float f) { return Math.Abs(f); }
		public static float Sign(float f) { return f >= 0 ? 1f : -1f; }
	}

	public static class Random {
		static System.Random random = new System.Random();
		public static void InitState(int seed) { random = new System.Random(seed); }
		public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }
		/// <summary>
		/// The result here never reaches max, while Unity's float Range can return max.
		/// </summary>
		public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
	}

	public static class Time {
		/// <summary>
		/// Always 1/60 of a second, unlike Unity's measured frame time.
		/// </summary>
		public static float deltaTime { get { return Engine.dt; } }
	}

	public static class SleepTimeout { public const int NeverSleep = -1; }
	public static class Screen { public static int sleepTimeout; }
	public static class AudioListener { public static bool pause; public static float volume = 1; }

	public static class Application {
		/// <summary>The last URL opened.</summary>
		public static string openedURL;
		/// <summary>
		/// Only records the address; nothing is opened.
		/// </summary>
		public static void OpenURL(string url) { openedURL = url; }
	}

	/// <summary>Kept in memory; Save writes them to <see cref="path"/> when one is set, and Load reads them back.</summary>
	public static class PlayerPrefs {
		public static string path;
		static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

		public static void Load() {
			if (path == null) return;
			prefs.Clear();
			if (!File.Exists(path)) return;
			foreach (string line in File.ReadAllLines(path)) {
				string[] p = line.Split('\t');
				if (p.Length == 3) prefs[p[1]] = p[0] == "i" ? int.Parse(p[2]) : (object)p[2];
			}
		}

		/// <summary>
		/// Values stay in memory until Save runs with a path set. Unity keeps them between runs on
		/// its own.
		/// </summary>
		public static void Save() {
			if (path != null)
				File.WriteAllLines(path, prefs.Select(p => (p.Value is int ? "i" : "s") + "\t" + p.Key + "\t" + p.Value));
		}

		public static bool HasKey(string key) { return prefs.ContainsKey(key); }
		public static void DeleteAll() { prefs.Clear(); }
		public static int GetInt(string key, int defaultValue = 0) { return prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static void SetInt(string key, int value) { prefs[key] = value; }
		public static string GetString(string key, string defaultValue = "") { return prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static void SetString(string key, string value) { prefs[key] = value; }
	}

	/// <summary>The art is missing: the example registers blank placeholders by path.</summary>
	public static class Resources {
		static readonly Dictionary<string, Object[]> assets = new Dictionary<string, Object[]>();
		public static void Register(string path, params Object[] found) { assets[path] = found; }
		public static T Load<T>(string path) where T : Object { return LoadAll<T>(path).FirstOrDefault(); }
		public static T[] LoadAll<T>(string path) where T : Object {
			return assets.TryGetValue(path, out Object[] a) ? a.OfType<T>().ToArray() : new T[0];
		}
		/// <summary>
		/// Unloads nothing and is finished at once.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { progress = 1, isDone = true }; }
	}

	public class Texture2D : Object {
		public int width, height;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Sprite : Object {
		public Sprite(string name) { this.name = name; }
		/// <summary>
		/// Ignores the texture, rect and pivot, and always returns a sprite named sprite.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite("sprite"); }
	}

	public class AudioClip : Object {
		public AudioClip(string name) { this.name = name; }
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float pitch = 1, volume = 1;
		public bool isPlaying;
		/// <summary>What it played, by clip name, oldest first.</summary>
		public List<string> played = new List<string>();
		bool paused;

		/// <summary>
		/// Only records a name: no sound is made, and volume and pitch change nothing, unlike
		/// Unity.
		/// </summary>
		public void Play() { isPlaying = true; paused = false; played.Add(clip ? clip.name : "Play"); }
		public void PlayOneShot(AudioClip c) { played.Add(c ? c.name : "none"); }
		public void Pause() { if (isPlaying) { isPlaying = false; paused = true; } }
		public void UnPause() { if (paused) { isPlaying = true; paused = false; } }
		public void Stop() { isPlaying = false; paused = false; }
	}

	/// <summary>Keeps its parameters; the clips' animation events are registered by the example.</summary>
	public class Animator : Behaviour {
		public Dictionary<string, object> parameters = new Dictionary<string, object>();
		public List<string> triggers = new List<string>();
		public string state;
		Dictionary<string, List<(string, float)>> events = new Dictionary<string, List<(string, float)>>();

		/// <summary>When (a trigger, "Bool=True", "Int=-1", a state or "enable") calls method after delay.</summary>
		public void AddEvent(string when, string method, float delay) {
			if (!events.ContainsKey(when)) events[when] = new List<(string, float)>();
			events[when].Add((method, delay));
		}

		public void SetTrigger(string name) { triggers.Add(name); Fire(name); }
		public void SetBool(string name, bool value) { parameters[name] = value; Fire(name + "=" + value); }
		public void SetInteger(string name, int value) { parameters[name] = value; Fire(name + "=" + value); }
		/// <summary>
		/// The layer and normalizedTime are ignored, and no state machine runs. Triggers and
		/// parameters are only stored, and only events registered with AddEvent fire.
		/// </summary>
		public void Play(string stateName, int layer, float normalizedTime) { state = stateName; Fire(stateName); }

		void OnEnable() { Fire("enable"); }

		void Fire(string when) {
			if (!events.TryGetValue(when, out List<(string, float)> list)) return;
			GameObject target = gameObject;
			foreach ((string method, float delay) in list)
				Engine.After(delay, () => {
					foreach (Component c in target.components.ToArray()) if (c is MonoBehaviour) Engine.Call(c, method);
				}, target);
		}
	}

	public class SpriteRenderer : Behaviour {
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Canvas : Behaviour {
		public int sortingOrder;
	}

	public class Rigidbody2D : Component {
		public bool isKinematic;
		/// <summary>Degrees per second.</summary>
		public float angularVelocity, angularDrag;
		public float inertia = 1;
		float torque;

		public void AddTorque(float t) { torque += t; }

		/// <summary>
		/// Only spin is simulated: there is no gravity, linear velocity or collision response,
		/// unlike Unity's Rigidbody2D.
		/// </summary>
		internal void Step() {
			if (!isKinematic) {
				angularVelocity += torque / inertia * Engine.dt * Mathf.Rad2Deg;
				angularVelocity *= 1f / (1f + Engine.dt * angularDrag);
				transform.localRotation = Quaternion.Euler(0, 0, transform.localRotation.angle + angularVelocity * Engine.dt);
			}
			torque = 0;
		}
	}

	/// <summary>A circle.</summary>
	public class Collider2D : Behaviour {
		public float radius = 0.5f;
		public bool isTrigger;
	}
}

namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		public static void LoadScene(int sceneBuildIndex) { Engine.LoadScene(sceneBuildIndex); }
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return Engine.LoadSceneAsync(sceneBuildIndex); }
	}
}
