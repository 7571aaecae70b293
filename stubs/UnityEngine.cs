// Stand-in for the Unity engine (UnityEngine): no rendering. It holds the objects of the loaded
// scene and runs their scripts as the Unity player does. Player is the host's side: it registers
// the scene builders, runs the frames and passes on the player's input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		string object_name = "";
		internal bool destroyed;

		/// <summary>A component's name is its object's.</summary>
		public virtual string name { get { return object_name; } set { object_name = value; } }

		public static implicit operator bool(Object o) { return o is not null && !o.destroyed; }

		/// <summary>
		/// Unlike Unity, whose Instantiate copies any Object, only a GameObject can be passed here;
		/// a component fails the cast.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject copy = Player.clone((GameObject)original);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			Player.awaken(copy);
			return copy;
		}

		public static void Destroy(Object obj) { Destroy(obj, 0); }

		public static void Destroy(Object obj, float t) { if (obj) Player.doomed.Add((obj, Player.now + t)); }

		public static Object FindObjectOfType(Type type) { return Player.live_components().FirstOrDefault(type.IsInstanceOfType); }

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		public static T[] FindObjectsOfType<T>() where T : Object { return Player.live_components().OfType<T>().ToArray(); }
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool active = true;
		public Transform transform;
		/// <summary>
		/// Any string is accepted as a tag here, while Unity throws when a tag is set that is not
		/// defined.
		/// </summary>
		public string tag = "Untagged";

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { go = this };
			components.Add(transform);
			Player.objects.Add(this);
		}

		public bool activeSelf { get { return active; } }

		internal bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		/// <summary>
		/// Unlike Unity, no OnEnable or OnDisable is ever called: activating only runs Awake for
		/// scripts that have not had it, and deactivating clears coroutines.
		/// </summary>
		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			if (value) Player.awaken(this);
			else foreach (MonoBehaviour b in Player.tree(this).SelectMany(o => o.components).OfType<MonoBehaviour>()) b.routines.Clear();
		}

		/// <summary>As when Unity loads a scene, null public array fields start empty.</summary>
		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T { go = this };
			foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public))
				if (f.FieldType.IsArray && f.GetValue(c) == null) f.SetValue(c, System.Array.CreateInstance(f.FieldType.GetElementType(), 0));
			components.Add(c);
			Player.awaken(this);
			return c;
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

		public T GetComponentInChildren<T>()
		{
			return Player.tree(this).Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().FirstOrDefault();
		}

		/// <summary>
		/// The options are ignored here: with RequireReceiver, Unity reports an error when no
		/// script has the method, but nothing is reported here.
		/// </summary>
		public void SendMessage(string methodName, SendMessageOptions options) { Player.send(this, methodName, null); }

		public void SendMessage(string methodName, object value, SendMessageOptions options) { Player.send(this, methodName, value); }

		public void SendMessage(string methodName, object value) { Player.send(this, methodName, value); }

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Player.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
		}

		/// <summary>Finds an active object by its names from a root, joined by '/'.</summary>
		public static GameObject Find(string path)
		{
			string[] names = path.Split('/');
			IEnumerable<Transform> level = Player.objects.Where(o => o.transform.parent == null).Select(o => o.transform);
			Transform found = null;
			foreach (string n in names)
			{
				found = level.FirstOrDefault(t => t.name == n && t.gameObject.activeInHierarchy);
				if (found == null) return null;
				level = found.children;
			}
			return found.gameObject;
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject go;

		public GameObject gameObject { get { return go; } }

		public override string name { get { return go.name; } set { go.name = value; } }

		public Transform transform { get { return go.transform; } }

		public string tag { get { return go.tag; } set { go.tag = value; } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }

		public T[] GetComponents<T>() { return go.components.OfType<T>().ToArray(); }

		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }

		public void SendMessage(string methodName, object value) { Player.send(go, methodName, value); }
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field here, so setting it calls neither OnEnable nor OnDisable, as Unity's
		/// enabled property does.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, started;
		[NonSerialized] internal List<Player.routine> routines = new List<Player.routine>();
		[NonSerialized] internal List<Player.invoke> invokes = new List<Player.invoke>();

		public void StartCoroutine(IEnumerator routine) { Player.start_routine(this, routine); }

		public void StartCoroutine_Auto(IEnumerator routine) { Player.start_routine(this, routine); }

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			invokes.Add(new Player.invoke { method = methodName, next = Player.now + time, rate = repeatRate });
		}

		public static void print(object message) { Console.WriteLine(message); }
	}

	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform parent_t;
		[NonSerialized] internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		internal Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return parent_t; }
			set { parent_t?.children.Remove(this); parent_t = value; value?.children.Add(this); }
		}

		public Transform root { get { return parent_t == null ? this : parent_t.root; } }

		internal Vector3 lossyScale { get { return parent_t == null ? localScale : Vector3.Scale(parent_t.lossyScale, localScale); } }

		public Quaternion rotation
		{
			get { return parent_t == null ? localRotation : parent_t.rotation * localRotation; }
			set { localRotation = parent_t == null ? value : Quaternion.Inverse(parent_t.rotation) * value; }
		}

		public Vector3 position
		{
			get { return parent_t == null ? localPosition : parent_t.position + parent_t.rotation * Vector3.Scale(parent_t.lossyScale, localPosition); }
			set { localPosition = parent_t == null ? value : parent_t.InverseTransformPoint(value); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value, Vector3.up); }
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 s = lossyScale;
			Vector3 l = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(l.x / s.x, l.y / s.y, l.z / s.z);
		}

		public void LookAt(Vector3 worldPosition, Vector3 worldUp) { rotation = Quaternion.LookRotation(worldPosition - position, worldUp); }

		public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z); }

		/// <summary>Its children, in order.</summary>
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
	}

	/// <summary>The host's side of the engine: scenes, frames and input.</summary>
	public static class Player
	{
		internal class routine { public IEnumerator e; public object wait; public double until; public int frame; }
		internal class invoke { public string method; public double next; public float rate; }

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<(Object obj, double time)> doomed = new List<(Object, double)>();
		internal static double now;
		internal static int frame_count;
		internal static string next_scene;
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		static bool loading;

		/// <summary>The loaded scene's name.</summary>
		public static string scene;
		/// <summary>Set by Application.Quit().</summary>
		public static bool quit;
		/// <summary>Errors that scripts raised, as Unity's console shows them.</summary>
		public static List<string> errors = new List<string>();

		public static void add_scene(string name, Action builder) { scenes[name] = builder; }

		/// <summary>A mouse button released at this screen point, seen during the next frame.</summary>
		public static void tap(float x, float y) { Input.mouse_up = true; Input.mouse = new Vector3(x, y, 0); }

		public static void drive(float vertical, float horizontal) { Input.vertical = vertical; Input.horizontal = horizontal; }

		/// <summary>Runs one frame of the given length; a level asked for is loaded at its end.</summary>
		public static void run_frame(float seconds)
		{
			if (next_scene != null) load();
			frame_count++;
			Time.deltaTime = seconds * Time.timeScale;
			now += Time.deltaTime;
			MonoBehaviour[] all = behaviours().ToArray();
			foreach (MonoBehaviour b in all)
				if (b.awoken && !b.started && b.enabled && alive(b)) { b.started = true; call(b, "Start", null); }
			physics();
			foreach (MonoBehaviour b in all) if (b.started && b.enabled && alive(b)) call(b, "Update", null);
			foreach (MonoBehaviour b in all) if (alive(b)) { run_invokes(b); run_routines(b); }
			foreach (MonoBehaviour b in all) if (b.started && b.enabled && alive(b)) call(b, "LateUpdate", null);
			Input.mouse_up = false;
			foreach (var d in doomed.Where(d => d.time <= now).ToArray()) { doomed.Remove(d); kill(d.obj); }
			if (next_scene != null) load();
		}

		static void load()
		{
			foreach (GameObject o in objects.ToArray()) kill(o);
			doomed.Clear();
			touching.Clear();
			scene = next_scene;
			next_scene = null;
			loading = true;
			scenes[scene]();
			loading = false;
			foreach (GameObject o in objects.Where(o => o.transform.parent == null).ToArray()) awaken(o);
		}

		static bool alive(MonoBehaviour b) { return !b.destroyed && b.go.activeInHierarchy; }

		internal static IEnumerable<GameObject> tree(GameObject o)
		{
			yield return o;
			foreach (Transform c in o.transform.children.ToArray())
				foreach (GameObject d in tree(c.gameObject)) yield return d;
		}

		static IEnumerable<MonoBehaviour> behaviours() { return objects.SelectMany(o => o.components).OfType<MonoBehaviour>(); }

		internal static IEnumerable<Component> live_components()
		{
			return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components);
		}

		/// <summary>Awake then Main for each script of an active object that has not had them.</summary>
		internal static void awaken(GameObject o)
		{
			if (loading || !o.activeInHierarchy) return;
			foreach (GameObject g in tree(o).Where(g => g.activeInHierarchy).ToArray())
				foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToArray())
					if (!b.awoken) { b.awoken = true; call(b, "Awake", null); call(b, "Main", null); }
		}

		static void kill(Object obj)
		{
			if (obj is Component c) { c.destroyed = true; c.go.components.Remove(c); return; }
			GameObject o = (GameObject)obj;
			if (o.destroyed) return;
			o.transform.parent = null;
			foreach (GameObject g in tree(o).ToArray())
			{
				g.destroyed = true;
				objects.Remove(g);
				foreach (Component k in g.components) k.destroyed = true;
				foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>()) if (b.awoken) call(b, "OnDestroy", null);
			}
		}

		static MethodInfo method(Type t, string name)
		{
			if (!methods.TryGetValue((t, name), out MethodInfo m))
			{
				for (Type x = t; m == null && x != null; x = x.BaseType)
					m = x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(i => i.Name == name);
				methods[(t, name)] = m;
			}
			return m;
		}

		/// <summary>Calls a message: an int goes to a float parameter, a method without parameters
		/// gets no value, and one that returns IEnumerator is started as a coroutine.</summary>
		internal static void call(Component b, string name, object value)
		{
			MethodInfo m = method(b.GetType(), name);
			if (m == null) return;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1) args = new[] { value is int i && ps[0].ParameterType == typeof(float) ? (float)i : value };
			try
			{
				if (m.Invoke(b, args) is IEnumerator e) start_routine((MonoBehaviour)b, e);
			}
			catch (TargetInvocationException x) { error(x.InnerException); }
		}

		static void error(Exception x)
		{
			errors.Add(x.ToString());
			Console.Error.WriteLine("error: " + x);
		}

		internal static void send(GameObject o, string name, object value)
		{
			if (o.activeInHierarchy) foreach (Component c in o.components.ToArray()) if (c is MonoBehaviour) call(c, name, value);
		}

		internal static void start_routine(MonoBehaviour b, IEnumerator e)
		{
			if (!alive(b)) return;
			routine r = new routine { e = e };
			b.routines.Add(r);
			step(b, r);
		}

		static void step(MonoBehaviour b, routine r)
		{
			r.frame = frame_count;
			bool more;
			try { more = r.e.MoveNext(); }
			catch (Exception x) { error(x); more = false; }
			if (!more) { b.routines.Remove(r); return; }
			r.wait = r.e.Current;
			if (r.wait is WaitForSeconds w) r.until = now + w.seconds;
		}

		static void run_routines(MonoBehaviour b)
		{
			foreach (routine r in b.routines.ToArray())
			{
				if (r.frame == frame_count || !b.routines.Contains(r)) continue;
				if (r.wait is WaitForSeconds && now < r.until - 1e-6) continue;
				step(b, r);
				if (!alive(b)) return;
			}
		}

		static void run_invokes(MonoBehaviour b)
		{
			foreach (invoke i in b.invokes.ToArray())
				while (i.next <= now + 1e-6 && alive(b)) { i.next += i.rate; call(b, i.method, null); }
		}

		/// <summary>OnTriggerEnter for a non-kinematic Rigidbody's box that starts to overlap a trigger.</summary>
		static void physics()
		{
			// Only box-to-box overlap raises OnTriggerEnter here, with no Stay, Exit or
			// collisions. The Rigidbody must sit on the non-trigger box and not be kinematic,
			// whereas Unity also raises trigger events for kinematic bodies and for a Rigidbody on
			// the trigger's side.
			BoxCollider[] boxes = live_components().OfType<BoxCollider>().Where(c => c.enabled).ToArray();
			HashSet<(Collider, Collider)> now_touching = new HashSet<(Collider, Collider)>();
			foreach (BoxCollider body in boxes)
			{
				Rigidbody rb = body.GetComponent<Rigidbody>();
				if (body.isTrigger || rb == null || rb.isKinematic || !rb.detectCollisions) continue;
				foreach (BoxCollider trigger in boxes)
				{
					if (!trigger.isTrigger || trigger.go == body.go || !body.overlaps(trigger)) continue;
					now_touching.Add((body, trigger));
					if (touching.Contains((body, trigger))) continue;
					foreach (Component c in body.go.components.ToArray()) call(c, "OnTriggerEnter", trigger);
					foreach (Component c in trigger.go.components.ToArray()) call(c, "OnTriggerEnter", body);
				}
			}
			touching = now_touching;
		}

		/// <summary>Copies a hierarchy with its scripts; references into the original point into the copy.</summary>
		internal static GameObject clone(GameObject original)
		{
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = copy_tree(original, null, map);
			copy.name = original.name + "(Clone)";
			foreach (KeyValuePair<object, object> p in map.ToArray()) if (p.Key is Component) copy_fields(p.Key, p.Value, map);
			return copy;
		}

		static GameObject copy_tree(GameObject o, Transform parent, Dictionary<object, object> map)
		{
			GameObject c = new GameObject(o.name) { tag = o.tag, active = o.active };
			c.transform.parent = parent;
			map[o] = c;
			map[o.transform] = c.transform;
			foreach (Component k in o.components.Where(k => k is not Transform))
			{
				Component n = (Component)Activator.CreateInstance(k.GetType());
				n.go = c;
				c.components.Add(n);
				map[k] = n;
			}
			foreach (Transform t in o.transform.children) copy_tree(t.gameObject, c.transform, map);
			return c;
		}

		static void copy_fields(object from, object to, Dictionary<object, object> map)
		{
			// Private fields are copied here unless marked NonSerialized, whereas Unity's
			// Instantiate copies a private field only when it is marked SerializeField.
			for (Type t = from.GetType(); t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsNotSerialized) f.SetValue(to, remap(f.GetValue(from), map));
		}

		static object remap(object v, Dictionary<object, object> map)
		{
			if (v == null || v is string || v is Object && !map.ContainsKey(v)) return v;
			if (map.TryGetValue(v, out object m)) return m;
			if (v is System.Array a)
			{
				System.Array b = (System.Array)a.Clone();
				for (int i = 0; i < a.Length; i++) b.SetValue(remap(a.GetValue(i), map), i);
				return b;
			}
			if (!v.GetType().IsClass || !v.GetType().IsSerializable) return v;
			object n = Activator.CreateInstance(v.GetType());
			copy_fields(v, n, map);
			return n;
		}
	}
}
