/*
 * Drives the in-game HUD, whose Tick copies coin and distance totals into labels and slides in up
 * to two special bars, each showing the icon for its active special and filled from its remaining
 * time. AnimateIntro and AnimateExit play the HUD tweeners in and out. The pause menu pauses the
 * level, while the quit and low-FPS dialogs set Time.timeScale to zero. Resuming from pause,
 * closing the low-FPS dialog, or cancelling quit during play all go through StartCountdown, whose
 * tweener is stepped by CountdownTweener_Callback until the count reaches zero and the level
 * resumes. isPaused decides whether exit closes the pause layout too and whether a cancelled quit
 * restarts the countdown.
 */
using UnityEngine;
using System.Collections;

public class InterfaceLayoutGame : MonoBehaviour, InterfaceLayoutScreen
{
	public GameObject rootPanel;
	
	public UITweener pauseButtonTweener;
	public UITweener scoreStatsTweener;
	
	public UITweener pauseLayoutBgTweener;
	public UITweener pauseLayoutContainerTweener;
	
	public UILabel statsTotalCoinsLabel;
	public UILabel statsTotalDistanceLabel;
	
	public UITweener specialAlphaTweener;
	public UIProgressBar specialProgressBar;
	public UITweener specialTweener;
	/// <summary>
	/// Set once the first bar has slid in, so Tick plays its forward tween only when a special
	/// appears, not on every call.
	/// </summary>
	private bool specialBarVisible = false;
	
	public UISprite filledSpecialSprited;
	public UISprite specialSprite_2x;
	public UISprite specialSprite_magnet;
	public UISprite specialSprite_block;
	public UISprite specialSprite_jump;
	public UISprite specialSprite_time;
	
	public UITweener secondSpecialTweener;
	private bool secondSpecialBarVisible = false;
	
	public UISprite filledSecondSpecialSprited;
	public UIWidget secondSpecialWidget;
	
	public UISprite secondSpecialSprite_2x;
	public UISprite secondSpecialSprite_magnet;
	public UISprite secondSpecialSprite_block;
	public UISprite secondSpecialSprite_jump;
	public UISprite secondSpecialSprite_time;
	
	public TweenPosition ballSpecialTextTweener;
	public TweenPosition ballSpecialCoinTweener;
	
	public UISprite graphicOffToggle;
	public UISprite audioOffToggle;
	
	public UILabel countdownLabel;
	public UITweener countdownTweener;
	public int countdownSeconds;
	/// <summary>
	/// False while the countdown number tweens forward and true while it tweens back, so
	/// CountdownTweener_Callback knows which half has just ended.
	/// </summary>
	private bool countdownReverse = false;
	
	/// <summary>
	/// Set by the pause menu and cleared only when the countdown reaches zero, so the game still
	/// counts as paused while the countdown runs.
	/// </summary>
	private bool isPaused = false;
	
	public UITweener alertTweenScale;
	public UITweener alertTweenBackground;
	
	public UITweener exitTweenScale;
	public UITweener exitTweenBackground;
	
	public void Init() {
		
	}
	
	public void AnimateIntro() {
		Singleton<CameraController>.Instance.ChangeCameraPosition(CameraPosition.PlayingGame);
		
		isPaused = false;
		
		specialBarVisible = false;
		pauseButtonTweener.enabled = true;
		scoreStatsTweener.enabled = true;
		
		pauseButtonTweener.PlayForward();
		scoreStatsTweener.PlayForward();
		pauseButtonTweener.delay = 0.8f;
		scoreStatsTweener.delay = 0.8f;
		
		countdownSeconds = 3;
		countdownReverse = false;
		countdownLabel.text = countdownSeconds.ToString();
		
		CheckAudioSettings();
		CheckQualitySettings();
	}
	
