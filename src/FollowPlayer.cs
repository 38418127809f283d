using UnityEngine;

/// <summary>
/// Keeps the camera at its starting offset to the player.
/// </summary>
public class FollowPlayer : MonoBehaviour {

	public Transform player;
	private Vector3 offset;

	void Start () {
		offset = transform.position - player.position;
	}

	void LateUpdate () {
		transform.position = player.position + offset;
	}
}
