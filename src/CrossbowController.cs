using UnityEngine;

/// <summary>
/// Victoria's crossbow: a quiver that counts the arrows of each type, the arrow on the bow and the
/// aiming laser.
/// </summary>
public class CrossbowController : MonoBehaviour {

	public CrossbowState crossbowState;
	// Indexed by ArrowType: normal, explosive, noise.
	public GameObject[] arrowPrefabs;
	public int[] arrowCount;
	public int[] maxArrowCount;
	public float force = 20;
	public LineRenderer laser;
	private ArrowType arrowType;
	private GameObject loadedArrow;

	public void SetArrowType (ArrowType type) {
		arrowType = type;
	}

	public void SwitchLaser (bool on) {
		laser.enabled = on;
	}

	public void Load () {
		if (arrowCount[(int)arrowType] == 0) return;
		arrowCount[(int)arrowType]--;
		loadedArrow = (GameObject)Instantiate (arrowPrefabs[(int)arrowType]);
		loadedArrow.transform.parent = transform;
		loadedArrow.transform.localPosition = Vector3.zero;
		loadedArrow.transform.localRotation = Quaternion.identity;
		loadedArrow.GetComponent<Rigidbody>().isKinematic = true;
		loadedArrow.GetComponent<ArrowController>().arrowState = ArrowState.isOnBow;
		crossbowState = CrossbowState.isLoaded;
	}

	public void Shoot () {
		Rigidbody rb = loadedArrow.GetComponent<Rigidbody>();
		loadedArrow.transform.parent = null;
		rb.isKinematic = false;
		rb.useGravity = true;
		rb.AddForce (transform.forward * force, ForceMode.Impulse);
		loadedArrow.GetComponent<ArrowController>().arrowState = ArrowState.isFlying;
		loadedArrow = null;
		crossbowState = CrossbowState.isEmpty;
	}

	public void Unload () {
		arrowCount[(int)loadedArrow.GetComponent<ArrowController>().arrowType]++;
		Destroy (loadedArrow);
		loadedArrow = null;
		crossbowState = CrossbowState.isEmpty;
	}

	/// <summary>
	/// Takes a picked-up arrow back into the quiver of its type.
	/// </summary>
	public void Stash (GameObject arrow) {
		arrowCount[(int)arrow.GetComponent<ArrowController>().arrowType]++;
		Destroy (arrow);
	}

	public bool CraftArrow (ArrowType type) {
		if (arrowCount[(int)type] >= maxArrowCount[(int)type]) return false;
		arrowCount[(int)type]++;
		return true;
	}
}
