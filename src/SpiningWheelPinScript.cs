/*
 * Plays the spin sound when a collider stops touching the pin, but not twice in a row for the same
 * collider name.
 */
using UnityEngine;

public class SpiningWheelPinScript : MonoBehaviour {

	string collName;

	void OnCollisionExit2D (Collision2D coll) {
		if (collName != coll.collider.name) {
			collName = coll.collider.name;
			AudioManager.Instance.PlaySpinSound ();
		}
	}
}
