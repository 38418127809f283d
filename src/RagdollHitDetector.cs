/*
 * When an arrow hits one of a zombie's body colliders faster than 1 unit per second, the zombie
 * becomes a ragdoll, takes one hit, and the struck part is pushed away.
 */
using UnityEngine;

public class RagdollHitDetector : MonoBehaviour {
	public ZombieRagdollSetup root;
	
	void OnCollisionEnter(Collision col) {
		if(enabled) {
		if(col.gameObject.tag == "Arrow" && col.relativeVelocity.magnitude > 1)  Die(col);
		}
	}
	
	void Die(Collision col) {
		MakeRagdoll ();
		root.gameObject.GetComponent<ZombieController>().Hit(1);
		
		GetComponent<Rigidbody>().AddForce(col.contacts[0].normal*30f, ForceMode.Impulse);
	}

	void MakeRagdoll() {
        
		root.MakeRagdoll ();
	}
}
