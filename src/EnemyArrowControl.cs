/*
 * A scene-wide singleton that hands out enemy weapon prefabs. It also shows one reusable bomb
 * effect and one headshot label at a given position.
 */
using UnityEngine;

public class EnemyArrowControl : MonoBehaviour
{
	public static EnemyArrowControl Instance;

	public GameObject arrowsPrefab;
	public GameObject spearsPrefab;
	public GameObject axesPrefab;
	public GameObject knivesPrefab;
	public GameObject bombsPrefab;
	public GameObject shurikenPrefab;
	public GameObject macePrefab;
	public GameObject headshotText;
	public GameObject bombEffect;
	
	void Awake()
	{
		// Assigned in Awake so it is set before any Start runs; if several instances exist, the
		// last one awakened wins.
		Instance = this;
		bombEffect.SetActive(false);
	}
	
	/// <summary>
	/// Returns the prefab itself; callers such as EnemyBow instantiate their own copies.
	/// </summary>
	public GameObject GetArrow()
	{
		return arrowsPrefab;
	}
	
	public GameObject GetSpear()
	{
		return spearsPrefab;
	}
	
	public GameObject GetAxe()
	{
		return axesPrefab;
	}
	
	public GameObject GetKnife()
	{
		return knivesPrefab;
	}
	
	public GameObject GetBomb()
	{
		return bombsPrefab;
	}
	
	public GameObject GetShuriken()
	{
		return shurikenPrefab;
	}
	
	public GameObject GetMace()
	{
		return macePrefab;
	}
	
	public void ShowBombEffect(Vector2 position)
	{
		bombEffect.transform.position = position;
		bombEffect.SetActive(true);
		// A new bomb within a second moves the one effect object and restarts its timer.
		CancelInvoke("DeactivateBombEffect");
		Invoke("DeactivateBombEffect",1f);
	}

	private void DeactivateBombEffect()
	{
		bombEffect.SetActive(false);
	}

	public void ShowHeadshotText(Vector2 position)
	{
		headshotText.transform.position = position+Vector2.up;
		headshotText.SetActive(true);
		// Playing from normalized time 0 restarts the scale animation even if the label is still
		// showing.
		headshotText.GetComponent<Animator>().Play("ScaleUp",0,0);
	}
}