	public void AnimateExit() {
		
		pauseButtonTweener.delay = 0.4f;
		scoreStatsTweener.delay = 0.4f;
		
		// With the pause layout open, its background reverses after 0.4 s and the button and stats
		// delays drop to zero.
		if (isPaused) {
			pauseLayoutBgTweener.delay = 0.4f;
			pauseLayoutBgTweener.PlayReverse();
			
			pauseLayoutContainerTweener.PlayReverse();
			
			pauseButtonTweener.delay = 0f;
			scoreStatsTweener.delay = 0f;
		}
		specialTweener.PlayReverse();
		specialBarVisible = false;
		
		secondSpecialTweener.PlayReverse();
		secondSpecialBarVisible = false;
		
		pauseButtonTweener.PlayReverse();
		scoreStatsTweener.PlayReverse();
	}
	
	public void Tick() {
		int coins = Singleton<ScoreController>.Instance.ReturnCurrentTotalCoins();
		float distance = Singleton<ScoreController>.Instance.ReturnCurrentTotalDistance();
		
		statsTotalCoinsLabel.text = coins + string.Empty;
		// The cast truncates the distance, so 12.9 is shown as 12m.
		statsTotalDistanceLabel.text = ((int)distance) + "m";

		GameSpecial special = Singleton<SpecialController>.Instance.GetCurrentGameSpecial();
		GameSpecial secondSpecial = Singleton<SpecialController>.Instance.GetCurrentGameSecondSpecial();

		if (special != GameSpecial.None && !specialBarVisible) {
			specialTweener.enabled = true;
			specialTweener.PlayForward();
			specialBarVisible = true;
			
			// All five icons are hidden first so that only the matching one is turned back on; a
			// special outside the five cases leaves every icon hidden.
			specialSprite_block.enabled = false;
			specialSprite_time.enabled = false;
			specialSprite_2x.enabled = false;
			specialSprite_jump.enabled = false;
			specialSprite_magnet.enabled = false;

			switch (special) {
				case GameSpecial.Escudo: {
					specialSprite_block.enabled = true;
					break; 
				}
				case GameSpecial.SlowTime: {
					specialSprite_time.enabled = true; 
					break; 
				}
				case GameSpecial.DoubleCoin: {
					specialSprite_2x.enabled = true; 
					break; 
				}
				case GameSpecial.DoubleJump: {
					specialSprite_jump.enabled = true; 
					break; 
				}
				case GameSpecial.Magnet: {
					specialSprite_magnet.enabled = true; 
					break; 
				}					
			}
		}
		
		// Same show-once logic for the second special slot, using its own flag and icon set.
		if (secondSpecial != GameSpecial.None && !secondSpecialBarVisible) {
			secondSpecialTweener.enabled = true;
			secondSpecialTweener.PlayForward();
			secondSpecialBarVisible = true;
			
			secondSpecialSprite_block.enabled = false;
			secondSpecialSprite_time.enabled = false;
			secondSpecialSprite_2x.enabled = false;
			secondSpecialSprite_jump.enabled = false;
			secondSpecialSprite_magnet.enabled = false;
			
			switch (secondSpecial) {
				case GameSpecial.Escudo: {
					secondSpecialSprite_block.enabled = true;
					break; 
				}
				case GameSpecial.SlowTime: {
					secondSpecialSprite_time.enabled = true; 
					break; 
				}
				case GameSpecial.DoubleCoin: {
					secondSpecialSprite_2x.enabled = true; 
					break; 
				}
				case GameSpecial.DoubleJump: {
					secondSpecialSprite_jump.enabled = true; 
					break; 
				}
				case GameSpecial.Magnet: {
					secondSpecialSprite_magnet.enabled = true; 
					break; 
				}					
			}
		}
		
		if (special != GameSpecial.None) {
			float time = Singleton<SpecialController>.Instance.GetCurrentSpecialTimeLeft();
			// This reduces to time divided by ten, so 5 seconds left gives a fill of 0.5 and 10
			// seconds gives 1.
			float percentage = 100f*time/10f/100f;
			filledSpecialSprited.fillAmount = percentage;
		}
		
		if (secondSpecial != GameSpecial.None) {
			float time = Singleton<SpecialController>.Instance.GetCurrentSecondSpecialTimeLeft();
			float percentage = 100f*time/10f/100f;
			filledSecondSpecialSprited.fillAmount = percentage;
			
			// The second bar sits at y 158.28 while the first bar is shown and at the origin when
			// it is not.
			if (specialBarVisible) {
				secondSpecialWidget.transform.localPosition = new Vector3(0f, 158.28f, 0f);
			} else {
				secondSpecialWidget.transform.localPosition = new Vector3(0f, 0f, 0f);
			}
			
		}
		
		// This runs on every call while the slot is empty, replaying the reverse tween and
		// clearing the flag so the next special slides the bar in again.
		if (Singleton<SpecialController>.Instance.GetCurrentGameSpecial() == GameSpecial.None) {
			specialTweener.PlayReverse();
			specialBarVisible = false;
		}

		if (Singleton<SpecialController>.Instance.GetCurrentGameSecondSpecial() == GameSpecial.None) {
			secondSpecialTweener.PlayReverse();
			secondSpecialBarVisible = false;
		}


	}
	
