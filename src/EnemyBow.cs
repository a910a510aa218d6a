/*
 * Mirrors the player bow for the opponent, which faces left. DrawBow spawns an enemy arrow at the
 * finger, AimBow turns the bow along the drag direction, and ReleseBow fires. In multiplayer it
 * shows a shared drag marker named "SecondAim" and applies a minimum force and a leftward-only
 * rule; otherwise it fires the raw drag vector times 3. DrawBow has to run before the other two,
 * which use its arrow and start point.
 */
using UnityEngine;
using Vector2 = UnityEngine.Vector2;
using Vector3 = UnityEngine.Vector3;

public class EnemyBow : MonoBehaviour
{
	private Camera cam;

	//transforms
	public Transform arrowSpawnPoint;
	public Transform[] lineRendPositions;

	private LineRenderer lineRend;

	public Animator charAnimator;
	public Transform armHolder;
	public GameObject arrowPrefab;

	private static GameObject dragAim;
	private static LineRenderer dragLine;

	private Vector2 startPos;
	private Vector2 currentPos;
	private float angle;

	private ArrowScript arrow;
	
	private bool hasArrow;

	private Vector3 midLinePoint;
	private float distance;
	public Transform finger;

	private void OnEnable()
	{
		cam = Camera.main;
		lineRend = GetComponent<LineRenderer>();
		lineRend.SetPosition(0, lineRendPositions[0].position);
		lineRend.SetPosition(1, lineRendPositions[1].position);
		lineRend.SetPosition(2, lineRendPositions[2].position);

		// Subscribed on every enable and removed in OnDisable, so a disabled bow no longer reacts
		// to enemy deaths.
		EnemyControl.OnDeath += DropArrow;
	
		if (dragAim == null)
		{
			dragAim = GameObject.Find("SecondAim");
			dragLine = dragAim.GetComponent<LineRenderer>();
		}
		dragAim.SetActive(false);

	}

	public void DrawBow(Vector2 _mousePos)
	{
		startPos = cam.ScreenToWorldPoint(_mousePos);
	
		if (GameUIControl.isMultiplayer)
		{
			dragAim.transform.position = startPos;
	
			dragLine.SetPosition(0, startPos);
			dragLine.SetPosition(1, startPos);
			
			dragAim.SetActive(true);
		}

		arrow = Instantiate(EnemyArrowControl.Instance.GetArrow(), finger.position,
			Quaternion.Euler(transform.eulerAngles)).GetComponent<ArrowScript>();
		
		arrow.name = "Arrow";

		angle = transform.eulerAngles.z;

		SetLineRendPositionsAndOffsetArrow(Vector3.zero);

		arrow.Init();
		arrow.gameObject.SetActive(true);

		hasArrow = true;
		AudioManager.Instance.PlayDrawBowSound();
	}

	public void AimBow(Vector2 _mousePos)
	{
		currentPos = cam.ScreenToWorldPoint(_mousePos);

		// The sign is flipped from the player bow, so the angle follows the drag direction itself:
		// start (0,0) and current (1,-1) give vel (1,-1) and -45 degrees.
		var vel = -(GetForceFrom(startPos, currentPos));

		angle = Mathf.Atan2(vel.y, vel.x) * Mathf.Rad2Deg;

		if (GameUIControl.isMultiplayer)
		{
			// The angle is clamped to -90..45 only in multiplayer; otherwise any angle passes.
			angle = Mathf.Clamp(angle, -90, 45);
			dragLine.SetPosition(1,currentPos);
		}

		transform.eulerAngles = new Vector3(0, 0, angle);

		arrow.RotateWithBow(transform.eulerAngles);

		SetLineRendPositionsAndOffsetArrow(vel);

		armHolder.eulerAngles = transform.eulerAngles;
	}

	public void ReleseBow()
	{
		SetLineRendPositionsAndOffsetArrow(Vector3.zero);

		if (GameUIControl.isMultiplayer)
		{
			ShootArrow((startPos - currentPos) * 5f);
			dragLine.SetPosition(1, startPos);
			dragAim.SetActive(false);
		}
		else
		{
			// Outside multiplayer, no minimum length or direction rule is applied and no fire
			// sound is played here.
			arrow.Shoot((startPos - currentPos) * 3f);
		}

		charAnimator.SetLayerWeight(1, 0);
		startPos = Vector2.zero;

		lineRend.SetPosition(1, lineRendPositions[1].position);

		hasArrow = false;
	}

	private void ShootArrow(Vector2 force)
	{
		// Outside the tutorial, a force shorter than 20 is scaled to length 20 and keeps its
		// direction: force (0,-10) becomes (0,-20).
		if (force.magnitude < 20f && !GameUIControl.isTutorial)
		{
			var unitVector = force.normalized;
		
			force = unitVector * 20f;
		}

		// Zeroing a positive x keeps every multiplayer shot heading left.
		if (force.x > 0)
		{
			force.x = 0;
		}
		
		AudioManager.Instance.PlayFireArrowSound();
		
		arrow.Shoot(force);
	}

	public void SetDefaultLineRendPositions()
	{
		// Any exception while resetting the string is caught and ignored, so a call made before
		// OnEnable has cached the renderer does nothing.
		try
		{
			lineRend.SetPosition(0, lineRendPositions[0].position);

			lineRend.SetPosition(1, lineRendPositions[1].position);

			lineRend.SetPosition(2, lineRendPositions[2].position);
		}
		catch
		{

		}
	}

	private void SetLineRendPositionsAndOffsetArrow(Vector3 midOffset)
	{
		midLinePoint = lineRendPositions[1].position - (midOffset * 0.1f);
		distance = Vector2.Distance(arrowSpawnPoint.position, midLinePoint);

		lineRend.SetPosition(0, lineRendPositions[0].position);

		charAnimator.SetLayerWeight(1, distance / 1.6f);

		lineRend.SetPosition(1, finger.position);

		if (arrow != null)
		{
			arrow.transform.position = finger.position;
		}
		lineRend.SetPosition(2, lineRendPositions[2].position);
	}

	private Vector2 GetForceFrom(Vector3 fromPos, Vector3 toPos)
	{
		return fromPos - toPos;
	}
	
	private void DropArrow()
	{
		if (hasArrow) 
		{
			arrow.DropArrow();
		}	
	}

	private void OnDisable()
	{
		EnemyControl.OnDeath -= DropArrow;
	}
}
