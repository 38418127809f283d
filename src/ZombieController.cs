/*
 * Drives one zombie. Start gives it a sequential ID, sets the animation speed from the stored
 * difficulty, starts a random walk clip and may stash random loot in its inventory. While alive, a
 * crawler turns into a walker near the WalkTrigger object. A walker attacks within 0.6 units of a
 * player who is neither dead nor standing up, but deals damage only while an animation event keeps
 * the damage window open. Every 3 to 4 seconds the zombie stops looping its walk sound if a zombie
 * with a higher ID is within 5 units. Die drops the inventory, starts vapor after 3 seconds and
 * destroys the object after 12.
 */
using UnityEngine;
using System.Collections;

public class ZombieController : MonoBehaviour {

	/// <summary>
	/// Shared by all zombies and only ever incremented, so IDs run 1, 2, 3 and so on in Start
	/// order.
	/// </summary>
	public static int zombieCount;
	public int zombieID;

	float checkSoundTimer;
	GameObject player;
	Animator animator;
	[HideInInspector] public bool isDead;
	AudioSource stabbingSound;
	int hitPoints;
	AudioSource audioSource;
	GameObject walkTrigger;
	public AudioClip attackAudioClip;
	public AudioClip[] walkAudioClip;
	int walkAudioClipIndex;
	bool canDealDamage;
	public GameObject zombieVapor;
	public Transform bodyPosition;
	public Inventory inventory;
	InventoryItemManager inventoryItemManager;
	public ZombieState zombieState;

	float dissolvetimer;
	bool dissolvetimeractive;

	void Start () {
		zombieCount++;
		zombieID = zombieCount;

		gameObject.name += zombieID;
		checkSoundTimer = 3+Random.value;
		hitPoints = 1;
		isDead = false;
		player = GameObject.Find("Victoria");
		walkTrigger = GameObject.Find ("WalkTrigger");
		animator = gameObject.GetComponent<Animator>();
		// With difficulty 2 and a random value of 0.3, the speed modifier is 0.5 + 1 + 0.3 = 1.8.
		animator.SetFloat ("speedModifier", 0.5f + PlayerPrefs.GetFloat("difficulty") / 2 + Random.value);
		// The root's own source plays the walk and attack clips; the stabbing sound is a child's.
		foreach (AudioSource source in gameObject.GetComponentsInChildren<AudioSource>()) {
			if (source.gameObject != gameObject) stabbingSound = source;
		}
		audioSource = gameObject.GetComponent<AudioSource>();

		if (zombieState == ZombieState.isCrawling) {
			animator.Play ("running crawl");
			animator.SetBool ("isCrawling", true);
			animator.SetBool ("isWalking", false);
		} else {
			animator.Play("zombie_walking");
			animator.SetBool ("isCrawling", false);
			animator.SetBool ("isWalking", true);
		}

		canDealDamage = false;
		// Remembered so the walk clip can be restored after the attack clip has replaced it.
		walkAudioClipIndex = Random.Range(0, walkAudioClip.Length);
		audioSource.clip = walkAudioClip[walkAudioClipIndex];
		audioSource.Play();

		inventoryItemManager = GameObject.Find("_GameManager").GetComponent<InventoryItemManager>();
		
		// Higher difficulty lowers the loot chance; at difficulty 4 half of zombies carry loot.
		// Once every item is spawned, there is no loot left to carry.
		if(Random.value > PlayerPrefs.GetFloat("difficulty") / 8f){
		GameObject lootPrefab = inventoryItemManager.GetPrefab(InventoryItemType.random);
		if(lootPrefab != null){
		InventoryItem loot = ((GameObject)Instantiate(lootPrefab, transform.position, Quaternion.identity)).GetComponent<InventoryItem>();
		inventory.Stash(loot, false);
		}
		}
	}

