// Stand-in for the Unity engine: objects, components and the transform hierarchy.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	public class Object {
		public virtual string name { get; set; }
		internal bool destroyed;

		static bool Alive (Object o) { return (object)o != null && !o.destroyed; }

		// A destroyed object compares equal to null, as in Unity.
		public static bool operator == (Object a, Object b) { return Alive(a) ? (object)a == (object)b : !Alive(b); }
		public static bool operator != (Object a, Object b) { return !(a == b); }

		public static void Destroy (Object obj) { Host.doomed.Add(obj); }
		public static Object Instantiate (Object original) { return Host.Clone(original, null, Quaternion.identity); }
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) { return Host.Clone(original, position, rotation); }
		public static void DontDestroyOnLoad (Object target) { ((target as GameObject) ?? ((Component)target).gameObject).kept = true; }
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true, prefab, kept;
		public string tag = "Untagged";
		public int layer;
		public readonly Transform transform;

		public GameObject (string name) {
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			Host.objects.Add(this);
		}

		internal bool IsPrefab { get { return prefab || (transform.parent != null && transform.parent.gameObject.IsPrefab); } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive (bool value) {
			active = value;
			if (value) Host.Wake(this);
		}

		public T GetComponent<T> () {
			foreach (Component c in components) if (c is T t) return t;
			return default(T);
		}

		public T GetComponentInChildren<T> () { return GetComponentsInChildren<T>().FirstOrDefault(); }

		public T[] GetComponentsInChildren<T> () {
			List<T> found = components.OfType<T>().ToList();
			foreach (Transform child in transform.children)
				if (child.gameObject.active) found.AddRange(child.gameObject.GetComponentsInChildren<T>());
			return found.ToArray();
		}

		public T AddComponent<T> () where T : Component, new() {
			T c = new T { gameObject = this };
			Host.Defaults(c);
			components.Add(c);
			Host.Wake(this);
			return c;
		}

		public void SendMessage (string methodName, object value = null) {
			if (!Host.Send(this, methodName, value)) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find (string name) { return Host.Find(name); }

		/// <summary>
		/// A tag that was never defined gives an empty array in this stub, whereas Unity throws a
		/// UnityException.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag (string tag) {
			return Host.objects.Where(g => Host.Live(g) && g.tag == tag).ToArray();
		}

		public override string ToString () { return name + " (UnityEngine.GameObject)"; }
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T> () { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T> () { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T> () { return gameObject.GetComponentsInChildren<T>(); }
		internal Component Copy () { return (Component)MemberwiseClone(); }
	}

	public class Behaviour : Component {
		public bool enabled = true;
		internal bool awoken, started;
	}

	public class MonoBehaviour : Behaviour {
		public void Invoke (string methodName, float time) { Host.invokes.Add(new Host.Call { target = this, method = methodName, time = time }); }
		public void StartCoroutine (IEnumerator routine) { Host.StartCoroutine(this, routine); }
		public static void print (object message) { Debug.Log(message); }
	}

	public sealed class Transform : Component {
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);

		// Setting the parent keeps the world position and rotation, as Unity does.
		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 p = position;
				Quaternion r = rotation;
				SetParent(value);
				position = p;
				rotation = r;
			}
		}

		/// <summary>
		/// This only relinks the child lists, so localPosition and localRotation stay unchanged,
		/// unlike Unity's public SetParent(parent), which keeps the world pose.
		/// </summary>
		internal void SetParent (Transform value) {
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = value;
			if (value != null) value.children.Add(this);
		}

		/// <summary>
		/// Parents' localScale is not applied here, unlike Unity. With a parent at scale 2, a
		/// localPosition of (1, 0, 0) is a world offset of 1 here and 2 in Unity.
		/// </summary>
		public Vector3 position {
			get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
			set { localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position); }
		}

		public Quaternion rotation {
			get { return parent == null ? localRotation : parent.rotation * localRotation; }
			set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public void Translate (Vector3 translation) { position += rotation * translation; }
		public void Rotate (Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }
	}
}
