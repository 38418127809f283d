/*
 * Holding the left mouse button aims the crossbow. It charges the shot, turns the abdomen bone
 * with mouse motion, shows the line renderer and stretches it toward the raycast hit. Releasing
 * the button fires the loaded arrow, and the right button loads a new arrow once the previous one
 * has been fired. While an arrow's rigidbody is known, FixedUpdate pitches that arrow along its
 * velocity. EvtAimingReady disables the animator, so the aiming pose holds until release enables
 * it again.
 */
using UnityEngine;

public class ShootArrow : MonoBehaviour {

	public float force;
	public GameObject arrow;
	public Animator animator;
	public Camera fpsCamera;
	public Camera isoCamera;
	public Transform victoria;
	public Transform victoriaAbdomen;
	LineRenderer lineRenderer;
	public GameObject currArrow;
	Rigidbody currArrowRB;
	Vector3 oldPos;
	bool hasFired;
	void Start () {
		print ("still active");
		// Starting as fired lets the first right-click load an arrow and keeps a release from
		// shooting when nothing is loaded.
		hasFired = true;
		lineRenderer = GetComponent<LineRenderer>();
		lineRenderer.enabled = false;
	}

	void Update () {
		if (Input.GetMouseButton (0)) {
			lineRenderer.enabled = true;
			animator.SetBool ("isAiming", true);

			// Force grows by 20 per second and is capped at 35, which is reached after 1.75
			// seconds of holding.
			force += Time.deltaTime*20;
			if (force > 35) force = 35;

			victoriaAbdomen.Rotate (Vector3.up * Input.GetAxis ("Mouse X"));
			victoriaAbdomen.Rotate (Vector3.left * Input.GetAxis ("Mouse Y"));

			Ray ray = new Ray(transform.position, transform.forward);
			RaycastHit rayHit;


			if (Physics.Raycast(ray, out rayHit, 100)) {
				// The end point is local to this transform: slightly raised, and along z at the
				// hit distance divided by 1.88.
				Vector3 hitPosition = new Vector3(0,0.03f,(rayHit.point - transform.position).magnitude/1.88f);
				lineRenderer.SetPosition(1, hitPosition);
			}
		}

		// Only Shoot and LoadArrow reset force, so this block repeats every frame after release
		// when no arrow is loaded.
		if (!Input.GetMouseButton (0) && force > 0) {
			if (currArrow != null && !hasFired) {
				Shoot ();
			}
			animator.enabled = true;
			animator.SetBool ("isAiming", false);
			lineRenderer.enabled = false;
		}

		if (Input.GetMouseButton (1) && hasFired) {
			LoadArrow ();
		}
	}

	public void EvtAimingReady () {
		print ("aiming ready");
		animator.enabled = false;
	}

	void FixedUpdate () {
		if (currArrowRB != null) {
			Vector3 vel = currArrowRB.velocity;
			// Pitch comes only from the y and z velocity. For example, straight down (0,-1,0)
			// gives 180, so x becomes 360. Below a speed of 0.01 the last orientation is kept.
			float angle = Mathf.Atan2(vel.z, vel.y) * Mathf.Rad2Deg;
			if (vel.magnitude > 0.01f) {
				currArrow.transform.eulerAngles = new Vector3 (180+angle, currArrow.transform.eulerAngles.y, currArrow.transform.eulerAngles.z);
					
			}

		}
	}


	void LoadArrow () {
		GetComponent <Animation>().CrossFade ("ArmatureAction_001");
		hasFired = false;
		// The new arrow is parented to this transform at a fixed local pose, so it follows the bow
		// until Shoot unparents it.
		currArrow = (GameObject)Instantiate(arrow);
		currArrow.transform.parent = gameObject.transform;
		currArrow.transform.localPosition = new Vector3(0, 0.033f, 0.13f);
		currArrow.transform.localRotation =  Quaternion.Euler(new Vector3(270, 0, 0));
		currArrow.transform.localScale = new Vector3 (5, 1, 5);
		currArrowRB = currArrow.GetComponent <Rigidbody>();
		force = 0;
	}

	void Shoot () {

		GetComponent <Animation>().CrossFade ("ArmatureAction_002");
		GetComponent <Animation>().PlayQueued ("Animation1");
		currArrow.transform.parent = null;
		hasFired = true;
		currArrowRB.useGravity = true;
		// The impulse acts along the arrow's negative up axis and scales with the charged force,
		// up to 35.
		currArrowRB.AddForce((currArrow.transform.up * -force), ForceMode.Impulse);
		force = 0;

	}

}
