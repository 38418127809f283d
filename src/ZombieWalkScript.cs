/*
 * Picks a navigation destination every frame for a zombie that is not crawling. The nearest
 * NoiseCapsule wins if it lies within 7 units of the player. Otherwise the zombie targets the
 * player when within 4 units, unless the player is dead or standing up. Failing both, it heads for
 * a random Target-tagged object and keeps that object until it is within 0.6 units. Once
 * ZombieController reports death, the agent and the zombie's audio source are stopped.
 */
using UnityEngine;

public class ZombieWalkScript : MonoBehaviour {
	public GameObject Target;
	GameObject player;
	PlayerController playerController;
	NavMeshAgent navMeshAgent;
	ZombieController zombieController;
	AudioSource zombieSound;
	GameObject nearestNoiseCapsule;
	// Use this for initialization
	void Start () {
		zombieController = GetComponent<ZombieController>();
		navMeshAgent = gameObject.GetComponent<NavMeshAgent>();
		zombieSound = GetComponent<AudioSource>();
		player = GameObject.Find("Victoria");
		Target = player;
		playerController = Target.GetComponent<PlayerController>();

	}
	
	// Update is called once per frame
	void Update () {

		// Crawlers get no destination here and keep whatever path the agent already has.
		if (zombieController.zombieState != ZombieState.isCrawling) 
		{
			if(!zombieController.isDead)
			{
		// Noise capsules take priority over chasing the player.
		if ( (nearestNoiseCapsule = GetNearestNoiseCapsule()) != null) {
			Target = nearestNoiseCapsule;
		}
		else if ((player.transform.position-transform.position).magnitude < 4 
		    && playerController.playerState != PlayerState.isDead
		    && playerController.playerState != PlayerState.isStandingUp )
		{
			Target = player;
		}
		else 
		{
			Target = GetRandomTarget();
		}
		navMeshAgent.SetDestination ( Target.transform.position );
			}
			else
			{
				navMeshAgent.Stop();
				zombieSound.Stop();
			}
		}
	}

	GameObject GetNearestNoiseCapsule () {
		GameObject [] capsules = GameObject.FindGameObjectsWithTag("NoiseCapsule");
		
		if (capsules.Length == 0) 
		{
			return null;
		}
		
		for (int i = 1; i < capsules.Length; i++) {
			if ((capsules[i].transform.position - transform.position).magnitude <
			    (capsules[0].transform.position - transform.position).magnitude) 
			{
				// Slot 0 of the local array holds the nearest capsule found so far.
				capsules[0] = capsules[i];
			}
		}

		// The 7-unit range is measured from the capsule to the player, not to this zombie.
		if ((capsules[0].transform.position - player.transform.position).magnitude < 7) {
			return capsules[0];
		}
		else return null;


	}

	GameObject GetRandomTarget()
	{
		if (Target != null && Target.tag == "Target" && (Target.transform.position - transform.position).magnitude > 0.6f) {
			return Target;
		}


		GameObject [] targets = GameObject.FindGameObjectsWithTag("Target");
		// At least one Target-tagged object must exist; with none, indexing the empty array
		// throws.
		return targets[ Random.Range(0, targets.Length) ];
	}
}
