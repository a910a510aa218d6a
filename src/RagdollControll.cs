/*
 * Switches a character between animated and physics-driven states. DisableRagdoll makes child
 * bodies kinematic and turns the Animator on. EnableRagdoll does the reverse but leaves children
 * tagged Arrow as they were.
 */
using UnityEngine;

public class RagdollControll : MonoBehaviour {

	bool isRagdollEnabled;

	void OnEnable()
	{
		// Forcing the flag true makes the next call run its full reset every time the object is
		// enabled.
		isRagdollEnabled = true;
		DisableRagdoll ();
	}

	public void DisableRagdoll()
	{
		if (isRagdollEnabled) {
			foreach (Rigidbody2D rbs in GetComponentsInChildren <Rigidbody2D>()) {
				rbs.isKinematic = true;
			}

			try {
				// Without an Animator this throws; the empty catch lets the rest of the method
				// run.
				GetComponent <Animator> ().enabled = true;
			} catch {
			}

			isRagdollEnabled = false;
		}

		// The root body is also returned by GetComponentsInChildren, so this line overrides the
		// loop for it. The result is a dynamic root with kinematic limbs.
		GetComponent <Rigidbody2D> ().isKinematic = false;
		GetComponent <BoxCollider2D> ().enabled = true;
	}

	public void EnableRagdoll()
	{
		if (!isRagdollEnabled) {
			foreach (Rigidbody2D rbs in GetComponentsInChildren <Rigidbody2D>()) {
				if (rbs.tag != "Arrow")
					rbs.isKinematic = false;
			}

			try {
				GetComponent <Animator> ().enabled = false;
			} catch {
			}

			isRagdollEnabled = true;
		}

		GetComponent <Rigidbody2D> ().isKinematic = true;
		GetComponent <BoxCollider2D> ().enabled = false;
	}
}