	public void ShowBallText() {
		// Both pieces start at x -600 and slide in to x 14 and x 110 on their own rows.
		ballSpecialTextTweener.from = new Vector3(-600f, 60f, 0f);
		ballSpecialTextTweener.to = new Vector3(14f, 60f, 0f);
		ballSpecialTextTweener.enabled = true;
		ballSpecialTextTweener.PlayForward();
		
		ballSpecialCoinTweener.from = new Vector3(-600f, 10f, 0f);
		ballSpecialCoinTweener.to = new Vector3(110f, 10f, 0f);
		ballSpecialCoinTweener.enabled = true;
		ballSpecialCoinTweener.PlayForward();
		
		StartCoroutine(ShowBallTextCoroutine());
	}
	
	public IEnumerator ShowBallTextCoroutine() {
		// WaitForSeconds counts scaled time, so with Time.timeScale at zero the slide-out waits
		// until time runs again.
		yield return new WaitForSeconds(2f);
		ballSpecialTextTweener.PlayReverse();
		ballSpecialCoinTweener.PlayReverse();
	}
	
	// RELATED TO LOW FPS ALERT WARNING MENU
	
	public void ShowLowFPSWarning() {
		// Time stays frozen until one of the two callbacks below applies a quality level and
		// closes the dialog through ExitLowFpsScreen.
		Time.timeScale = 0;
		alertTweenScale.enabled = true;
		alertTweenScale.PlayForward();
		alertTweenBackground.enabled = true;
		alertTweenBackground.PlayForward();
	}
	
	public void LowFpsDontChange_Callback() {
		// Keeping the current frame rate means forcing High quality, while the other choice sets
		// Low; both then run the countdown.
		Singleton<GameController>.Instance.SetQualitySettings(Quality.High);
		ExitLowFpsScreen();
	}
	
	public void LowFpsChangeFps_Callback() {
		Singleton<GameController>.Instance.SetQualitySettings(Quality.Low);
		ExitLowFpsScreen();
	}
	
	public void ExitLowFpsScreen() {
		alertTweenScale.enabled = true;
		alertTweenScale.PlayReverse();
		alertTweenBackground.enabled = true;
		alertTweenBackground.PlayReverse();
		StartCountdown();
	}
	
	public void PauseGame_Callback () {
		pauseLayoutBgTweener.delay = 0;
		pauseLayoutContainerTweener.delay = 0;
		
		pauseLayoutBgTweener.enabled = true;
		pauseLayoutContainerTweener.enabled = true;
		
		pauseLayoutBgTweener.PlayForward();
		pauseLayoutContainerTweener.PlayForward();
	
		isPaused = true;
		
		Singleton<LevelController>.Instance.PauseGame();
	}
		
