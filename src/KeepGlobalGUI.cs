/*
 * Keeps the first instance alive across scene loads; later copies destroy themselves in Awake.
 */
using UnityEngine;

public class KeepGlobalGUI : MonoBehaviour {

	private static bool spawned=false;

	private void Awake() {
		if (!spawned) {
			spawned = true;
			DontDestroyOnLoad (gameObject);
		} else {
			Destroy(gameObject);
		}
	}
}
