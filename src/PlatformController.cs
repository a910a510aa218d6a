using UnityEngine;

/// <summary>
/// Moves the platform between y 1.1 and y -4, switching direction when it passes -2.5 or reaches
/// 1.1, and optionally spins it.
/// </summary>
public class PlatformController : MonoBehaviour 
{
	Vector2 upPos;
	Vector2 downPos;
	public bool gotDown;

	Rigidbody2D thisRb;
	public float speed;

	public bool rotate;
	public float angle;

	public bool move;

	void Awake()
	{
		upPos = new Vector2(transform.position.x, 1.1f);
		downPos = new Vector2(transform.position.x, -4);
		thisRb = GetComponent<Rigidbody2D>();
	}

	void FixedUpdate () 
	{
		if (move)
		{
			if (!gotDown)
			{
				thisRb.MovePosition(Vector2.MoveTowards(transform.position, downPos, speed * Time.deltaTime));
				if (transform.position.y <= -2.5f)
				{
					gotDown = true;
				}
			}
			else
			{
				thisRb.MovePosition(Vector2.MoveTowards(transform.position, upPos, speed * Time.deltaTime));
				if (transform.position.y >= 1.1f)
				{
					gotDown = false;
				}
			}
		}

		if (rotate)
		{
			// Rotation advances by angle every physics step, so the spin speed depends on the
			// fixed timestep.
			thisRb.MoveRotation(thisRb.rotation + angle);
		}
	}
}
