/*
 * Poses and launches a pooled ragdoll for a dead character. ActivateRagdoll records the starting
 * pose once, recolours the mesh, turns the body parts into colliding rigidbodies, copies the
 * character's body-part transforms onto them by index and sets their velocities. After 2 s the
 * parts freeze and the metarig is hidden. ResetRagdoll puts the recorded pose back.
 */
using UnityEngine;

public class RagdollController : MonoBehaviour {
	public Renderer mesh;
	public GameObject metarig;
	/// <summary>
	/// Must line up, index by index, with the character's bodyParts array passed to
	/// ActivateRagdoll, which must be at least as long.
	/// </summary>
	public GameObject[] bodyParts;
	private bool ragdollInit;
	private Vector3 startPosition;
	private Quaternion startRotation;
	private Vector3[] bodyPartPositions;
	private Quaternion[] bodyPartRotations;

	void Start() {
		InitializeRagdoll();
	}

	public void ActivateRagdoll(Color newRagdollColor, GameObject[] newBodyParts, Vector3 newBodyPartVelocity) {
		InitializeRagdoll();

		mesh.material.color = newRagdollColor;
		ActivateRagdollPhysics();

		for (int i = 0; i < bodyParts.Length; i++) {
			bodyParts[i].transform.position = newBodyParts[i].transform.position;
			bodyParts[i].transform.rotation = newBodyParts[i].transform.rotation;

			// Parts 5 and 6 take the full impact velocity and the rest take half: with (8, 0, 0),
			// those two move at 8 and the others at 4.
			if (i == 5 || i == 6) {
				bodyParts[i].GetComponent<Rigidbody>().velocity = newBodyPartVelocity; 
			} else {
				bodyParts[i].GetComponent<Rigidbody>().velocity =  newBodyPartVelocity / 2f;
			}
		}

		// Physics runs for 2 s, then DeactivateRagdollPhysics freezes the parts where they lie.
		Invoke("DeactivateRagdollPhysics", 2f);
	}

	private void DeactivateRagdollPhysics() {
		CancelInvoke("DeactivateRagdollPhysics");

		for (int i = 0; i < bodyParts.Length; i++) {
			bodyParts[i].GetComponent<Collider>().enabled = false;
			bodyParts[i].GetComponent<Rigidbody>().isKinematic = true;
			bodyParts[i].GetComponent<Rigidbody>().useGravity = false;
			bodyParts[i].GetComponent<Rigidbody>().detectCollisions = false;
			bodyParts[i].GetComponent<Rigidbody>().velocity = Vector3.zero;
		}
		metarig.gameObject.SetActive(false);
	}

	private void InitializeRagdoll() {
		// Records the pose from the first initialization, which ResetRagdoll later restores.
		if (!ragdollInit) {
			ragdollInit = true;
			startPosition = transform.position;
			startRotation = transform.rotation;
			bodyPartPositions = new Vector3[bodyParts.Length]; 
			bodyPartRotations = new Quaternion[bodyParts.Length];
			
			for (int i = 0; i < bodyParts.Length; i++) {
				bodyPartPositions[i] = bodyParts[i].transform.position; 
				bodyPartRotations[i] = bodyParts[i].transform.rotation;
			}
		}
	}

	private void ActivateRagdollPhysics() {
		metarig.gameObject.SetActive(true);
		for (int i = 0; i < bodyParts.Length; i++) {
			bodyParts[i].GetComponent<Collider>().enabled = true;
			// Triggers become solid colliders, so the parts land on the level.
			bodyParts[i].GetComponent<Collider>().isTrigger = false;
			bodyParts[i].GetComponent<Rigidbody>().isKinematic = false;
			bodyParts[i].GetComponent<Rigidbody>().useGravity = true;
			bodyParts[i].GetComponent<Rigidbody>().detectCollisions = true;
		}
	}

	private void ResetRagdoll() {
		// Cancelling first stops a pending freeze from firing after the reset.
		CancelInvoke();
		
		InitializeRagdoll();
		transform.position = startPosition;
		transform.rotation = startRotation;
		DeactivateRagdollPhysics();

		for (int i = 0; i < bodyParts.Length; i++) {
			bodyParts[i].transform.position = bodyPartPositions[i];
			bodyParts[i].transform.rotation = bodyPartRotations[i];
		}
	}

	void OnDisable() {
		CancelInvoke();
	}

	void OnDestroy() {
		CancelInvoke();
	}
}
