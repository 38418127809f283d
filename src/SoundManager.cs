using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Maps the attached sound clips to names in a dictionary and plays them on request.
/// </summary>
/// <example>To use, call PlaySound on the instance with the name of the sound.
/// SoundManager.instance.PlaySound("soundName");</example>
public class SoundManager : MonoBehaviour {
	
	public AudioSource actionSoundSource;

	public AudioClip mouseOverAudioClip;
	public AudioClip mouseClickAudioClip;
	public AudioClip openInventoryAudioClip;
	public AudioClip eatItemAudioClip;
	public AudioClip craftItemAudioClip;
	public AudioClip winJingleAudioClip;
	public AudioClip looseJingleAudioClip;

	private Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();
	
	
	/// <summary>
	/// Only the first instance survives; later copies destroy their GameObject.
	/// </summary>
	public static SoundManager instance = null;

	public void Awake () {

		if (instance == null) {
			instance = this;
		}
		else {
			Destroy(gameObject);
		}

		// Keys must be unique; PlaySound looks clips up by these names.
		clips.Add ("mouseOver", mouseOverAudioClip);
		clips.Add ("mouseClick", mouseClickAudioClip);
		clips.Add ("openInventory", openInventoryAudioClip);
		clips.Add ("eat", eatItemAudioClip);
		clips.Add ("craft", craftItemAudioClip);
		clips.Add ("winGame", winJingleAudioClip);
		clips.Add ("looseGame", looseJingleAudioClip);

	}

    /// <summary>
    /// Unknown names log an error and play nothing.
    /// </summary>
    public void PlaySound(string sound){
        if (!clips.ContainsKey(sound))
        {
            Debug.LogError("Soundclip does not exist: " + sound);
            return;
        }
        actionSoundSource.clip = clips[sound];
        actionSoundSource.Play();
    }
}
