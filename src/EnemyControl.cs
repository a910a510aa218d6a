using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using Random = UnityEngine.Random;

/// <summary>
/// The opponent. Takes hits like PlayerControl, falls through RagdollControll and brings the next
/// enemy two seconds later. In one-player mode it draws, aims at the player and releases its
/// EnemyBow or SpearContol on its own; in two-player mode the right-hand player drags its bow.
/// </summary>
public class EnemyControl : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	public static Action OnDeath;

	/// <summary>
	/// Damage of the active enemy's projectiles; multiplayer damage is fixed at 15, as the player's.
	/// </summary>
	public static int damageToDeal;

	static bool frozen;

	public int damage;
	public int health;
	public bool isAlive;

	/// <summary>
	/// The enemy's weapon: a bow, or else a thrower.
	/// </summary>
	public EnemyBow bow;
	public SpearContol spear;

	public PlayerControl player;

	bool dragging;

	/// <summary>
	/// Runs for every round, because the enemy object is disabled and enabled again between rounds.
	/// </summary>
	void OnEnable()
	{
		health = 100;
		isAlive = true;
		dragging = false;
		damageToDeal = GameUIControl.isMultiplayer ? 15 : damage;

		if (GameUIControl.isMultiplayer)
		{
			PlayerControl.OnPlayerDeath += OnPlayerDeath;
		}
		else
		{
			StartCoroutine(Attack());
		}
	}

	void OnDisable()
	{
		PlayerControl.OnPlayerDeath -= OnPlayerDeath;
	}

	public static void FreezeEnemy()
	{
		frozen = true;
	}

	public static void UnfreezeEnemy()
	{
		frozen = false;
	}

	/// <summary>
	/// Pauses, draws, pulls back toward the player for a second and releases, again and again; not
	/// while frozen, in the tutorial, or when either side is dead.
	/// </summary>
	IEnumerator Attack()
	{
		while (isAlive)
		{
			yield return new WaitForSeconds(Random.Range(2f, 4f));

			if (frozen || GameUIControl.isTutorial || !isAlive || !PlayerControl.isAlive)
				continue;

			float pixelsPerUnit = Screen.height / (2 * Camera.main.orthographicSize);
			Vector2 start = new Vector2(Screen.width * 0.8f, Screen.height * 0.5f);
			Vector2 toPlayer = (player.transform.position - transform.position);
			// The pull is the reverse of the throw, with some lift.
			Vector2 pull = -(toPlayer.normalized + Vector2.up * Random.Range(0.2f, 0.6f)) * Random.Range(2.5f, 4f) * pixelsPerUnit;

			Draw(start);

			float pulled = 0;
			while (pulled < 1)
			{
				if (!frozen)
				{
					pulled += Time.deltaTime;
					Aim(start + pull * Mathf.Clamp(pulled, 0, 1));
				}
				yield return null;

				if (!isAlive || !PlayerControl.isAlive)
					yield break;
			}

			Release();
		}
	}

	void Draw(Vector2 point)
	{
		if (bow != null)
			bow.DrawBow(point);
		else
			spear.DrawSpear(point);
	}

	void Aim(Vector2 point)
	{
		if (bow != null)
			bow.AimBow(point);
		else
			spear.AimSpear(point);
	}

	void Release()
	{
		if (bow != null)
			bow.ReleseBow();
		else
			spear.ReleaseSpear();
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		if (GameUIControl.isMultiplayer && isAlive && !dragging)
		{
			dragging = true;
			bow.DrawBow(eventData.position);
		}
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (dragging)
		{
			bow.AimBow(eventData.position);
		}
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		if (dragging && isAlive)
		{
			bow.ReleseBow();
		}
		dragging = false;
	}

	/// <summary>
	/// A hit on the head always deals 100 damage. Hits are counted for the session achievements.
	/// </summary>
	public void TakeDamage(Vector2 force, Collider2D hitObject, int _damage)
	{
		if (!isAlive)
			return;

		if (hitObject.name == "Head")
		{
			_damage = 100;
			EnemyArrowControl.Instance.ShowHeadshotText(hitObject.transform.position);

			GameUIControl.headshotsInSession++;
			PlayServicesScript.IncrementHeadshots();
		}
		else if (hitObject.name == "Body")
		{
			GameUIControl.stomachHitsInSession++;
			if (GameUIControl.stomachHitsInSession == 120)
			{
				PlayServicesScript.Report120StomchHitsInOneSesion();
			}
		}
		else if (hitObject.name == "LegB" || hitObject.name == "leg")
		{
			GameUIControl.legHitsInSession++;
			if (GameUIControl.legHitsInSession == 50)
			{
				PlayServicesScript.Report50LegHitsInOneSesion();
			}
			else if (GameUIControl.legHitsInSession == 100)
			{
				PlayServicesScript.Report100LegHitsInOneSesion();
			}
		}

		health -= _damage;

		if (health <= 0)
		{
			isAlive = false;
			// A kill ends any active freeze.
			frozen = false;

			AudioManager.Instance.PlayEnemyKilledSound();
			GetComponent<RagdollControll>().EnableRagdoll();

			Rigidbody2D limb = hitObject.GetComponent<Rigidbody2D>();
			if (limb != null)
			{
				limb.AddForce(force, ForceMode2D.Impulse);
			}

			if (OnDeath != null)
			{
				OnDeath();
			}

			if (GameUIControl.isTutorial)
			{
				GameUIControl.StopTutorial();
			}

			Invoke("NextRound", 2f);
		}
	}

	/// <summary>
	/// One-player mode brings the next enemy object in the scene, so every weapon comes up in turn;
	/// in two-player mode the same enemy stands again.
	/// </summary>
	void NextRound()
	{
		Transform enemies = transform.parent;
		Transform next = GameUIControl.isMultiplayer ? transform : enemies.GetChild((transform.GetSiblingIndex() + 1) % enemies.childCount);

		gameObject.SetActive(false);
		next.gameObject.SetActive(true);
	}

	void OnPlayerDeath()
	{
		Invoke("StandPlayer", 2f);
	}

	/// <summary>
	/// Two-player mode: the fallen left-hand player stands again for the next exchange.
	/// </summary>
	void StandPlayer()
	{
		player.health = 100;
		player.RefreshPlayerHealthDisplay();
		player.fillBar.transform.parent.gameObject.SetActive(true);
		player.GetComponent<RagdollControll>().DisableRagdoll();
		player.bowRB.simulated = false;
		player.bowRB.isKinematic = true;
		PlayerControl.isAlive = true;
	}
}
