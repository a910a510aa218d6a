using UnityEngine;

/// <summary>
/// Projectile on every arrow and thrown-weapon prefab: held on the string until shot, then it stops
/// in the first thing it meets and hands a limb hit to that limb's character.
/// </summary>
public class ArrowScript : MonoBehaviour
{
	/// <summary>
	/// Set on the player's prefab, so its hits deal PlayerControl.damageToDeal; the enemy's
	/// projectiles deal EnemyControl.damageToDeal.
	/// </summary>
	public bool isPlayerArrow;

	Rigidbody2D rb;
	BoxCollider2D boxCollider;
	bool stuck;

	public void Init()
	{
		rb = GetComponent<Rigidbody2D>();
		boxCollider = GetComponent<BoxCollider2D>();

		// Held on the string: it neither falls nor hits anything until it is shot.
		rb.isKinematic = true;
		boxCollider.enabled = false;
	}

	public void RotateWithBow(Vector3 euler)
	{
		transform.eulerAngles = euler;
	}

	public void Shoot(Vector2 force)
	{
		rb.isKinematic = false;
		boxCollider.enabled = true;
		rb.AddForce(force, ForceMode2D.Impulse);
	}

	/// <summary>
	/// Lets a projectile that was never shot fall when its shooter dies; its collider stays off.
	/// </summary>
	public void DropArrow()
	{
		rb.isKinematic = false;
	}

	void OnCollisionEnter2D(Collision2D coll)
	{
		if (stuck || !boxCollider.enabled)
			return;

		Collider2D other = coll.collider;

		// The player's projectile grants a pickup and flies on.
		if (isPlayerArrow && Collect(other.gameObject))
			return;

		Vector2 force = rb.velocity;
		Transform character = other.transform.parent;

		// Stays stuck in what it hit; RagdollControll leaves bodies tagged Arrow kinematic.
		stuck = true;
		rb.velocity = Vector2.zero;
		rb.isKinematic = true;
		boxCollider.enabled = false;
		tag = "Arrow";
		transform.SetParent(other.transform);

		if (name == "Bomb")
		{
			EnemyArrowControl.Instance.ShowBombEffect(transform.position);
		}

		if (character == null || (other.name != "Head" && other.name != "Body" && other.name != "LegB" && other.name != "leg"))
			return;

		EnemyControl enemy = character.GetComponent<EnemyControl>();
		PlayerControl player = character.GetComponent<PlayerControl>();
		int damage = isPlayerArrow ? PlayerControl.damageToDeal : EnemyControl.damageToDeal;

		if (enemy != null)
		{
			enemy.TakeDamage(force, other, damage);
		}
		else if (player != null && !player.shield.activeSelf)
		{
			// An active shield stops the hit.
			player.TakeDamage(force, other, damage);
		}
	}

	bool Collect(GameObject target)
	{
		CollectablesControl collectables = FindObjectOfType<CollectablesControl>();
		GameUIControl gameUI = FindObjectOfType<GameUIControl>();

		if (collectables == null || gameUI == null)
			return false;

		if (target == collectables.shieldCollectable)
		{
			gameUI.ActivateShield();
		}
		else if (target == collectables.healthCollectable)
		{
			gameUI.HealPlayer();
		}
		else if (target == collectables.freezeCollectable)
		{
			gameUI.FreezeEnemy();
		}
		else
		{
			return false;
		}

		target.SetActive(false);
		return true;
	}
}
