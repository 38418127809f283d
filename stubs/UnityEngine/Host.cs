// Stand-in for the Unity engine: the player loop (lifecycle, invokes, coroutines, scene loading, messages)
// and the calls through which a host program drives it in Unity's place.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public static class Host {
		internal class Call { public MonoBehaviour target; public string method; public float time; }
		class Routine { public MonoBehaviour owner; public IEnumerator body; }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> doomed = new List<Object>();
		internal static readonly List<Call> invokes = new List<Call>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly List<GameObject[]> contacts = new List<GameObject[]>();
		internal static string pendingScene;
		internal static AsyncOperation pendingOp;
		static bool building;

		/// <summary>Scene names in build order; the host builds a scene when it is loaded.</summary>
		public static string[] scenes = new string[0];
		public static Action<string> buildScene;
		public static string[] layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		public static Action<AudioSource> playing;
		public static Action<Component, string, object> animating;
		public static bool quit;

		public static IEnumerable<GameObject> Objects { get { return objects.Where(g => !g.IsPrefab); } }

		internal static bool Live (GameObject g) { return !g.IsPrefab && g.activeInHierarchy; }

		internal static void Animated (Component c, string name, object value) { if (animating != null) animating(c, name, value); }

		public static void Prefab (GameObject g) { g.prefab = true; }
		public static void Hold (string name, float value) {
			if (value > 0 && Input.Get(name) <= 0) Input.pressedAt[name] = Input.frame + 1;
			Input.now[name] = value;
		}
		public static void Pad (string name) { Input.pads = new[] { name }; }
		public static void Mouse (float x, float y) { Input.mousePosition = new Vector3(x, y, 0); }

		public static void Touch (GameObject a, GameObject b) {
			contacts.Add(new[] { a, b });
			Send(a, "OnTriggerEnter", b.GetComponent<Collider>());
			Send(b, "OnTriggerEnter", a.GetComponent<Collider>());
		}

		public static void Leave (GameObject a, GameObject b) {
			contacts.RemoveAll(c => (c[0] == a && c[1] == b) || (c[0] == b && c[1] == a));
			Send(a, "OnTriggerExit", b.GetComponent<Collider>());
			Send(b, "OnTriggerExit", a.GetComponent<Collider>());
		}

		public static void Hit (GameObject a, GameObject b) {
			Vector3 va = Velocity(a), vb = Velocity(b), normal = (a.transform.position - b.transform.position).normalized;
			Collision ca = new Collision { gameObject = b, relativeVelocity = va - vb, contacts = new[] { new ContactPoint { normal = normal } } };
			Collision cb = new Collision { gameObject = a, relativeVelocity = vb - va, contacts = new[] { new ContactPoint { normal = -normal } } };
			Send(a, "OnCollisionEnter", ca);
			Send(b, "OnCollisionEnter", cb);
		}

		static Vector3 Velocity (GameObject g) {
			Rigidbody r = g.GetComponent<Rigidbody>();
			return r == null ? Vector3.zero : r.velocity;
		}

		/// <summary>One frame of the player loop, of the given length in unscaled seconds.</summary>
		public static void Frame (float seconds) {
			Time.deltaTime = seconds * Time.timeScale;
			Input.frame++;
			if (pendingOp != null) pendingOp.Step();
			List<Behaviour> live = objects.Where(Live).SelectMany(g => g.components.OfType<Behaviour>()).ToList();
			foreach (Behaviour b in live) {
				if (b.enabled && !b.started && Live(b.gameObject)) {
					b.started = true;
					Run(b, "Start");
				}
			}
			// FixedUpdate runs once per frame whatever its length, unlike Unity, which runs it at
			// a fixed step, zero or more times a frame.
			Each(live, "FixedUpdate");
			// Stay messages go only to pairs that Touch registered; nothing here finds overlaps,
			// unlike Unity's physics, which reports every touching trigger.
			foreach (GameObject[] c in contacts.ToArray()) {
				if (!Live(c[0]) || !Live(c[1])) continue;
				Send(c[0], "OnTriggerStay", c[1].GetComponent<Collider>());
				Send(c[1], "OnTriggerStay", c[0].GetComponent<Collider>());
			}
			Each(live, "Update");
			foreach (Call c in invokes.ToArray()) {
				c.time -= Time.deltaTime;
				if (c.time <= 0 && invokes.Remove(c)) Run(c.target, c.method);
			}
			foreach (Routine r in routines.ToArray()) {
				if (!Live(r.owner.gameObject)) routines.Remove(r);
				else Step(r);
			}
			Each(live, "LateUpdate");
			Settle();
		}

		static void Each (List<Behaviour> live, string method) {
			foreach (Behaviour b in live)
				if (b.enabled && b.started && !b.destroyed && Live(b.gameObject)) Run(b, method);
		}

		/// <summary>The end of a frame: destroys what was destroyed and loads a scene that was asked for.</summary>
		public static void Settle () {
			while (doomed.Count > 0 || pendingScene != null) {
				foreach (Object o in doomed.ToArray()) Kill(o);
				doomed.Clear();
				if (pendingScene != null) Load();
				invokes.RemoveAll(c => c.target.destroyed);
				routines.RemoveAll(r => r.owner.destroyed);
				contacts.RemoveAll(c => c[0].destroyed || c[1].destroyed);
			}
		}

		static void Kill (Object o) {
			if (o.destroyed) return;
			o.destroyed = true;
			if (o is GameObject g) {
				foreach (Transform t in g.transform.children.ToArray()) Kill(t.gameObject);
				g.transform.SetParent(null);
				objects.Remove(g);
				foreach (Component c in g.components) c.destroyed = true;
			} else if (o is Component k) {
				k.gameObject.components.Remove(k);
			}
		}

		static void Load () {
			string name = pendingScene;
			pendingScene = null;
			foreach (GameObject g in objects.ToArray()) if (!g.kept && g.transform.parent == null) Kill(g);
			Application.loadedLevelName = name;
			Application.loadedLevel = Array.IndexOf(scenes, name);
			building = true;
			buildScene(name);
			building = false;
			foreach (GameObject g in objects.ToArray()) if (g.transform.parent == null) Wake(g);
		}

		/// <summary>Awake for the components of an active object that have not had it yet.</summary>
		internal static void Wake (GameObject g) {
			if (building || !Live(g)) return;
			foreach (Behaviour b in g.components.OfType<Behaviour>().ToArray()) {
				if (b.awoken) continue;
				b.awoken = true;
				Run(b, "Awake");
			}
			foreach (Transform t in g.transform.children.ToArray()) Wake(t.gameObject);
		}

		// A serialized field is never null in Unity: strings are empty, lists and arrays exist.
		internal static void Defaults (Component c) {
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
				if (f.GetValue(c) != null || f.IsInitOnly) continue;
				if (f.FieldType == typeof(string)) f.SetValue(c, "");
				else if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
				else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
			}
		}

		internal static GameObject Find (string name) {
			string[] path = name.Split('/');
			foreach (GameObject g in objects.Where(Live).Where(g => g.name == path[0]).ToArray()) {
				GameObject found = g;
				foreach (string part in path.Skip(1)) {
					Transform child = found == null ? null : found.transform.children.FirstOrDefault(t => t.gameObject.name == part && t.gameObject.active);
					found = child == null ? null : child.gameObject;
				}
				if (found != null) return found;
			}
			return null;
		}

		internal static void StartCoroutine (MonoBehaviour owner, IEnumerator body) {
			Routine r = new Routine { owner = owner, body = body };
			routines.Add(r);
			Step(r);
		}

		static void Step (Routine r) {
			// Any other yielded value resumes on the next frame here, unlike Unity, where a
			// WaitForSeconds holds the coroutine for its time.
			if (r.body.Current is AsyncOperation op && !op.isDone) return;
			// Waiting on a download blocks the whole loop until it ends, unlike Unity, where
			// frames go on while a WWW loads.
			if (r.body.Current is WWW www) www.task.Wait();
			try {
				if (!r.body.MoveNext()) routines.Remove(r);
			} catch (Exception e) {
				routines.Remove(r);
				Debug.LogError(e.GetType().Name + ": " + e.Message);
			}
		}

		internal static Object Clone (Object original, Vector3? position, Quaternion rotation) {
			GameObject source = (original as GameObject) ?? ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject copy = Copy(source, null, map);
			copy.name = source.name + "(Clone)";
			if (position != null) {
				copy.transform.position = position.Value;
				copy.transform.rotation = rotation;
			}
			foreach (Component c in map.Values.OfType<Component>().Where(c => !(c is Transform)))
				for (Type t = c.GetType(); t != null; t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
						f.SetValue(c, Repoint(f.GetValue(c), map));
			Wake(copy);
			return (Object)map[original];
		}

		static GameObject Copy (GameObject s, Transform parent, Dictionary<object, object> map) {
			GameObject g = new GameObject(s.name) { tag = s.tag, layer = s.layer, active = s.active };
			map[s] = g;
			map[s.transform] = g.transform;
			g.transform.SetParent(parent);
			g.transform.localPosition = s.transform.localPosition;
			g.transform.localRotation = s.transform.localRotation;
			g.transform.localScale = s.transform.localScale;
			foreach (Component c in s.components.Where(c => !(c is Transform))) {
				Component k = c.Copy();
				k.gameObject = g;
				if (k is Behaviour b) b.awoken = b.started = false;
				g.components.Add(k);
				map[c] = k;
			}
			foreach (Transform t in s.transform.children) Copy(t.gameObject, g.transform, map);
			return g;
		}

		// Fields that refer to parts of the original point at the same parts of the copy; lists and
		// arrays are copied, as Unity's serializer does.
		static object Repoint (object v, Dictionary<object, object> map) {
			if (v == null || v is string || v.GetType().IsValueType) return v;
			if (map.TryGetValue(v, out object mapped)) return mapped;
			if (v is Array a) {
				Array copy = (Array)a.Clone();
				for (int i = 0; i < a.Length; i++) copy.SetValue(Repoint(a.GetValue(i), map), i);
				return copy;
			}
			if (v is IList list && v.GetType().IsGenericType) {
				IList copy = (IList)Activator.CreateInstance(v.GetType());
				foreach (object o in list) copy.Add(Repoint(o, map));
				return copy;
			}
			if (v is IDictionary dict) {
				IDictionary copy = (IDictionary)Activator.CreateInstance(v.GetType());
				foreach (DictionaryEntry e in dict) copy.Add(e.Key, e.Value);
				return copy;
			}
			return v;
		}

		/// <summary>Calls a method by name on every component of the object, as SendMessage does.</summary>
		internal static bool Send (GameObject g, string method, object value) {
			bool found = false;
			foreach (Component c in g.components.ToArray()) {
				MethodInfo m = Method(c.GetType(), method);
				if (m == null) continue;
				found = true;
				ParameterInfo[] p = m.GetParameters();
				Invoke(c, m, p.Length == 0 ? null : new[] { Convert(value, p[0].ParameterType) });
			}
			return found;
		}

		static object Convert (object value, Type type) {
			if (value is string s && type != typeof(string))
				return type.IsEnum ? Enum.Parse(type, s) : System.Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
			return value ?? (type.IsValueType ? Activator.CreateInstance(type) : null);
		}

		static void Run (Component c, string method) {
			MethodInfo m = Method(c.GetType(), method);
			if (m != null && m.GetParameters().Length == 0) Invoke(c, m, null);
		}

		// An exception in a script is logged and the frame goes on, as in Unity.
		static void Invoke (Component c, MethodInfo m, object[] args) {
			try {
				m.Invoke(c, args);
			} catch (TargetInvocationException e) {
				Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
			}
		}

		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		static MethodInfo Method (Type type, string name) {
			if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
			return methods[(type, name)] = found;
		}
	}
}
