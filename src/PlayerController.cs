/*
 * Runs a third-person player character from a state machine in playerState. Update reads input,
 * moves between states and sets Animator parameters, and animation events call the Evt methods to
 * hand control back when clips end. Interaction takes three steps: OnTriggerStay stores one nearby
 * object in objectInFocus, a Use press calls UseObject to start the matching animation, and the
 * isUsing state finishes the pickup or car escape once the hand curve passes its threshold.
 * Damage, healing and kills update HUD elements that Start finds by name, and Die schedules either
 * a revival or the loss through Invoke.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour {

	/*
	 * GameObject's References
	 */
	public Transform      victoriaAbdomen;
	public Transform      victoriaChest;
	public Transform      victoriaHip;
	public CrossbowController crossbow;

	
	/*
     * Gameplay Related control variables
     */
	public float          health;
	public int            kills;
	public int            collectedItems;
	public int            collectedCode;
	public int            collectedKeys;
	/// <summary>
	/// Set to true as soon as the car escape begins in the isUsing state.
	/// </summary>
	public bool           carWasUsed        = false;
	/// <summary>
	/// Added to every yaw set from movement or stick input, so headings follow the camera angle;
	/// with -35, pushing straight forward faces -35 degrees.
	/// </summary>
	public float          camRotOffset      = -35f;
	private float         stopAimingTimer   = 0.3f;
	private float         stuckInStoppingTimer = 0.5f;
	
	
	/*
     * Script and Component references
     */
	private Animator      animator; 
	private GameManager    gameManager;
	private InventoryItemManager inventoryItemManager;

	/*
	 * Gameplay related variables
	 */
	private GameObject    objectInFocus = null;
	private KeypadController usedKeypad;
	/// <summary>
	/// Makes a pickup in the isUsing state happen only once per use action; it is cleared after a
	/// pickup and set again when usingProgression passes 0.8.
	/// </summary>
	private bool          canUse;

	
	/*
     * FSM related variables
     */
	public PlayerState    playerState;

	
	/*
     * Player related public variables
     */
	public Inventory      inventory;


	/*
     * Sound related variables
     */
	private AudioSource   footstepsSound;
	public AudioSource    actionSound;
	public AudioSource    verbalSound;
	public AudioClip      pickupItemAudioClip;
	public AudioClip      coughingAudioClip;
	public AudioClip[]    keyCodeAudioClips;
	public AudioClip[]    carKeysAudioClips;
	/// <summary>
	/// These indices walk through the voice lines played when the needed item is missing, wrapping
	/// after the fourth entry.
	/// </summary>
	private int           keyCodeAudioClipIndex = 0;
	private int           carKeysAudioClipIndex = 0;
	
	/*
     * HUD related variables
     */
	private Text          healthText;
	private Image         healthImage;
	private Animator      healthImageAnimator;
	private Image         actionButtonImage;
	private Animator      actionButtonAnimator;
	private Text          killsText;
	
	/*
     * Death related variables
     */
	private bool          hasRisenFromTheDead = false;
	/// <summary>
	/// Chooses the death animation and the delay before the loss; ReceiveDamage resets it on every
	/// hit.
	/// </summary>
	private bool          lastDamageByExplosion = false;

	/*
     * Functions used in other scripts
     */
	public static float ClampAngle(float angle, float min, float max) {
		angle = Mathf.Repeat(angle, 360); //repeat within range [0, 360]
		min = Mathf.Repeat(min, 360);
		max = Mathf.Repeat(max, 360);
		bool inverse = false;
		float tmin = min, tangle = angle;
		if(min > 180){inverse = !inverse; tmin -= 180;}
		if(angle > 180){inverse = !inverse; tangle -= 180;}
		bool result = !inverse ? tangle > tmin : tangle < tmin;
		if(!result) angle = min;
		
		inverse = false;
		tangle = angle;
		float tmax = max;
		if(angle > 180){inverse = !inverse; tangle -= 180;}
		if(max > 180){inverse = !inverse; tmax -= 180;}
		result = !inverse ? tangle < tmax : tangle > tmax;
		if(!result) angle = max;
		return angle;
	}
	
	/// <summary>
	/// Mouse aim multiplier, loaded in Start and rounded to a whole number.
	/// </summary>
	float mSens;

	/*
	 * Unity's specific functions
	 */


	// Use this for initialization
	void Start () {

		// Defaults to 5; a stored 5.6 becomes 6, so mouse aiming turns the abdomen 45 * 6 = 270
		// degrees per second per unit of axis.
		mSens = Mathf.RoundToInt (PlayerPrefs.GetFloat ("mSensitivity", 5f));

		/*
         * Unity's specific components
         */
		animator                  = GetComponent<Animator>();

		/*
         * Scripts and Components instances
         */
		footstepsSound            = GameObject.Find("FootstepsSound").GetComponent<AudioSource>();
		// GameManager and InventoryItemManager both sit on the same _GameManager object.
		gameManager               = GameObject.Find("_GameManager")  .GetComponent<GameManager>();
		inventoryItemManager      = GameObject.Find("_GameManager")  .GetComponent<InventoryItemManager>();
		
		/*
         * HUD elements instances
         */
		healthText                = GameObject.Find("HealthText")    .GetComponent<Text>();
		healthImage               = GameObject.Find("HealthImage")   .GetComponent<Image>();
		// The heart Animator is a child of HealthImage and is enabled again on each heal or hit.
		healthImageAnimator       = healthImage.GetComponentInChildren<Animator>();
		actionButtonImage         = GameObject.Find("ActionButtonImage") .GetComponent<Image>();
		actionButtonAnimator      = actionButtonImage.GetComponentInChildren<Animator>();
		killsText                 = GameObject.Find("KillsText")     .GetComponent<Text>();
		
		/*
         * Gameplay setup, Game starts here!
         */
		health = 100;
		kills = 0;
		// The player starts with one food item, stashed with false, whereas pickups in the isUsing
		// state pass true.
		InventoryItem invi        = ((GameObject)Instantiate(inventoryItemManager.GetPrefab(InventoryItemType.food), transform.position, Quaternion.identity)).GetComponent<InventoryItem>(); 
		inventory.Stash(invi, false);
		
		// Only this scene adds a shopping list to the starting inventory.
		if(Application.loadedLevelName == "SL02-Joymart") {
			invi = ((GameObject)Instantiate(inventoryItemManager.GetPrefab(InventoryItemType.shoppingList), transform.position, Quaternion.identity)).GetComponent<InventoryItem>(); 
			inventory.Stash(invi, false);
		}

		canUse = true;
	}
	
	// Update is called once per frame
	void Update () {
		// Once dead, nothing below runs; only the Invoke of RiseFromTheDead or LooseGame from Die
		// moves things on.
		if(playerState == PlayerState.isDead) return;
		
		if(Input.GetKeyDown(KeyCode.P)) {
			// P pauses the editor through Debug.Break.
			Debug.Break();
		}
		
		if(Input.GetKeyDown(KeyCode.F)) {
			// F toggles fastMovingMode, which decides below whether stopping goes through the
			// isStopping state.
			animator.SetBool("fastMovingMode", !animator.GetBool("fastMovingMode"));
		}
		
		// The arrow type can change only while the crossbow is not loaded.
		if(Input.GetButtonDown("Arrow1") && crossbow.crossbowState != CrossbowState.isLoaded)  crossbow.SetArrowType (ArrowType.normal);
		else if(Input.GetButtonDown("Arrow2") && crossbow.crossbowState != CrossbowState.isLoaded) crossbow.SetArrowType (ArrowType.explosive);
		else if(Input.GetButtonDown("Arrow3") && crossbow.crossbowState != CrossbowState.isLoaded)  crossbow.SetArrowType (ArrowType.noise);


		/*
		 * Calculates FSM transitions (the brain of the machine)
		 */
		switch (playerState) {

			case PlayerState.isIdle:
				// Idle input counts only once the Animator is really in its Idle state, so presses
				// made during a blend are ignored; aiming wins over moving, and moving over using.
				if(animator.GetCurrentAnimatorStateInfo(0).IsName("Idle")) {
					ResetAnims ();
					if(Input.GetAxisRaw("Fire2") > 0.15f) {
						playerState = PlayerState.isAiming;
						animator.SetBool("isAiming", true);
						crossbow.SwitchLaser (true);
					} else if(Mathf.Abs(Input.GetAxisRaw("Vertical")) > .15f || Mathf.Abs(Input.GetAxisRaw("Horizontal")) > .15f) {
						playerState = PlayerState.isMoving;
						animator.SetBool("isMoving", true);
					} else if(Input.GetButtonDown("Use") && objectInFocus != null) { 
						playerState = PlayerState.isUsing;
						UseObject (objectInFocus);
					}
				} 
				break;
			case PlayerState.isMoving:
				// While paused, the moving state neither stops nor turns.
				if(!gameManager.isPaused) {
					if(Mathf.Abs(Input.GetAxisRaw("Vertical")) <= .15f && Mathf.Abs(Input.GetAxisRaw("Horizontal")) <= .15f) {
						// Fast mode drops straight to idle; otherwise isStopping waits for
						// EvtStoppingReady.
						if(animator.GetBool ("fastMovingMode")) {
							playerState = PlayerState.isIdle;
							animator.SetBool("isMoving", false);
						} else {
							playerState = PlayerState.isStopping;
							animator.SetBool("isMoving", false);
						}
					}
					
					// Diagonals are tested before single directions, and the keyboard gets fixed
					// 45 degree steps.
					if(Input.GetAxisRaw("Vertical") > .15f && Input.GetAxisRaw ("Horizontal") < -.15f) {
						// On a pad, asin of the vertical axis (in radians, times Mathf.Rad2Deg for
						// degrees) turns the stick into a heading. With vertical 0.5 that is 270 +
						// 30 = 300 before the camera offset. The keyboard uses fixed 45 degree
						// diagonals.
						float ang = gameManager.useXboxController ? 270 + Mathf.Rad2Deg*Mathf.Asin (Input.GetAxisRaw("Vertical")) : 315f;
						transform.rotation = Quaternion.Euler(new Vector3(0f, ang + camRotOffset, 0f));
					} else if (Input.GetAxisRaw("Vertical") < -.15f && Input.GetAxisRaw ("Horizontal") < -.15f) {
						float ang = gameManager.useXboxController ? 270 + Mathf.Rad2Deg*Mathf.Asin (Input.GetAxisRaw("Vertical")) : 225f;
						transform.rotation = Quaternion.Euler(new Vector3(0f, ang + camRotOffset, 0f));
					} else if (Input.GetAxisRaw("Vertical") < -.15f && Input.GetAxisRaw ("Horizontal") > .15f) {
						// Right-side pad diagonals mirror the formula: vertical -0.5 gives 90 + 30
						// = 120 before the offset.
						float ang = gameManager.useXboxController ? 90 - Mathf.Rad2Deg*Mathf.Asin (Input.GetAxisRaw("Vertical")) : 135f;
						transform.rotation = Quaternion.Euler(new Vector3(0f, ang + camRotOffset, 0f));
					} else if (Input.GetAxisRaw("Vertical") > .15f && Input.GetAxisRaw ("Horizontal") > .15f) {
						float ang = gameManager.useXboxController ? 90 - Mathf.Rad2Deg*Mathf.Asin (Input.GetAxisRaw("Vertical")) : 45f;
						transform.rotation = Quaternion.Euler(new Vector3(0f, ang + camRotOffset, 0f));
					} else if (Input.GetAxisRaw ("Vertical") > .3f) {
						transform.rotation = Quaternion.Euler(new Vector3(0f, 0f + camRotOffset, 0f));
					} else if(Input.GetAxisRaw("Horizontal") < -.15f) {
						transform.rotation = Quaternion.Euler(new Vector3(0f, 270f + camRotOffset, 0f));
					} else if(Input.GetAxisRaw("Vertical") < -.15f) {
						transform.rotation = Quaternion.Euler(new Vector3(0f, 180f + camRotOffset, 0f));
					} else if(Input.GetAxisRaw ("Horizontal") > .15f) {
						transform.rotation = Quaternion.Euler(new Vector3(0f, 90f + camRotOffset, 0f));
					}
				}
				break;
			case PlayerState.isUsing:
				// Each of the three pickup blocks waits until the handOnGrabPoint curve passes
				// 0.5, so the object is taken when the hand reaches it; clearing canUse stops it
				// from running again on later frames.
				if(canUse && objectInFocus != null && objectInFocus.tag == "Arrow" && animator.GetFloat("handOnGrabPoint") > 0.5f) {
					crossbow.Stash (objectInFocus);
					objectInFocus = null;
					actionButtonAnimator.SetBool("isActive", false);
					canUse = false;
					gameManager.PrintMessage ("You picked up an arrow");
				}

				if(canUse && objectInFocus != null && objectInFocus.tag == "InventoryItem" && animator.GetFloat("handOnGrabPoint") > 0.5f) {
					inventory.Stash (objectInFocus.GetComponent<InventoryItem>(), true);
					// The key and code counters grow only for their own item types, while
					// collectedItems counts every item.
					collectedKeys += objectInFocus.GetComponent<InventoryItem>().type == InventoryItemType.carKeys ? 1:0;
					collectedCode += objectInFocus.GetComponent<InventoryItem>().type == InventoryItemType.keycode ? 1:0;
					collectedItems ++;
					objectInFocus = null;
					actionButtonAnimator.SetBool("isActive", false);
					canUse = false;
				}

				if(canUse && objectInFocus != null && objectInFocus.tag == "Corsa" && animator.GetFloat("handOnGrabPoint") > 0.5f) {
					carWasUsed = true;
					// Boarding the car takes the player out of physics and disables this script so
					// Update stops, then parents the body to the car at a fixed seat offset and
					// schedules WinGame after 4 seconds.
					gameObject.GetComponent<CapsuleCollider>().isTrigger = true;
					gameObject.GetComponent<Rigidbody>().isKinematic = true;
					gameObject.GetComponent<PlayerController>().enabled = false;
					animator.enabled = false;
					transform.parent = objectInFocus.transform;
					transform.localPosition = new Vector3 (0.3f, -0.15f, -0.01f);
					transform.localRotation = Quaternion.Euler (new Vector3 (0, 180, 0));
					Camera.main.GetComponent<FollowPlayer>().enabled = false;
					objectInFocus.GetComponent<CorsaController>().Escape ();
					objectInFocus = null;
					actionButtonAnimator.SetBool("isActive", false);
					canUse = false;
					Invoke ("WinGame", 4f);
				}

				// The state ends when the usingProgression curve passes 0.8, and canUse is reset
				// for the next use.
				if(animator.GetFloat ("usingProgression") > 0.80f) {
					playerState = PlayerState.isIdle;
					canUse = true;
				}
				break;
			// Being hit lasts a single frame before the state returns to idle.
			case PlayerState.isGettingHit:
				playerState = PlayerState.isIdle;
				break;
			// isStandingUp and isStopping wait for EvtStandingUpReady or EvtStoppingReady.
			case PlayerState.isStandingUp:
				break;
			case PlayerState.isAiming:
				// Letting go of Fire2 ends aiming and enables the Animator again, which
				// EvtAimingReady may have frozen. Pressing Fire1 loads the crossbow, and releasing
				// it shoots.
				if(Input.GetAxisRaw("Fire2") <= .15f) {
					playerState = PlayerState.isIdle;
					animator.enabled = true;
					animator.SetBool("isAiming", false);
					crossbow.SwitchLaser (false);
				} else if (Input.GetAxisRaw("Fire1") > .15f && crossbow.crossbowState != CrossbowState.isLoaded) {
					crossbow.Load ();
				} else if (Input.GetAxisRaw("Fire1") <= .15f && crossbow.crossbowState == CrossbowState.isLoaded) {
					crossbow.Shoot ();
				}
				break;
			case PlayerState.isStopping:
				break;
		}
		
		// Outside aiming, this unloads a crossbow that is still loaded after Fire1 is released; in
		// the aiming state the branch above has already called Shoot for that case.
		if(Input.GetAxisRaw("Fire1") <= .15f && crossbow.crossbowState == CrossbowState.isLoaded) {
			crossbow.Unload();
		}
		
		/*
		 * Checks for life threats
		 */
		if((health < 10 && playerState != PlayerState.isDead && !hasRisenFromTheDead) || (health == 0 && playerState != PlayerState.isDead && hasRisenFromTheDead)) {
			Die ();
		}

		/*
		 * Player turns toward where the crosshair aims
		 */
		if(playerState == PlayerState.isIdle && animator.GetCurrentAnimatorStateInfo(0).IsName("Idle") && animator.deltaPosition.magnitude < 0.01f && !animator.GetAnimatorTransitionInfo(0).IsUserName("moveTrans")) {
			ControlTurning();
		} else {
			// Aim rate in degrees per second per unit of axis: 60 on a pad, 45 * mSens with a
			// mouse.
			float ang = gameManager.useXboxController ? 60f : 45f*mSens;
			float aimDirectionAxisX = gameManager.useXboxController ? Input.GetAxisRaw ("RightStick X") : Input.GetAxisRaw("Mouse X");
			float aimDirectionAxisY = gameManager.useXboxController ? Input.GetAxisRaw ("RightStick Y") : Input.GetAxisRaw("Mouse Y");
			
			// When the body yaw lies between 45 and 190, horizontal aim input is mirrored.
			bool backward = gameObject.transform.rotation.eulerAngles.y > 45f && gameObject.transform.rotation.eulerAngles.y < 190f;
			
			Vector3 rotation = victoriaAbdomen.transform.eulerAngles;
			float hipYaw = victoriaHip.transform.eulerAngles.y;
			// Pitch is clamped to 0..35 on the abdomen's Euler x.
			float xRotation = Mathf.Clamp(rotation.x - aimDirectionAxisY*ang * Time.deltaTime, 0, 35);
			// Abdomen yaw stays within 60 degrees either side of the hip, through the wrap-aware
			// ClampAngle.
			float yRotation = ClampAngle(!backward  ? rotation.y + aimDirectionAxisX*ang * Time.deltaTime : rotation.y - aimDirectionAxisX*ang * Time.deltaTime, hipYaw - 60, hipYaw + 60); 
			Quaternion targetRotation = Quaternion.Euler(xRotation, yRotation, 0f); 
			victoriaAbdomen.rotation = targetRotation;
		}

		/*
		 * Player makes footsteps sounds when walking
		 */
		FootstepSound ();
	}

	/*
     * Animation functions
     */
	private void ResetAnims() {
		// Clears movement and aim flags and pending hit and stand-up triggers; it runs on every
		// idle frame spent in Idle and again in Die.
		animator.SetBool("isMoving", false);
		animator.SetBool("isJogging", false);
		animator.SetBool("isStrafingLeft", false);
		animator.SetBool("isStrafingRight", false);
		animator.SetBool("isAiming", false);
		animator.ResetTrigger("isHitExplosion");
		animator.ResetTrigger("isStandingUp");
	}
	
	/*
	 * Animation events (called from the timeline)
	 */
	public void EvtAimingReady() {
		// Freezes the Animator in the aiming pose while Fire2 is still held; leaving the aim and
		// taking damage enable it again.
		if(Input.GetAxisRaw("Fire2") > 0) 
			animator.enabled = false;
	}

	public void EvtStandingUpReady() {
		playerState = PlayerState.isIdle;
	}

	public void EvtStoppingReady() {
		playerState = PlayerState.isIdle;
	}
	public void EvtStartMovingReady() {
		playerState = PlayerState.isMoving;
	}

	/// <summary>
	/// Finishes a keypad use through the keypad stored by UseObject, so it relies on UseObject
	/// having run for a keypad first.
	/// </summary>
	public void EvtUsingKeypadReady() {
		actionButtonAnimator.SetBool("isActive", false);
		playerState = PlayerState.isIdle;
		usedKeypad.Success ();
	}

	public void EvtDontKnowReady() {
		playerState = PlayerState.isIdle;
	}

	/*
     * Gameplay related functions
     */
	private void UseObject(GameObject go) {
		// Starts the animation for the tagged object; Update has already set the isUsing state
		// before calling it.
		Debug.Log ("using: "+go);
		if(go.tag == "Arrow") {
			animator.SetTrigger("isUsing");
			animator.SetFloat("usingHeight", go.transform.position.y);
			Quaternion lookRot = Quaternion.LookRotation(go.transform.position - transform.position);
			transform.rotation = Quaternion.Euler(new Vector3(0,lookRot.eulerAngles.y,0));
			actionSound.clip = pickupItemAudioClip;
			actionSound.Play ();
		} else if(go.tag == "Keypad") {
				// A keypad needs a keycode item; without one the player plays the next voice line
				// instead.
				if(inventory.Contains (InventoryItemType.keycode)) {
					animator.SetTrigger("isUsingKeypad");
					usedKeypad = go.GetComponent<KeypadController>();
					Quaternion lookRot = Quaternion.LookRotation(go.transform.position - transform.position);
					transform.rotation = Quaternion.Euler(new Vector3(0,lookRot.eulerAngles.y,0));
					// After facing the keypad, the player moves along local z to 0.8 units from
					// it: at 1.5 units away that is a step of 0.7.
					transform.Translate (new Vector3(0, 0, -.8f + (go.transform.position - transform.position).magnitude));
					usedKeypad.Input ();
				} else {
					animator.SetTrigger("isNotKnowing");
					// With no keycode the index steps 0, 1, 2, 3 and then wraps to 0.
					verbalSound.clip = keyCodeAudioClips[keyCodeAudioClipIndex++];
					verbalSound.Play ();
					keyCodeAudioClipIndex = keyCodeAudioClipIndex%4;
				}
		} else if(go.tag == "InventoryItem") {
			animator.SetTrigger("isUsing");
			animator.SetFloat("usingHeight", go.transform.position.y);
			Quaternion lookRot = Quaternion.LookRotation(go.transform.position - transform.position);
			transform.rotation = Quaternion.Euler(new Vector3(0,lookRot.eulerAngles.y,0));
			actionSound.clip = pickupItemAudioClip;
			actionSound.Play ();
		} else if(go.tag == "Corsa") {
				if(inventory.Contains (InventoryItemType.carKeys)) {
					animator.SetTrigger("isUsing");
					// The car uses a fixed usingHeight of 0.6 instead of its own height.
					animator.SetFloat("usingHeight", 0.6f);
					Quaternion lookRot = Quaternion.LookRotation(go.transform.position - transform.position);
					transform.rotation = Quaternion.Euler(new Vector3(0,lookRot.eulerAngles.y,0));
				} else {
					animator.SetTrigger("isNotKnowing");
					verbalSound.clip = carKeysAudioClips[carKeysAudioClipIndex++];
					verbalSound.Play ();
					carKeysAudioClipIndex = carKeysAudioClipIndex%4;
				}
		}
	}

	private void FootstepSound() {
		// Footsteps keep sounding through the stopping animation as well as while moving.
		if( (playerState == PlayerState.isMoving || playerState == PlayerState.isStopping) && !gameManager.isPaused) {
			if(!footstepsSound.isPlaying) {
				footstepsSound.Play();
			}
		} else {
			footstepsSound.Stop ();
		}
	}

	private void ControlTurning() {
		if(gameManager.isPaused) return;

		if (Time.timeScale == 0 || playerState == PlayerState.isAiming)
						return;

		// On a pad, turning while idle uses the right stick with no dead zone; stick Y 1 in the
		// upper-left quadrant gives 270 + 90 = 360 before the offset.
		if (gameManager.useXboxController) {
			if(Input.GetAxisRaw("RightStick Y") > 0f && Input.GetAxisRaw ("RightStick X") < 0f) {
				float ang = gameManager.useXboxController ? 270 + Mathf.Rad2Deg*Mathf.Asin (Input.GetAxisRaw("RightStick Y")) : 315f;
				transform.rotation = Quaternion.Euler(new Vector3(0f, ang + camRotOffset, 0f));
			} else if (Input.GetAxisRaw("RightStick Y") < 0f && Input.GetAxisRaw ("RightStick X") < 0f) {
				float ang = gameManager.useXboxController ? 270 + Mathf.Rad2Deg*Mathf.Asin (Input.GetAxisRaw("RightStick Y")) : 225f;
				transform.rotation = Quaternion.Euler(new Vector3(0f, ang + camRotOffset, 0f));
			} else if (Input.GetAxisRaw("RightStick Y") < 0f && Input.GetAxisRaw ("RightStick X") > 0f) {
				float ang = gameManager.useXboxController ? 90 - Mathf.Rad2Deg*Mathf.Asin (Input.GetAxisRaw("RightStick Y")) : 135f;
				transform.rotation = Quaternion.Euler(new Vector3(0f, ang + camRotOffset, 0f));
			} else if (Input.GetAxisRaw("RightStick Y") > 0f && Input.GetAxisRaw ("RightStick X") > 0f) {
				float ang = gameManager.useXboxController ? 90 - Mathf.Rad2Deg*Mathf.Asin (Input.GetAxisRaw("RightStick Y")) : 45f;
				transform.rotation = Quaternion.Euler(new Vector3(0f, ang + camRotOffset, 0f));
			} 
		} else {
			// With a mouse, a ray from the cursor hits the Floor layer within 100 units, and the
			// body faces that point on the horizontal plane.
			Ray r = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if (Physics.Raycast(r,out hit,100,LayerMask.GetMask("Floor"))) {
				Vector3 forw = hit.point - transform.position;
				forw.y = 0;
				// Points within 0.2 units of the player leave the rotation unchanged.
				if(forw.magnitude < 0.2f) return;
				Quaternion rotation = Quaternion.LookRotation(forw);
				transform.rotation = rotation;	
			}
		}
	}

	/// <summary>
	/// Health is capped at 100, so 95 + 10 gives 100; the HUD shows the rounded value and replays
	/// the heartbeat.
	/// </summary>
	public void Heal(float amount) {
		health += amount;
		if(health > 100) health = 100;
		healthText.text = Mathf.RoundToInt(health).ToString ();
		healthImageAnimator.enabled = true;
		healthImageAnimator.Play("HeartBump", -1, 0f);
	}

	public bool CraftArrow(ArrowType at) {
		return crossbow.CraftArrow(at);
	}

	/// <summary>
	/// Health stops at 0, so 8 damage at 5 health gives 0. The type string picks the reaction, and
	/// any other type only changes health and the HUD.
	/// </summary>
	public void ReceiveDamage(float damage, string type = "Hit", Vector3 sourceDirection = default(Vector3)) {

		if(playerState == PlayerState.isDead) return;

		if(health - damage >= 0) {
			health -= damage;
		} else {
			health = 0;
		}
		healthText.text = Mathf.RoundToInt(health).ToString ();
		healthImageAnimator.enabled = true;
		healthImageAnimator.Play("HeartBump", -1, 0f);
		lastDamageByExplosion = false;
		if(type == "Hit") {
			animator.enabled = true;
			animator.SetTrigger ("isHit");
		} else if(type == "Vapor") {
			if (!verbalSound.isPlaying) {
					verbalSound.clip = coughingAudioClip;
					verbalSound.Play ();
			}

		} else if(type == "Explosion") {
			animator.enabled = true;
			animator.SetTrigger ("isHit");
			// sourceDirection is used as a point to face; the player then stays in isStandingUp
			// until EvtStandingUpReady.
			Quaternion lookRot = Quaternion.LookRotation(sourceDirection - transform.position);
			transform.rotation = Quaternion.Euler(new Vector3(0,lookRot.eulerAngles.y,0));
			playerState = PlayerState.isStandingUp;
			animator.SetTrigger ("isHitExplosion"); 
			animator.SetTrigger ("isStandingUp");
			lastDamageByExplosion = true;
		}

	}

	public void AddKill() {
		kills++;
		killsText.text = kills.ToString ();
	}

	/// <summary>
	/// Health that rounds above 0 gives a revival after 5 seconds; at 0 the game is lost after 5
	/// seconds, or after 3 following an explosion.
	/// </summary>
	private void Die() {

		animator.enabled = true;

		playerState = PlayerState.isDead;

		ResetAnims();
		if(! lastDamageByExplosion)  {
			animator.SetTrigger("isDying");
		} else {
			animator.SetTrigger("isHitExplosion");
		}

		if(Mathf.RoundToInt(health) > 0) {
			Invoke ("RiseFromTheDead", 5);
		} else {
			if(! lastDamageByExplosion) 
				Invoke ("LooseGame", 5);
			else
				Invoke ("LooseGame", 3);
		}

	}

	void WinGame() {
		gameManager.WinGame();
	}

	void LooseGame() {
		gameManager.LooseGame();
	}

	/// <summary>
	/// Revival keeps the current health and waits in isStandingUp for the stand-up animation event.
	/// </summary>
	void RiseFromTheDead() {
		hasRisenFromTheDead = true;
		playerState = PlayerState.isStandingUp;
		animator.SetTrigger("isStandingUp");
	}

	void OnTriggerEnter(Collider col) {
		// The escape zone freezes physics and control like the car escape, keeps the walk
		// animation playing, stops the camera following and wins after 1 second.
		if(col.gameObject.tag == "EscapeZone") {

			gameObject.GetComponent<CapsuleCollider>().isTrigger = true;
			gameObject.GetComponent<Rigidbody>().isKinematic = true;
			gameObject.GetComponent<PlayerController>().enabled = false;
			animator.SetBool("isMoving", true);
			Camera.main.GetComponent<FollowPlayer>().enabled = false;
			Invoke ("WinGame", 1);
		}
	}
	
	void OnTriggerStay(Collider col) {
		// Only the first matching object is kept until OnTriggerExit clears it; an arrow counts
		// only while it can be collected.
		if(objectInFocus != null)  return;
		
		if(col.gameObject.tag == "Arrow" && col.gameObject.GetComponent<ArrowController>().arrowState == ArrowState.isCollectible) {
			actionButtonAnimator.SetBool("isActive", true);
			objectInFocus = col.gameObject;
		}

		if(col.gameObject.tag == "Keypad") {
			actionButtonAnimator.SetBool("isActive", true);
			objectInFocus = col.gameObject;
		}

		if(col.gameObject.tag == "InventoryItem") {
			actionButtonAnimator.SetBool("isActive", true);
			objectInFocus = col.gameObject;
		}

		if(col.gameObject.tag == "Corsa") {
			actionButtonAnimator.SetBool("isActive", true);
			objectInFocus = col.gameObject;
		}
	}
	
	void OnTriggerExit(Collider col) {
		// Leaving any trigger clears the focus, even one other than the object in focus.
		objectInFocus = null;
		actionButtonAnimator.SetBool("isActive", false);
	}

}
