/*
 * Controls the archer. On start it loads the equipped bow and arrow from PlayerPrefs, sets the
 * sprite, the colours and the damage per shot, and resets health and the health bar. In solo play
 * Update turns mouse press, hold and release into draw, aim and release calls on BowControl; in
 * multiplayer PlayerDragScript calls the three public multiplayer methods instead. TakeDamage
 * lowers health and updates the bar, and on death it enables the ragdoll, reports achievements and
 * the score, and raises OnPlayerDeath for GameUIControl.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PlayerControl : MonoBehaviour
{
	public Gradient healthGrad;

	public BowControl bow;
	public Rigidbody2D bowRB;
	public EdgeCollider2D bowCollider;
	public Transform bowHoldingArm;

	public static bool isAlive;

	public int health;

	/// <summary>
	/// Static and found by name; Unity's == null is true for a destroyed object, so after a scene
	/// reload Start looks it up again.
	/// </summary>
	static GameObject headshotText;

	public static Action OnPlayerDeath;

	public SpriteRenderer fillBar;

	public GameObject shield;

	public Sprite[] bows;

	public Material bowLineMat;
	public Material trailMat;

	public Color[] weaponColors;

	public static int damageToDeal;

	float botScrLimit;
	float topScrLimit;

	int usedBow;
	int usedArrow;

	/// <summary>
	/// didDraw marks a draw in progress. canDraw blocks new draws after a press outside the allowed
	/// band and for 0.5 s after a release.
	/// </summary>
	bool didDraw;
	Vector2 startMousPos;

	bool canDraw;

	public Animator legAnimator;
	public Animator bodyAnimator;

	void Start () 
	{
		if (headshotText == null)
		{
			headshotText = GameObject.Find("PlayerHeadshotText");
		}

		// Draws may start only between 20% and 77% of screen height; on a 1920 px tall screen that
		// is between 384 and 1478.4.
		botScrLimit = Screen.height * 0.2f;
		topScrLimit = Screen.height * 0.77f;

		isAlive = true;
		headshotText.SetActive(false);

		health = 100;
		fillBar.color = Color.green;
		// 0.9677419 is the full-health bar width, and the bar is scaled from it by health / 100.
		fillBar.transform.localScale = new Vector2(0.9677419f, transform.localScale.y);

		shield.SetActive(false);

		usedBow = PlayerPrefs.GetInt("usedBow");
		usedArrow = PlayerPrefs.GetInt("usedArrow");

		bow.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = bows[usedBow];

		if (!GameUIControl.isMultiplayer)
		{
			// Bow index 0 to 4 adds 10 to 30, and arrow index 0 to 4 adds 5 to 25; an index
			// outside that range adds nothing. Example: bow 2 and arrow 3 deal 20 + 20 = 40.
			damageToDeal = 0;

			if (usedBow == 0)
			{
				damageToDeal += 10;
			}
			else if (usedBow == 1)
			{
				damageToDeal += 15;
			}
			else if (usedBow == 2)
			{
				damageToDeal += 20;
			}
			else if (usedBow == 3)
			{
				damageToDeal += 25;
			}
			else if (usedBow == 4)
			{
				damageToDeal += 30;
			}

			if (usedArrow == 0)
			{
				damageToDeal += 5;
			}
			else if (usedArrow == 1)
			{
				damageToDeal += 10;
			}
			else if (usedArrow == 2)
			{
				damageToDeal += 15;
			}
			else if (usedArrow == 3)
			{
				damageToDeal += 20;
			}
			else if (usedArrow == 4)
			{
				damageToDeal += 25;
			}
		}
		else
		{
			// Multiplayer uses a fixed 15 and registers this player with PlayerDragScript so drag
			// events reach it.
			damageToDeal = 15;
			PlayerDragScript.player = this;
		}

		// Both arrays are indexed directly by the stored choice, so each needs an entry for every
		// index in use.
		bowLineMat.color = weaponColors[usedBow];
		trailMat.color = weaponColors[usedArrow];

		canDraw = true;

		legAnimator.enabled = false;
		bodyAnimator.enabled = false;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (isAlive && !GameUIControl.pause && !GameUIControl.isMultiplayer)
		{
			// A press inside the band stores the start point; a press outside disables drawing
			// until the button is released.
			if (Input.GetMouseButtonDown(0) && canDraw)
			{
				if (Input.mousePosition.y > botScrLimit && Input.mousePosition.y < topScrLimit)
				{
					startMousPos = Input.mousePosition;
					canDraw = true;
				}
				else
				{
					canDraw = false;
					didDraw = false;
				}
			}
			else if (Input.GetMouseButton(0))
			{
				// The bow is drawn once the pointer moves more than 50 px from the press point;
				// later frames only aim.
				if (Vector2.Distance(startMousPos, Input.mousePosition) > 50 && !didDraw && canDraw)
				{
					didDraw = true;
					bow.DrawBow(startMousPos);

					if (GameUIControl.isTutorial)
					{
						GameUIControl.ActivateOrDeactivateTutorialMenu(false);
						GameUIControl.ActivateOrDeactivateTutorailDots(true);
					}
				}
				else
				{
					if (didDraw)
					{
						bow.AimBow(Input.mousePosition);
					}
				}
			}
			else if (Input.GetMouseButtonUp(0))
			{
				// A completed draw shoots and allows drawing again after 0.5 s; otherwise the
				// current arrow is removed and drawing is allowed at once.
				if (didDraw)
				{
					bow.ReleseBow();
					Invoke("EnableDraw", 0.5f);

					if (GameUIControl.isTutorial)
					{
						GameUIControl.ActivateOrDeactivateTutorailDots(false);
					}
				}
				else
				{
					bow.DestroyCurrentArrow();
				}

				if (!didDraw)
				{
					canDraw = true;
				}
				didDraw = false;
				startMousPos = Vector2.zero;
			}
		}
		
		// Runs every frame, whatever the input state.
		bow.SetDefaultLineRendPositions();
	}

	public void DrawBowMultiplayer(Vector2 mousePos)
	{
		if (mousePos.y > botScrLimit && mousePos.y < topScrLimit && isAlive && canDraw)
		{
			// canDraw goes false on each multiplayer draw and comes back only 0.5 s after
			// ReleaseBowMultiplayer.
			canDraw = false;
			didDraw = true;
			bow.DrawBow(mousePos);
		}
	}

	public void AimBowMultiplayer(Vector2 mousePos)
	{
		if (didDraw)
		{
			bow.AimBow(mousePos);
		}
	}

	public void ReleaseBowMultiplayer()
	{
		if (didDraw)
		{
			bow.ReleseBow();
		}
		didDraw = false;
		Invoke("EnableDraw", 0.5f);
	}

	void EnableDraw()
	{
		canDraw = true;
	}

	void DisableLegAnimator()
	{
		if (legAnimator != null)
		{
			legAnimator.enabled = false;
		}
	}

	void DisableBodyAnimator()
	{
		if (bodyAnimator != null)
		{
			bodyAnimator.enabled = false;
		}
	}

	public void TakeDamage(Vector2 force, Collider2D hitObject, int _damage)
	{
		if (isAlive)
		{
			if (hitObject.name == "Head")
			{
				// A head hit always deals 100, enough to kill from full health.
				_damage = 100;

				headshotText.transform.position = (Vector2)transform.Find("Head").position + Vector2.up;
				headshotText.SetActive(true);
				headshotText.GetComponent<Animator>().Play("ScaleUp", 0, 0);
			}

			// Hit animations are enabled, restarted from frame 0, and disabled again after 0.5 s.
			if (hitObject.name == "LegB" || hitObject.name == "leg")
			{
				legAnimator.enabled = true;
				legAnimator.Play("legHitAnim", 0, 0);
				Invoke("DisableLegAnimator", 0.5f);
			}

			if (hitObject.name == "Body")
			{
				bodyAnimator.enabled = true;
				bodyAnimator.Play("bodyhitAnim", 0, 0);
				Invoke("DisableBodyAnimator", 0.5f);
			}

			health -= _damage;
			// Example: health 60 gives 0.9677419 * 0.6 = 0.5806. The gradient is sampled at this
			// scale, so full health samples it near 0.968.
			float fillBarSize = 0.9677419f * (health * 0.01f);

			fillBar.transform.localScale = new Vector2(fillBarSize, transform.localScale.y);
			fillBar.color = healthGrad.Evaluate(fillBarSize);

			if (health <= 0)
			{
				bodyAnimator.enabled = false;
				legAnimator.enabled = false;

				fillBar.transform.parent.gameObject.SetActive(false);

				AudioManager.Instance.PlayEnemyKilledSound();
				AudioManager.Instance.PlayGameOverSound();

				GetComponent<RagdollControll>().EnableRagdoll();

				// Achievement calls depend on the equipped bow and arrow and receive the session's
				// score or headshot count.
				if (usedBow == usedArrow)
				{
					if (usedBow == 0)
					{
						PlayServicesScript.IncrementBlueSet10Kills(GameUIControl.score);
					}
					else if (usedBow == 1)
					{
						PlayServicesScript.IncrementPurpleSet15Kills(GameUIControl.score);
					}
					else if (usedBow == 2)
					{
						PlayServicesScript.IncrementGreenSet13Kills(GameUIControl.score);
					}
					else if (usedBow == 3)
					{
						PlayServicesScript.IncrementRedSet20Kills(GameUIControl.score);
					}
					else if (usedBow == 4)
					{
						PlayServicesScript.IncrementYellowSet30Kills(GameUIControl.score);
					}
				}

				if (usedArrow == 2)
				{
					PlayServicesScript.IncrementPurpleArrow20Headshots(GameUIControl.headshotsInSession);
				}

				if (usedBow == 4 && usedArrow == 3)
				{
					PlayServicesScript.IncrementYellowBowRedArrow30Headshots(GameUIControl.headshotsInSession);
				}

				if (GameUIControl.score > 100)
				{
					PlayServicesScript.Kill100EnemiesInOneSession();
				}

				PlayServicesScript.ReportScore(GameUIControl.score);

				// Pushes the child that has the hit collider's name; if that lookup throws, the
				// exception is logged and Body is pushed instead.
				try
				{
					transform.Find(hitObject.name).GetComponent<Rigidbody2D>().AddForce(force, ForceMode2D.Impulse);
				}
				catch (Exception exeption)
				{
					Debug.Log(exeption);
					transform.Find("Body").GetComponent<Rigidbody2D>().AddForce(force, ForceMode2D.Impulse);
				}

				// Raised while isAlive is still true; in solo play GameUIControl shows game over,
				// and in multiplayer it scores for the right side.
				if (OnPlayerDeath != null)
				{
					OnPlayerDeath();
				}

				isAlive = false;
				bowRB.simulated = true;
				bowRB.isKinematic = false;

				bowHoldingArm.SetParent(transform);
			}
		}
	}

	public void ActivateShield()
	{
		shield.SetActive(true);
		// The shield lasts 6 s of scaled time, counted from the newest shield.
		CancelInvoke("DeactivateShield");
		Invoke("DeactivateShield", 6);
	}

	void DeactivateShield()
	{
		shield.SetActive(false);
	}

	/// <summary>
	/// Uses the same bar formula as TakeDamage, for health changed elsewhere such as in
	/// GameUIControl.HealPlayer.
	/// </summary>
	public void RefreshPlayerHealthDisplay()
	{
		float fillBarSize = 0.9677419f * (health * 0.01f);

		fillBar.transform.localScale = new Vector2(fillBarSize, transform.localScale.y);
		fillBar.color = healthGrad.Evaluate(fillBarSize);
	}
}