	public void ResumeGame_Callback() {
		
		// isPaused is left set here and is cleared only when the countdown finishes.
		pauseLayoutBgTweener.delay = 0.4f;
		pauseLayoutBgTweener.PlayReverse();
		pauseLayoutContainerTweener.PlayReverse();

		StartCountdown();	

	}
	
	public void ExitApplication_Callback() {
		// Freezes game time under the quit dialog. Cancelling during play resumes it through the
		// countdown; from the pause menu the game stays paused.
		Time.timeScale = 0;
		exitTweenScale.enabled = true;
		exitTweenScale.PlayForward();
		exitTweenBackground.enabled = true;
		exitTweenBackground.PlayForward();
	}
	
	public void CancelExitApplication_Callback() {
		exitTweenScale.PlayReverse();
		exitTweenBackground.PlayReverse();
		// Cancelling from the pause menu leaves the game paused. During play, the countdown
		// resumes it.
		if (!isPaused)
			StartCountdown();
	}
	
	public void ExitGame() {
		Application.Quit();
	}
	
	public void ExitGame_Callback() {
		// The level is resumed before the home layout is shown and the game controller exits.
		Singleton<LevelController>.Instance.ResumeGame();
		
		Singleton<InterfaceController>.Instance.ShowLayout(LayoutScreen.Home);
		
		Singleton<GameController>.Instance.ExitGame();
	}
	
	public void ToggleSound_Callback() {
		Singleton<AudioController>.Instance.ToggleNoAudio();
		CheckAudioSettings();
	}
	
	private void CheckAudioSettings() {
		// The off marker is visible only while audio is muted.
		if (Singleton<AudioController>.Instance.IsGameMuted()) {
			audioOffToggle.enabled = true;
		} else {
			audioOffToggle.enabled = false;	
		}
	}

	public void ToggleQuality_Callback() {
		// Only High flips to Low, and any other setting becomes High.
		if (Singleton<GameController>.Instance.GetCurrentQualitySettings() == Quality.High) {
			Singleton<GameController>.Instance.SetQualitySettings(Quality.Low);
		}
		else {
			Singleton<GameController>.Instance.SetQualitySettings(Quality.High);
		}
		
		CheckQualitySettings();
	}
		
	public void CheckQualitySettings() {
		// The graphics off marker is shown for every quality other than High.
		if (Singleton<GameController>.Instance.GetCurrentQualitySettings() == Quality.High) {
			graphicOffToggle.enabled = false;
		} else {
			graphicOffToggle.enabled = true;	
		} 
	}
	
	public void StartCountdown() {
		// Resetting here means a countdown started while another is running begins again from 3.
		countdownSeconds = 3;
		countdownReverse = false;
		countdownLabel.text = countdownSeconds.ToString();
		
		countdownTweener.enabled = true;
		// The first number appears after 0.8 s. Later steps set zero delay in the callback.
		countdownTweener.delay = 0.8f;
		countdownTweener.PlayForward();
	}
	
	public void CountdownTweener_Callback() {
		
		// Each forward and reverse pair of calls takes one second off the count. Starting at 3,
		// the second call shows 2, the fourth shows 1 and the sixth reaches 0 and resumes the
		// level.
		if (!countdownReverse) {
			countdownTweener.delay = 0;
			countdownTweener.PlayReverse();
			countdownReverse = true;
		} else {
			countdownReverse = false;
			countdownTweener.delay = 0;
			countdownSeconds--;
			countdownLabel.text = countdownSeconds.ToString();
			
			// At zero the label reads 0 while the fields reset to 3 and forward for the next
			// StartCountdown, which rewrites the label.
			if (countdownSeconds == 0) {
				isPaused = false;
				
				Singleton<LevelController>.Instance.ResumeGame();
				countdownSeconds = 3;
				countdownReverse = false;
			} else {
				countdownTweener.PlayForward();
			}
		}
	}
}
