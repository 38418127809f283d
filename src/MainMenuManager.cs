/*
 * Runs the main menu. Start freezes time, marks level 0, and restores difficulty, volume and mouse
 * sensitivity from PlayerPrefs or defaults, using the same setters the sliders call. Each setter
 * writes its value back to PlayerPrefs and refreshes its slider and label. Update swaps the PC and
 * controller button sets each frame based on joystick presence, and the Show methods switch menu
 * panels and move controller focus. The level buttons load a scene asynchronously while a
 * coroutine fills the loading bar.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MainMenuManager : MonoBehaviour {
	
	public GameObject mainMenu;
	public GameObject highscoreMenu;
	public GameObject settingsMenu;
	public GameObject loadingMenu;
	public Slider diffSlider;
	public Slider volumeSlider;
	public Slider sensitivitySlider;
	public Slider loadingSlider;
	public Text diffName;
	public Text volumeName;
	public Text sensitivityName;

	public AudioSource mouseOver, mouseClick;
	public GameObject pcButtons, xboxButtons;

	public void PlaySound(string sound){
		if (sound == "mouseOver") {
			mouseOver.Play();
		} else if (sound == "mouseClick") {
			mouseClick.Play();
		}
	}

	void Start () {
		Time.timeScale = 0; // force freezy timey
		PlayerPrefs.SetInt ("level", 0);
		if (!PlayerPrefs.HasKey ("difficulty")) {
			// Defaults when a key is missing: difficulty 1, volume taken from the current
			// AudioListener level, and sensitivity 5.
			SetDifficulty (1);
		} else {
			SetDifficulty (PlayerPrefs.GetFloat ("difficulty"));
		}
		if (!PlayerPrefs.HasKey ("volume")) {
			SetVolume (AudioListener.volume*100);
		} else {
			SetVolume (PlayerPrefs.GetFloat ("volume"));
		}
		if (!PlayerPrefs.HasKey ("mSensitivity")) {
			SetMSensitivity (5);
		} else {
			SetMSensitivity (PlayerPrefs.GetFloat ("mSensitivity"));
		}
		Cursor.visible = true; // Needed for Main Menu to work
	}
	
	void Update () {
		// Checked every frame, so plugging in or removing a controller swaps the shown button
		// prompts right away.
		if(Input.GetJoystickNames().Length > 0 && Input.GetJoystickNames()[0].Length>0){
			xboxButtons.SetActive(true);
			pcButtons.SetActive(false);
		}else{
			xboxButtons.SetActive(false);
			pcButtons.SetActive(true);
		}	
	}
	
	public void PlayLevelBackyard() {
		mainMenu.SetActive (false);
		loadingMenu.SetActive (true);
		StartCoroutine(LoadLevelAsync("SL01-Backyard"));
	}
	public void PlayLevelJoyMart() {
		mainMenu.SetActive (false);
		loadingMenu.SetActive (true);
		StartCoroutine(LoadLevelAsync("SL02-Joymart"));
	}
	
	private IEnumerator LoadLevelAsync(string level){
		AsyncOperation op = Application.LoadLevelAsync (level);
		while (!op.isDone) {
			Debug.Log(loadingSlider.value);
			// Eases the bar a quarter of the way toward progress each frame. Unity's load progress
			// stops at 0.9 until activation, so from there the bar is set to full.
			if(op.progress < 0.9f){
				loadingSlider.value = Mathf.Lerp(loadingSlider.value, op.progress, 0.25f);
			}else{
				loadingSlider.value = 1;
			}
			// Yielding a bool waits one frame before the loop checks again.
			yield return op.isDone;
		}
	}
	
	public void QuitGame() {
		// quits the player when the user hits the quit button
		Debug.Log ("Quit!");
		Application.Quit(); // call this to quit game. (only works on stand alones)
	}
	
	public void ShowHighscoreMenu() {
		mainMenu.SetActive (false);
		highscoreMenu.SetActive (true);
		settingsMenu.SetActive (false);
		EventSystem.current.SetSelectedGameObject (GameObject.Find("Btn Main Menu"), new BaseEventData(EventSystem.current));
		// HighscoreManager must sit on this same object; it fetches and fills the list
		// asynchronously.
		GetComponent<HighscoreManager> ().ShowHighscores ();
	}
	
	public void ShowMainMenu() {
		mainMenu.SetActive (true);
		highscoreMenu.SetActive (false);
		settingsMenu.SetActive (false);
		EventSystem.current.SetSelectedGameObject (GameObject.Find("Btn New Game Level 1"), new BaseEventData(EventSystem.current));
	}
	
	public void ShowSettingsMenu() {
		mainMenu.SetActive (false);
		highscoreMenu.SetActive (false);
		settingsMenu.SetActive (true);
		// Refreshes the difficulty and volume sliders from stored values; the sensitivity slider
		// is left as it is.
		diffSlider.value = PlayerPrefs.GetFloat ("difficulty");
		volumeSlider.value = PlayerPrefs.GetFloat ("volume");
		EventSystem.current.SetSelectedGameObject (GameObject.Find("Btn Main Menu Settings"), new BaseEventData(EventSystem.current));
	}
	
	public void SetDifficulty(float d){
		PlayerPrefs.SetFloat ("difficulty", d);
		diffSlider.value = d;
		// Sliders can give fractions, so the label comes from the nearest whole number. Values
		// outside 1 to 5 keep the old label, though the raw value is still stored.
		switch (Mathf.RoundToInt(d)) {
			case 1:
				diffName.text = "Easy";
				break;
			case 2:
				diffName.text = "Warming up";
				break;
			case 3:
				diffName.text = "Normal";
				break;
			case 4:
				diffName.text = "Hard";
				break;
			case 5:
				diffName.text = "Are you nuts?";
				break;
		}
	}
	
	public void SetVolume(float v){
		PlayerPrefs.SetFloat ("volume", v);
		volumeSlider.value = v;
		// Volume is stored as 0 to 100 while the listener takes 0 to 1; for example, 75 becomes
		// 0.75.
		AudioListener.volume = v / 100f;
		volumeName.text = v.ToString ();
	}

	public void SetMSensitivity(float s){
		Debug.Log (s);
		PlayerPrefs.SetFloat ("mSensitivity", s);
		sensitivitySlider.value = s;
		// The label keeps at most three characters, so 5.25 shows as 5.2 and 5 stays 5.
		sensitivityName.text = s.ToString ().Substring (0, Mathf.Min(s.ToString().Length,3));
	}
}
