using UnityEngine;

public class IntroManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Time.timeScale carries over from earlier scenes, and Invoke uses scaled time, so the
		// 6-second delay would never fire at timeScale 0.
		Time.timeScale = 1; // force normal timescale in case we paused last round.
		Invoke ("LoadMainMenu", 6);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void LoadMainMenu(){
		Debug.Log ("Loading Mainmenu");
		Application.LoadLevelAsync("Main");
	}
}
