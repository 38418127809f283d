// Stand-in for the Unity engine: rigidbodies, colliders, rays and the camera. Bodies do not move by
// themselves; collisions and triggers come from the host (Host.Touch, Host.Hit).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	public enum ForceMode { Impulse }

	public class Rigidbody : Component {
		public bool isKinematic, useGravity = true;
		public float mass = 1;
		public Vector3 velocity;

		public void AddForce (Vector3 force, ForceMode mode) { if (!isKinematic) velocity += force / mass; }
	}

	public class Collider : Component {
		public bool enabled = true, isTrigger;
	}

	/// <summary>Axis-aligned: the object's rotation and scale are not applied.</summary>
	public class BoxCollider : Collider {
		public Vector3 center, size = new Vector3(1, 1, 1);
	}

	public class CapsuleCollider : Collider { }

	public struct ContactPoint { public Vector3 normal; }

	public class Collision {
		public GameObject gameObject;
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts;
	}

	public struct Ray {
		public Vector3 origin, direction;
		public Ray (Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit {
		public Vector3 point;
		public float distance;
		public Collider collider;
	}

	public static class LayerMask {
		public static int GetMask (params string[] layerNames) {
			return layerNames.Select(n => System.Array.IndexOf(Host.layers, n)).Where(i => i >= 0).Aggregate(0, (mask, i) => mask | 1 << i);
		}
	}

	public static class Physics {
		/// <summary>
		/// Only BoxColliders are tested, so a capsule is never hit here, unlike Unity, which casts
		/// against every collider shape.
		/// </summary>
		public static bool Raycast (Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask = -1) {
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (BoxCollider box in Colliders().OfType<BoxCollider>().Where(b => (layerMask & 1 << b.gameObject.layer) != 0)) {
				Vector3 c = box.transform.position + box.center;
				float near = 0, far = maxDistance;
				for (int i = 0; i < 3 && near <= far; i++) {
					float o = ray.origin[i], d = ray.direction[i], lo = c[i] - box.size[i] / 2, hi = c[i] + box.size[i] / 2;
					if (System.Math.Abs(d) < 1e-6f) {
						if (o < lo || o > hi) near = float.MaxValue;
						continue;
					}
					float t1 = (lo - o) / d, t2 = (hi - o) / d;
					near = System.Math.Max(near, System.Math.Min(t1, t2));
					far = System.Math.Min(far, System.Math.Max(t1, t2));
				}
				// A ray that starts inside a box hits it at distance 0 here, while Unity does not
				// report colliders that contain the ray's origin.
				if (near <= far) {
					maxDistance = near;
					found = true;
					hitInfo = new RaycastHit { point = ray.origin + ray.direction * near, distance = near, collider = box };
				}
			}
			return found;
		}

		/// <summary>
		/// Only each collider's transform position is checked against the radius, not its shape as
		/// in Unity.
		/// </summary>
		public static Collider[] OverlapSphere (Vector3 position, float radius) {
			return Colliders().Where(c => (c.transform.position - position).magnitude <= radius).ToArray();
		}

		static IEnumerable<Collider> Colliders () {
			return Host.objects.Where(Host.Live).SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled);
		}
	}

	public class Camera : Behaviour {
		public static Camera main {
			get { return GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
		}

		/// <summary>A top-down camera of one unit a pixel: a straight-down ray through (x, y) of the screen.</summary>
		public Ray ScreenPointToRay (Vector3 position) { return new Ray(new Vector3(position.x, transform.position.y, position.y), Vector3.down); }
	}
}