	void Update () {
		if(!isDead)
		{
			if(zombieState == ZombieState.isCrawling)
			{
			// Crawlers stand up and walk once they are within 0.5 units of the WalkTrigger object.
			if((walkTrigger.transform.position - transform.position).magnitude < 0.5f)
			{
				animator.SetBool("isCrawling", false);
				animator.SetBool ("isWalking", true);
				zombieState = ZombieState.isWalking;
			}
		}
		if (zombieState == ZombieState.isWalking || zombieState == ZombieState.isAttacking) 
		{
		if((player.transform.position - transform.position).magnitude < 0.6f 
			    && player.GetComponent<PlayerController>().playerState != PlayerState.isDead
			    && player.GetComponent<PlayerController>().playerState != PlayerState.isStandingUp)
		{
			animator.Play("zombie atack2");
			animator.SetBool("isWalking", false);
			animator.SetBool("isAttacking", true);
			Quaternion lookAtQuat = Quaternion.LookRotation(player.transform.position - transform.position);
			// Only the yaw of the look rotation is kept, so the zombie turns toward the player
			// while staying upright.
			transform.rotation =  Quaternion.Euler(new Vector3(0,lookAtQuat.eulerAngles.y,0));
			zombieState = ZombieState.isAttacking;
						
						
			// The window is closed right after a hit, so each opening deals a single hit of 10 to
			// 15 damage.
			if (canDealDamage) {
				player.GetComponent<PlayerController> ().ReceiveDamage (Random.Range (10.0f, 15.0f), "Hit");
				audioSource.clip = attackAudioClip;
				audioSource.loop = false;
				audioSource.Play ();
				canDealDamage = false;
			}
		}
		else
		{
			// The walk clip is reassigned only when it differs, so walking does not restart the
			// sound every frame.
			if(audioSource.clip != walkAudioClip[walkAudioClipIndex])
			{
				audioSource.clip = walkAudioClip[walkAudioClipIndex];
				audioSource.loop = true;
				audioSource.Play();
			}
			zombieState = ZombieState.isWalking;
			animator.SetBool("isAttacking", false);
			animator.SetBool("isWalking", true);
		}
		}

		checkSoundTimer -= Time.deltaTime;
		if (checkSoundTimer <= 0)
		{
			checkSoundTimer = 3+Random.value;
			CheckForDoubleSound();
		}
		}
			else if(dissolvetimeractive)
			{
				dissolvetimer+= Time.deltaTime;
				// Die switches this timer on, and the object is destroyed 12 seconds after death.
				if (dissolvetimer >= 12.0f)
				{
				    dissolvetimeractive = false;
					Destroy(gameObject);
				}
			}
	}

	void CheckForDoubleSound()
	{
		Collider [] hitColliders = Physics.OverlapSphere(transform.position, 5.0f);
		bool tooClose = false;
		for (int i = 0; i < hitColliders.Length; i++) {
			// Within a 5-unit cluster, only a zombie with no higher-ID zombie nearby keeps
			// looping. The others let their current clip finish without repeating.
			if (hitColliders[i].gameObject.tag == "Zombie" && hitColliders[i].gameObject.GetComponent<ZombieController>() != null && 
			    hitColliders[i].gameObject != this.gameObject && hitColliders[i].gameObject.GetComponent<ZombieController>().zombieID > zombieID)
			{
				audioSource.loop = false;
				tooClose = true;
				break;
			}
		}

		// The attack clip is excluded, so the one-shot attack sound is not set to loop or
		// restarted.
		if (!tooClose && audioSource.clip != attackAudioClip)
		{
			audioSource.loop = true;
			audioSource.Play();
		}
	}

	//Player HIT event from animation
	public void EvtCanDealDamage (int can){
		// The animation event passes 1 to open the damage window; any other value closes it.
		canDealDamage = can == 1 ? true : false;
	}

	public void Hit (int hp){
		stabbingSound.Play();
		hitPoints -= hp;
		// Hit points start at 1, so a single hit of 1 or more kills.
		if (hitPoints <= 0) {
			Die ();
			
		}
	}

	void Die(){
		// Disabling the capsule collider stops the corpse from colliding with other objects.
		gameObject.GetComponent<CapsuleCollider> ().enabled = false;
		isDead = true;
		animator.SetBool ("isDead", isDead);
		player.GetComponent<PlayerController> ().AddKill();
		dissolvetimeractive = true;

		inventory.DropAll();

		Invoke ("StartVapor", 3.0f);
	}

	void StartVapor () {
		
		if (bodyPosition != null) {
			Instantiate(zombieVapor, bodyPosition.position, Quaternion.identity);
		}
		
	}
	
	IEnumerator FadeOut () {
		print ("fading out...");
		SkinnedMeshRenderer[] renderers = GetComponentsInChildren<SkinnedMeshRenderer>();
		if (renderers.Length == 0) {
			Destroy(gameObject);
			yield break;
		}
		// Each frame, every material's alpha eases toward 0 by Time.deltaTime. The loop ends when
		// the first material's alpha falls below 0.01, and then the object is destroyed.
		while (renderers[0].materials[0].color.a > 0.01f) {
			foreach (SkinnedMeshRenderer renderer in renderers) {
				foreach (Material material in renderer.materials) {
					Color now = material.color;
					Color toBe = new Color(now.r, now.g, now.b, 0);
					print (now);
					material.color = Color.Lerp(material.color, toBe, Time.deltaTime);
				}
			}
			yield return null;
		}
		Destroy (gameObject);
	}
	
	void Dissolve () {
		Destroy (gameObject);
	}
}
