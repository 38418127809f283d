/*
 * Each spawner spawns a random zombie prefab at its own position and rotation every 6 to 8 seconds
 * by default. It sets the zombie's ZombieState and matching animator flags. respawnTargetSec
 * starts at zero, so the first zombie appears on the first frame.
 */
using UnityEngine;

public enum ZombieState {isWalking, isAttacking, isCrawling}

public class SpawnController : MonoBehaviour {

	public GameObject [] zombies;
	public ZombieState spawnState;
	Transform spawnPoint;
	float respawnTargetSec;
	public float minSpawnTimeSeconds = 6.0f;
	public float maxSpawnTimeSeconds = 8.0f;
	void Start () {

		spawnPoint = transform;
	}

	void Update () 
	{
		respawnTargetSec -= Time.deltaTime;
		if (respawnTargetSec <= 0.0f)
		{
			respawnTargetSec = Random.Range(minSpawnTimeSeconds, maxSpawnTimeSeconds);
			RespawnNewZombie(spawnPoint, spawnState);
		}
	}

	public void RespawnNewZombie(Transform respawnPos, ZombieState enemyState)
	{
		// The integer Range excludes its upper bound, so every prefab index can be chosen.
		int r = Random.Range (0, zombies.Length);
		GameObject zombie = (GameObject)Instantiate(zombies[r], transform.position, transform.rotation);
		zombie.GetComponent<ZombieController>().zombieState = enemyState;
		// For the attacking state, both flags are set to false.
		zombie.GetComponent <Animator>().SetBool ("isCrawling", enemyState == ZombieState.isCrawling ? true : false);
		zombie.GetComponent <Animator>().SetBool ("isWalking", enemyState == ZombieState.isWalking ? true : false);
	}
}
