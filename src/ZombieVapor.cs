/*
 * A vapor cloud that destroys itself after timeInSeconds. It hurts a player inside its trigger,
 * except during its first and last second.
 */
using UnityEngine;

public class ZombieVapor : MonoBehaviour {

	public float timeInSeconds;
	float timer;

	// Use this for initialization
	void Start () {
		timer = timeInSeconds;
	}
	
	// Update is called once per frame
	void Update () {
		timer -= Time.deltaTime;

		if ( timer < 0) {

			Destroy(gameObject);
		}
	
	}

	void OnTriggerStay (Collider col){
		if (timer < 1 || timer > timeInSeconds - 1) return;

		if (col.gameObject.tag == "Player") {

			// The rate is (2.4 − distance) × 2, clamped to 0–2.4 per second. At 1.5 units this
			// gives 1.8, and at 2.4 units or more it gives zero.
			float vaporTouchDamagePerSecond = Mathf.Clamp((2.4f - (transform.position - col.gameObject.transform.position).magnitude)*2f, 0, 2.4f)*Time.deltaTime;

			col.gameObject.GetComponent<PlayerController>().ReceiveDamage(vaporTouchDamagePerSecond, "Vapor");
		}
	}
}
