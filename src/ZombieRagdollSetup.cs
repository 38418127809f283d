/*
 * At start, every child rigidbody becomes kinematic and gets a RagdollHitDetector whose root is
 * this component. MakeRagdoll hands the body to physics: the rigidbodies become non-kinematic, and
 * the detectors, animator and box collider are disabled.
 */
using UnityEngine;

public class ZombieRagdollSetup : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Rigidbody[] rigidBodies = GetComponentsInChildren<Rigidbody> ();
		foreach (Rigidbody part in rigidBodies) {
			part.isKinematic = true;
			part.gameObject.AddComponent<RagdollHitDetector> ();
			part.gameObject.GetComponent<RagdollHitDetector> ().root = this;
		}
	}

	public void MakeRagdoll () {
		Rigidbody[] rigidBodies = gameObject.GetComponentsInChildren<Rigidbody> ();
		foreach (Rigidbody part in rigidBodies) {
			part.isKinematic = false;
		   RagdollHitDetector detector = part.gameObject.GetComponent<RagdollHitDetector> ();
			if (detector != null) {
				detector.enabled = false;
			}
		}
		// Disabling the animator stops it from writing bone transforms that physics now moves.
		gameObject.GetComponent <Animator>().enabled = false;
		gameObject.GetComponent <BoxCollider> ().enabled = false;
	}
}
