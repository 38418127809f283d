/*
 * Once Open plays the sound, each frame moves the gate down its local axis at 0.7 units per second
 * while its local z stays below 3.8.
 */
using UnityEngine;

public class GateOpener : MonoBehaviour {

	public GameObject gate;
	private AudioSource sounds;
	private bool isOpening;

	private void Awake(){
		sounds = GetComponent<AudioSource>();
	}

	void Update () {
		if (isOpening) {
			if (gate.transform.localPosition.z < 3.8f) {
				gate.transform.Translate (new Vector3 (0, -Time.deltaTime*0.7f, 0));
			}
		}
	}

	public void Open(){
		isOpening = true;
		sounds.Play();
	}
}
