using UnityEngine;

/// <summary>
/// Scene singleton that plays one clip per game sound through its AudioSource; nothing plays while
/// the sound is muted.
/// </summary>
public class AudioManager : MonoBehaviour
{
	public static AudioManager Instance;

	public AudioSource audioSource;

	public AudioClip drawBowClip;
	public AudioClip fireArrowClip;
	public AudioClip panelInClip;
	public AudioClip dailyCollectClip;
	public AudioClip enemyKilledClip;
	public AudioClip gameOverClip;
	public AudioClip shopClip;
	public AudioClip buttonClickClip;
	public AudioClip noEnoughCoinsClip;
	public AudioClip spinDoneClip;
	public AudioClip timerTickClip;
	public AudioClip spinClip;

	void Awake()
	{
		Instance = this;
		// A soundOn value of 1 means muted, so each scene starts with the saved sound state.
		audioSource.mute = PlayerPrefs.GetInt("soundOn") == 1;
	}

	public void PlayDrawBowSound() { audioSource.PlayOneShot(drawBowClip); }
	public void PlayFireArrowSound() { audioSource.PlayOneShot(fireArrowClip); }
	public void PlayPanelInSound() { audioSource.PlayOneShot(panelInClip); }
	public void PlayDailyCollectSound() { audioSource.PlayOneShot(dailyCollectClip); }
	public void PlayEnemyKilledSound() { audioSource.PlayOneShot(enemyKilledClip); }
	public void PlayGameOverSound() { audioSource.PlayOneShot(gameOverClip); }
	public void PlayShopSound() { audioSource.PlayOneShot(shopClip); }
	public void PlayButtonClickSound() { audioSource.PlayOneShot(buttonClickClip); }
	public void PlayNoEnoughCoins() { audioSource.PlayOneShot(noEnoughCoinsClip); }
	public void PlaySpinDoneSound() { audioSource.PlayOneShot(spinDoneClip); }
	public void PlayTimerTickSound() { audioSource.PlayOneShot(timerTickClip); }
	public void PlaySpinSound() { audioSource.PlayOneShot(spinClip); }

	public void MuteAudio()
	{
		audioSource.mute = true;
	}

	public void EnableAudio()
	{
		audioSource.mute = false;
	}
}
