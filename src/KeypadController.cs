/*
 * Plays the keypad sound on each Input call and opens the linked gate on Success.
 */
using UnityEngine;

public class KeypadController : MonoBehaviour {

	public GateOpener target;
	private AudioSource keypadSound;

	private void Awake(){
		keypadSound = GetComponent<AudioSource>();
	}

	public void Input(){
		keypadSound.Play();
	}

	public void Success(){
		target.Open();
	}
}
