/*
 * Aims and throws a hand-held projectile from drag input. DrawSpear records the press point and
 * lowers animator layer 1. AimSpear turns toward the drag and keeps any held projectile at
 * spearPos, and ReleaseSpear launches it. A projectile is created only when LerpLayerWeight
 * reaches weight 0, from the prefab EnemyArrowControl returns for the first set workWith flag.
 * DropSpear is subscribed to EnemyControl.OnDeath in Start and removed in OnDisable.
 */
using UnityEngine;
using System.Collections;

public class SpearContol : MonoBehaviour
{
	public Animator charAnimator;
	public bool workWithAxe;
	public bool workWithKnives;
	public bool workWithBombs;
	public bool workWithShuriken;
	public bool workWithMace;

	ArrowScript spear;
	Vector2 startPos;
	Vector2 currentPos;
	float angle;
	bool hasSpear;
	Camera cam;
	public Transform spearPos;
	float currentWeight;

	void Start()
	{
		cam = Camera.main;
		charAnimator.SetLayerWeight (1, 1f);
		EnemyControl.OnDeath += DropSpear;
	}

	public void DrawSpear (Vector2 _mousePos) 
	{ 
		angle = transform.eulerAngles.z;
		startPos = cam.ScreenToWorldPoint(_mousePos); 
		StartCoroutine (LerpLayerWeight (0));
	}

	public void AimSpear (Vector2 _mousePos) 
	{
		currentPos = cam.ScreenToWorldPoint (_mousePos);
		// dir works out to current minus start, so dragging from (0,0) to (2,2) gives dir (2,2)
		// and an angle of 45 degrees, facing the drag.
		Vector2 dir = -(GetForceFrom (startPos, currentPos));
		angle = Mathf.Atan2(dir.y ,dir.x) * Mathf.Rad2Deg;
		transform.eulerAngles = new Vector3 (0, 0, angle);
		if (hasSpear) 
		{
			spear.RotateWithBow (transform.eulerAngles);
			spear.transform.position = spearPos.position;
		}
	}
	public void ReleaseSpear () 
	{ 
		// Launch force is the reverse of the drag times 5: start (0,0) and current (-1,-2) give
		// (5,10).
		spear.Shoot (((startPos - currentPos) * 5));
		spear = null;
		StartCoroutine (LerpLayerWeight (1));
		startPos = Vector2.zero; 
		hasSpear = false;
	}

	IEnumerator LerpLayerWeight (float weight)
	{
		currentWeight = charAnimator.GetLayerWeight (1);
		// The weight moves 15 per second, so going from 1 to 0 takes about 1/15 s; MoveTowards
		// lands exactly on the target, which lets the != test end the loop.
		while (currentWeight != weight) {
			currentWeight = Mathf.MoveTowards (currentWeight, weight , Time.deltaTime * 15);
			charAnimator.SetLayerWeight (1, currentWeight);
			yield return new WaitForEndOfFrame ();
		}

		// Only the lowering run (target 0) spawns a projectile; raising back to 1 after a release
		// spawns nothing.
		if (currentWeight == 0) {
			if (workWithAxe) {
				spear = Instantiate (EnemyArrowControl.Instance.GetAxe (), spearPos.position, Quaternion.Euler (transform.eulerAngles)).GetComponent<ArrowScript> ();
				spear.name = "Axe";
			} else if (workWithKnives) {
				spear = Instantiate (EnemyArrowControl.Instance.GetKnife (), spearPos.position, Quaternion.Euler (transform.eulerAngles)).GetComponent<ArrowScript> ();
				spear.name = "Knife";
			} else if (workWithBombs) {
				spear = Instantiate (EnemyArrowControl.Instance.GetBomb (), spearPos.position, Quaternion.Euler (transform.eulerAngles)).GetComponent<ArrowScript> ();
				spear.name = "Bomb";
			} else if (workWithShuriken) {
				spear = Instantiate (EnemyArrowControl.Instance.GetShuriken (), spearPos.position, Quaternion.Euler (transform.eulerAngles)).GetComponent<ArrowScript> ();
				spear.name = "Shuriken";
			} else if (workWithMace) {
				spear = Instantiate (EnemyArrowControl.Instance.GetMace (), spearPos.position, Quaternion.Euler (transform.eulerAngles)).GetComponent<ArrowScript> ();
				spear.name = "Mace";
			} else {
				spear = Instantiate (EnemyArrowControl.Instance.GetSpear (), spearPos.position, Quaternion.Euler (transform.eulerAngles)).GetComponent<ArrowScript> ();
				spear.name = "Spear";
			}
		
			spear.Init ();
			spear.gameObject.SetActive (true);
			hasSpear = true;
		}
	}

	Vector2 GetForceFrom(Vector3 fromPos, Vector3 toPos)
	{
		return fromPos - toPos;
	}

	public void DropSpear()
	{
		// Runs on every EnemyControl.OnDeath, but only acts while a projectile is held; any
		// exception from it is caught and ignored.
		if (hasSpear) {
			try {
				spear.DropArrow ();
				spear.GetComponent<BoxCollider2D> ().enabled = true;
			} catch {
			}
		}
	}

	void OnDisable()
	{
		EnemyControl.OnDeath -= DropSpear;
	}
}
