/*
 * Draws the tutorial aiming arc. While the player is alive in tutorial mode, pressing shows the
 * dots, holding places them along a projectile path from the bow's velocity and power, and
 * releasing hides them.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrajectoryScript : MonoBehaviour {
	public List<GameObject> trajectoryPoints;

	// Use this for initialization
	void Start () {
		// Hides the dots at start only if the first entry is assigned.
		if (trajectoryPoints [0] != null) {
			DeactivateDots ();
		}
	}

	public void DeactivateDots () {
		for (int i = 0; i < trajectoryPoints.Count; i++) {
			trajectoryPoints [i].SetActive (false);
		}
	}

	public void ActivateDots () {
		for (int i = 0; i < trajectoryPoints.Count; i++) {
			trajectoryPoints [i].SetActive (true);
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (PlayerControl.isAlive && GameUIControl.isTutorial) {
			if (Input.GetMouseButtonDown (0)) {
				ActivateDots ();
			} else if (Input.GetMouseButton (0)) {
				setTrajectoryPoints (transform.position, ((BowControl.vel / 1.5f) * BowControl.bowPower));
			} else if (Input.GetMouseButtonUp (0)) {
				DeactivateDots ();
			}
		}
	}
	
	private void setTrajectoryPoints (Vector3 pStartPosition, Vector3 pVelocity) {
		// Turns the velocity into a speed and an angle, which are turned back into x and y with
		// cos and sin below.
		float velocity = Mathf.Sqrt ((pVelocity.x * pVelocity.x) + (pVelocity.y * pVelocity.y));
		float angle = Mathf.Rad2Deg * (Mathf.Atan2 (pVelocity.y, pVelocity.x));
		float fTime = 0;

		// The first dot sits at 0.1 s and each later dot 0.1 s after it, so ten dots cover 0.1 to
		// 1.0 s.
		fTime += 0.1f;
		for (int i = 0; i < trajectoryPoints.Count; i++) {
			float dx = velocity * fTime * Mathf.Cos (angle * Mathf.Deg2Rad);
			// This is the usual projectile formula. Example: a speed of 10 straight up at 0.1 s
			// with gravity 9.81 gives dy = 1 - 0.049 = 0.951.
			float dy = velocity * fTime * Mathf.Sin (angle * Mathf.Deg2Rad) - (Physics2D.gravity.magnitude * fTime * fTime / 2.0f);
			Vector3 pos = new Vector3 (pStartPosition.x + dx, pStartPosition.y + dy, 2);
			trajectoryPoints [i].transform.position = pos;
			trajectoryPoints [i].GetComponent<SpriteRenderer> ().enabled = true;

			// Points each dot along the arc: the vertical speed drops by gravity times time, while
			// the horizontal speed stays the same.
			trajectoryPoints [i].transform.eulerAngles = new Vector3 (0, 0, Mathf.Atan2 (pVelocity.y - (Physics.gravity.magnitude) * fTime, pVelocity.x) * Mathf.Rad2Deg);
			fTime += 0.1f;
		}
	}
}
