/*
 * Drives the in-game flow. Each frame it picks the input prompt sprite, shows the cursor only
 * while a menu is open, routes the Menu and Inventory buttons to pausing or the inventory, and
 * clears the on-screen message after four seconds of play. Pausing and the inventory both freeze
 * play through Time.timeScale and share the isPaused flag. WinGame and LooseGame open the end
 * screen and compute the score from the player's PlayerController counters, and SubmitScore later
 * passes that score to HighscoreManager. The inventory panel methods move or read the player's
 * Inventory index, redraw the panel through ShowItem, and then move controller focus to a button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GameManager : MonoBehaviour {

	public bool useXboxController;
	public GameObject mainMenu;
	public GameObject pauseMenu;
	public GameObject mapMenu;
	public GameObject deathWinMenu;
	public GameObject inventoryMenu;
	/// <summary>
	/// Found by name in Start. Every player-facing method goes through its PlayerController, so
	/// Start must have run before any of them is called.
	/// </summary>
	private GameObject player;
	public Text scoreBoard;
	public Text messageText;
	public Text deathWinTitle1Text;
	public Text deathWinTitle2Text;
	public Text guiInventoryName;
	public Text guiInventoryDescription;
	public Image guiInventoryImage;
	public Text guiInventoryAction;
	public Button guiInventoryActionButton;
	public Image guiUseImage;
	public Sprite eImage, xboxAImage;
	int maxLevel = 2;
	/// <summary>
	/// Set in Start; the Menu and Inventory buttons are ignored until then.
	/// </summary>
	private bool hasStarted;
	/// <summary>
	/// Shared by the pause menu and the inventory, and each one sets it together with
	/// Time.timeScale.
	/// </summary>
	public bool isPaused;
	/// <summary>
	/// Filled by WinGame or LooseGame; SubmitScore sends whatever value it last held, which is 0 if
	/// neither ran.
	/// </summary>
	private float score;
	/// <summary>
	/// Seconds of scaled time since the last message or the last clear.
	/// </summary>
	private float messageTimer;

	// Use this for initialization
	void Start () {
		Time.timeScale = 1; // force normal timescale in case we paused last round.
        hasStarted = true;
		isPaused = false;
		PlayerPrefs.SetInt("level", 1);
		player = GameObject.Find("Victoria");
	}
	
	// Update is called once per frame
	void Update () {

		//Input Type Detection
		if(Input.GetJoystickNames().Length > 0 && Input.GetJoystickNames()[0].Length>0){
			// A connected joystick with a non-empty first name switches the prompt to the
			// controller button image.
			useXboxController = true;
			guiUseImage.sprite = xboxAImage;
		}
		// A mouse click or positive mouse movement switches back to the keyboard prompt. Because
		// this check runs after the joystick check, the mouse wins when both happen in the same
		// frame. Movement only in the negative direction does not trigger it.
		if(Input.GetMouseButton(0) || Input.GetAxisRaw("Mouse X")>0 || Input.GetAxisRaw("Mouse Y")>0){
			useXboxController = false;
			guiUseImage.sprite = eImage;
		}

		//Show/Hide Mouse Cursor
		if(pauseMenu.activeSelf || inventoryMenu.activeSelf || deathWinMenu.activeSelf){
			// The cursor is shown only while the pause, inventory or end screen is open.
			Cursor.visible = true;
		}else{
			Cursor.visible = false;
		}

		// Only allow Inventory and Pause if no deathWin screen
		if(deathWinMenu.activeSelf){
			// Once the end screen is up, the Menu and Inventory buttons and the message timer all
			// stop updating, so the last message stays on screen.
			return;
		}

		// Show in-game Pause Menu
		if(hasStarted && Input.GetButtonDown("Menu")) {
			// Menu closes an open inventory instead of opening the pause menu on top of it;
			// otherwise it toggles pause.
			if(inventoryMenu.activeSelf){
				ToggleInventory();
			}else if(isPaused == true){
				SoundManager.instance.PlaySound("mouseClick");
				ResumeGame();
			}else{
				SoundManager.instance.PlaySound("mouseOver");
				PauseGame();
			}
		}
		
		// Show Inventory
		if(hasStarted && Input.GetButtonDown("Inventory") && !pauseMenu.activeSelf) {
			// The inventory can't open over the pause menu. Pressing Inventory while the inventory
			// is open closes it.
			ToggleInventory();
		}

		// Time.deltaTime is scaled, so with timeScale 0 the timer stands still and a message shown
		// before pausing survives until play resumes. After 4 seconds of play with no new
		// PrintMessage, the text is cleared.
		messageTimer += Time.deltaTime;
		if(messageTimer>=4){
			messageText.text = string.Empty;
			messageTimer = 0;
		}

	}

	public void HealPlayer(float amount){
		player.GetComponent<PlayerController> ().Heal (amount);
	}

	public bool CraftArrow(ArrowType at){
		return player.GetComponent<PlayerController> ().CraftArrow (at);
	}

	/// <summary>
	/// Resetting the timer gives each new message the full four seconds.
	/// </summary>
	public void PrintMessage(string message){
		messageTimer = 0;
		messageText.text = message;
	}

	public void NewGame() {
		// Reloads whichever scene is currently loaded.
		Application.LoadLevel(Application.loadedLevel); // call this to get a new game
	}

	public void QuitGame() {
		Debug.Log ("Quit!");
		Application.Quit(); // call this to quit game. (only works on stand alones)
	}

	public void WinGame() {
		deathWinMenu.SetActive(true);
		deathWinTitle1Text.text = "You win!";
		deathWinTitle2Text.text = "You win!";
		// The score is kills, plus half a point per collected item, plus 2 for any code and 2 for
		// any keys, plus 10 for escaping by car or 5 on foot, then rounded. Example: 3 kills, 4
		// items, code found, no keys and the car used give 3 + 2 + 2 + 0 + 10 = 17.
		score = Mathf.Round (player.GetComponent<PlayerController> ().kills + player.GetComponent<PlayerController>().collectedItems * 0.5f 
		                     + (player.GetComponent<PlayerController>().collectedCode>0?2:0) 
		                     + (player.GetComponent<PlayerController>().collectedKeys>0?2:0) 
		                     + (player.GetComponent<PlayerController>().carWasUsed?10:5));
		// GameObject.Find returns only active objects, so ScoreText must be active at this point.
		Text st = GameObject.Find ("ScoreText").GetComponent<Text> ();
		st.text = string.Format (@"Kills: {0}
Items: {1}
Found code: {2}
Found car keys: {3}
You escaped {4}: {5}
--------
Score: {6}", 
		                         player.GetComponent<PlayerController> ().kills,
		                         player.GetComponent<PlayerController>().collectedItems*0.5f,
		                         player.GetComponent<PlayerController>().collectedCode>0?2:0,
		                         player.GetComponent<PlayerController>().collectedKeys>0?2:0,
		                         player.GetComponent<PlayerController>().carWasUsed?"by car":"by foot",
		                         player.GetComponent<PlayerController>().carWasUsed?10:5,
		                         score);
		// Focuses the submit button so a controller can confirm without the mouse.
		EventSystem.current.SetSelectedGameObject (GameObject.Find("Btn Submit Score"), new BaseEventData(EventSystem.current));
		SoundManager.instance.PlaySound ("winGame");
	}

	public void LooseGame() {
		deathWinMenu.SetActive(true);
		deathWinTitle1Text.text = "You lost!";
		deathWinTitle2Text.text = "You lost!";
		// Same formula as WinGame without the escape bonus. Example: 3 kills and 4 items with
		// nothing else score 3 + 2 = 5.
		score = Mathf.Round (player.GetComponent<PlayerController> ().kills + player.GetComponent<PlayerController>().collectedItems * 0.5f 
		                     + (player.GetComponent<PlayerController>().collectedCode>0?2:0) 
		                     + (player.GetComponent<PlayerController>().collectedKeys>0?2:0));
		Text st = GameObject.Find ("ScoreText").GetComponent<Text> ();
		st.text = string.Format (@"Kills: {0}
Items: {1}
Found code: {2}
Found car keys: {3}
You escaped: 0
--------
Score: {4}", 
		                         player.GetComponent<PlayerController> ().kills,
		                         player.GetComponent<PlayerController>().collectedItems*0.5f,
		                         player.GetComponent<PlayerController>().collectedCode>0?2:0,
		                         player.GetComponent<PlayerController>().collectedKeys>0?2:0,
		                         score);
		SoundManager.instance.PlaySound ("looseGame");
	}

	public void PauseGame() {
		pauseMenu.SetActive(true);
		// With timeScale 0, scaled-time code stops until ResumeGame, or closing the inventory,
		// sets it back to 1.
		Time.timeScale = 0; // force freeze
		isPaused = true;
		// Moves controller focus to the resume button, which must be active to be found.
		EventSystem.current.SetSelectedGameObject (GameObject.Find("Btn Resume Game"), new BaseEventData(EventSystem.current));
	}

	public void ResumeGame() {
		pauseMenu.SetActive(false);
		Time.timeScale = 1; // force normal timescale
		isPaused = false;
	}

	public void ReturnToMainMenu() {
		Application.LoadLevel("Main");
	}

	public void SubmitScore(){
		// Gets HighscoreManager from the object named _GameManager and uploads the stored score.
		GameObject.Find ("_GameManager").GetComponent<HighscoreManager> ().SubmitHighscore (score);
	}

	public void ToggleInventory(){
		// Closing always sets timeScale back to 1 and clears isPaused.
		if (inventoryMenu.activeSelf) {
			inventoryMenu.SetActive (false);
			Time.timeScale = 1;
			isPaused = false;
		} else {
			inventoryMenu.SetActive(true);
			Time.timeScale = 0; // force freeze
			isPaused = true;
			SoundManager.instance.PlaySound ("openInventory");
			// Redraws the panel from the Inventory's current index before focusing the Next
			// button.
			ShowCurrentItem();
			EventSystem.current.SetSelectedGameObject (GameObject.Find("Btn Next Item"), new BaseEventData(EventSystem.current));
		}
	}

	/// <summary>
	/// A null item means the inventory is empty, so the image and action button are hidden and
	/// placeholder text is shown.
	/// </summary>
	private void ShowItem(InventoryItem item){
		if (item == null) {
			guiInventoryName.text = string.Empty;
			guiInventoryDescription.text = "Your inventory is empty.";
			guiInventoryImage.enabled = false;
			guiInventoryAction.text = string.Empty;
			guiInventoryActionButton.enabled = false;
		} else {
			// The stack size is appended only when it is above 1; for example, an item with
			// stackCount 3 shows as its name followed by (3).
			guiInventoryName.text = item.name + (item.stackCount>1?"(" + item.stackCount + ")":string.Empty);
			guiInventoryDescription.text = item.Description;
			guiInventoryImage.sprite = item.guiImage;
			guiInventoryImage.enabled = true;
			guiInventoryAction.text = item.action;
			// The action button is enabled only when the item has non-empty action text.
			guiInventoryActionButton.enabled = item.action==string.Empty?false:true;
		}
	}

	public void ShowCurrentItem(){
		InventoryItem item = player.GetComponent<PlayerController> ().inventory.GetCurrentItem ();
		ShowItem (item);
	}

	public void ShowNextItem(){
		// GetNextItem advances and wraps the Inventory's index before returning, so the panel and
		// a later UseCurrentItem see the same item.
		InventoryItem item = player.GetComponent<PlayerController> ().inventory.GetNextItem ();
		ShowItem (item);
		EventSystem.current.SetSelectedGameObject (GameObject.Find("Btn Next Item"), new BaseEventData(EventSystem.current));
	}

	public void ShowPrevItem(){
		// GetPrevItem steps the shared index back, wrapping to the end.
		InventoryItem item = player.GetComponent<PlayerController> ().inventory.GetPrevItem ();
		ShowItem (item);
		EventSystem.current.SetSelectedGameObject (GameObject.Find("Btn Prev Item"), new BaseEventData(EventSystem.current));
	}

	public void UseCurrentItem(){
		// Use may remove the item and clamp the index, so the panel is redrawn from whatever is
		// current afterwards.
		player.GetComponent<PlayerController> ().inventory.GetCurrentItem ().Use ();
		ShowCurrentItem ();
		PreselectInventoryButton ();
	}

	/// <summary>
	/// Focuses Use when the current item has an action and Next otherwise, so controller input
	/// lands on a usable button.
	/// </summary>
	private void PreselectInventoryButton(){
		InventoryItem item = player.GetComponent<PlayerController> ().inventory.GetCurrentItem ();
		if(item != null && !string.IsNullOrEmpty(item.action)){
			EventSystem.current.SetSelectedGameObject (GameObject.Find("Btn Use Item"), new BaseEventData(EventSystem.current));
		}else{
			EventSystem.current.SetSelectedGameObject (GameObject.Find("Btn Next Item"), new BaseEventData(EventSystem.current));
		}
	}
}
