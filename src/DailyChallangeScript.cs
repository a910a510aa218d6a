/*
 * Runs a daily login streak kept in PlayerPrefs. lastCollect holds the weekday name of the last
 * collection and currentReward the streak index. On enable, the panel is destroyed if today was
 * already collected. Otherwise the streak continues when the stored day is yesterday and restarts
 * at 0 when it is not. CollectReward grants the reward for the current index, stores today and
 * advances the index.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class DailyChallangeScript : MonoBehaviour
{
	public GameObject[] checkmarks;
	public Text[] dayDisplays;
	private int currentReward;

	/// <summary>
	/// This is static, so after one collection no further reward is granted for the rest of the
	/// running session, even from a new panel.
	/// </summary>
	private static bool collected;

	public void OnEnable()
	{
		var day = PlayerPrefs.GetString("lastCollect");
		
		if (!PlayerPrefs.HasKey("lastCollect"))
		{
			PlayerPrefs.SetString("lastCollect",(DateTime.Now.DayOfWeek-1).ToString());
			Debug.Log(PlayerPrefs.GetString("lastCollect"));
			PlayerPrefs.Save();
		}

		if (day == DateTime.Now.DayOfWeek.ToString())
		{
			Debug.Log("same day");
			AdManager.ShowBanner();
			Destroy(gameObject);
			return;
		}
			
		
		// Each case compares the stored day with the weekday before today; Sunday is 0, so Monday
		// checks Sunday and Sunday checks Saturday. Example: index 3 is stored after a Tuesday
		// collection; opening Wednesday keeps index 3, while opening Thursday resets it to 0.
		switch ((int)DateTime.Now.DayOfWeek)
		{
			case 1: //monday
				if (day == DayOfWeek.Sunday.ToString())
				{
					ShowPanel();
				}
				else
				{
					ShowPanel(true);
				}
				break;
			case 2:
				if (day == DayOfWeek.Monday.ToString())
				{
					ShowPanel();
				}
				else
				{
					ShowPanel(true);
				}
				break;
			case 3:
				if (day == DayOfWeek.Tuesday.ToString())
				{
					ShowPanel();
				}
				else
				{
					ShowPanel(true);
				}
				break;
			case 4:
				if (day == DayOfWeek.Wednesday.ToString())
				{
					ShowPanel();
				}
				else
				{
					ShowPanel(true);
				}
				break;
			case 5:
				if (day == DayOfWeek.Thursday.ToString())
				{
					ShowPanel();
				}
				else
				{
					ShowPanel(true);
				}
				break;
			case 6:
				if (day == DayOfWeek.Friday.ToString())
				{
					ShowPanel();
				}
				else
				{
					ShowPanel(true);
				}
				break;
			case 0:
				if (day == DayOfWeek.Saturday.ToString())
				{
					ShowPanel();
				}
				else
				{
					ShowPanel(true);
				}
				break;
			default:
				print("Incorrect intelligence level.");
				break;
		}
	}
	void ShowPanel(bool reset = false)
	{
		AudioManager.Instance.PlayPanelInSound();

		for (int i = 0; i < checkmarks.Length; i++)
		{
			checkmarks[i].SetActive(false);
			dayDisplays[i].color = Color.white;
		}

		if (reset)
		{
			PlayerPrefs.SetInt("currentReward", 0);
		}
		
		currentReward = PlayerPrefs.GetInt("currentReward");

		// The index wraps to the first day once it passes the last display, restarting the cycle.
		if (currentReward >= dayDisplays.Length)
		{
			currentReward = 0;
		}

		dayDisplays[currentReward].color = Color.green;
		
		// Days before the current index get a checkmark, and the current day is shown in green.
		for (int i = 0; i < currentReward; i++)
		{
			checkmarks[i].SetActive(true);
		}
	}

	public void CollectReward()
	{
		if (!collected)
		{
			collected = true;
			PlayerPrefs.SetString("lastCollect",DateTime.Now.DayOfWeek.ToString());

			// Rewards grow with the index; index 4 calls AddFreeze twice, giving two freezes along
			// with its 200 coins.
			if (currentReward == 0)
			{
				AddCoins(150);
			}
			else if (currentReward == 1)
			{
				AddLife(2);
			}
			else if (currentReward == 2)
			{
				AddShield(1);
				AddLife(1);
			}
			else if (currentReward == 3)
			{
				AddShield(1);
				AddCoins(100);
				AddFreeze(1);
				
			}
			else if (currentReward == 4)
			{
				AddFreeze(1);
				AddCoins(200);
				AddFreeze(1);
				
			}
			else if (currentReward == 5)
			{
				AddShield(1);
				AddCoins(300);
				AddLife(1);
				
			}
			else if (currentReward == 6)
			{
				AddShield(2);
				AddCoins(500);
				AddLife(2);
				
			}
			
			AudioManager.Instance.PlayDailyCollectSound();
			
			currentReward++;
			PlayerPrefs.SetInt("currentReward",currentReward);

			AdManager.SetDailyRewardNotification();
		}
		// The banner is shown and the panel removed whether or not a reward was granted.
		AdManager.ShowBanner();
		Destroy(gameObject);
	}

	private void AddCoins(int amount)
	{
		int coins = PlayerPrefs.GetInt("coins");
		coins += amount;
		PlayerPrefs.SetInt("coins",coins);
		
		UIControl.Instance.RefreshCoinDisplay();
	}
	
	private void AddFreeze(int amount)
	{
		int freeze = PlayerPrefs.GetInt("usedFreeFreeze");
		freeze += amount;
		PlayerPrefs.SetInt("usedFreeFreeze",freeze);
	}
	private void AddShield(int amount)
	{
		int shield = PlayerPrefs.GetInt("usedFreeShield");
		shield += amount;
		PlayerPrefs.SetInt("usedFreeShield",shield);
	}
	private void AddLife(int amount)
	{
		int life = PlayerPrefs.GetInt("usedFreeHealth");
		life += amount;
		PlayerPrefs.SetInt("usedFreeHealth",life);
	}
}
