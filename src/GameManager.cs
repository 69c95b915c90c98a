/*
 * Runs one play session: Start restores the saved run state from PlayerPrefs, Update counts down
 * the level clock, and the score, life and top-ten methods keep both the labels and the saved keys
 * current. Pause, confirm, high-score, rate, extra-life video and ending dialogs open and close
 * with iTween fades that ignore timeScale, so they animate while the game is frozen. Run-mode keys
 * end in MODEPLAY and level-mode keys in the scene build index, so the two modes keep separate
 * records. Other scripts reach the manager through the static instance. On-screen buttons call the
 * control methods, which forward to the MarioController found in Start. Endings freeze time and
 * set levelComplete, and Reload sets timeScale back to 1 when a scene is left.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
	/// <summary>
	/// Assigned in Start rather than Awake, so a script that reads it before this Start runs finds
	/// it unset or still holding an earlier assignment.
	/// </summary>
	public static GameManager instance;
	public Text scoreText;
	public Text lifeText;
	public Text highScore;
	public Text timeText;
	public Text levelText;
	public int score;
	public int highScoreValue;
	private MarioController player;
	public Image blackBG;
	/// <summary>
	/// Seconds left on the level clock, lowered by Update. In run mode Start replaces it with the
	/// saved clock. ResetAttribute, NextLevel and ResultVideoAds use 400 as the fresh value.
	/// </summary>
	float timePlay = 400;
	public int currentLevel = 1;
	bool isPaused;
	public GameObject pause;
	public GameObject controls;
	public Sprite[] spriteControls;
	public GameObject gameOver;
	public GameObject RateDialog;
	bool isShowRate;
	bool mute;
	public GameObject highScoreDialog;
	bool isHighScore;
	public GameObject freeModeGameComplete;
	public GameObject askVideo;
	bool isAskVideo;
	public GameObject dialogConfirm;
	public Sprite restart;
	public Sprite menu;
	bool isConfirm;
	public GameObject levelCompleted;
	/// <summary>
	/// Kept in descending order, so slot 0 holds the best score and slot 9 the lowest. Zero entries
	/// show as "..." in the high-score dialog.
	/// </summary>
	public int[] top10HighScore = new int[10];
	/// <summary>
	/// In run mode Start loads this from PlayerPrefs. When MODEPLAY is 2 it starts at 0 and
	/// UpdateLife can take it below zero, and GameCompletedFreeMode shows its absolute value as the
	/// death count.
	/// </summary>
	public int Life = 3;
	public bool vibrationControl;
	/// <summary>
	/// Every ending sets this. GameOver and TimeOut return at once while it is true, so only the
	/// first ending runs. ResultVideoAds clears it to resume play.
	/// </summary>
	public bool levelComplete;
	public float delayDieBeforeStartAgain = 3f;
	bool levelMode;
	/// <summary>
	/// When true, Menu and Restart wipe the saved run through ResetAttribute before they load a
	/// scene.
	/// </summary>
	bool resetGame;
	/// <summary>
	/// Update rounds the clock to whole seconds here and compares the result with lastTime. The
	/// label and the saved time therefore change once per second, not on every frame.
	/// </summary>
	int currentTime;
	int lastTime;
	int typeConfirm;
	/// <summary>
	/// Cleared while an ending, rate or video-offer dialog is up, so Paused cannot open the pause
	/// panel over it.
	/// </summary>
	bool canPause = true;
	/// <summary>
	/// Set by YesAskVideo. While it is true, GameOver returns without doing anything, so the
	/// closing callback of AskVideo does not end the game after a reward.
	/// </summary>
	bool yesNoAskVideo;
	int adsVideoWatched;
	/// <summary>
	/// Allows one vibration per press. Press handlers clear it and cancel handlers set it again.
	/// </summary>
	public bool canVibrate = true;
	private void Start()
	{
		instance = this;
		Application.targetFrameRate = 60;
		SoundManager.instance.GetComponent<AudioSource>().Play();
		// SCREENMODE 0 means portrait and the default of 1 means landscape. Autorotation stays on
		// but is limited to the chosen pair of orientations.
		if (PlayerPrefs.GetInt(StaticStrings.SCREENMODE, 1) == 0) // Portrait
		{
			Screen.orientation = ScreenOrientation.AutoRotation;
			Screen.autorotateToPortrait = true;
			Screen.autorotateToPortraitUpsideDown = true;
			Screen.autorotateToLandscapeLeft = false;
			Screen.autorotateToLandscapeRight = false;
		}
		else // Landscape
		{
			Screen.orientation = ScreenOrientation.AutoRotation;
			Screen.autorotateToLandscapeLeft = true;
			Screen.autorotateToLandscapeRight = true;
			Screen.autorotateToPortrait = false;
			Screen.autorotateToPortraitUpsideDown = false;
		}
		// The static flag is read once here, and every later branch uses the cached copy.
		levelMode = StaticStrings.LEVELMODE;
		if (!levelMode)
		{
			// Run mode resumes the saved level number and clock, so a reloaded scene continues the
			// same run. A new run gets the defaults, level 1 and 400 seconds.
			currentLevel = PlayerPrefs.GetInt(StaticStrings.CURRENTLEVEL + "_" + StaticStrings.MODEPLAY, 1);
			timePlay = PlayerPrefs.GetInt(StaticStrings.CURRENTLEVELTIME + "_" + StaticStrings.MODEPLAY, 400);
		}
		vibrationControl = PlayerPrefs.GetInt(StaticStrings.VIBRATION, 0) == 1;
		player = FindObjectOfType<MarioController>();
		if (!levelMode)
		{
			levelText.text = currentLevel + "";
		}
		else
		{
			// In level mode the label shows the scene's build index in place of the saved level
			// number.
			levelText.text = SceneManager.GetActiveScene().buildIndex + "";
		}
		if (!levelMode)
		{
			// Default lives are 3 when MODEPLAY is 0 and 0 otherwise, matching ResetAttribute.
			// Level mode leaves score at its field value and reads a high score kept per scene.
			Life = PlayerPrefs.GetInt(StaticStrings.CURRENTLIVE + "_" + StaticStrings.MODEPLAY, StaticStrings.MODEPLAY == 0 ? 3 : 0);
			lifeText.text = "x" + Life;
			score = PlayerPrefs.GetInt(StaticStrings.CURRENTSCORE + "_" + StaticStrings.MODEPLAY, 0);
			highScoreValue = PlayerPrefs.GetInt(StaticStrings.HIGHSCORE + "_" + StaticStrings.MODEPLAY, 0);
		}
		else
		{
			highScoreValue = PlayerPrefs.GetInt(StaticStrings.HIGHSCORE + "_levelMode_" + SceneManager.GetActiveScene().buildIndex, 0);
		}
		// Both labels are checked for null here, so a scene can leave them unassigned at startup.
		if (scoreText)
		{
			scoreText.text = "" + score;
		}
		if (highScore)
		{
			highScore.text = "" + highScoreValue;
		}
		// Runs after highScoreValue is loaded, because it folds that value into the top slot.
		GetTop10HighScore();
	}
	/// <summary>
	/// Writes the fresh-run values for the current MODEPLAY: lives 3 or 0, score 0, clock 400 and
	/// level 1. The next run-mode Start picks these up. High score and top-ten keys are not
	/// touched.
	/// </summary>
	void ResetAttribute()
	{
		PlayerPrefs.SetInt(StaticStrings.CURRENTLIVE + "_" + StaticStrings.MODEPLAY, StaticStrings.MODEPLAY == 0 ? 3 : 0);
		PlayerPrefs.SetInt(StaticStrings.CURRENTSCORE + "_" + StaticStrings.MODEPLAY, 0);
		PlayerPrefs.SetInt(StaticStrings.CURRENTLEVELTIME + "_" + StaticStrings.MODEPLAY, 400);
		PlayerPrefs.SetInt(StaticStrings.CURRENTLEVEL + "_" + StaticStrings.MODEPLAY, 1);
	}
	/// <summary>
	/// Adds points and spawns the "Score" prefab from Resources at pos showing the amount; the
	/// prefab is destroyed after 1.1 seconds. It then plays the hit sound, saves the running score
	/// in run mode and raises the high score when it is passed. Example: score 900 plus 100 with a
	/// high of 950 gives a score of 1000, and 1000 is saved as the new high.
	/// </summary>
	public void UpdateScore(int AddScore, Vector3 pos)
	{
		score += AddScore;
		scoreText.text = "" + score;
		// The prefab must have a child at index 0 that carries a Text component.
		GameObject go = Instantiate(Resources.Load("Score"), pos, Quaternion.identity) as GameObject;
		go.transform.GetChild(0).GetComponent<Text>().text = "" + AddScore;
		Destroy(go, 1.1f);
		SoundManager.instance.PlaySoundUnlimit(SoundManager.instance.hitItemSound, SoundManager.instance.volumeSound);
		if (!levelMode)
		{
			PlayerPrefs.SetInt(StaticStrings.CURRENTSCORE + "_" + StaticStrings.MODEPLAY, score);
		}
		// The comparison is strict, so a score that only ties the high score writes nothing.
		if (highScoreValue < score)
		{
			highScoreValue = score;
			if (!levelMode)
			{
				PlayerPrefs.SetInt(StaticStrings.HIGHSCORE + "_" + StaticStrings.MODEPLAY, highScoreValue);
			}
			else
			{
				PlayerPrefs.SetInt(StaticStrings.HIGHSCORE + "_levelMode_" + SceneManager.GetActiveScene().buildIndex, highScoreValue);
			}
			if (highScore)
			{
				highScore.text = "" + highScoreValue;
			}
		}
	}
	/// <summary>
	/// Removes one life and saves the count in run mode. The label reads "x N" when MODEPLAY is 0
	/// or in level mode, and just the number when MODEPLAY is 2.
	/// </summary>
	public void UpdateLife()
	{
		Life -= 1;
		if (StaticStrings.MODEPLAY == 0 || levelMode)
		{
			lifeText.text = "x " + Life;
		}
		else if (StaticStrings.MODEPLAY == 2)
		{
			lifeText.text = "" + Life;
		}
		if (!levelMode)
		{
			PlayerPrefs.SetInt(StaticStrings.CURRENTLIVE + "_" + StaticStrings.MODEPLAY, Life);
		}
	}
	/// <summary>
	/// Reads ten keys ending in _0 to _9 under the mode or scene prefix; a missing key reads as 0.
	/// </summary>
	void GetTop10HighScore()
	{
		for (int i = 0; i < top10HighScore.Length; i++)
		{
			if (levelMode)
			{
				top10HighScore[i] = PlayerPrefs.GetInt(StaticStrings.HIGHSCORE + "_levelMode_" + SceneManager.GetActiveScene().buildIndex + "_" + i, 0);

			}
			else
			{
				top10HighScore[i] = PlayerPrefs.GetInt(StaticStrings.HIGHSCORE + "_" + StaticStrings.MODEPLAY + "_" + i, 0);
			}
		}

		// When the saved best exceeds slot 0 it takes that slot, so the top of the table agrees
		// with the high-score label.
		if (top10HighScore[0] < highScoreValue)
		{
			top10HighScore[0] = highScoreValue;
			top10HighScore = top10HighScore.OrderByDescending(c => c).ToArray();
		}
	}
	void SetTop10HighScore()
	{
		// After a descending sort slot 9 holds the lowest entry. Overwriting it with the run's
		// score and re-sorting inserts the score. Example: [900,500,…,100] with 300 puts 300 where
		// it ranks and drops the 100.
		if (top10HighScore[9] < score)
		{
			top10HighScore[9] = score;
			top10HighScore = top10HighScore.OrderByDescending(c => c).ToArray();
		}

		// All ten slots are written back on every call, whether or not the score entered, under
		// the same keys GetTop10HighScore reads.
		for (int i = 0; i < top10HighScore.Length; i++)
		{
			if (levelMode)
			{
				PlayerPrefs.SetInt(StaticStrings.HIGHSCORE + "_levelMode_" + SceneManager.GetActiveScene().buildIndex + "_" + i, top10HighScore[i]);

			}
			else
			{
				PlayerPrefs.SetInt(StaticStrings.HIGHSCORE + "_" + StaticStrings.MODEPLAY + "_" + i, top10HighScore[i]);
			}
		}
	}
	/// <summary>
	/// Escape closes the dialog on top: the confirm dialog first, then the high-score dialog, and
	/// otherwise it toggles pause.
	/// </summary>
	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (isConfirm)
			{
				ShowDialogConfirm(0);
			}
			else if (isHighScore)
			{
				HighScore();
			}
			else
			{
				Paused();
			}
		}
		// Time.deltaTime is 0 while timeScale is 0, so the clock stops during pause and ending
		// screens. Once the clock falls below zero, TimeOut is called every frame, and
		// levelComplete makes each repeat return at once.
		if (timePlay >= 0)
		{
			timePlay -= Time.deltaTime;
			// Example: 19.6 rounds to 20, so the label stays white. At 19.4 it rounds to 19 and
			// turns red.
			currentTime = Mathf.RoundToInt(timePlay);
			if (lastTime != currentTime)
			{
				lastTime = currentTime;
				timeText.text = lastTime + "";
				if (lastTime < 20)
				{
					timeText.color = Color.red;
				}
				else
				{
					timeText.color = Color.white;
				}
				// Only a run in progress saves its clock; level mode leaves the saved run's time alone.
				if (!levelMode)
				{
					PlayerPrefs.SetInt(StaticStrings.CURRENTLEVELTIME + "_" + StaticStrings.MODEPLAY, lastTime);
				}
			}
		}
		else
		{
			TimeOut();
		}
	}
	/// <summary>
	/// Opening the pause panel grows it from zero scale, fades in the dark overlay, shows the
	/// banner and sets timeScale to 0. Closing runs the tweens in reverse, and timeScale returns to
	/// 1 only in DisablePauseAuto once the shrink finishes, so the game stays frozen while the
	/// panel closes.
	/// </summary>
	public void Paused()
	{
		if (!canPause)
		{
			return;
		}
		SoundManager.instance.clickedSound();
		isPaused = !isPaused;
		if (isPaused)
		{
			pause.SetActive(true);
			pause.transform.localScale = Vector3.zero;
			blackBG.gameObject.SetActive(true);
			blackBG.color = Color.clear;
			if (Services.INSTANCE)
			{
				Services.INSTANCE.ShowBanner();
			}
			Time.timeScale = 0;
			// The mute flag is synced from the real music volume so that Mute toggles from the
			// current state. Only a volume of exactly 1 counts as unmuted.
			if (SoundManager.instance.volumeMusic == 1)
			{
				pause.transform.Find("Mute").Find("On").GetComponent<Image>().enabled = true;
				pause.transform.Find("Mute").Find("Off").GetComponent<Image>().enabled = false;
				mute = false;
			}
			else
			{
				pause.transform.Find("Mute").Find("On").GetComponent<Image>().enabled = false;
				pause.transform.Find("Mute").Find("Off").GetComponent<Image>().enabled = true;
				mute = true;
			}
			// The overlay fades from clear to black at 0.585 alpha, while the panel scales from 0
			// to 1 over the same time.
			iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", .585f, "time", StaticStrings.timeFade, "ignoretimescale", true, "onupdate", (System.Action<object>)((a) =>
			{
				blackBG.color = (float)a * Color.black;
			})));
			iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1f, "time", StaticStrings.timeFade, "ignoretimescale", true, "onupdate", (System.Action<object>)((s) =>
			{
				pause.transform.localScale = (float)s * Vector3.one;
			})));
		}
		else
		{
			iTween.ValueTo(gameObject, iTween.Hash("from", .585f, "to", 0f, "time", StaticStrings.timeFade, "ignoretimescale", true, "onupdate", (System.Action<object>)((a) =>
			{
				blackBG.color = (float)a * Color.black;
			})));
			iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", StaticStrings.timeFade, "ignoretimescale", true, "onupdate", (System.Action<object>)((s) =>
			{
				pause.transform.localScale = (float)s * Vector3.one;
			}), "oncomplete", (System.Action<object>)(s =>
			{
				DisablePauseAuto();
			})));
			if (Services.INSTANCE)
			{
				Services.INSTANCE.unShowBanner();
			}
		}
	}
	/// <summary>
	/// Completion callback of the closing tween, which undoes the freeze and hides the panel and
	/// overlay.
	/// </summary>
	void DisablePauseAuto()
	{
		Time.timeScale = 1;
		pause.SetActive(false);
		blackBG.gameObject.SetActive(false);
	}
	/// <summary>
	/// Scenes with a build index below 5 load the next scene and save level + 1. From scene 5,
	/// MODEPLAY 0 goes back to scene 1 and still adds 1 to the level, while other modes finish
	/// through GameCompleted. Example: scene 5 at level 5 with MODEPLAY 0 loads scene 1 and saves
	/// level 6. The saved clock goes back to 400 in every branch.
	/// </summary>
	public void NextLevel()
	{
		if (Services.INSTANCE)
		{
			Services.INSTANCE.unShowBanner();
		}
		SoundManager.instance.clickedSound();
		if (Services.INSTANCE)
		{
			Services.INSTANCE.canShowInterstitial = false;
		}
		int currentScene = SceneManager.GetActiveScene().buildIndex;
		if (currentScene < 5)
		{
			Reload(currentScene + 1);
			PlayerPrefs.SetInt(StaticStrings.CURRENTLEVEL + "_" + StaticStrings.MODEPLAY, currentLevel + 1);
		}
		else
		{
			if (StaticStrings.MODEPLAY == 0)
			{
				Reload(1);
				PlayerPrefs.SetInt(StaticStrings.CURRENTLEVEL + "_" + StaticStrings.MODEPLAY, currentLevel + 1);
			}
			else
			{
				GameCompleted();
			}
		}
		
		PlayerPrefs.SetInt(StaticStrings.CURRENTLEVELTIME + "_" + StaticStrings.MODEPLAY, 400);
	}
	/// <summary>
	/// Toggles the confirm dialog and swaps it with the pause panel, shrinking one while the other
	/// grows. The type is stored on every call, so YesConfirm acts on the latest one. When the
	/// dialog closes, it is deactivated once the pause panel has grown back.
	/// </summary>
	public void ShowDialogConfirm(int type) // 0 restart ,1 menu
	{
		SoundManager.instance.clickedSound();
		isConfirm = !isConfirm;
		typeConfirm = type;
		if (isConfirm)
		{
			dialogConfirm.SetActive(true);
			dialogConfirm.transform.localScale = Vector3.zero;
			dialogConfirm.transform.GetComponent<Image>().sprite = typeConfirm == 0 ? restart : menu;
			iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1f, "time", StaticStrings.timeFade, "ignoretimescale", true, "onupdate", (System.Action<object>)((s) =>
			 {
				 dialogConfirm.transform.localScale = (float)s * Vector3.one;
			 })));
			iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", StaticStrings.timeFade, "ignoretimescale", true, "onupdate", (System.Action<object>)((s) =>
			{
				pause.transform.localScale = (float)s * Vector3.one;
			})));
		}
		else
		{
			iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", StaticStrings.timeFade, "ignoretimescale", true, "onupdate", (System.Action<object>)((s) =>
			{
				dialogConfirm.transform.localScale = (float)s * Vector2.one;
			})));
			iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", StaticStrings.timeFade, "ignoretimescale", true, "onupdate", (System.Action<object>)((s) =>
			{
				pause.transform.localScale = (float)s * Vector2.one;
			}), "oncomplete", (System.Action<object>)(x =>
			{
				dialogConfirm.SetActive(false);
			})));
		}
	}
	/// <summary>
	/// Restart sets resetGame first so the saved run is wiped. Menu keeps the current flag, so
	/// going to the menu mid-run keeps the saved progress unless an ending has already set the
	/// flag.
	/// </summary>
	public void YesConfirm()
	{
		if (typeConfirm == 0) // restart
		{
			resetGame = true;
			Restart();
		}
		else // menu
		{
			Menu();
		}
	}
	/// <summary>
	/// An interstitial is allowed only when the game-over panel is not showing. Scene 0 is loaded
	/// after the optional reset.
	/// </summary>
	public void Menu()
	{
		SoundManager.instance.clickedSound();
		SoundManager.instance.PlayClip(SoundManager.instance.themeMusic);
		if (Services.INSTANCE)
		{
			Services.INSTANCE.unShowBanner();
			if (!gameOver.activeSelf)
			{
				Services.INSTANCE.canShowInterstitial = true;
			}
			else
			{
				Services.INSTANCE.canShowInterstitial = false;
			}

		}
		if (resetGame)
		{
			ResetAttribute();
		}
		Reload(0);
	}
	/// <summary>
	/// Works like Menu but loads scene 1.
	/// </summary>
	public void Restart()
	{
		SoundManager.instance.clickedSound();
		if (Services.INSTANCE)
		{
			Services.INSTANCE.unShowBanner();
			if (!gameOver.activeSelf)
			{
				Services.INSTANCE.canShowInterstitial = true;
			}
			else
			{
				Services.INSTANCE.canShowInterstitial = false;
			}

		}
		if (resetGame)
		{
			ResetAttribute();
		}
		Reload(1);

	}
	/// <summary>
	/// Fills child Texts named "1" to "10" from the top-ten array, then swaps the dialog with the
	/// pause panel, as ShowDialogConfirm does.
	/// </summary>
	public void HighScore()
	{
		SoundManager.instance.clickedSound();
		isHighScore = !isHighScore;
		if (isHighScore)
		{
			highScoreDialog.SetActive(true);
			highScoreDialog.transform.localScale = Vector3.zero;
			for (int i = 0; i < top10HighScore.Length; i++)
			{
				highScoreDialog.transform.Find("" + (i + 1)).GetComponent<Text>().text = top10HighScore[i] == 0 ? "..." : "" + top10HighScore[i];
			}
			iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1f, "time", StaticStrings.timeFade, "ignoretimescale", true, "onupdate", (System.Action<object>)((s) =>
			 {
				 highScoreDialog.transform.localScale = (float)s * Vector3.one;
			 })));
			iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", StaticStrings.timeFade, "ignoretimescale", true, "onupdate", (System.Action<object>)((s) =>
			{
				pause.transform.localScale = (float)s * Vector3.one;
			})));
		}
		else
		{
			iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", StaticStrings.timeFade, "ignoretimescale", true, "onupdate", (System.Action<object>)((s) =>
			 {
				 highScoreDialog.transform.localScale = (float)s * Vector3.one;
			 })));
			iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", StaticStrings.timeFade, "ignoretimescale", true, "onupdate", (System.Action<object>)((s) =>
			{
				pause.transform.localScale = (float)s * Vector3.one;
			}), "oncomplete", (System.Action<object>)(a =>
			{
				highScoreDialog.SetActive(false);
			})));
		}
	}
	public void AskVideo()
	{
		// The extra-life video is offered only on levels up to 5, at most 3 times per scene load,
		// and only when a video is ready. Otherwise the flag is cleared so that GameOver is not
		// blocked. An open offer is always closed, whether or not a next video is ready.
		if (!isAskVideo && (currentLevel > 5 || adsVideoWatched >= 3 || !Services.INSTANCE || !Services.INSTANCE.VideoReady()))
		{
			yesNoAskVideo = false;
			GameOver();
			return;
		}

		// Opening the offer blocks pause and fades in the overlay. Closing lets pause work again
		// and calls GameOver when the shrink finishes; GameOver then does nothing if a reward was
		// accepted.
		SoundManager.instance.clickedSound();
		isAskVideo = !isAskVideo;
		if (isAskVideo)
		{
			canPause = false;
			askVideo.SetActive(true);
			askVideo.transform.localScale = Vector3.zero;
			blackBG.gameObject.SetActive(true);
			blackBG.color = Color.clear;
			iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", .585f, "time", StaticStrings.timeFade, "ignoretimescale", true, "onupdate", (System.Action<object>)((a) =>
			{
				blackBG.color = (float)a * Color.black;
			})));
			iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1f, "time", StaticStrings.timeFade, "ignoretimescale", true, "onupdate", (System.Action<object>)((s) =>
			{
				askVideo.transform.localScale = (float)s * Vector3.one;
			})));
		}
		else
		{
			canPause = true;
			iTween.ValueTo(gameObject, iTween.Hash("to", 0, "from", .585f, "time", StaticStrings.timeFade, "ignoretimescale", true, "onupdate", (System.Action<object>)((a) =>
			{
				blackBG.color = (float)a * Color.black;
			})));
			iTween.ValueTo(gameObject, iTween.Hash("to", 0, "from", 1f, "time", StaticStrings.timeFade, "ignoretimescale", true, "onupdate", (System.Action<object>)((s) =>
			{
				askVideo.transform.localScale = (float)s * Vector3.one;
			}), "oncomplete", (System.Action<object>)(s =>
			{
				GameOver();
			})));
		}
	}
	/// <summary>
	/// The flag is set before the video is requested, so an offer closed during playback cannot end
	/// the game.
	/// </summary>
	public void YesAskVideo()
	{
		yesNoAskVideo = true;
		Services.INSTANCE.ShowRewardVideo("");
	}
	/// <summary>
	/// Reward path. AskVideo closes the offer, and its GameOver callback is blocked by
	/// yesNoAskVideo. Then two lives are added, the clock goes back to 400, time is unfrozen, the
	/// ending flags are cleared and EffectDie is called on the player. Example: Life 0 becomes 2.
	/// </summary>
	public void ResultVideoAds()
	{
		// This has to run while isAskVideo is still true so that the toggle takes the closing
		// branch.
		AskVideo();
		adsVideoWatched += 1;
		Life += 2;
		Time.timeScale = 1;
		canPause = true;
		levelComplete = false;
		resetGame = false;
		timePlay = 400;
		blackBG.gameObject.SetActive(false);
		askVideo.SetActive(false);
		FindObjectOfType<MarioController>().EffectDie();
		// Here the orientation is fixed to portrait or landscape rather than set to AutoRotation
		// as in Start.
		if (PlayerPrefs.GetInt(StaticStrings.SCREENMODE, 1) == 0) // Portrait
		{
			Screen.orientation = ScreenOrientation.Portrait;
			Screen.autorotateToPortrait = true;
			Screen.autorotateToPortraitUpsideDown = true;
			Screen.autorotateToLandscapeLeft = false;
			Screen.autorotateToLandscapeRight = false;
		}
		else // Landscape
		{
			Screen.orientation = ScreenOrientation.Landscape;
			Screen.autorotateToLandscapeLeft = true;
			Screen.autorotateToLandscapeRight = true;
			Screen.autorotateToPortrait = false;
			Screen.autorotateToPortraitUpsideDown = false;
		}
	}
	/// <summary>
	/// Clearing the flag before the offer closes lets the GameOver callback go ahead.
	/// </summary>
	public void NoAskVideo()
	{
		yesNoAskVideo = false;
		AskVideo();
	}
	/// <summary>
	/// Flips mute, swaps the On and Off icons and sets the SoundManager volumes and every
	/// AudioSource in the scene to 0 or 1 together.
	/// </summary>
	public void Mute()
	{
		mute = !mute;
		if (mute)
		{
			pause.transform.Find("Mute").Find("On").GetComponent<Image>().enabled = false;
			pause.transform.Find("Mute").Find("Off").GetComponent<Image>().enabled = true;
			SoundManager.instance.volumeMusic = 0;
			SoundManager.instance.volumeSound = 0;
			AudioSource[] audios = FindObjectsOfType<AudioSource>();
			foreach (AudioSource s in audios)
			{
				s.volume = 0;
			}
		}
		else
		{
			pause.transform.Find("Mute").Find("On").GetComponent<Image>().enabled = true;
			pause.transform.Find("Mute").Find("Off").GetComponent<Image>().enabled = false;
			SoundManager.instance.volumeMusic = 1;
			SoundManager.instance.volumeSound = 1;
			AudioSource[] audios = FindObjectsOfType<AudioSource>();
			foreach (AudioSource s in audios)
			{
				s.volume = 1;
			}
		}
	}
	/// <summary>
	/// Posts the high score and shows an interstitial. In run mode it saves level 1 and 0 lives. It
	/// then freezes the game and shows the game-over title with the score and high score. The top
	/// ten are stored before ResetAttribute clears the run.
	/// </summary>
	public void GameOver()
	{
		if (yesNoAskVideo || levelComplete)
		{
			return;
		}
		if (Services.INSTANCE)
		{
			Services.INSTANCE.ShowBanner();
			Services.INSTANCE.AddScore(highScoreValue, Googleid.leaderboard_top_the_best_score);
			Services.INSTANCE.ShowInterstitial();
		}
		if (!levelMode)
		{
			PlayerPrefs.SetInt(StaticStrings.CURRENTLEVEL + "_" + StaticStrings.MODEPLAY, 1);
			PlayerPrefs.SetInt(StaticStrings.CURRENTLIVE + "_" + StaticStrings.MODEPLAY, 0);
		}
		Time.timeScale = 0;
		resetGame = true;
		canPause = false;
		levelComplete = true;
		gameOver.SetActive(true);
		gameOver.transform.Find("Dialog").Find("Title-GameCompleted").gameObject.SetActive(false);
		gameOver.transform.Find("Dialog").Find("Title-Timeout").gameObject.SetActive(false);
		gameOver.transform.Find("Dialog").Find("Title-GameOver").gameObject.SetActive(true);
		gameOver.transform.Find("Dialog").Find("Score").GetComponent<Text>().text = "" + score;
		gameOver.transform.Find("Dialog").Find("HighScore").GetComponent<Text>().text = "" + highScoreValue;
		blackBG.gameObject.SetActive(true);
		blackBG.color = Color.clear;
		iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", .585f, "time", StaticStrings.timeFade, "ignoretimescale", true, "onupdate", (System.Action<object>)((a) =>
		{
			blackBG.color = (float)a * Color.black;
		})));
		iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1f, "time", StaticStrings.timeFade, "ignoretimescale", true, "onupdate", (System.Action<object>)((s) =>
		{
			gameOver.transform.Find("Dialog").localScale = (float)s * Vector3.one;
		})));
		SetTop10HighScore();
		ResetAttribute();
	}
	/// <summary>
	/// Maps build indexes 1 to 5 to pass-level achievements. Scene 5 also unlocks the free-mode
	/// achievement, and any other index unlocks nothing.
	/// </summary>
	void UpdateAchievement()
	{
		switch (SceneManager.GetActiveScene().buildIndex)
		{
			case 1:
				Services.INSTANCE.UnlockAchievement(Googleid.achievement_pass_level_1);
				break;
			case 2:
				Services.INSTANCE.UnlockAchievement(Googleid.achievement_pass_level_2);
				break;
			case 3:
				Services.INSTANCE.UnlockAchievement(Googleid.achievement_pass_level_3);
				break;
			case 4:
				Services.INSTANCE.UnlockAchievement(Googleid.achievement_pass_level_4);
				break;
			case 5:
				Services.INSTANCE.UnlockAchievement(Googleid.achievement_pass_level_5);
				Services.INSTANCE.UnlockAchievement(Googleid.achievement_unlocked_free_mode);
				break;
			default:
				break;
		}
	}
	/// <summary>
	/// Level mode goes straight to GameCompleted. Otherwise time freezes and the highest level
	/// passed is recorded and posted. Example: a stored value of 3 with currentLevel 4 saves and
	/// posts 4, while replaying level 2 posts nothing. When MODEPLAY is 2 and the scene index is 5
	/// or more, the game finishes. Any other case grants a life and opens the level-complete
	/// dialog.
	/// </summary>
	public void LevelCompleted()
	{
		if (Services.INSTANCE && Services.INSTANCE.isOnline())
		{
			UpdateAchievement();
		}
		if (levelMode)
		{
			GameCompleted();
			return;
		}
		if (Services.INSTANCE)
		{
			Services.INSTANCE.ShowBanner();
		}
		Time.timeScale = 0;
		int currentScene = SceneManager.GetActiveScene().buildIndex;
		if (PlayerPrefs.GetInt("LevelCompleted", 0) < currentLevel)
		{
			PlayerPrefs.SetInt("LevelCompleted", currentLevel);
			if (Services.INSTANCE)
			{
				Services.INSTANCE.AddScore(currentLevel, Googleid.leaderboard_top_level_passed);
			}
		}
		if (currentScene >= 5 && StaticStrings.MODEPLAY == 2)
		{
			GameCompleted();
			return;
		}
		// The extra life is saved at once, so the next scene's Start loads it.
		Life += 1;
		canPause = false;
		PlayerPrefs.SetInt(StaticStrings.CURRENTLIVE + "_" + StaticStrings.MODEPLAY, Life);
		levelCompleted.SetActive(true);
		levelComplete = true;
		blackBG.gameObject.SetActive(true);
		blackBG.color = Color.clear;
		iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", .585f, "time", StaticStrings.timeFade, "ignoretimescale", true, "onupdate", (System.Action<object>)((a) =>
		{
			blackBG.color = (float)a * Color.black;
		})));
		iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1f, "time", StaticStrings.timeFade, "ignoretimescale", true, "onupdate", (System.Action<object>)((s) =>
		{
			levelCompleted.transform.Find("Dialog").localScale = (float)s * Vector3.one;
		})));
	}
	/// <summary>
	/// Saves RATED and closes the rate dialog, then hands over to AskVideo, which either offers a
	/// video or goes on to GameOver.
	/// </summary>
	public void RateNow()
	{
		Application.OpenURL("https://play.google.com/store/apps/details?id=YOUR_PACKAGE_NAME");
		PlayerPrefs.SetInt(StaticStrings.RATED, 1);
		RateDialog.SetActive(false);
		AskVideo();
	}
	/// <summary>
	/// Opening the dialog freezes time and blocks pause. Closing it hands over to AskVideo. An
	/// interstitial is requested in both directions.
	/// </summary>
	public void ShowRate()
	{
		isShowRate = !isShowRate;
		if (isShowRate)
		{
			Time.timeScale = 0;
			canPause = false;
			RateDialog.SetActive(true);
			RateDialog.transform.localScale = Vector3.zero;
			blackBG.gameObject.SetActive(true);
			blackBG.color = Color.clear;
			iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", .585f, "time", StaticStrings.timeFade, "ignoretimescale", true, "onupdate", (System.Action<object>)((a) =>
			{
				blackBG.color = (float)a * Color.black;
			})));
			iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1f, "time", StaticStrings.timeFade, "ignoretimescale", true, "onupdate", (System.Action<object>)((s) =>
			{
				RateDialog.transform.localScale = (float)s * Vector2.one;
			})));
		}
		else
		{
			RateDialog.SetActive(false);
			AskVideo();
		}
		if (Services.INSTANCE)
		{
			Services.INSTANCE.ShowInterstitial();
		}
	}
	/// <summary>
	/// Follows the same path as GameOver but shows the timeout title, stops all music and plays the
	/// game-over sound. It checks only levelComplete, not yesNoAskVideo.
	/// </summary>
	public void TimeOut()
	{
		if (levelComplete)
		{
			return;
		}
		if (Services.INSTANCE)
		{
			Services.INSTANCE.ShowBanner();
			Services.INSTANCE.AddScore(highScoreValue, Googleid.leaderboard_top_the_best_score);
			Services.INSTANCE.ShowInterstitial();
		}
		if (!levelMode)
		{
			PlayerPrefs.SetInt(StaticStrings.CURRENTLEVEL + "_" + StaticStrings.MODEPLAY, 1);
			PlayerPrefs.SetInt(StaticStrings.CURRENTLIVE + "_" + StaticStrings.MODEPLAY, 0);
		}
		SoundManager.instance.StopAllMusic();
		SoundManager.instance.PlaySound(SoundManager.instance.gameOverSound, SoundManager.instance.volumeSound);
		Time.timeScale = 0;
		canPause = false;
		resetGame = true;
		levelComplete = true;
		gameOver.SetActive(true);
		gameOver.transform.Find("Dialog").Find("Title-GameCompleted").gameObject.SetActive(false);
		gameOver.transform.Find("Dialog").Find("Title-Timeout").gameObject.SetActive(true);
		gameOver.transform.Find("Dialog").Find("Title-GameOver").gameObject.SetActive(false);
		gameOver.transform.Find("Dialog").Find("Score").GetComponent<Text>().text = "" + score;
		gameOver.transform.Find("Dialog").Find("HighScore").GetComponent<Text>().text = "" + highScoreValue;
		blackBG.gameObject.SetActive(true);
		blackBG.color = Color.clear;
		iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", .585f, "time", StaticStrings.timeFade, "ignoretimescale", true, "onupdate", (System.Action<object>)((a) =>
		{
			blackBG.color = (float)a * Color.black;
		})));
		iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1f, "time", StaticStrings.timeFade, "ignoretimescale", true, "onupdate", (System.Action<object>)((s) =>
		{
			gameOver.transform.Find("Dialog").localScale = (float)s * Vector3.one;
		})));
		ResetAttribute();
	}
	/// <summary>
	/// MODEPLAY 2 shows the free-mode summary. Other modes reuse the game-over panel with the
	/// completed title, and unlike GameOver they show no interstitial.
	/// </summary>
	public void GameCompleted()
	{
		if (StaticStrings.MODEPLAY == 2)
		{
			GameCompletedFreeMode();
		}
		else
		{
			if (Services.INSTANCE)
			{
				Services.INSTANCE.ShowBanner();
				Services.INSTANCE.AddScore(highScoreValue, Googleid.leaderboard_top_the_best_score);
			}
			Time.timeScale = 0;
			levelComplete = true;
			canPause = false;
			resetGame = true;
			gameOver.SetActive(true);
			gameOver.transform.Find("Dialog").Find("Title-GameCompleted").gameObject.SetActive(true);
			gameOver.transform.Find("Dialog").Find("Title-Timeout").gameObject.SetActive(false);
			gameOver.transform.Find("Dialog").Find("Title-GameOver").gameObject.SetActive(false);
			gameOver.transform.Find("Dialog").Find("Score").GetComponent<Text>().text = "" + score;
			gameOver.transform.Find("Dialog").Find("HighScore").GetComponent<Text>().text = "" + highScoreValue;
			blackBG.gameObject.SetActive(true);
			blackBG.color = Color.clear;
			iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", .585f, "time", StaticStrings.timeFade, "ignoretimescale", true, "onupdate", (System.Action<object>)((a) =>
			{
				blackBG.color = (float)a * Color.black;
			})));
			iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1f, "time", StaticStrings.timeFade, "ignoretimescale", true, "onupdate", (System.Action<object>)((s) =>
			{
				gameOver.transform.Find("Dialog").localScale = (float)s * Vector2.one;
			})));
			ResetAttribute();
		}
	}
	/// <summary>
	/// Shows score/high score and deaths/best deaths, then wipes the saved run.
	/// </summary>
	public void GameCompletedFreeMode()
	{
		if (Services.INSTANCE)
		{
			Services.INSTANCE.ShowBanner();
			Services.INSTANCE.AddScore(highScoreValue, Googleid.leaderboard_top_the_best_score);
		}
		Time.timeScale = 0;
		levelComplete = true;
		canPause = false;
		resetGame = true;
		freeModeGameComplete.SetActive(true);
		// A smallest-deaths value of 0 means no record yet, and it is shown as "N/A". The first
		// death count is saved, and after that only a lower one replaces it.
		if (PlayerPrefs.GetInt(StaticStrings.SMALLESTDEAD, 0) == 0 || Mathf.Abs(Life) < PlayerPrefs.GetInt(StaticStrings.SMALLESTDEAD, 0))
		{
			PlayerPrefs.SetInt(StaticStrings.SMALLESTDEAD, Mathf.Abs(Life));
		}
		if (Services.INSTANCE)
		{
			Services.INSTANCE.AddScore(PlayerPrefs.GetInt(StaticStrings.SMALLESTDEAD, 0), Googleid.leaderboard_smallest_dead_when_passed_free_mode);
		}
		freeModeGameComplete.transform.Find("Dialog").Find("Score-HighScore").GetComponent<Text>().text = score + "/" + highScoreValue;
		string smallestDead = PlayerPrefs.GetInt(StaticStrings.SMALLESTDEAD, 0) == 0 ? "N/A" : PlayerPrefs.GetInt(StaticStrings.SMALLESTDEAD, 0) + "";
		// Example: Life -3 with a saved record of 5 stores 3 and shows "3/3". With a record of 2
		// it shows "3/2".
		freeModeGameComplete.transform.Find("Dialog").Find("TotalDead-SmallestDead").GetComponent<Text>().text = Mathf.Abs(Life) + "/" + smallestDead;
		blackBG.gameObject.SetActive(true);
		blackBG.color = Color.clear;
		iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", .585f, "time", StaticStrings.timeFade, "ignoretimescale", true, "onupdate", (System.Action<object>)((a) =>
		{
			blackBG.color = (float)a * Color.black;
		})));
		iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1f, "time", StaticStrings.timeFade, "ignoretimescale", true, "onupdate", (System.Action<object>)((s) =>
		{
			freeModeGameComplete.transform.Find("Dialog").localScale = (float)s * Vector2.one;
		})));
		ResetAttribute();
	}

	/// <summary>
	/// Scene 0 and the last scene in the build get fixed portrait; every other scene follows the
	/// saved screen mode. Example: with 7 scenes, Reload(6) is portrait. timeScale is set back to 1
	/// so the next scene does not start frozen.
	/// </summary>
	public void Reload(int scene)
	{
		if (!(scene == 0 || scene == (SceneManager.sceneCountInBuildSettings - 1)))
		{
			if (PlayerPrefs.GetInt(StaticStrings.SCREENMODE, 1) == 0) // Portrait
			{
				Screen.orientation = ScreenOrientation.Portrait;
				Screen.autorotateToPortrait = true;
				Screen.autorotateToPortraitUpsideDown = true;
				Screen.autorotateToLandscapeLeft = false;
				Screen.autorotateToLandscapeRight = false;
			}
			else // Landscape
			{
				Screen.orientation = ScreenOrientation.Landscape;
				Screen.autorotateToLandscapeLeft = true;
				Screen.autorotateToLandscapeRight = true;
				Screen.autorotateToPortrait = false;
				Screen.autorotateToPortraitUpsideDown = false;
			}
		}
		else
		{
			Screen.orientation = ScreenOrientation.Portrait;
			Screen.autorotateToPortrait = true;
			Screen.autorotateToPortraitUpsideDown = true;
			Screen.autorotateToLandscapeLeft = false;
			Screen.autorotateToLandscapeRight = false;
		}
		LoadingScreen.instance.OpenLevel(scene);
		Time.timeScale = 1f;
	}
	/// <summary>
	/// Press handlers forward to the player, swap the button sprite and vibrate for 20 once per
	/// press when vibration is on. The cancel handlers put back the other sprite of that button's
	/// pair and re-arm vibration. spriteControls needs at least ten entries, indexes 0 to 9.
	/// </summary>
	public void UpControl()
	{
		player.UpControl();
		controls.transform.Find("Up").GetChild(0).GetComponent<Image>().sprite = spriteControls[8];
		if (canVibrate && vibrationControl)
		{
			canVibrate = false;
			Vibration.Vibrate(20);
		}
	}
	public void DownControl()
	{
		player.DownControl();
		controls.transform.Find("Down").GetChild(0).GetComponent<Image>().sprite = spriteControls[6];
		if (canVibrate && vibrationControl)
		{
			canVibrate = false;
			Vibration.Vibrate(20);
		}
	}
	public void CancelClimbUp()
	{
		player.CancelClimb();
		controls.transform.Find("Up").GetChild(0).GetComponent<Image>().sprite = spriteControls[9];
		canVibrate = true;
	}
	public void CancelClimbDown()
	{
		player.CancelClimb();
		controls.transform.Find("Down").GetChild(0).GetComponent<Image>().sprite = spriteControls[7];
		canVibrate = true;
	}
	public void LeftControl()
	{
		player.Walk(true);
		controls.transform.Find("Left").GetChild(0).GetComponent<Image>().sprite = spriteControls[2];
		if (canVibrate && vibrationControl)
		{
			canVibrate = false;
			Vibration.Vibrate(20);
		}
	}
	public void RightControl()
	{
		player.Walk(false);
		controls.transform.Find("Right").GetChild(0).GetComponent<Image>().sprite = spriteControls[4];
		if (canVibrate && vibrationControl)
		{
			canVibrate = false;
			Vibration.Vibrate(20);
		}
	}
	public void CancelMoveLeft()
	{
		player.CancelWalk();
		controls.transform.Find("Left").GetChild(0).GetComponent<Image>().sprite = spriteControls[3];
		canVibrate = true;
	}
	public void CancelMoveRight()
	{
		player.CancelWalk();
		controls.transform.Find("Right").GetChild(0).GetComponent<Image>().sprite = spriteControls[5];
		canVibrate = true;
	}
	public void JumpControl()
	{
		player.Jump();
		controls.transform.Find("Jump").GetComponent<Image>().sprite = spriteControls[0];
	}
	/// <summary>
	/// Changes only the jump button sprite, with no call to the player.
	/// </summary>
	public void Jump()
	{
		controls.transform.Find("Jump").GetComponent<Image>().sprite = spriteControls[0];
	}
	public void CancelJump()
	{
		controls.transform.Find("Jump").GetComponent<Image>().sprite = spriteControls[1];
	}
}
