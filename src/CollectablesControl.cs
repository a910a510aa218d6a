/*
 * In single-player games, periodically shows one of three pickups near the spawner and hides them
 * all again ten seconds later.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class CollectablesControl : MonoBehaviour
{
	public GameObject shieldCollectable;
	public GameObject healthCollectable;
	public GameObject freezeCollectable;

	private bool collectableActive;
	
	private void Start()
	{
		if (!GameUIControl.isMultiplayer)
		{
			// The first try comes after 5 seconds, then every 3 seconds; tries are skipped while
			// the flag from the last one is still set.
			InvokeRepeating("SpawnCollectable", 5f, 3f);
		}
	}

	private void SpawnCollectable()
	{
		if(collectableActive || GameUIControl.isTutorial)
			return;

		collectableActive = true;

		// Integers 51 to 99 pass, so a pickup appears on 49 of 100 tries.
		if (Random.Range(0, 100) > 50)
		{
			var chose = Random.Range(0, 3);
			if (chose == 0)
			{
				shieldCollectable.SetActive(true);
				shieldCollectable.transform.position = new Vector2(transform.position.x + Random.Range(-2f, 2f), 
					transform.position.y);
			}
			else if (chose == 1)
			{
				healthCollectable.SetActive(true);
				healthCollectable.transform.position = new Vector2(transform.position.x + Random.Range(-2f, 2f), 
					transform.position.y);
			}
			else if (chose == 2)
			{
				freezeCollectable.SetActive(true);
				freezeCollectable.transform.position = new Vector2(transform.position.x + Random.Range(-2f, 2f), 
					transform.position.y);
			}
		}
		
		// This is scheduled even when nothing spawned, so a failed roll still blocks further tries
		// for ten seconds.
		Invoke("DeactivateCollectables",10f);
		
	}

	private void DeactivateCollectables()
	{
		collectableActive = false;
		shieldCollectable.SetActive(false);
		healthCollectable.SetActive(false);
		freezeCollectable.SetActive(false);
	}
}
