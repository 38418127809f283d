// Stand-in for the Unity engine: sound, animation, navigation and placeholder assets. Nothing is heard
// or drawn; the state that the scripts read is kept.
using System.Collections.Generic;

namespace UnityEngine {

	public class AudioClip : Object { }
	public class Sprite : Object { }
	public class Material : Object { public Color color; }

	public class SkinnedMeshRenderer : Component {
		public Material[] materials;
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop;
		public bool isPlaying { get; private set; }

		public void Play () {
			if (Host.playing != null) Host.playing(this);
			isPlaying = true;
		}

		public void Stop () { isPlaying = false; }
	}

	/// <summary>A store of parameters and a current state that Play or the host sets; no transitions.</summary>
	public class Animator : Behaviour {
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		string state = "";
		public Vector3 deltaPosition;

		// A parameter that was never set reads as false or 0.
		void Set (string name, object value) {
			object was = parameters.GetValueOrDefault(name) ?? (value is bool ? false : value is float ? (object)0f : null);
			if (!Equals(was, value)) Host.Animated(this, name, value);
			parameters[name] = value;
		}

		public void SetBool (string name, bool value) { Set(name, value); }
		public bool GetBool (string name) { return parameters.GetValueOrDefault(name) is bool b && b; }
		public void SetFloat (string name, float value) { Set(name, value); }
		public float GetFloat (string name) { return parameters.GetValueOrDefault(name) is float f ? f : 0; }
		public void SetTrigger (string name) { Set(name, "trigger"); }
		public void ResetTrigger (string name) { parameters.Remove(name); }

		/// <summary>
		/// Layer and start time are ignored here; Unity honours both.
		/// </summary>
		public void Play (string stateName, int layer = -1, float normalizedTime = 0) {
			if (state != stateName) Host.Animated(this, "state", stateName);
			state = stateName;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo (int layerIndex) { return new AnimatorStateInfo { name = state }; }
		public AnimatorTransitionInfo GetAnimatorTransitionInfo (int layerIndex) { return new AnimatorTransitionInfo(); }
	}

	public struct AnimatorStateInfo {
		internal string name;
		public bool IsName (string name) { return this.name == name; }
	}

	public struct AnimatorTransitionInfo {
		/// <summary>
		/// Always false in this stub, unlike Unity, which reports whether the current transition
		/// has that name.
		/// </summary>
		public bool IsUserName (string name) { return false; }
	}

	public class Animation : Behaviour {
		public void CrossFade (string animation) { Host.Animated(this, "state", animation); }
		public void PlayQueued (string animation) { Host.Animated(this, "queued", animation); }
	}

	public class LineRenderer : Behaviour {
		/// <summary>
		/// Positions are dropped here, unlike Unity, where SetPosition stores a point the line is
		/// drawn through.
		/// </summary>
		public void SetPosition (int index, Vector3 position) { }
	}

	/// <summary>Walks straight to its destination at its speed.</summary>
	public class NavMeshAgent : Behaviour {
		public float speed = 3.5f;
		Vector3 destination;
		bool moving, stopped;

		public void SetDestination (Vector3 target) {
			destination = target;
			moving = true;
		}

		public void Stop () { stopped = true; }

		void Update () {
			if (!moving || stopped) return;
			Vector3 way = destination - transform.position;
			way.y = 0;
			float step = speed * Time.deltaTime;
			if (way.magnitude <= step) {
				transform.position += way;
				moving = false;
				return;
			}
			transform.rotation = Quaternion.LookRotation(way);
			transform.position += way.normalized * step;
		}
	}
}
