using UnityEngine;

/// <summary>
/// An arrow's flight ends at its first hit: a normal arrow can be picked up, an explosive one blasts
/// zombies and the player in its radius, a noise one lures zombies for a while.
/// </summary>
public class ArrowController : MonoBehaviour {

	public ArrowType arrowType;
	public ArrowState arrowState;
	public float explosionRadius = 3;
	public float explosionDamage = 30;
	public float noiseTime = 10;

	void OnCollisionEnter (Collision col) {
		if (arrowState != ArrowState.isFlying) return;
		Rigidbody rb = GetComponent<Rigidbody>();
		rb.velocity = Vector3.zero;
		rb.isKinematic = true;
		if (arrowType == ArrowType.normal) {
			arrowState = ArrowState.isCollectible;
		} else if (arrowType == ArrowType.explosive) {
			GetComponent<AudioSource>().Play();
			foreach (Collider c in Physics.OverlapSphere (transform.position, explosionRadius)) {
				ZombieController zombie = c.GetComponent<ZombieController>();
				if (zombie != null && !zombie.isDead) {
					zombie.GetComponent<ZombieRagdollSetup>().MakeRagdoll ();
					zombie.Hit (1);
				}
				if (c.tag == "Player") {
					c.GetComponent<PlayerController>().ReceiveDamage (explosionDamage, "Explosion", transform.position);
				}
			}
			Break ();
		} else {
			// ZombieWalkScript lures zombies to objects tagged NoiseCapsule.
			gameObject.tag = "NoiseCapsule";
			GetComponent<AudioSource>().Play();
			Invoke ("Break", noiseTime);
		}
	}

	void Break () {
		arrowState = ArrowState.isBroken;
		Destroy (gameObject);
	}
}
