/*
 * Runs the shop screen where the player buys or equips bows and arrows using coins kept in
 * PlayerPrefs. Start rebuilds each item's state from the saved keys usedBow, usedArrow, coins,
 * bowOwnedN and arrowOwnedN. Each item Transform needs children at index 1, 2 and 3, shown
 * respectively when the item is unowned, owned but unused, and in use. BuyOrUseBow and
 * BuyOrUseArrow either equip an owned item or spend coins to buy and equip it, then refresh the
 * displayed power. A rewarded-video button adds 100 coins after a delayed check of AdManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopPanelScript : MonoBehaviour {

	public Gradient powerGradient;
	public Text powerDisplay;
	public Transform[] bowItems;
	public int[] bowPrices;
	public Transform[] arrowItems;
	public int[] arrowPrices;
	int usedBow, usedArrow;
	int coins;
	int power;
	public GameObject noEnoughCoinsPopup;
	public Text coinDisplay;
	public Sprite activeTabSprite;
	public Sprite inactiveTabSprite;
	public Image bowTabImage;
	public Image arrowTabImage;
	public GameObject bowTab;
	public GameObject arrowTab;
	public Text bowText;
	public Text arrowText;
	public GameObject watchVieoButton;

	void Start()
	{
		//Get Saved Data
		usedBow = PlayerPrefs.GetInt ("usedBow");
		// GetInt returns 0 for keys never written, so a fresh install starts with bow 0 and arrow
		// 0 in use and zero coins.
		usedArrow = PlayerPrefs.GetInt ("usedArrow");
		coins = PlayerPrefs.GetInt ("coins");
		coinDisplay.text = coins.ToString ();

		//Set Bows States
		for (int i = 1; i < bowItems.Length; i++) {
			// Owned items hide the buy child and show either the use child or the in-use child,
			// depending on whether i equals the saved selection.
			if (PlayerPrefs.GetInt ("bowOwned" + i) == 1) {
				bowItems [i].GetChild (1).gameObject.SetActive (false);
				if (i == usedBow) {
					bowItems [i].GetChild (2).gameObject.SetActive (false);
					bowItems [i].GetChild (3).gameObject.SetActive (true);
				} else {
					bowItems [i].GetChild (2).gameObject.SetActive (true);
					bowItems [i].GetChild (3).gameObject.SetActive (false);
				}
			} else {
				if (i != 0) {
					bowItems [i].GetChild (1).gameObject.SetActive (true);
					bowItems [i].GetChild (2).gameObject.SetActive (false);
					bowItems [i].GetChild (3).gameObject.SetActive (false);
				} else {
					bowItems [i].GetChild (1).gameObject.SetActive (false);
					bowItems [i].GetChild (2).gameObject.SetActive (true);
					bowItems [i].GetChild (3).gameObject.SetActive (false);
				}
			}
		}

		//Check for selected bow
		bowItems [0].GetChild (1).gameObject.SetActive (false);
		if (usedBow == 0) {
			bowItems [0].GetChild (2).gameObject.SetActive (false);
			bowItems [0].GetChild (3).gameObject.SetActive (true);
		} else {
			bowItems [0].GetChild (2).gameObject.SetActive (true);
			bowItems [0].GetChild (3).gameObject.SetActive (false);
		}

		//Set Arrow States
		for (int i = 1; i < arrowItems.Length; i++) {
			if (PlayerPrefs.GetInt ("arrowOwned" + i) == 1) {
				arrowItems [i].GetChild (1).gameObject.SetActive (false);
				if (i == usedArrow) {
					arrowItems [i].GetChild (2).gameObject.SetActive (false);
					arrowItems [i].GetChild (3).gameObject.SetActive (true);
				} else {
					arrowItems [i].GetChild (2).gameObject.SetActive (true);
					arrowItems [i].GetChild (3).gameObject.SetActive (false);
				}
			} 
		}

		//Check for selected arrow
		arrowItems [0].GetChild (1).gameObject.SetActive (false);
		if (usedArrow == 0) {
			arrowItems [0].GetChild (2).gameObject.SetActive (false);
			arrowItems [0].GetChild (3).gameObject.SetActive (true);
		} else {
			arrowItems [0].GetChild (2).gameObject.SetActive (true);
			arrowItems [0].GetChild (3).gameObject.SetActive (false);
		}

		//Switch to bow tab
		SwitchTabs (0);

		//Calculate Power
		CalculatePower (usedBow, usedArrow);

		// If no video is ready, a check is requested and the flag is read again 0.25 s later by
		// ActivateVideoButtonWithDelay; the button stays hidden meanwhile.
		if (AdManager.isVideoAvailable) {
			watchVieoButton.SetActive (true);
		} else {
			watchVieoButton.SetActive (false);
			AdManager.CheckIfVideoAvailable ();
			Invoke ("ActivateVideoButtonWithDelay", 0.25f);
		}
	}

	void ActivateVideoButtonWithDelay()
	{
		if (AdManager.isVideoAvailable) {
			watchVieoButton.SetActive (true);
		} else {
			watchVieoButton.SetActive (false);
		}
	}

	public void WatchVideo()
	{
		// The button is hidden first so it cannot be pressed again while the video is pending. The
		// reward is decided 0.5 s later by reading AdManager.didFinishWatchingVideo.
		watchVieoButton.SetActive (false);
		AdManager.ShowRewardVideo ();
		Invoke ("AwardPlayer", 0.5f);
	}


	void AwardPlayer()
	{
		if (AdManager.didFinishWatchingVideo) {
			// The new total is saved at once and UIControl's display is refreshed too, so both
			// coin counters agree.
			coins += 100;
			coinDisplay.text = coins.ToString ();
			PlayerPrefs.SetInt ("coins", coins);
			PlayerPrefs.Save ();
			FindObjectOfType <UIControl> ().RefreshCoinDisplay ();
			AdManager.FlurryStackedEvent ("WatchedVideo", "ForCoins");
		}
	}

	public void BuyOrUseBow(int id)
	{
		// Choosing the bow already in use returns before anything else, including the power
		// recalculation.
		if (usedBow == id) {
			return;
		}

		// Equip path: the old bow goes back to its use state and the new one shows as in use; the
		// selection is written to PlayerPrefs, but Save is not called on this path.
		if (PlayerPrefs.GetInt ("bowOwned" + id) == 1) {
			bowItems [usedBow].GetChild(2).gameObject.SetActive (true);
			bowItems [usedBow].GetChild(3).gameObject.SetActive (false);
			usedBow = id;
			PlayerPrefs.SetInt ("usedBow", id);
			bowItems [usedBow].GetChild(1).gameObject.SetActive (false);
			bowItems [usedBow].GetChild(2).gameObject.SetActive (false);
			bowItems [usedBow].GetChild(3).gameObject.SetActive (true);
		} else {
			// Purchase path. With 250 coins and a price of 200, coins drop to 50, ownership and
			// balance are saved, and the bow is equipped at once. With 150 coins only the popup
			// appears.
			if (coins >= bowPrices [id]) {
				AudioManager.Instance.PlayShopSound ();
				coins -= bowPrices [id];
				coinDisplay.text = coins.ToString ();
				PlayerPrefs.SetInt ("bowOwned" + id, 1);
				PlayerPrefs.SetInt ("coins", coins);
				PlayerPrefs.Save ();
				bowItems [usedBow].GetChild (1).gameObject.SetActive (false);
				bowItems [usedBow].GetChild (2).gameObject.SetActive (true);
				bowItems [usedBow].GetChild (3).gameObject.SetActive (false);
				usedBow = id;
				bowItems [usedBow].GetChild (1).gameObject.SetActive (false);
				bowItems [usedBow].GetChild (2).gameObject.SetActive (false);
				bowItems [usedBow].GetChild (3).gameObject.SetActive (true);
				PlayerPrefs.SetInt ("usedBow", usedBow);
				PlayerPrefs.Save ();
				AdManager.FlurryStackedEvent ("BowBought", usedBow.ToString ());
			} else {
				noEnoughCoinsPopup.SetActive (true);
			}
		}
		// Reached on every path past the early return, including a refused purchase, where usedBow
		// is unchanged and the same power is shown again.
		CalculatePower (usedBow, usedArrow);
	}

	/// <summary>
	/// Mirrors BuyOrUseBow for arrows, using the arrowOwnedN keys and arrowPrices.
	/// </summary>
	public void BuyOrUseArrow(int id)
	{
		if (usedArrow == id) {
			return;
		}

		if (PlayerPrefs.GetInt ("arrowOwned" + id) == 1) {
			arrowItems [usedArrow].GetChild(2).gameObject.SetActive (true);
			arrowItems [usedArrow].GetChild(3).gameObject.SetActive (false);
			usedArrow = id;
			PlayerPrefs.SetInt ("usedArrow", id);
			arrowItems [usedArrow].GetChild(1).gameObject.SetActive (false);
			arrowItems [usedArrow].GetChild(2).gameObject.SetActive (false);
			arrowItems [usedArrow].GetChild(3).gameObject.SetActive (true);
		} else {
			if (coins >= arrowPrices [id]) {
				AudioManager.Instance.PlayShopSound ();
				PlayerPrefs.SetInt ("arrowOwned" + id, 1);
				coins -= arrowPrices [id];
				coinDisplay.text = coins.ToString ();
				PlayerPrefs.SetInt ("coins", coins);
				arrowItems [usedArrow].GetChild (1).gameObject.SetActive (false);
				arrowItems [usedArrow].GetChild (2).gameObject.SetActive (true);
				arrowItems [usedArrow].GetChild (3).gameObject.SetActive (false);
				usedArrow = id;
				arrowItems [usedArrow].GetChild (1).gameObject.SetActive (false);
				arrowItems [usedArrow].GetChild (2).gameObject.SetActive (false);
				arrowItems [usedArrow].GetChild (3).gameObject.SetActive (true);
				PlayerPrefs.SetInt ("usedArrow", usedArrow);
				PlayerPrefs.Save ();
				AdManager.FlurryStackedEvent ("ArrowBought", usedArrow.ToString ());
			} else {
				noEnoughCoinsPopup.SetActive (true);
			}
		}
		CalculatePower (usedBow, usedArrow);
	}

	/// <summary>
	/// Any tabId other than 0 selects the arrow tab; the active tab's label is drawn black and the
	/// inactive one white.
	/// </summary>
	public void SwitchTabs(int tabId)
	{
		if (tabId == 0) {
			bowTab.SetActive (true);
			arrowTab.SetActive (false);
			bowTabImage.sprite = activeTabSprite;
			arrowTabImage.sprite = inactiveTabSprite;
			bowText.color = Color.black;
			arrowText.color = Color.white;
		} else {
			bowTab.SetActive (false);
			arrowTab.SetActive (true);
			bowTabImage.sprite = inactiveTabSprite;
			arrowTabImage.sprite = activeTabSprite;
			bowText.color = Color.white;
			arrowText.color = Color.black;
		}
	}

	/// <summary>
	/// Power is a bow part plus an arrow part. Bow ids 0–4 add 10–30 and arrow ids 0–4 add 5–25,
	/// both in steps of 5, so bow 2 with arrow 3 gives 20 + 20 = 40. Any other id adds nothing.
	/// </summary>
	void CalculatePower(int _bow, int _arrow)
	{
		//Calculate Power for bow
		power = 0;
		if (_bow == 0) {
			power += 10;
		} else if (_bow == 1) {
			power += 15;
		} else if (_bow == 2) {
			power += 20;
		} else if (_bow == 3) {
			power += 25;
		} else if (_bow == 4) {
			power += 30;
		}

		//Calculate Power for arrow
		if (_arrow == 0) {
			power += 5;
		} else if (_arrow == 1) {
			power += 10;
		} else if (_arrow == 2) {
			power += 15;
		} else if (_arrow == 3) {
			power += 20;
		} else if (_arrow == 4) {
			power += 25;
		}			

		powerDisplay.text  = power.ToString ();
	}
}
