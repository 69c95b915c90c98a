/*
 * Checks GameManager's HUD and the run's flow across level scenes. Run starts the game, sets
 * StaticStrings.MODEPLAY and stores a saved run (level, time, lives, score and high score) in
 * PlayerPrefs under keys built by Key. Open then loads a scene through LoadingScreen and waits 1 s
 * for it. Run must come before Open, and MODEPLAY must be set before any Key call, because Key
 * reads the mode when it is called. Later assertions read the same per-mode keys back to check
 * what GameManager saved.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The level's HUD and the run's flow in GameManager.</summary>
public class LevelFlowTests
{
	static GameManager Gm => Game.Manager;
	static int Scene => SceneManager.GetActiveScene().buildIndex;
	/// <summary>
	/// Appends "_" and the current mode number, so in mode 2 a key becomes key + "_2".
	/// </summary>
	static string Key(string key) => key + "_" + StaticStrings.MODEPLAY;

	static void Run(int mode, int level, int time, int lives, int score, int high)
	{
		Game.Start();
		StaticStrings.MODEPLAY = mode;
		PlayerPrefs.SetInt(Key(StaticStrings.CURRENTLEVEL), level);
		PlayerPrefs.SetInt(Key(StaticStrings.CURRENTLEVELTIME), time);
		PlayerPrefs.SetInt(Key(StaticStrings.CURRENTLIVE), lives);
		PlayerPrefs.SetInt(Key(StaticStrings.CURRENTSCORE), score);
		PlayerPrefs.SetInt(Key(StaticStrings.HIGHSCORE), high);
	}

	static void Open(int scene)
	{
		LoadingScreen.instance.OpenLevel(scene);
		Game.Do("wait 1");
	}

	static Transform Dialog(GameObject panel) => panel.transform.Find("Dialog");
	/// <summary>
	/// Single throws unless exactly one of the three titles in the panel's Dialog child is active.
	/// </summary>
	static string Title(GameObject panel) => new[] { "Title-GameCompleted", "Title-Timeout", "Title-GameOver" }.Single(t => Dialog(panel).Find(t).gameObject.activeSelf);

	[Fact]
	public void ALevelStartsWithTheModesSavedRunOrTheScenesOwnHighScore()
	{
		// Saved mode-0 run: level 3, 250 s, 2 lives, score 700, high 900. After Open's one-second
		// wait the clock shows 249. The HUD high score is the mode's 900, while the top-ten list
		// holds the 1500 and 300 stored under HIGHSCORE + "_0_<rank>", with 0 for the empty third
		// rank. SCREENMODE 1 enables landscape autorotation.
		Run(0, 3, 250, 2, 700, 900);
		PlayerPrefs.SetInt(StaticStrings.SCREENMODE, 1);
		PlayerPrefs.SetInt(StaticStrings.HIGHSCORE + "_0_0", 1500);
		PlayerPrefs.SetInt(StaticStrings.HIGHSCORE + "_0_1", 300);
		Open(3);
		Assert.Equal(new[] { "3", "249", "x2", "700", "900" }, new[] { Gm.levelText, Gm.timeText, Gm.lifeText, Gm.scoreText, Gm.highScore }.Select(t => t.text));
		Assert.Equal(new[] { 1500, 300, 0 }, Gm.top10HighScore.Take(3));
		Assert.True(Game.Logged("Audio: themeMusic"));
		Assert.True(Screen.autorotateToLandscapeLeft);

		// Nothing is stored for mode 2 here, so the lives text is "x0". SCREENMODE 0 allows
		// portrait.
		Game.Start();
		StaticStrings.MODEPLAY = 2;
		PlayerPrefs.SetInt(StaticStrings.SCREENMODE, 0);
		Open(1);
		Assert.Equal("x0", Gm.lifeText.text);
		Assert.True(Screen.autorotateToPortrait);

		Run(0, 3, 250, 2, 700, 900);
		// In level mode the scene supplies the level number, 2. The clock starts fresh at 400 and
		// shows 399, the score is 0, and the high score comes from HIGHSCORE +
		// "_levelMode_<scene>". The mode's saved time of 250 is left unchanged.
		StaticStrings.LEVELMODE = true;
		PlayerPrefs.SetInt(StaticStrings.HIGHSCORE + "_levelMode_2", 1234);
		Open(2);
		Assert.Equal(new[] { "2", "399", "0", "1234" }, new[] { Gm.levelText, Gm.timeText, Gm.scoreText, Gm.highScore }.Select(t => t.text));
		Assert.Equal(250, PlayerPrefs.GetInt(Key(StaticStrings.CURRENTLEVELTIME)));
	}

	[Fact]
	public void TheClockCountsDownTurnsRedUnderTwentyAndRunsOut()
	{
		// The clock starts at 21 and shows 20 in white after one second. One more second brings it
		// to 19 in red, and 19 is saved. Twenty more seconds run it out.
		Run(0, 2, 21, 2, 100, 100);
		Open(2);
		Assert.Equal("20", Gm.timeText.text);
		Assert.Equal(Color.white, Gm.timeText.color);
		Game.Do("wait 1");
		Assert.Equal("19", Gm.timeText.text);
		Assert.Equal(Color.red, Gm.timeText.color);
		Assert.Equal(19, PlayerPrefs.GetInt(Key(StaticStrings.CURRENTLEVELTIME)));
		Game.Do("wait 20");
		Assert.True(Gm.gameOver.activeSelf);
		Assert.Equal("Title-Timeout", Title(Gm.gameOver));
		Assert.True(Game.Logged("Audio: gameOver"));
		// Running out resets the mode's saved run to level 1, 3 lives, 400 s and score 0.
		Assert.Equal(new[] { 1, 3, 400, 0 }, new[] { StaticStrings.CURRENTLEVEL, StaticStrings.CURRENTLIVE, StaticStrings.CURRENTLEVELTIME, StaticStrings.CURRENTSCORE }.Select(k => PlayerPrefs.GetInt(Key(k))));
	}

	[Fact]
	public void ScoringShowsThePopUpAndSavesTheScoreAndHighScorePerModeOrScene()
	{
		Run(0, 1, 400, 3, 100, 200);
		Open(1);
		// 150 added to the saved 100 gives 250, which beats the high score of 200, so both HUD
		// fields and both saved keys become 250. The pop-up is a root object named "Score" whose
		// first child shows the points, and it is destroyed by 1.2 s.
		Gm.UpdateScore(150, new Vector3(1, 2, 0));
		Game.Do("wait 0.5");
		GameObject popUp = Object.FindObjectsOfType<Transform>().Single(t => t.name == "Score" && t.parent == null).gameObject;
		Assert.Equal("150", popUp.transform.GetChild(0).GetComponent<Text>().text);
		Assert.Equal(new[] { "250", "250" }, new[] { Gm.scoreText.text, Gm.highScore.text });
		Assert.Equal(new[] { 250, 250 }, new[] { StaticStrings.CURRENTSCORE, StaticStrings.HIGHSCORE }.Select(k => PlayerPrefs.GetInt(Key(k))));
		Game.Do("wait 0.7");
		Assert.False(popUp);

		Run(0, 1, 400, 3, 100, 200);
		// In level mode the new score goes to the scene's key "_levelMode_4", and the mode's saved
		// score and high score stay at 100 and 200.
		StaticStrings.LEVELMODE = true;
		Open(4);
		Gm.UpdateScore(300, Vector3.zero);
		Assert.Equal(300, PlayerPrefs.GetInt(StaticStrings.HIGHSCORE + "_levelMode_4"));
		Assert.Equal(new[] { 100, 200 }, new[] { StaticStrings.CURRENTSCORE, StaticStrings.HIGHSCORE }.Select(k => PlayerPrefs.GetInt(Key(k))));
	}

	[Fact]
	public void PauseStopsTimeUntilThePanelHasShrunkAndMuteSilencesEverything()
	{
		Game.StartLevel(1);
		// Pausing sets timeScale 0, so the clock stays at 399.
		Game.Do("click GameManager.Paused", "wait 1");
		Assert.True(Gm.pause.activeSelf);
		Assert.Equal(0, Time.timeScale);
		Assert.Equal("399", Gm.timeText.text);
		// Mute shows the Off icon and zeroes both SoundManager volumes and every AudioSource. A
		// second Mute brings the sound volume back to 1.
		Game.Do("click GameManager.Mute");
		Assert.True(Gm.pause.transform.Find("Mute").Find("Off").GetComponent<Image>().enabled);
		Assert.Equal(new[] { 0f, 0f }, new[] { SoundManager.instance.volumeMusic, SoundManager.instance.volumeSound });
		Assert.All(Object.FindObjectsOfType<AudioSource>(), s => Assert.Equal(0, s.volume));
		Game.Do("click GameManager.Mute");
		Assert.Equal(1, SoundManager.instance.volumeSound);
		// Escape starts closing the panel, but timeScale is still 0 after 0.1 s and only returns
		// to 1 after the shrink has finished, by 0.4 s.
		Game.Do("key Escape", "wait 0.1");
		Assert.Equal(0, Time.timeScale);
		Game.Do("wait 0.3");
		Assert.Equal(1, Time.timeScale);
		Assert.False(Gm.pause.activeSelf);
	}

	[Fact]
	public void TheConfirmDialogRestartsTheRunOrGoesToTheMenu()
	{
		Run(0, 2, 300, 2, 500, 500);
		Open(2);
		// ShowDialogConfirm 0 opens the restart confirmation and 1 the menu confirmation, told
		// apart here by the dialog's sprite. Escape closes only the confirmation, so the pause
		// panel stays open.
		Game.Do("click GameManager.Paused", "click GameManager.ShowDialogConfirm 0", "wait 0.5");
		Assert.Equal("confirm-restart", Gm.dialogConfirm.GetComponent<Image>().sprite.name);
		Game.Do("key Escape", "wait 0.5");
		Assert.False(Gm.dialogConfirm.activeSelf);
		Assert.True(Gm.pause.activeSelf);
		// Confirming restart loads scene 1 with a fresh run: level 1, score 0, 3 lives.
		Game.Do("click GameManager.ShowDialogConfirm 0", "click GameManager.YesConfirm", "wait 1");
		Assert.Equal(1, Scene);
		Assert.Equal(new[] { "1", "0", "x3" }, new[] { Gm.levelText.text, Gm.scoreText.text, Gm.lifeText.text });
		Game.Do("click GameManager.Paused", "click GameManager.ShowDialogConfirm 1", "wait 0.5");
		Assert.Equal("confirm-menu", Gm.dialogConfirm.GetComponent<Image>().sprite.name);
		Game.Do("click GameManager.YesConfirm", "wait 1");
		Assert.Equal(0, Scene);
	}

	[Fact]
	public void ThePauseTopTenShowsTheSavedScoresAndEscapeClosesIt()
	{
		// Saved ranks hold 300 and 200 while the mode's high score is 700. The list shows 700 in
		// the first row, 200 in the second, and "..." for an empty rank.
		Run(0, 1, 400, 3, 0, 700);
		PlayerPrefs.SetInt(StaticStrings.HIGHSCORE + "_0_0", 300);
		PlayerPrefs.SetInt(StaticStrings.HIGHSCORE + "_0_1", 200);
		Open(1);
		Game.Do("click GameManager.Paused", "click GameManager.HighScore", "wait 0.5");
		Transform panel = Gm.highScoreDialog.transform;
		Assert.Equal(new[] { "700", "200", "..." }, new[] { "1", "2", "3" }.Select(n => panel.Find(n).GetComponent<Text>().text));
		Game.Do("key Escape", "wait 0.5");
		Assert.False(Gm.highScoreDialog.activeSelf);
		// Closing the top ten leaves the pause panel at full scale.
		Assert.Equal(Vector3.one, Gm.pause.transform.localScale);
	}

	[Fact]
	public void ACompletedLevelAddsALifeAndNextLevelGoesOnWrappingAfterSceneFive()
	{
		// Level 7 of a mode-0 run, played in scene 2. Completing it raises lives from 2 to 3,
		// stores 7 in "LevelCompleted", reports 7 to the level leaderboard and unlocks
		// Googleid.achievement_pass_level_2.
		Run(0, 7, 120, 2, 0, 0);
		Open(2);
		Game.Do("click GameManager.LevelCompleted", "wait 0.5");
		Assert.True(Gm.levelCompleted.activeSelf);
		Assert.Equal(3, PlayerPrefs.GetInt(Key(StaticStrings.CURRENTLIVE)));
		Assert.Equal(7, PlayerPrefs.GetInt("LevelCompleted"));
		Assert.True(Game.Logged("AddScore 7 " + Googleid.leaderboard_top_level_passed));
		Assert.True(Game.Logged("UnlockAchievement " + Googleid.achievement_pass_level_2));
		// NextLevel opens scene 3 as level 8 with a fresh clock showing 399. After scene 5 the
		// next scene wraps to 1, as level 9.
		Game.Do("click GameManager.NextLevel", "wait 1");
		Assert.Equal(3, Scene);
		Assert.Equal(new[] { "8", "399", "x3" }, new[] { Gm.levelText.text, Gm.timeText.text, Gm.lifeText.text });
		Open(5);
		Game.Do("click GameManager.LevelCompleted", "click GameManager.NextLevel", "wait 1");
		Assert.Equal(1, Scene);
		Assert.Equal("9", Gm.levelText.text);

		// In mode 2, completing scene 5 opens the free-mode completion panel. In level mode,
		// completing opens the game-over panel with the completed title instead of the
		// level-completed panel.
		Run(2, 5, 400, 0, 0, 0);
		Open(5);
		Game.Do("click GameManager.LevelCompleted");
		Assert.True(Gm.freeModeGameComplete.activeSelf);

		Game.Start();
		StaticStrings.LEVELMODE = true;
		Open(3);
		Game.Do("click GameManager.LevelCompleted");
		Assert.Equal("Title-GameCompleted", Title(Gm.gameOver));
		Assert.False(Gm.levelCompleted.activeSelf);
	}

	[Fact]
	public void ADeathTakesALifeAndTheHeroComesBackBrieflyInvulnerable()
	{
		// A death takes lives from 3 to 2 and respawns the hero at (-7.5, 0.1) with
		// invisibleEffect on. A second PlayerDie during that window leaves him alive, and the
		// effect is off within 5 s.
		Game.StartLevel(1);
		Game.Do("click GameManager.RightControl", "wait 0.5");
		Game.Hero.PlayerDie(3);
		Game.Do("wait 2");
		Assert.Equal("x 2", Gm.lifeText.text);
		Assert.Equal(new Vector3(-7.5f, 0.1f, 0), Game.Hero.transform.position);
		Assert.True(Game.Hero.invisibleEffect.activeSelf);
		Game.Hero.PlayerDie(3);
		Assert.False(Game.Hero.playerDead);
		Game.Do("wait 5");
		Assert.False(Game.Hero.invisibleEffect.activeSelf);

		Game.Start();
		// In mode 2 the lives value goes below zero, so one death from 0 shows "-1".
		StaticStrings.MODEPLAY = 2;
		Open(1);
		Game.Hero.PlayerDie(0);
		Game.Do("wait 1");
		Assert.Equal("-1", Gm.lifeText.text);
	}

	[Fact]
	public void WithoutLivesTheRateDialogLeadsToTheVideoOfferWhichGivesTwoLives()
	{
		// With one life the death leaves 0 and opens the rate dialog. RateNow opens the store
		// page, saves RATED = 1 and opens the video offer. Accepting it closes the offer and
		// resumes play with "x 1", a fresh 399 clock and timeScale 1.
		Run(0, 2, 300, 1, 0, 0);
		Open(2);
		Game.Hero.PlayerDie(0);
		Game.Do("wait 1");
		Assert.True(Gm.RateDialog.activeSelf);
		Game.Do("click GameManager.RateNow");
		Assert.True(Game.Logged("OpenURL https://play.google.com/store/apps/details?id=YOUR_PACKAGE_NAME"));
		Assert.Equal(1, PlayerPrefs.GetInt(StaticStrings.RATED));
		Assert.True(Gm.askVideo.activeSelf);
		Game.Do("click GameManager.YesAskVideo", "wait 1");
		Assert.False(Gm.askVideo.activeSelf);
		Assert.Equal(new[] { "x 1", "399" }, new[] { Gm.lifeText.text, Gm.timeText.text });
		Assert.False(Game.Hero.playerDead);
		Assert.Equal(1, Time.timeScale);

		Run(0, 2, 300, 1, 0, 0);
		Open(2);
		Game.Hero.PlayerDie(0);
		// A ShowRate click after the death also ends with the video offer open.
		Game.Do("wait 1", "click GameManager.ShowRate");
		Assert.True(Gm.askVideo.activeSelf);
	}

	[Fact]
	public void TheVideoOfferIsLimitedAndRefusingItEndsTheGame()
	{
		Run(0, 2, 300, 0, 0, 0);
		Open(2);
		// Declining the video offer ends the game.
		Game.Do("click GameManager.AskVideo", "wait 0.5", "click GameManager.NoAskVideo", "wait 0.5");
		Assert.True(Gm.gameOver.activeSelf);

		Run(0, 2, 300, 0, 0, 0);
		Open(2);
		// The offer is accepted three times. On the fourth AskVideo no offer opens and the
		// game-over title is shown.
		for (int i = 0; i < 3; i++)
			Game.Do("click GameManager.AskVideo", "click GameManager.YesAskVideo", "wait 1");
		Game.Do("click GameManager.AskVideo");
		Assert.False(Gm.askVideo.activeSelf);
		Assert.Equal("Title-GameOver", Title(Gm.gameOver));

		// With level 6 played in scene 1, AskVideo goes straight to game over.
		Run(0, 6, 300, 0, 0, 0);
		Open(1);
		Game.Do("click GameManager.AskVideo");
		Assert.True(Gm.gameOver.activeSelf);
	}

	[Fact]
	public void GameOverShowsTheScoresSavesTheTopTenAndResetsTheRun()
	{
		// Mode-0 run with score 600, high 800 and one saved rank of 900. After game over a Paused
		// click opens nothing, the dialog shows 600 and 800, and 600 is stored after 900 in the
		// top ten. The run resets to level 1, 3 lives and score 0, and 800 goes to the best-score
		// leaderboard. Restart loads scene 1 and Menu loads scene 0.
		Run(0, 4, 300, 0, 600, 800);
		PlayerPrefs.SetInt(StaticStrings.HIGHSCORE + "_0_0", 900);
		Open(4);
		Game.Do("click GameManager.GameOver", "wait 0.5", "click GameManager.Paused");
		Assert.False(Gm.pause.activeSelf);
		Assert.Equal("Title-GameOver", Title(Gm.gameOver));
		Assert.Equal(new[] { "600", "800" }, new[] { "Score", "HighScore" }.Select(n => Dialog(Gm.gameOver).Find(n).GetComponent<Text>().text));
		Assert.Equal(new[] { 900, 600, 0 }, Enumerable.Range(0, 3).Select(i => PlayerPrefs.GetInt(StaticStrings.HIGHSCORE + "_0_" + i)));
		Assert.Equal(new[] { 1, 3, 0 }, new[] { StaticStrings.CURRENTLEVEL, StaticStrings.CURRENTLIVE, StaticStrings.CURRENTSCORE }.Select(k => PlayerPrefs.GetInt(Key(k))));
		Assert.True(Game.Logged("AddScore 800 " + Googleid.leaderboard_top_the_best_score));
		Game.Do("click GameManager.Restart", "wait 1");
		Assert.Equal(1, Scene);
		Game.Do("click GameManager.GameOver", "click GameManager.Menu", "wait 1");
		Assert.Equal(0, Scene);
	}

	[Fact]
	public void TheGameCompletedDialogsKeepTheSmallestDeathCount()
	{
		// In mode 0, completing the game shows the completed title and resets the saved level to
		// 1.
		Run(0, 5, 300, 2, 600, 800);
		Open(5);
		Game.Do("click GameManager.GameCompleted");
		Assert.Equal("Title-GameCompleted", Title(Gm.gameOver));
		Assert.Equal(1, PlayerPrefs.GetInt(Key(StaticStrings.CURRENTLEVEL)));

		// In mode 2 the saved lives value holds minus the death count, and the text reads
		// "deaths/smallest". The passes show 2 deaths (2/2), then 3, which keeps 2 (3/2), then 1,
		// which lowers it (1/1). The smallest count therefore carries across passes and is the one
		// reported each time.
		Run(2, 5, 300, 0, 0, 800);
		foreach (var (deaths, shown) in new[] { (-2, "2/2"), (-3, "3/2"), (-1, "1/1") })
		{
			PlayerPrefs.SetInt(Key(StaticStrings.CURRENTLIVE), deaths);
			Open(5);
			Game.Do("click GameManager.GameCompleted");
			Transform dialog = Dialog(Gm.freeModeGameComplete);
			Assert.Equal("0/800", dialog.Find("Score-HighScore").GetComponent<Text>().text);
			Assert.Equal(shown, dialog.Find("TotalDead-SmallestDead").GetComponent<Text>().text);
			Assert.True(Game.Logged("AddScore " + shown.Split('/')[1] + " " + Googleid.leaderboard_smallest_dead_when_passed_free_mode));
		}
	}

	[Fact]
	public void TheTouchControlsMoveTheHeroShowTheirPressAndVibrateOncePerPress()
	{
		Game.StartLevel(1);
		// With vibration on, a repeated click on a control that is already held adds no vibration.
		// Each newly pressed control adds one. A pressed sprite stays until the matching Cancel.
		Gm.vibrationControl = true;
		Image left = Gm.controls.transform.Find("Left").GetChild(0).GetComponent<Image>();
		Game.Do("click GameManager.LeftControl", "click GameManager.LeftControl", "wait 0.5");
		Assert.Equal("left-pressed", left.sprite.name);
		Assert.True(Game.Hero.transform.position.x < -7.6f);
		Assert.Single(Host.log, l => l.StartsWith("Vibration"));
		Game.Do("click GameManager.CancelMoveLeft", "click GameManager.UpControl");
		Assert.Equal("left", left.sprite.name);
		Assert.Equal("up-pressed", Gm.controls.transform.Find("Up").GetChild(0).GetComponent<Image>().sprite.name);
		Assert.Equal(2, Host.log.Count(l => l.StartsWith("Vibration")));
		Game.Do("click GameManager.CancelClimbUp", "click GameManager.DownControl", "click GameManager.CancelClimbDown", "click GameManager.JumpControl");
		// The Up and Down images sit on a child of their buttons, while Jump's image is on the
		// button itself.
		Assert.Equal(new[] { "up", "down", "jump-pressed" }, new[] { "Up", "Down" }.Select(n => Gm.controls.transform.Find(n).GetChild(0).GetComponent<Image>().sprite.name).Append(Gm.controls.transform.Find("Jump").GetComponent<Image>().sprite.name));
		Game.Do("wait 0.2");
		Assert.True(Game.Hero.transform.position.y > 0.5f);
		Game.Do("click GameManager.CancelJump");
		Assert.Equal("jump", Gm.controls.transform.Find("Jump").GetComponent<Image>().sprite.name);
	}
}
