/*
 * Drives the player's bow from touch input. DrawBow spawns an arrow at the finger and shows the
 * drag marker. AimBow turns the bow, arm and arrow along the drag vector. ReleseBow fires along
 * that vector. AimBow and ReleseBow use the arrow and start point that DrawBow sets, so it must
 * run first. The drag marker and its line are static, so every instance shares the one scene
 * object named "Aim".
 */
using UnityEngine;
using Vector2 = UnityEngine.Vector2;
using Vector3 = UnityEngine.Vector3;

public class BowControl : MonoBehaviour
{
	private Camera cam;

	//transforms
	public Transform arrowSpawnPoint;
	public Transform[] lineRendPositions;

	private LineRenderer lineRend;

	public Animator charAnimator;
	public Transform armHolder;

	private static GameObject dragAim;
	private static LineRenderer dragLine;

	public GameObject arrowPrefab;

	private ArrowScript newArrow;

	public Sprite[] arrowsSprites;

	private int usedArrow;

	public static float bowPower;

	private Vector2 startPos;
	private Vector2 currentPos;
	private float angle;

	private bool hasArrow;

	public static Vector3 vel;

	private Vector3 midLinePoint;
	private float distance;
	public Transform finger;
	private void Start()
	{
		cam = Camera.main;
		lineRend = GetComponent<LineRenderer>();
		lineRend.SetPosition(0, lineRendPositions[0].position);
		lineRend.SetPosition(1, lineRendPositions[1].position);
		lineRend.SetPosition(2, lineRendPositions[2].position);
		
		if (dragAim == null)
		{
			// GameObject.Find only sees active objects, so the marker must be active when the
			// first bow starts; it is hidden right after.
			dragAim = GameObject.Find("Aim");
			dragLine = dragAim.GetComponent<LineRenderer>();
		}
		dragAim.SetActive(false);

		PlayerControl.OnPlayerDeath += DropArrow;

		usedArrow = PlayerPrefs.GetInt("usedArrow");
		// Each bow level adds 0.5: usedBow 0 gives 3.0 and usedBow 2 gives 4.0.
		bowPower = 2.5f + (PlayerPrefs.GetInt("usedBow") + 1) * 0.5f;
	}


	public void DrawBow(Vector2 _mousePos)
	{
		newArrow =
			Instantiate(arrowPrefab, finger.position, Quaternion.Euler(transform.eulerAngles)).GetComponent<ArrowScript>();

		newArrow.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = arrowsSprites[usedArrow];

		newArrow.name = "Arrow";

		angle = transform.eulerAngles.z;

		SetLineRendPositionsAndOffsetArrow(Vector3.zero);

		newArrow.Init();
		newArrow.gameObject.SetActive(true);

		startPos = cam.ScreenToWorldPoint(_mousePos);
		dragAim.transform.position = startPos;
	
		dragLine.SetPosition(0, startPos);
		dragLine.SetPosition(1, startPos);
		
		dragAim.SetActive(true);

		hasArrow = true;
		AudioManager.Instance.PlayDrawBowSound();
	}

	public void AimBow(Vector2 _mousePos)
	{
		currentPos = cam.ScreenToWorldPoint(_mousePos);
		
		vel = GetForceFrom(startPos, currentPos);

		// Dragging back and down aims up and right. Start (0,0) and current (-3,-3) give vel (3,3)
		// and 45 degrees, which is inside the -45 to 90 clamp.
		angle = Mathf.Atan2(vel.y, vel.x) * Mathf.Rad2Deg;

		angle = Mathf.Clamp(angle, -45, 90);

		transform.eulerAngles = new Vector3(0, 0, angle);

		newArrow.RotateWithBow(transform.eulerAngles);

		SetLineRendPositionsAndOffsetArrow(vel);

		armHolder.eulerAngles = transform.eulerAngles;

		dragLine.SetPosition(1,currentPos);
	}

	public void DestroyCurrentArrow()
	{
		if (newArrow != null && hasArrow)
		{
			Destroy(newArrow.gameObject);
			hasArrow = false;
		}
	}
	public void ReleseBow()
	{
		SetLineRendPositionsAndOffsetArrow(Vector3.zero);
		
		// The force is the same drag vector used for aiming; multiplayer uses a fixed factor of 3
		// instead of the saved bow power.
		if(!GameUIControl.isMultiplayer)
			ShootArrow((startPos - currentPos) * bowPower);
		else
		{
			ShootArrow((startPos - currentPos) *3f);
		}

		charAnimator.SetLayerWeight(1, 0);
		startPos = Vector2.zero;

		lineRend.SetPosition(1, lineRendPositions[1].position);
		
		dragLine.SetPosition(1, startPos);
		dragAim.SetActive(false);
		hasArrow = false;
	}

	public void SetDefaultLineRendPositions()
	{
		lineRend.SetPosition(0, lineRendPositions[0].position);
		lineRend.SetPosition(1, lineRendPositions[1].position);
		lineRend.SetPosition(2, lineRendPositions[2].position);
	}
	private void ShootArrow(Vector2 force)
	{
		// Outside the tutorial, short drags are stretched to length 20 and keep their direction:
		// force (6,8) has length 10 and becomes (12,16).
		if (force.magnitude < 20f && !GameUIControl.isTutorial)
		{
			var unitVector = force.normalized;
		
			force = unitVector * 20f;
		}

		// Zeroing a negative x means the arrow never flies toward the left.
		if (force.x < 0)
		{
			force.x = 0;
		}
		
		AudioManager.Instance.PlayFireArrowSound();
		
		newArrow.Shoot(force);
	}

	private void SetLineRendPositionsAndOffsetArrow(Vector3 midOffset)
	{
		// Pulling back moves this point away from the spawn point. The distance divided by 1.6
		// sets the draw layer weight, so a distance of 0.8 gives 0.5.
		midLinePoint = lineRendPositions[1].position - (midOffset * 0.1f);
		distance = Vector2.Distance(arrowSpawnPoint.position, midLinePoint);

		lineRend.SetPosition(0, lineRendPositions[0].position);

		charAnimator.SetLayerWeight(1, distance / 1.6f);

		// The string's middle vertex and the arrow both follow the finger transform, which the
		// animation moves.
		lineRend.SetPosition(1, finger.position);

		if (newArrow != null)
		{
			newArrow.transform.position = finger.position;
		}
		
		lineRend.SetPosition(2, lineRendPositions[2].position);
	}

	private Vector2 GetForceFrom(Vector3 fromPos, Vector3 toPos)
	{
		return fromPos - toPos;
	}
	
	private void DropArrow()
	{
		// Only an arrow still on the string is dropped when the player dies.
		if(hasArrow)
			newArrow.DropArrow();
	}
	
	private void OnDisable()
	{
		PlayerControl.OnPlayerDeath -= DropArrow;
	}
}
