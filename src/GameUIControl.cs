/*
 * Runs the in-match interface for solo and multiplayer play. On scene load it either resets or
 * keeps session state, then listens to enemy and player death events. It keeps the score, the
 * coins and a three-minute multiplayer clock, and drives the pause, exit, game-over and
 * rewarded-video continue menus. Static fields carry session state across scene reloads, so Awake
 * reads isContinue and isMultiplayer, and OnDisable must remove the same handlers Awake added.
 * Shop buttons spend stored free items or coins, then apply heal, shield or freeze through
 * PlayerControl and EnemyControl.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameUIControl : MonoBehaviour
{
	public Text scoreDisplay;

	/// <summary>
	/// Static, so the value survives SceneManager.LoadScene; a continue reload relies on this to
	/// keep the score.
	/// </summary>
	public static int score;

	public GameObject gameMenu;
	public GameObject multiplayerGameMenu;

	public GameObject pauseMenu;

	public GameObject pauseMenuMultiplayer;

	public GameObject gameOverMenu;
	public GameObject multiplayerGameOverMenu;

	public GameObject exitMenu;

	public Text pauseMenuScoreDisplay;
	public Text gameOverScoreDisplay;
	public Text gameOverBestScoreDisplay;
	public Text leftPlayerScoreDisplay;
	public Text rightPlayerScoreDisplay;
	public Text timerDisplay;

	int leftPlayerScore;
	int rightPlayerScore;

	/// <summary>
	/// Read by PlayerControl.Update to ignore bow input; it is set together with Time.timeScale = 0
	/// and cleared a moment after resuming.
	/// </summary>
	public static bool pause;

	public Sprite soundOnSprite;
	public Sprite soundOffSprite;
	public Image soundIndicatorImage;

	public Text coinDisplay;
	int coins;


	public PlayerControl player;

	public int healthPrice;
	public int shieldPrice;
	public int icePrice;

	public GameObject ice;

	public GameObject healEffect;

	public GameObject freeHealth;
	public Text freeHealthDisplay;

	public GameObject freeFreeze;
	public Text freeFreezeDisplay;

	public GameObject freeShield;
	public Text freeShieldDisplay;

	public Transform topWall;
	public Transform botWall;
	public Transform leftWall;
	public Transform rightWall;

	public GameObject watchVideoButton;

	/// <summary>
	/// isContinue tells the next Awake to keep the score. didContinue is reset only on a fresh
	/// start, so the video continue can be used once per session.
	/// </summary>
	public static bool isContinue;
	static bool didContinue;

	public static bool isTutorial;
	public GameObject tutororialMenu;
	public static GameObject s_tutorialMenu;
	public GameObject tutorialDots;
	public static GameObject s_tutorialDots;

	public static bool isMultiplayer;

	public Text multiplayerLeftPlayerScore;
	public Text multiplayerRightPlayerScore;

	public static int legHitsInSession;
	public static int stomachHitsInSession;
	public static int headshotsInSession;

	/// <summary>
	/// Both counters are static, so they count fresh loads and trips home across the whole run, not
	/// per scene.
	/// </summary>
	static int replaysCounter;
	static int homeCunter;

	/// <summary>
	/// Seconds left on the multiplayer clock; second adds up frame time until a whole second has
	/// passed.
	/// </summary>
	int timeLeft;
	float second;
	int tmpSeconds;
	string tmpSecondsString;

	void Awake()
	{
		// Copies the scene references into statics so the static toggle methods, called from
		// PlayerControl, can reach the tutorial objects.
		s_tutorialMenu = tutororialMenu;
		s_tutorialDots = tutorialDots;

		EnemyControl.OnDeath += OnEnemyDeath;
		// Which handler is added depends on isMultiplayer, and OnDisable removes by the same test,
		// so the flag must not change while this scene is loaded or the wrong handler is removed.
		if (!isMultiplayer)
		{
			PlayerControl.OnPlayerDeath += GameOver;
		}
		else
		{
			PlayerControl.OnPlayerDeath += OnPlayerDeath;
		}

		// A fresh start clears the score and the hit counts; a continue after a rewarded video
		// keeps the static score and only redraws it.
		if (!isContinue)
		{
			score = 0;
			scoreDisplay.text = "0";
			didContinue = false;
			legHitsInSession = 0;
			stomachHitsInSession = 0;
			headshotsInSession = 0;

			// Every third fresh load shows an interstitial: the counter goes 1, 2, then 3 triggers
			// the ad and resets it to 0.
			replaysCounter++;
			if (replaysCounter >= 3)
			{
				replaysCounter = 0;
				AdManager.ShowInterstitial();
			}
		}
		else
		{
			scoreDisplay.text = score.ToString();
		}

		gameMenu.SetActive(true);
		gameOverMenu.SetActive(false);
		exitMenu.SetActive(false);
		pauseMenu.SetActive(false);
		multiplayerGameOverMenu.SetActive(false);
		// Restores normal time in case the previous scene was left paused.
		Time.timeScale = 1;
		pause = false;

		// Coins live in PlayerPrefs and in this field; GameOver, each purchase and OnDisable write
		// the field back.
		coins = PlayerPrefs.GetInt("coins");
		coinDisplay.text = coins.ToString();
		healEffect.SetActive(false);

		// free buyables
		if (PlayerPrefs.GetInt("usedFreeShield") == 0)
		{
			// A stored count above zero shows the matching free-item button with its count, and
			// zero hides it; the same test runs for shield, health and freeze.
			freeShield.SetActive(false);
		}
		else
		{
			freeShield.SetActive(true);
			freeShieldDisplay.text = PlayerPrefs.GetInt("usedFreeShield").ToString();
		}

		if (PlayerPrefs.GetInt("usedFreeHealth") == 0)
		{
			freeHealth.SetActive(false);
		}
		else
		{
			freeHealth.SetActive(true);
			freeHealthDisplay.text = PlayerPrefs.GetInt("usedFreeHealth").ToString();
		}

		if (PlayerPrefs.GetInt("usedFreeFreeze") == 0)
		{
			freeFreeze.SetActive(false);
		}
		else
		{
			freeFreeze.SetActive(true);
			freeFreezeDisplay.text = PlayerPrefs.GetInt("usedFreeFreeze").ToString();
		}


		// Converts the screen corners to world space, then places the walls on the screen edges,
		// mirrored about zero. Example: corners mapping to (-3, -5) and (3, 5) put the walls at y
		// 5, y -5, x -3 and x 3.
		Vector2 leftBot = Camera.main.ScreenToWorldPoint(Vector2.zero);
		Vector2 topRight = Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, Screen.height));

		topWall.position = new Vector2(0, topRight.y);
		botWall.position = new Vector2(0, -topRight.y);
		leftWall.position = new Vector2(leftBot.x, 0);
		rightWall.position = new Vector2(-leftBot.x, 0);

		if (isTutorial)
		{
			ActivateOrDeactivateTutorialMenu(true);
			ActivateOrDeactivateTutorailDots(false);
		}
		else
		{
			ActivateOrDeactivateTutorialMenu(false);
			ActivateOrDeactivateTutorailDots(false);
		}

		// A stored soundOn of 0 shows soundOnSprite; ToggleMusic flips the value between 0 and 1.
		if (PlayerPrefs.GetInt("soundOn") == 0)
		{
			soundIndicatorImage.sprite = soundOnSprite;
		}
		else
		{
			soundIndicatorImage.sprite = soundOffSprite;
		}

		if (isMultiplayer)
		{
			gameMenu.SetActive(false);
			multiplayerGameMenu.SetActive(true);

			leftPlayerScoreDisplay.text = "0";
			rightPlayerScoreDisplay.text = "0";

			leftPlayerScore = 0;
			rightPlayerScore = 0;

			// Multiplayer rounds last 180 seconds, and Update counts them down.
			timerDisplay.text = "3:00";
			timeLeft = 180;
			second = 0;
		}
		else
		{
			gameMenu.SetActive(true);
			multiplayerGameMenu.SetActive(false);
		}

		// Asks AdManager to check for a rewarded video when none is known to be available;
		// GameOver later reads the resulting flag.
		if (!AdManager.isVideoAvailable)
		{
			AdManager.CheckIfVideoAvailable();
		}
	}

	public static void ActivateOrDeactivateTutorialMenu(bool state)
	{
		s_tutorialMenu.SetActive(state);
	}

	public static void ActivateOrDeactivateTutorailDots(bool state)
	{
		s_tutorialDots.SetActive(state);
	}

	public static void StopTutorial()
	{
		isTutorial = false;
	}

	void OnEnemyDeath()
	{
		// In solo play each kill adds 1 point and 20 coins and hides the ice; in multiplayer an
		// enemy death scores for the left player.
		if (!isMultiplayer)
		{
			score++;
			scoreDisplay.text = score.ToString();

			coins += 20;
			coinDisplay.text = coins.ToString();

			ice.SetActive(false);
		}
		else
		{
			leftPlayerScore++;
			leftPlayerScoreDisplay.text = leftPlayerScore.ToString();
		}
	}

	/// <summary>
	/// The continue button appears only if no continue was used yet. When no video is known, it
	/// checks again now and again after 0.5 s through CheckForVideoDelay.
	/// </summary>
	void GameOver()
	{
		gameOverMenu.SetActive(true);
		gameOverScoreDisplay.text = score.ToString();

		if (!didContinue)
		{
			if (AdManager.isVideoAvailable)
			{
				watchVideoButton.SetActive(true);
			}
			else
			{
				AdManager.CheckIfVideoAvailable();
				watchVideoButton.SetActive(false);

				Invoke("CheckForVideoDelay", 0.5f);
			}
		}

		// The best score is replaced only by a strictly higher score, and coins are stored
		// alongside it with an explicit Save.
		int bestScore = PlayerPrefs.GetInt("bestScore");

		if (score > bestScore)
		{
			bestScore = score;
			PlayerPrefs.SetInt("bestScore", score);
		}

		PlayerPrefs.SetInt("coins", coins);
		PlayerPrefs.Save();

		gameOverBestScoreDisplay.text = bestScore.ToString();
	}

	void CheckForVideoDelay()
	{
		if (AdManager.isVideoAvailable)
		{
			watchVideoButton.SetActive(true);
		}
		else
		{
			watchVideoButton.SetActive(false);
		}
	}

	/// <summary>
	/// Multiplayer handler: each player death scores a point for the right side.
	/// </summary>
	void OnPlayerDeath()
	{
		rightPlayerScore++;
		rightPlayerScoreDisplay.text = rightPlayerScore.ToString();
	}

	public void WatchVideo()
	{
		watchVideoButton.SetActive(false);
		AdManager.ShowRewardVideo();
		Invoke("DelayedWatchVideo", 0.5f);
	}

	/// <summary>
	/// Runs 0.5 s after the video starts. A finished video reloads the scene with both continue
	/// flags set, so Awake keeps the score and GameOver offers no second continue; availability is
	/// cleared either way.
	/// </summary>
	void DelayedWatchVideo()
	{
		if (AdManager.didFinishWatchingVideo)
		{
			isContinue = true;
			didContinue = true;
			SceneManager.LoadScene("GameOnePlayer");

			AdManager.FlurryStackedEvent("WatchedVideo", "ForContinue");
		}

		AdManager.isVideoAvailable = false;
	}


	public void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// Escape does nothing while the game-over menu is up; otherwise it opens the exit menu
			// and freezes time, or closes it through ResumeGame.
			if (!gameOverMenu.activeSelf)
			{
				if (!exitMenu.activeSelf)
				{
					exitMenu.SetActive(true);
					Time.timeScale = 0;
					pause = true;
				}
				else
				{
					ResumeGame();
				}
			}
		}

		if (isMultiplayer)
		{
			// The clock stops once the multiplayer result menu shows; with timeScale at 0,
			// deltaTime is also 0.
			if (!multiplayerGameOverMenu.activeSelf)
			{
				second += Time.deltaTime;

				if (second >= 1)
				{
					second = 0;

					timeLeft--;
					// Formats minutes and zero-padded seconds. Example: timeLeft 65 gives 65 / 60
					// = 1 and 65 % 60 = 5, shown as 1:05.
					tmpSeconds = timeLeft % 60;

					if (tmpSeconds < 10)
					{
						tmpSecondsString = "0" + tmpSeconds;
					}
					else
					{
						tmpSecondsString = tmpSeconds.ToString();
					}

					timerDisplay.text = timeLeft / 60 + ":" + tmpSecondsString;

					// At zero the result menu shows both scores and time freezes until Replay or
					// GoHome loads a scene.
					if (timeLeft == 0)
					{
						multiplayerGameOverMenu.SetActive(true);
						multiplayerLeftPlayerScore.text = leftPlayerScore.ToString();
						multiplayerRightPlayerScore.text = rightPlayerScore.ToString();

						Time.timeScale = 0;
						pause = true;
					}
				}
			}
		}
	}

	public void PauseGame()
	{
		if (!isMultiplayer)
		{
			pauseMenu.SetActive(true);
			pauseMenuScoreDisplay.text = score.ToString();
		}
		else
		{
			pauseMenuMultiplayer.SetActive(true);
		}

		Time.timeScale = 0;
		pause = true;
	}

	public void ResumeGame()
	{
		pauseMenu.SetActive(false);
		pauseMenuMultiplayer.SetActive(false);
		exitMenu.SetActive(false);
		Time.timeScale = 1;

		// pause stays true for 0.25 s after the menus close, so PlayerControl keeps ignoring input
		// for that window. timeScale must be 1 before this Invoke, because Invoke runs on scaled
		// time and would not fire at 0.
		Invoke("Resume", 0.25f);
	}

	void Resume()
	{
		pause = false;
	}

	/// <summary>
	/// Clears the continue flags so the next Awake starts a fresh session; the same scene name is
	/// loaded in both modes, with isMultiplayer left as it is.
	/// </summary>
	public void Replay()
	{
		pause = false;
		isContinue = false;
		didContinue = false;
		SceneManager.LoadScene("GameOnePlayer");

		if (isMultiplayer)
		{
			AdManager.FlurryStackedEvent("Replay", "Multiplayer");
		}
		else
		{
			AdManager.FlurryStackedEvent("Replay", "SinglePlayer");
		}
	}

	public void GoHome()
	{
		pause = false;
		isContinue = false;
		didContinue = false;

		// Every third trip home shows an interstitial, counted across the run by the static
		// counter.
		homeCunter++;
		if (homeCunter >= 3)
		{
			homeCunter = 0;
			AdManager.ShowInterstitial();
		}

		// Time is restored before loading, since a paused or finished match leaves it at 0 and
		// timeScale carries into the next scene.
		Time.timeScale = 1;
		SceneManager.LoadScene("MainMenu");

	}

	public void ToggleMusic()
	{
		if (PlayerPrefs.GetInt("soundOn") == 0)
		{
			PlayerPrefs.SetInt("soundOn", 1);
			soundIndicatorImage.sprite = soundOffSprite;
			AudioManager.Instance.MuteAudio();
		}
		else
		{
			PlayerPrefs.SetInt("soundOn", 0);
			soundIndicatorImage.sprite = soundOnSprite;
			AudioManager.Instance.EnableAudio();
		}

		PlayerPrefs.Save();
	}

	/// <summary>
	/// With no free items stored, health is bought only when coins cover healthPrice; otherwise one
	/// free item is used without coins. Example: a stored count of 1 heals, drops to 0, hides the
	/// button and stores 0, so the next call charges coins.
	/// </summary>
	public void BuyHealth()
	{
		int freeHealthItems = PlayerPrefs.GetInt("usedFreeHealth");

		if (freeHealthItems == 0)
		{
			freeHealth.SetActive(false);

			if (coins >= healthPrice)
			{
				AudioManager.Instance.PlayShopSound();
				HealPlayer();

				coins -= healthPrice;
				coinDisplay.text = coins.ToString();
				PlayerPrefs.SetInt("coins", coins);

				AdManager.FlurryStackedEvent("BoughtUpgade", "Health");
			}
		}
		else
		{
			freeHealthItems--;
			if (freeHealthItems <= 0)
			{
				freeHealthItems = 0;
				freeHealth.SetActive(false);
			}

			freeHealthDisplay.text = freeHealthItems.ToString();
			PlayerPrefs.SetInt("usedFreeHealth", freeHealthItems);

			HealPlayer();
		}


		// These counters run on every call, whichever branch is taken and whether or not an item
		// was used.
		PlayServicesScript.IncrementUsedItems();
		PlayServicesScript.IncrementHealth100Times();
	}

	/// <summary>
	/// Adds 80 health, capped at 100: 45 becomes 125, then is clamped to 100. Turning the effect
	/// off and on restarts it even when it is already showing.
	/// </summary>
	public void HealPlayer()
	{
		player.health += 80;
		player.health = Mathf.Clamp(player.health, 0, 100);
		player.RefreshPlayerHealthDisplay();

		healEffect.SetActive(false);
		healEffect.SetActive(true);
	}

	public void BuyShield()
	{
		int freeShieldItems = PlayerPrefs.GetInt("usedFreeShield");

		if (freeShieldItems == 0)
		{
			freeShield.SetActive(false);

			// A paid shield also needs the shield to be inactive, so coins are not spent while one
			// is running.
			if (coins >= shieldPrice && !player.shield.activeSelf)
			{
				AudioManager.Instance.PlayShopSound();

				coins -= shieldPrice;
				coinDisplay.text = coins.ToString();
				PlayerPrefs.SetInt("coins", coins);

				ActivateShield();

				AdManager.FlurryStackedEvent("BoughtUpgade", "Shield");
			}
		}
		else
		{
			freeShieldItems--;
			if (freeShieldItems <= 0)
			{
				freeShieldItems = 0;
				freeShield.SetActive(false);
			}

			freeShieldDisplay.text = freeShieldItems.ToString();
			PlayerPrefs.SetInt("usedFreeShield", freeShieldItems);

			ActivateShield();
		}

		PlayServicesScript.IncrementUsedItems();
		PlayServicesScript.IncrementUseShield50Times();
	}

	public void ActivateShield()
	{
		player.ActivateShield();
	}

	public void BuyFreeze()
	{
		int freeFreezeItems = PlayerPrefs.GetInt("usedFreeFreeze");

		if (freeFreezeItems == 0)
		{
			// A paid freeze needs the ice to be inactive, so no charge is taken during a running
			// freeze.
			if (coins >= icePrice && !ice.activeSelf)
			{
				AudioManager.Instance.PlayShopSound();

				coins -= icePrice;
				coinDisplay.text = coins.ToString();
				PlayerPrefs.SetInt("coins", coins);

				FreezeEnemy();

				AdManager.FlurryStackedEvent("BoughtUpgade", "Freeze");
			}
		}
		else
		{
			freeFreezeItems--;
			if (freeFreezeItems <= 0)
			{
				freeFreezeItems = 0;
				freeFreeze.SetActive(false);
			}

			freeFreezeDisplay.text = freeFreezeItems.ToString();
			PlayerPrefs.SetInt("usedFreeFreeze", freeFreezeItems);

			FreezeEnemy();
		}

		PlayServicesScript.IncrementUsedItems();
		PlayServicesScript.IncrementIce80Times();
	}

	public void FreezeEnemy()
	{
		EnemyControl.FreezeEnemy();
		ice.SetActive(true);
		// The freeze lasts 4 s of scaled time, counted from the newest freeze.
		CancelInvoke("DeactivateIce");
		Invoke("DeactivateIce", 4);
	}

	/// <summary>
	/// Called by the Invoke in FreezeEnemy; hides the ice and ends the freeze on the enemy side.
	/// </summary>
	public void DeactivateIce()
	{
		ice.SetActive(false);
		EnemyControl.UnfreezeEnemy();
	}

	/// <summary>
	/// Runs when the scene unloads. It puts timeScale back to 1, writes the coins back, and removes
	/// the static event handlers so the events no longer call this destroyed component.
	/// </summary>
	void OnDisable()
	{
		PlayerPrefs.Save();

		Time.timeScale = 1;

		PlayerPrefs.SetInt("coins", coins);
		PlayerPrefs.Save();

		EnemyControl.OnDeath -= OnEnemyDeath;
		if (!isMultiplayer)
		{
			PlayerControl.OnPlayerDeath -= GameOver;
		}
		else
		{
			PlayerControl.OnPlayerDeath -= OnPlayerDeath;
		}
	}

	public void PlayClickSound()
	{
		AudioManager.Instance.PlayButtonClickSound();
	}
}
