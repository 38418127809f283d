using UnityEngine;

/// <summary>
/// The getaway car: once the player is in, it starts and drives away.
/// </summary>
public class CorsaController : MonoBehaviour {

	public float speed = 6;
	private bool isEscaping;

	void Update () {
		if (isEscaping) {
			transform.Translate (Vector3.forward * speed * Time.deltaTime);
		}
	}

	public void Escape () {
		isEscaping = true;
		GetComponent<AudioSource>().Play();
	}
}
