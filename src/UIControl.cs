/*
 * Controls the main menu and acts as a scene singleton that SpinWheel and TextManager reach
 * through Instance. A static alreadyStarted flag makes first-launch work run once per process:
 * language loading, Play Games activation, the rate-prompt counter and sign-in. It also shows the
 * free-spin countdown by reusing SpinWheel's static timer, closes panels on the back key, loads
 * the game scenes, switches sound on and off, and handles Play Games sign-in, achievements and
 * leaderboard.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class UIControl : MonoBehaviour {
	/// <summary>
	/// Each Awake replaces it. It must be set before TextManager.Init, because loading a language
	/// writes to menus through Instance.
	/// </summary>
	public static UIControl Instance;

	public Text bestScoreDisplay;
	public Text coinsDisplay;

	public GameObject mainMenu;
	public GameObject noEnoughCoins;
	public GameObject shopPanel;
	public GameObject exitMenu;
	public GameObject rateMenu;
	public GameObject settingsMenu;

	public Sprite soundOnSprite;
	public Sprite soundOffSprite;
	public Image soundIndicatorImage;

	/// <summary>
	/// Static, so it survives reloads of the MainMenu scene.
	/// </summary>
	static bool alreadyStarted;

	public GameObject spinTimer;
	public Text spinTimerDisplay;
	public Text spinTextToTranslate;
	static bool canSpin;

	public GameObject spinMenu;
	public GameObject dailyRewardMenu;

	public GameObject LogInButton;
	public GameObject LogOutButton;
	public GameObject UserImg;
	public Text UserName;
	public Texture defaultUserIcon;


	void Awake () {
		Instance = this;

		if (!alreadyStarted) {
			TextManager.Init ();
			PlayGamesPlatform.Activate ();
		}
	}

	/// <summary>
	/// Each call moves SpinWheel's shared elapsed time forward by one second.
	/// </summary>
	void RefreshSpinTimer () {
		if (spinTimerDisplay != null) {
			spinTimerDisplay.text = SpinWheel.SpinTimerTick ();
		}
	}

	void OnEnable () {
		ChekSpinMenuStatus ();
	}

	void OnDisable () {
		CancelInvoke ("RefreshSpinTimer");
	}

	public void ShowSpinMenu () {
		spinMenu.SetActive (true);
		AdManager.HideBanner ();
	}

	public void HideSpinMenu () {
		spinMenu.SetActive (false);
		AdManager.ShowBanner ();
	}

	public void ChekSpinMenuStatus () {
		// Recomputes the cooldown from the saved spin time. CancelInvoke below keeps repeated
		// calls from stacking timers, which would make the countdown run faster.
		canSpin = SpinWheel.InitSpinValues ();
		spinTimer.SetActive (false);
		Debug.Log ("!1" );
		if (canSpin) {
			spinTimer.SetActive (false);
			Debug.Log ("1");
		} else {
			spinTimer.SetActive (true);
			Debug.Log ("!2");
			CancelInvoke ("RefreshSpinTimer");
			InvokeRepeating ("RefreshSpinTimer", 0, 1);
		}
	}

	// Use this for initialization
	void Start () {
		bestScoreDisplay.text = PlayerPrefs.GetInt("bestScore").ToString();
		// New players start with 100 coins.
		if (!PlayerPrefs.HasKey ("coins")) {
			PlayerPrefs.SetInt ("coins", 100);
			PlayerPrefs.Save ();
		}
		// A soundOn value of 0 means sound on, and a missing key also reads as 0.
		if (PlayerPrefs.GetInt ("soundOn") == 0) {
			soundIndicatorImage.sprite = soundOnSprite;
			AudioManager.Instance.EnableAudio ();
		} else {
			soundIndicatorImage.sprite = soundOffSprite;
			AudioManager.Instance.MuteAudio ();
		}
		rateMenu.SetActive (false);
		if (!alreadyStarted) {
			int noOfStarts = PlayerPrefs.GetInt ("noOfStarts");
			noOfStarts++;
			// Counts launches. On the third launch without a rating, it shows the rate prompt
			// instead of the daily reward and resets the count to 0.
			if (noOfStarts >= 3 && PlayerPrefs.GetInt ("rated") == 0) {
				rateMenu.SetActive (true);
				noOfStarts = 0;
				dailyRewardMenu.SetActive (false);
			} else {
				dailyRewardMenu.SetActive (true);
			}

			PlayerPrefs.SetInt ("noOfStarts", noOfStarts);

			if (!Social.localUser.authenticated) {
				// On success it swaps to the log-out button and starts loading the profile. On
				// failure it restores the default icon and the "Log In" label.
				PlayGamesPlatform.Instance.Authenticate ((bool success) => {
					if (success) {
						LogInButton.SetActive (false);
						LogOutButton.SetActive (true);
						StartCoroutine (UpdateProfilePicture ());
					} else { 
						LogInButton.SetActive (true);
						LogOutButton.SetActive (false);
						UserImg.GetComponent<RawImage> ().texture = defaultUserIcon;
						UserName.text = "Log In";
					}
				}, true);
			}
			alreadyStarted = true;
			// Runs a second sign-in check through the Social API, or fills in the profile if the
			// user is already signed in.
			LogIn ();
		}
		spinMenu.SetActive (false);

		RefreshCoinDisplay ();
		gameObject.SetActive (false);
		gameObject.SetActive (true); // For check video to show in middle of sport if no connection is available before

		// Checks video availability one second after start.
		Invoke ("CheckForVideoAtStart", 1);
	}

	void CheckForVideoAtStart () {
		if (!AdManager.isVideoAvailable) {
			AdManager.CheckIfVideoAvailable (); // Use this for cooldown
		}
	}

	public void Update()
	{
		// Back closes the topmost panel in this order: spin menu, daily reward (by collecting it),
		// rate, not enough coins. Otherwise it opens the exit menu, or closes the shop or exit
		// menu if one is open.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (spinMenu.activeSelf) {
				HideSpinMenu ();
				ChekSpinMenuStatus ();
			} else if (dailyRewardMenu.activeSelf) {
				dailyRewardMenu.GetComponent<DailyChallangeScript> ().CollectReward ();
			} else if (rateMenu.activeSelf) {
				rateMenu.SetActive (false);
			} else if (noEnoughCoins.activeSelf) {
				noEnoughCoins.SetActive (false);
			}	else if (!shopPanel.activeSelf && !exitMenu.activeSelf) {
				exitMenu.SetActive (true);
			} else if (shopPanel.activeSelf) {
				shopPanel.SetActive (false);
			} else if (exitMenu.activeSelf) {
				exitMenu.SetActive (false);
			}
		}
	}
	
	public void Reset ()
	{
		UnityEngine.SceneManagement.SceneManager.LoadScene("MainMenu"); // Load Current Scene
	}
	
	public void ToggleMusic ()
	{
		if (PlayerPrefs.GetInt ("soundOn") == 0) {
			PlayerPrefs.SetInt ("soundOn", 1);
			soundIndicatorImage.sprite = soundOffSprite;
			AudioManager.Instance.MuteAudio();
		} else {
			PlayerPrefs.SetInt ("soundOn", 0);
			soundIndicatorImage.sprite = soundOnSprite;
			AudioManager.Instance.EnableAudio();
		}
		PlayerPrefs.Save ();
	}

	public void PlayTutorial () {
		PlayerPrefs.Save ();
		GameUIControl.isTutorial = true;
		GameUIControl.isMultiplayer = false;
		UnityEngine.SceneManagement.SceneManager.LoadScene("GameOnePlayer"); // Load Current Scene
	}
	
	public void PlayOnePlayer () {
		// The first one-player game ever starts in tutorial mode, and later games do not.
		if (PlayerPrefs.GetInt ("firstStartEver") == 0) {
			GameUIControl.isTutorial = true;
		} else {
			GameUIControl.isTutorial = false;
		}
		PlayerPrefs.SetInt ("firstStartEver", 1);
		PlayerPrefs.Save ();
		GameUIControl.isMultiplayer = false;
		UnityEngine.SceneManagement.SceneManager.LoadScene("GameOnePlayer"); // Load Current Scene	
		AdManager.FlurryStackedEvent ("StartedGame", "OnePlayer");

	}

	public void PlayTwoPlayers () {
		GameUIControl.isTutorial = false;
		GameUIControl.isMultiplayer = true;
		UnityEngine.SceneManagement.SceneManager.LoadScene("GameOnePlayer"); // Load Current Scene
		AdManager.FlurryStackedEvent ("StartedGame", "TwoPlayers");
	}
	
	public void RefreshCoinDisplay ()
	{
		coinsDisplay.text = PlayerPrefs.GetInt("coins").ToString();
	}
	
	/// <summary>
	/// On a device, this calls the current Android activity's "Rate" method and saves rated = 1, so
	/// the prompt does not appear again. In the editor it does nothing.
	/// </summary>
	public void Rate () {
		if (!Application.isEditor) {
			using (AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject context = cls.GetStatic<AndroidJavaObject>("currentActivity")) {
					context.Call("Rate", "");
					PlayerPrefs.SetInt ("rated", 1);
					rateMenu.SetActive (false);
					dailyRewardMenu.SetActive (true);
				}
			}
		}
	}
	
	public void QuitApp ()
	{
		Application.Quit();
	}

	public void PlayClickSound () {
		AudioManager.Instance.PlayButtonClickSound ();
	}
	
	public void MoreGames ()
	{
		Application.OpenURL ("https://play.google.com/store/apps/developer?id=Sample+Studio");
	}

	public void PrivacyPolicy () {
		Application.OpenURL ("https://studio.example/p/privacy-policy.html");
	}

	/// <summary>
	/// Copies the player's name and image every 0.5 s for ten rounds, about 5 s, picking up values
	/// that arrive after sign-in.
	/// </summary>
	IEnumerator UpdateProfilePicture() {
		int increment = 0;
		while (increment < 10) {
			increment++;
			UserName.text = Social.localUser.userName;
			UserImg.GetComponent<RawImage> ().texture = Social.localUser.image;
			yield return new WaitForSeconds (0.5f);
		}

	}

	public void LogIn() {
		if (!Social.localUser.authenticated) {
			Social.localUser.Authenticate ((bool success) => {
				if (success) {
					LogInButton.SetActive (false);
					LogOutButton.SetActive (true);
					StartCoroutine (UpdateProfilePicture ());
				} else { 
					LogInButton.SetActive (true);
					LogOutButton.SetActive (false);
				}
			});
		} else {
			LogInButton.SetActive (false);
			LogOutButton.SetActive (true);
			StartCoroutine (UpdateProfilePicture ());
		}
	}

	public void LogOut() {
		// Also ends the profile-polling coroutine before the UI is reset.
		StopAllCoroutines ();
		PlayGamesPlatform.Instance.SignOut ();
		LogInButton.SetActive (true);
		LogOutButton.SetActive (false);
		UserImg.GetComponent<RawImage> ().texture = defaultUserIcon;
		UserName.text = "Log In";
	}

	public void ShowAchievements () {
		// Both leaderboard and achievement screens are skipped in the editor.
		if (!Application.isEditor) {
			Social.ShowAchievementsUI ();
		}
	}

	public void ShowLeaderboard () {
		if (!Application.isEditor) {
			PlayGamesPlatform.Instance.ShowLeaderboardUI (PlayServicesScript.leaderboradID);
		}
	}
}
