/*
 * Runs a prize wheel that offers one free spin every 24 hours and keeps its rewards in
 * PlayerPrefs. OnEnable resets the panel and checks the cooldown. If the cooldown is still
 * running, it offers a spin for 400 coins or for a reward video and starts a once-a-second
 * countdown. StartSpinning picks a random number of turns and an offset, and the SpinTheWheel
 * coroutine animates the wheel and pays the prize that matches the final angle. The static
 * cooldown fields are shared with UIControl, and InitSpinValues must run before SpinTimerTick
 * because it sets oneDay, oneSecond and the elapsed span.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class SpinWheel : MonoBehaviour {
	/// <summary>
	/// Only Count is read. It sets the slice angle and the range of prize IDs, and the switch in
	/// SpinTheWheel handles IDs 0 to 9.
	/// </summary>
	public List <int> prize;
	/// <summary>
	/// SpinTheWheel always evaluates index 2, so the list needs at least three curves.
	/// </summary>
	public List <AnimationCurve> animationCurves;
	
	float anglePerItem;
	
	int randomTime;
	int itemNumber;

	public GameObject coinsWon;
	public Text coinWonAmount;

	public Image itemWonDisplay;
	public GameObject itemsWon;
	public Text itemWonAmount;

	public GameObject jackpotWon;

	public Sprite shieldSprite;
	public Sprite lifeSprite;
	public Sprite freezeSprite;

	public GameObject wholeMenuGO;
	public GameObject watchVideoButton;
	public Button payToSpinButton;
	/// <summary>
	/// True while the current spin was paid with coins or a video. Such spins leave the saved
	/// free-spin time and the countdown alone.
	/// </summary>
	static bool isSpinForVideoOrCoins;

	public GameObject wheelHolder;

	public GameObject itemWonBg;
	Transform rotatingItemWonBg;
	public GameObject spinButton;
	public GameObject claimButton;
	public GameObject closeButton;

	/// <summary>
	/// Set by InitSpinValues through OnEnable, set to true by SpinTimerTick once a full day has
	/// passed, and cleared by SetLastSpinTime.
	/// </summary>
	public static bool canSpin;
	public Text spinTimer;
	static DateTime oldSpinTime;
	/// <summary>
	/// Time since the last free spin. SpinTimerTick moves it forward one second per call instead of
	/// reading the clock again.
	/// </summary>
	static TimeSpan timeDiferenceSinceLastSpin;
	static TimeSpan oneSecond;
	static TimeSpan oneDay;
	static TimeSpan tmpSpan;
	static string timer;

	void OnEnable () {
		spinTimer.text = SpinTimerTick ();
		canSpin = InitSpinValues ();

		// This is integer division done before the float conversion: 10 slots give 36, and 7 slots
		// give 51 rather than 51.43.
		anglePerItem = 360 / prize.Count;
		// Starts the wheel on a random slot boundary, so the first spin begins from a different
		// angle each time.
		transform.eulerAngles = new Vector3 (0, 0, UnityEngine.Random.Range (0, prize.Count) * anglePerItem);
		spinButton.SetActive (true);
		claimButton.SetActive (false);
		itemWonBg.GetComponent <RectTransform>().localScale = Vector3.one;
		itemWonBg.SetActive (false);
		// itemWonBg needs at least two children; Update turns the second one.
		rotatingItemWonBg = itemWonBg.transform.GetChild (1);
		coinsWon.SetActive (false);
		itemsWon.SetActive (false);
		jackpotWon.SetActive (false);
		AudioManager.Instance.PlayPanelInSound ();

		if (canSpin) {
			spinTimer.text = TextManager.GetText ("SPIN");
			spinButton.GetComponent <Button> ().interactable = true;
			payToSpinButton.gameObject.SetActive (false);
			watchVideoButton.SetActive (false);
		} else {
			payToSpinButton.gameObject.SetActive (true);
			if (AdManager.isVideoAvailable) {
				watchVideoButton.SetActive (true);
			} else {
				watchVideoButton.SetActive (false);
			}

			spinButton.GetComponent <Button> ().interactable = false;
			Debug.LogWarning ("PASSING HERE");
			// Starts calling TimerTick now and then every second until the cooldown ends or the
			// object is disabled.
			InvokeRepeating ("TimerTick", 0, 1);
		}

		// Cleared here so that the plain spin button counts as the daily free spin.
		isSpinForVideoOrCoins = false;
	}

	/// <summary>
	/// Takes 400 coins before spinning, so 450 coins leave 50. With fewer than 400 coins it shows
	/// the not-enough-coins panel and does not spin.
	/// </summary>
	public void PayToSpin () {
		if (PlayerPrefs.GetInt ("coins") >= 400) {
			int coins = PlayerPrefs.GetInt ("coins");
			coins -= 400;
			PlayerPrefs.SetInt ("coins", coins);
			UIControl.Instance.RefreshCoinDisplay ();
			isSpinForVideoOrCoins = true;
			AudioManager.Instance.PlayButtonClickSound ();
			StartSpinning ();
		} else {
			// Show no btough money window
			UIControl.Instance.noEnoughCoins.SetActive (true);
			AudioManager.Instance.PlayNoEnoughCoins ();
		}
	}
	/// <summary>
	/// Shows the ad, then checks 0.6 s later whether it finished. A spin starts only if
	/// didFinishWatchingVideo is true by then. Without an available video, the button is just
	/// hidden.
	/// </summary>
	public void WatchVideoToSpin () {
		
		watchVideoButton.SetActive (false);

		if (AdManager.isVideoAvailable) {
			AdManager.didFinishWatchingVideo = false;
			AdManager.ShowRewardVideo ();
			Invoke ("SpinAfterVideo", 0.6f);
		}
	}

	void SpinAfterVideo () {
		if (AdManager.didFinishWatchingVideo) {
			isSpinForVideoOrCoins = true;
			StartSpinning ();
		}
	}

	public void StartSpinning (){
		payToSpinButton.gameObject.SetActive (false);
		watchVideoButton.SetActive (false);

		// For a free spin, this records the time and restarts the countdown. SetLastSpinTime sets
		// the elapsed time to 0, and SpinTimerTick adds one second, so the label shows "23:59:59".
		if (!isSpinForVideoOrCoins) {
			SetLastSpinTime ();
			spinTimer.text = SpinTimerTick ();
		}
		spinButton.GetComponent <Button> ().interactable = false;

		Debug.Log ("PlayClickSound");
		spinButton.SetActive (false);
		// The upper bound is exclusive, so the result is 2 or 3. That gives 4 or 6 full turns and
		// a spin lasting 10 or 15 seconds.
		randomTime = UnityEngine.Random.Range (2, 4);
		itemNumber = UnityEngine.Random.Range (0, prize.Count);
		Debug.Log ("item number");
		// Example: randomTime 2, item 3, 36° slices gives 1440 + 108 = 1548°; the landing slot also
		// depends on the start angle, so it differs from itemNumber, but any slot can come up.
		float maxAngle = 360 * 2 * randomTime + (itemNumber * anglePerItem);
		StartCoroutine (SpinTheWheel (5 * randomTime, maxAngle));

		Debug.Log ("REPORT EVENT");
	}
	
	/// <summary>
	/// Slowly turns the glow behind the won item, at 5 degrees per second clockwise, while the
	/// result panel is visible.
	/// </summary>
	void Update () {
		if (itemWonBg.activeSelf) {
			rotatingItemWonBg.Rotate (Vector3.forward, -5 * Time.deltaTime);
		}
	}
	
	IEnumerator SpinTheWheel (float time, float maxAngle) {
		float timer = 0f;
		float startAngle = transform.eulerAngles.z;
		
		// Turns maxAngle into the rotation still left from the current angle. Example: start at 72
		// and target 1548 leaves 1476.
		maxAngle = maxAngle - startAngle;
		int animationCurveNumber = 2;
		while (timer < time) {
			float angle = maxAngle * animationCurves[animationCurveNumber].Evaluate (timer / time);
			// The negated angle turns the wheel clockwise. The curve's value at timer/time scales
			// the remaining rotation, so the curve shapes the speed up and slow down.
			transform.eulerAngles = new Vector3 (0.0f, 0.0f, -angle + startAngle);
			timer += Time.deltaTime;
			yield return 0;
		}
		
		// Snaps the wheel to the exact end angle, because the loop exits on the first frame past
		// time. Continuing the example, -1476 + 72 = -1404, which reads back as 36.
		transform.eulerAngles = new Vector3 (0.0f, 0.0f, -maxAngle + startAngle);
		
		// The prize comes from the wheel's final angle, not from itemNumber; an angle near 360
		// rounds to prize.Count, which is the slot at 0.
		int prizeID = Mathf.RoundToInt (transform.eulerAngles.z / anglePerItem) % prize.Count;
		Debug.Log ("DISABLE SPIN AND START TIMER");
		// Waits 1.1 s after the wheel stops before the sound plays and the reward appears.
		yield return new WaitForSeconds (1.1f);
		AudioManager.Instance.PlaySpinDoneSound ();
		Debug.Log ("SPIN DONE SOUND " + prizeID);
		itemWonBg.SetActive (true);
		switch (prizeID) {
		case 0: // ONE HEALTH
			Debug.Log ("1 X HEALTH");
			itemsWon.SetActive (true);
			itemWonAmount.text = "X 1";
			itemWonDisplay.sprite = lifeSprite;
			AddLife (1);
			break;
		case 1: // 350 COINS
			Debug.Log ("350 coins");
			AddCoins (350);
			coinsWon.SetActive (true);
			coinWonAmount.text = "X 350";
			break;
		case 2: // 3X SHIELD
			Debug.Log ("3X SHIELD");
			itemsWon.SetActive (true);
			itemWonAmount.text = "X 3";
			itemWonDisplay.sprite = shieldSprite;
			AddShield (3);
			break;
		case 3: // 450 COINS	
			Debug.Log ("450 coins");
			AddCoins (450);
			coinsWon.SetActive (true);
			coinWonAmount.text = "X 450";
			break;
		case 4: // 4X HEALTH
			Debug.Log ("4x HEALTH");
			itemsWon.SetActive (true);
			itemWonAmount.text = "X 4";
			itemWonDisplay.sprite = lifeSprite;
			AddLife (4);
			break;
		case 5: // 800 COINS	
			Debug.Log ("800 coins");
			AddCoins (800);
			coinsWon.SetActive (true);
			coinWonAmount.text = "X 800";
			break;
		case 6: // 2X ALL		
			Debug.Log ("2x health,life,freeze");
			jackpotWon.SetActive (true);
			AddLife (2);
			AddFreeze (2);
			AddShield (2);
			break;
		case 7: // 150 COINS
			Debug.Log ("150 coins");
			AddCoins (150);
			coinsWon.SetActive (true);
			coinWonAmount.text = "X 150";
			break;
		case 8: // 3X FREEZE
			Debug.Log ("3X freeze");
			itemsWon.SetActive (true);
			itemWonAmount.text = "X 3";
			itemWonDisplay.sprite = freezeSprite;
			AddFreeze (3);
			break;
		case 9: // 250 COINS
			Debug.Log ("250 COINS");
			AddCoins (250);
			coinsWon.SetActive (true);
			coinWonAmount.text = "X 250";
			break;
		}

		// After a free spin the countdown restarts here. After a paid spin, any TimerTick started
		// in OnEnable simply keeps running.
		claimButton.SetActive (true);
		spinButton.SetActive (true);
		if (!isSpinForVideoOrCoins) {
			InvokeRepeating ("TimerTick", 0, 1);
		}
		// Writes the coins, item counters and lastSpinTime changed during this spin to disk.
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Each Add method reads a PlayerPrefs int, where a missing key reads as 0, adds the amount and
	/// writes it back. Only AddCoins refreshes the on-screen counter.
	/// </summary>
	void AddCoins (int amount) {
		int coins = PlayerPrefs.GetInt ("coins");
		coins += amount;
		PlayerPrefs.SetInt ("coins", coins);
		UIControl.Instance.RefreshCoinDisplay ();
	}

	void AddFreeze (int amount) {
		int items = PlayerPrefs.GetInt ("usedFreeFreeze");
		items += amount;
		PlayerPrefs.SetInt ("usedFreeFreeze", items);
	}

	void AddShield (int amount) {
		int items = PlayerPrefs.GetInt ("usedFreeShield");
		items += amount;
		PlayerPrefs.SetInt ("usedFreeShield", items);
	}

	void AddLife (int amount) {
		int items = PlayerPrefs.GetInt ("usedFreeHealth");
		items += amount;
		PlayerPrefs.SetInt ("usedFreeHealth", items);
	}

	/// <summary>
	/// Turning wholeMenuGO off and on makes Unity call OnDisable and then OnEnable on the active
	/// components beneath it, which resets their panels.
	/// </summary>
	public void Claim () {
		wholeMenuGO.SetActive (false);
		wholeMenuGO.SetActive (true);
		AudioManager.Instance.PlayDailyCollectSound ();
	}
	
	/// <summary>
	/// Hides the wheel, which brings the banner back, and recomputes the main menu's spin
	/// countdown.
	/// </summary>
	public void Close () {
		UIControl.Instance.HideSpinMenu ();
		UIControl.Instance.ChekSpinMenuStatus ();
	}

	public static bool InitSpinValues () {
		//time span for 1 day 24hrs,0mins, 0 sec
		oneDay = new TimeSpan(24, 0, 0);
		//time difference for 1 s
		oneSecond = new TimeSpan(0, 0, 1);

		// With no saved spin time, for example on a first launch, the free spin is available at
		// once.
		if (!PlayerPrefs.HasKey ("lastSpinTime")) {
			return true;
		}

		////we read the last saved exit time
		String savedDate = PlayerPrefs.GetString ("lastSpinTime");

		// The stored value is DateTime.ToBinary output saved as text by SetLastSpinTime. A value
		// that is not numeric makes Convert.ToInt64 throw.
		long sTime = Convert.ToInt64(savedDate);
		oldSpinTime = DateTime.FromBinary(sTime);
		//current time - old time = time passed since this time
		timeDiferenceSinceLastSpin = DateTime.Now.Subtract(oldSpinTime);
		Debug.Log ("timeDiferenceSinceLastSpin   " + timeDiferenceSinceLastSpin);
		//if we have waited already 1 day so timeDiferenceSinceLastSpin > 24 hrs
		//then make the spin ready once again
		return timeDiferenceSinceLastSpin.CompareTo (oneDay) > 0;
	}

	/// <summary>
	/// While the cooldown runs, it updates the label and plays a tick. Once SpinTimerTick has set
	/// canSpin, the next call shows "SPIN", enables the button and cancels itself.
	/// </summary>
	void TimerTick () {
		if (!canSpin) {
			Debug.Log ("TICK 1");
			spinTimer.text = SpinTimerTick ();
			AudioManager.Instance.PlayTimerTickSound ();
		} else {
			Debug.Log ("TICK 2");
			spinTimer.text = TextManager.GetText ("SPIN");
			spinButton.GetComponent <Button> ().interactable = true;
			CancelInvoke ("TimerTick");
		}
	}

	/// <summary>
	/// Each call counts as one second passing, so the label follows real time only when it is
	/// called once a second. Example: an elapsed time of 20:30:15 becomes 20:30:16, leaving
	/// 03:29:44.
	/// </summary>
	public static string SpinTimerTick () {
		timer = string.Empty;
		if (timeDiferenceSinceLastSpin.CompareTo(oneDay) >= 0) {
			canSpin = true;
			Debug.Log ("FAILED HERERERE");
			return TextManager.GetText ("SPIN");
		} else {
			timeDiferenceSinceLastSpin = timeDiferenceSinceLastSpin.Add(oneSecond);
			tmpSpan = oneDay.Subtract(timeDiferenceSinceLastSpin);
			// Pads each part to two digits. The remaining time is under a day, so Hours stays
			// between 0 and 23.
			if (tmpSpan.Hours < 10) {
				timer = "0" + tmpSpan.Hours.ToString() + ":" ;
			} else {
				timer = tmpSpan.Hours.ToString() + ":" ;
			}
			
			if( tmpSpan.Minutes < 10) {
				timer += "0"+ tmpSpan.Minutes.ToString() + ":";
			} else {
				timer += tmpSpan.Minutes.ToString() + ":";
			}
			
			if (tmpSpan.Seconds < 10) {
				timer = timer +	"0" + Math.Abs( tmpSpan.Seconds).ToString();
			} else {
				timer += Math.Abs( tmpSpan.Seconds).ToString();
			}
		}

		return timer;
	}

	/// <summary>
	/// Saves the time only in memory. PlayerPrefs.Save at the end of SpinTheWheel writes it to
	/// disk.
	/// </summary>
	public void SetLastSpinTime () {
		String timeToSave = DateTime.Now.ToBinary().ToString();
		timeDiferenceSinceLastSpin = new TimeSpan (0);
		canSpin = false;
		PlayerPrefs.SetString ("lastSpinTime", timeToSave);
	}

	/// <summary>
	/// Stops the countdown while the wheel is hidden. OnEnable recomputes it from the saved time.
	/// </summary>
	void OnDisable () {
		CancelInvoke ("TimerTick");
	}
}
