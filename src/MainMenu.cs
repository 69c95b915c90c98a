/*
 * Runs the main menu screen. On Start it asks the optional Services singleton to check for updates
 * and show a banner, picks the free-mode button sprite, loads and sorts the current mode's ten
 * saved high scores, and submits two PlayerPrefs values to leaderboards. Buttons call the public
 * methods. The high-score, continue and quit panels each flip a bool and fade a shared dark
 * backdrop in or out with iTween, and closing any of them ends in Disable. Starting play writes
 * new-game PlayerPrefs for the chosen mode and passes a scene index to Reload, which sets screen
 * orientation before LoadingScreen opens the scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour {
	public GameObject askContinueDialog;
	/// <summary>
	/// Each bool mirrors whether its panel is shown. The toggling methods flip it first and branch
	/// on the new value, so if it drifts from the panel's real state the next press animates the
	/// wrong way.
	/// </summary>
	bool askContinue;

	public GameObject quiteDialog;
	bool askQuite;

	public GameObject settings;
	bool isSettings;

	public GameObject highScore;
	bool isHighScore;

	public Image modeScreen;
	public Sprite[] spritesModeScreen;

	public Image backBG;

	public Image freeModeButton;
	public Sprite freeModeUnlocked;
	public Sprite freeModeLocked;

	/// <summary>
	/// Filled once in Start and sorted highest first. HighScore reads it later without reloading,
	/// so it holds the mode that MODEPLAY named when Start ran.
	/// </summary>
	int[] top10HighScore;

    private void Start()
    {
		// Ten slots, matching the ten score labels HighScore writes into.
		top10HighScore = new int[10];
        // Services may be absent here, so every use of it checks first.
        if (Services.INSTANCE)
        {
            Services.INSTANCE.checkUpdate();
            Services.INSTANCE.ShowBanner();
        }

		// The button shows as unlocked at 5 or more completed levels, the same threshold
		// AskContiueDialog checks before mode 2 may start.
		if(PlayerPrefs.GetInt("LevelCompleted", 0) >= 5)
        {
			freeModeButton.sprite = freeModeUnlocked;
        }
        else
        {
			freeModeButton.sprite = freeModeLocked;
        }

		// Must run after the array is created above, since it reads its Length and overwrites
		// every slot.
		GetTop10HighScore();
		UpdateLeaderboard();
    }

	void UpdateLeaderboard()
    {
		// Submits the completed-level count and the SMALLESTDEAD value each time the menu starts.
		// A missing key sends 0.
		if (Services.INSTANCE)
		{
			Services.INSTANCE.AddScore(PlayerPrefs.GetInt("LevelCompleted", 0), Googleid.leaderboard_top_level_passed);
			Services.INSTANCE.AddScore(PlayerPrefs.GetInt(StaticStrings.SMALLESTDEAD, 0), Googleid.leaderboard_smallest_dead_when_passed_free_mode);
		}
    }

	// Update is called once per frame
	void Update() {
		// Escape closes the high-score panel first, then settings. Only when neither is open does
		// it toggle the quit dialog, so a second Escape closes that dialog again.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if(isHighScore)
            {
				HighScore();
            }
            else if (isSettings)
            {
				Settings();
			}
            else
            {
				QuiteDialog();
			}
		}
	}

	void GetTop10HighScore()
	{
        for (int i = 0; i < top10HighScore.Length; i++)
        {
			// Keys are those GameManager saves the current mode's top ten under: HIGHSCORE, the
			// mode, then "_0" to "_9"; a missing key reads as 0.
			top10HighScore[i] = PlayerPrefs.GetInt(StaticStrings.HIGHSCORE + "_" + StaticStrings.MODEPLAY + "_" + i, 0);
        }

		// Sorts highest first. For example, saved values 30, 0, 120 with the rest 0 become 120,
		// 30, 0, 0 and so on, so empty slots sink to the bottom.
		top10HighScore = top10HighScore.OrderByDescending(c => c).ToArray();
    }

	public void Play(bool newgame) {
		SoundManager.instance.clickedSound();

		// Interstitials are switched off before leaving the menu for a game scene.
		if (Services.INSTANCE) { Services.INSTANCE.canShowInterstitial = false; }
		// Only modes 0 and 2 are reset for a new game; mode 0 starts with 3 lives and mode 2 with
		// 0. Any other mode, or newgame false, keeps the saved level, lives, score and clock.
		if(StaticStrings.MODEPLAY == 0 && newgame)
        {
			PlayerPrefs.SetInt(StaticStrings.CURRENTLIVE + "_" + StaticStrings.MODEPLAY, 3);
			PlayerPrefs.SetInt(StaticStrings.CURRENTLEVEL + "_" + StaticStrings.MODEPLAY, 1);
			PlayerPrefs.SetInt(StaticStrings.CURRENTSCORE + "_" + StaticStrings.MODEPLAY, 0);
			PlayerPrefs.SetInt(StaticStrings.CURRENTLEVELTIME + "_" + StaticStrings.MODEPLAY, 400);
        }
		else if (StaticStrings.MODEPLAY == 2 && newgame)
        {
			PlayerPrefs.SetInt(StaticStrings.CURRENTLIVE + "_" + StaticStrings.MODEPLAY, 0);
			PlayerPrefs.SetInt(StaticStrings.CURRENTLEVEL + "_" + StaticStrings.MODEPLAY, 1);
			PlayerPrefs.SetInt(StaticStrings.CURRENTSCORE + "_" + StaticStrings.MODEPLAY, 0);
			PlayerPrefs.SetInt(StaticStrings.CURRENTLEVELTIME + "_" + StaticStrings.MODEPLAY, 400);
		}

		// False marks a run started from Play, while LevelSelect sets it true. With a saved level
		// of 7, the scene index passed below is (7-1)%5+1 = 2.
		StaticStrings.LEVELMODE = false;
		// The saved level number keeps rising past 5 in mode 0 while NextLevel wraps the scene
		// back to 1, so level 6 is scene 1 again; 1 is the fallback.
		Reload((PlayerPrefs.GetInt(StaticStrings.CURRENTLEVEL + "_" + StaticStrings.MODEPLAY, 1) - 1) % 5 + 1);
	}

	public void HighScore()
	{
		SoundManager.instance.clickedSound();
		// The flag flips before branching, so this one method both opens and closes the panel.
		isHighScore = !isHighScore;
		if (isHighScore)
		{
			highScore.SetActive(true);
			// Starting at scale zero lets the second tween grow the panel to full size over
			// timeFade.
			highScore.transform.localScale = Vector3.zero;

			for (int i = 0; i < top10HighScore.Length; i++)
			{
				// Labels are children named "1" to "10". A zero score, which is also what an
				// unsaved slot reads as, shows "..." instead of a number.
				highScore.transform.Find(string.Empty + (i + 1)).GetComponent<Text>().text =
					(top10HighScore[i] == 0 ? "..." : (string.Empty + top10HighScore[i]));
			}

			backBG.gameObject.SetActive(true);
			// The backdrop starts fully transparent, and the tween raises its alpha to 0.588.
			// Multiplying Color.black by the value scales alpha too, because black's alpha is 1.
			backBG.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
			iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 0.588f, "time", StaticStrings.timeFade, "easetype", iTween.EaseType.linear, "looptype",
				iTween.LoopType.none, "onupdate", (System.Action<object>)((object a) =>
				{
					backBG.GetComponent<Image>().color = (float)a * Color.black;
				})));
			iTween.ValueTo(this.gameObject, iTween.Hash("from", 0, "to", 1f, "time", StaticStrings.timeFade, "easetype", iTween.EaseType.linear, "looptype",
				iTween.LoopType.none, "onupdate", (System.Action<object>)((object s) =>
				{
					this.highScore.transform.localScale = (float)s * Vector3.one;
				})));
		}
		else
		{
			// Closing runs both tweens backwards and calls Disable only on completion, so the
			// backdrop and panel stay active until the shrink ends.
			iTween.ValueTo(gameObject, iTween.Hash("from", 0.588f, "to", 0, "time", StaticStrings.timeFade, "easetype", iTween.EaseType.linear, "looptype",
				iTween.LoopType.none, "onupdate", (System.Action<object>)((object a) =>
				{
					backBG.GetComponent<Image>().color = (float)a * Color.black;
				})));
			iTween.ValueTo(this.gameObject, iTween.Hash("from", 1f, "to", 0f, "time", StaticStrings.timeFade, "easetype", iTween.EaseType.linear, "looptype",
				iTween.LoopType.none, "onupdate", (System.Action<object>)((object s) =>
				{
					this.highScore.transform.localScale = (float)s * Vector3.one;
				}), "oncomplete", (System.Action<object>)((object s) =>
				{
					Disable();
				})));
		}
	}

	/// <summary>
	/// This also turns off dialogs that other flags may still mark as open, and clears those flags.
	/// </summary>
	void Disable()
	{
		// Disable is the only place in this class that deactivates the backdrop after it is shown.
		backBG.gameObject.SetActive(false);
		highScore.SetActive(false);
		isHighScore = false;

		askContinueDialog.SetActive(false);
		askContinue = false;
		quiteDialog.SetActive(false);
		askQuite = false;
	}

	public void LevelSelect()
	{
		SoundManager.instance.clickedSound();

		if (Services.INSTANCE) { Services.INSTANCE.canShowInterstitial = false; }
		StaticStrings.LEVELMODE = true;
		// The last scene in build settings is loaded for level select, and Reload keeps that scene
		// portrait whatever SCREENMODE says.
		Reload(SceneManager.sceneCountInBuildSettings - 1);
	}

	public void Help()
    {
		SoundManager.instance.clickedSound();
	}	

	public void AskContiueDialog(int modePlay)
	{
		// A locked mode 2 returns before the click sound and before askContinue flips, so the
		// dialog state is left untouched.
		if(modePlay == 2 && PlayerPrefs.GetInt("LevelCompleted", 0) < 5)
        {
			if (Services.INSTANCE) { Services.INSTANCE.ShowToastIOSAndAndroid("Pass 5 levels in endless mode to unlock!"); }
			return;
        }

		SoundManager.instance.clickedSound();
		askContinue = !askContinue;

		if (askContinue)
		{
			// Set before the checks below because Play builds its PlayerPrefs keys from MODEPLAY.
			StaticStrings.MODEPLAY = modePlay;

			// A saved run counts as untouched when its level is 1 and its clock is 400, the values
			// Play writes for a new game. In mode 0, a run with no lives left cannot be continued.
			// Either case skips the dialog and starts fresh.
			if ((PlayerPrefs.GetInt(StaticStrings.CURRENTLEVEL + "_" + modePlay, 1) == 1 && PlayerPrefs.GetInt(StaticStrings.CURRENTLEVELTIME + "_" + modePlay, 400) == 400)
				|| ( modePlay == 0 && PlayerPrefs.GetInt(StaticStrings.CURRENTLIVE + "_" + modePlay, 3) <= 0 ) )
            {
				Play(true);
				return;
            }

			// The dialog is only shown when there is a run worth continuing. From here on it
			// follows the same scale-and-fade pattern as HighScore.
			askContinueDialog.SetActive(askContinue);
			askContinueDialog.transform.localScale = Vector3.zero;

			backBG.gameObject.SetActive(true);
			backBG.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
			iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 0.588f, "time", StaticStrings.timeFade, "easetype", iTween.EaseType.linear, "looptype",
				iTween.LoopType.none, "onupdate", (System.Action<object>)((object a) =>
				{
					backBG.GetComponent<Image>().color = (float)a * Color.black;
				})));
			iTween.ValueTo(this.gameObject, iTween.Hash("from", 0, "to", 1f, "time", StaticStrings.timeFade, "easetype", iTween.EaseType.linear, "looptype",
				iTween.LoopType.none, "onupdate", (System.Action<object>)((object s) =>
				{
					this.askContinueDialog.transform.localScale = (float)s * Vector2.one;
				})));
		}
		else
		{
			// The order of "to" and "from" inside the hash does not matter. This still fades alpha
			// from 0.588 down to 0.
			iTween.ValueTo(gameObject, iTween.Hash("to", 0, "from", 0.588f, "time", StaticStrings.timeFade, "easetype", iTween.EaseType.linear, "looptype",
			iTween.LoopType.none, "onupdate", (System.Action<object>)((object a) =>
			{
				backBG.GetComponent<Image>().color = (float)a * Color.black;
			})));
			iTween.ValueTo(this.gameObject, iTween.Hash("from", 1f, "to", 0f, "time", StaticStrings.timeFade, "easetype", iTween.EaseType.linear, "looptype",
				iTween.LoopType.none, "onupdate", (System.Action<object>)((object s) =>
				{
					this.askContinueDialog.transform.localScale = (float)s * Vector2.one;
				}), "oncomplete", (System.Action<object>)((object s) =>
				{
					Disable();
				})));
		}
	}

	public void QuiteDialog()
	{
		SoundManager.instance.clickedSound();
		// Same toggle pattern as the other panels. The first press opens the dialog, and the next
		// press, from a button or Escape, shrinks it and calls Disable.
		askQuite = !askQuite;

		if (askQuite)
		{
			quiteDialog.SetActive(askQuite);
			quiteDialog.transform.localScale = Vector3.zero;

			backBG.gameObject.SetActive(true);
			backBG.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
			iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 0.588f, "time", StaticStrings.timeFade, "easetype", iTween.EaseType.linear, "looptype",
				iTween.LoopType.none, "onupdate", (System.Action<object>)((object a) =>
				{
					backBG.GetComponent<Image>().color = (float)a * Color.black;
				})));
			iTween.ValueTo(this.gameObject, iTween.Hash("from", 0, "to", 1f, "time", StaticStrings.timeFade, "easetype", iTween.EaseType.linear, "looptype",
				iTween.LoopType.none, "onupdate", (System.Action<object>)((object s) =>
				{
					this.quiteDialog.transform.localScale = (float)s * Vector3.one;
				})));
		}
		else
		{
			iTween.ValueTo(gameObject, iTween.Hash("to", 0, "from", 0.588f, "time", StaticStrings.timeFade, "easetype", iTween.EaseType.linear, "looptype",
			iTween.LoopType.none, "onupdate", (System.Action<object>)((object a) =>
			{
				backBG.GetComponent<Image>().color = (float)a * Color.black;
			})));
			iTween.ValueTo(this.gameObject, iTween.Hash("from", 1f, "to", 0f, "time", StaticStrings.timeFade, "easetype", iTween.EaseType.linear, "looptype",
				iTween.LoopType.none, "onupdate", (System.Action<object>)((object s) =>
				{
					this.quiteDialog.transform.localScale = (float)s * Vector3.one;
				}), "oncomplete", (System.Action<object>)((object s) =>
				{
					Disable();
				})));
		}
	}

	public void Exit()
    {
		SoundManager.instance.clickedSound();
		Application.Quit();
	}

    public void Feedback()
    {
		SoundManager.instance.clickedSound();

		if (Services.INSTANCE) { Services.INSTANCE.EmailUs(); }
	}

    public void Share()
    {
		SoundManager.instance.clickedSound();

		if (Services.INSTANCE) { Services.INSTANCE.ShowShared(); }
	}

    public void Rate()
    {
		SoundManager.instance.clickedSound();

		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game");
	}

	public void Settings()
	{
		SoundManager.instance.clickedSound();
		// Settings uses neither the backdrop nor Disable. Only this flag and the two tweens
		// change, so the panel itself stays active in both states.
		isSettings = !isSettings;

		if (isSettings)
		{
			// The transforms are looked up by name on every press. Renaming Options, Group or
			// Settings in the hierarchy breaks both branches.
			Transform group = settings.transform.Find("Options").Find("Group");
			Transform setting = settings.transform.Find("Settings");

			// Opening slides the options group from y 555 down to 0 while the settings transform
			// spins one full turn. The closing branch runs both tweens in reverse.
			iTween.ValueTo(gameObject, iTween.Hash("from", 555f, "to", 0f, "time", StaticStrings.timeFade, "easetype", iTween.EaseType.linear, "looptype",
				iTween.LoopType.none, "onupdate", (System.Action<object>)((object p) =>
				{
					group.localPosition = new Vector2(group.localPosition.x, (float)p);
				})));
			iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 360f, "time", StaticStrings.timeFade, "easetype", iTween.EaseType.linear, "looptype",
				iTween.LoopType.none, "onupdate", (System.Action<object>)((object p) =>
				{
					setting.eulerAngles = new Vector3(0, 0, (float)p);
				})));
		}
		else
		{
			Transform group = settings.transform.Find("Options").Find("Group");
			Transform setting = settings.transform.Find("Settings");

			iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 555f, "time", StaticStrings.timeFade, "easetype", iTween.EaseType.linear, "looptype",
				iTween.LoopType.none, "onupdate", (System.Action<object>)((object p) =>
				{
					group.localPosition = new Vector2(group.localPosition.x, (float)p);
				})));
			iTween.ValueTo(gameObject, iTween.Hash("from", 360f, "to", 0f, "time", StaticStrings.timeFade, "easetype", iTween.EaseType.linear, "looptype",
				iTween.LoopType.none, "onupdate", (System.Action<object>)((object p) =>
				{
					setting.eulerAngles = new Vector3(0, 0, (float)p);
				})));
		}
	}


    public void MoreGame()
    {
		SoundManager.instance.clickedSound();
		Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Studio");
    }

    public void Leaderboard()
	{
		SoundManager.instance.clickedSound();
		if (Services.INSTANCE) { Services.INSTANCE.showLeaderBoard(); }
	}

	public void Achievement()
    {
		SoundManager.instance.clickedSound();
		if (Services.INSTANCE) { Services.INSTANCE.showAchievement(); }
	}

	public void Reload(int scene)
    {
		// Scene 0 and the last build scene are always portrait. Any other scene follows the
		// SCREENMODE pref, where 0 means portrait and anything else, including the default 1,
		// means landscape with portrait rotation disabled.
		if(scene != 0 && scene != SceneManager.sceneCountInBuildSettings - 1)
        {
			if(PlayerPrefs.GetInt(StaticStrings.SCREENMODE, 1) == 0)
            {
				Screen.orientation = ScreenOrientation.Portrait;
				Screen.autorotateToPortrait = true;
				Screen.autorotateToPortraitUpsideDown = true;
				Screen.autorotateToLandscapeLeft = false;
				Screen.autorotateToLandscapeRight = false;
			}
            else
            {
				Screen.orientation = ScreenOrientation.LandscapeLeft;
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
		// Time scale is reset to 1 after the load is requested, so the next scene does not inherit
		// a slowed or stopped clock from before.
		LoadingScreen.instance.OpenLevel(scene);
		Time.timeScale = 1;
	}
}
