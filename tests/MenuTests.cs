/*
 * Covers the main menu (scene 0), the level select (scene 6), LoadingScreen's scene changes and
 * PluginJava's screen report. Game.Do steps such as "click Class.Method arg" call menu handlers,
 * optionally prefixed by an object name and "/", and Game.Logged checks Host's log for service
 * calls. Menu0 reloads scene 0 through LoadingScreen and waits 1 s, so values written to
 * PlayerPrefs before it are read by the new menu.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The menu, the level select, the loading screen and PluginJava.</summary>
public class MenuTests
{
	static int Scene => SceneManager.GetActiveScene().buildIndex;
	static MainMenu Menu => Game.Find<MainMenu>();
	static void Menu0()
	{
		Game.Find<LoadingScreen>().OpenLevel(0);
		Game.Do("wait 1");
	}

	[Fact]
	public void TheMenuShowsTheFreeModeLockUntilFiveLevelsAndResendsTheLeaderboards()
	{
		Game.Start();
		// Free mode shows as locked until "LevelCompleted" reaches 5. Starting the menu logs the
		// banner and sends score 0 to both leaderboards.
		Assert.Equal("free-mode-locked", Menu.freeModeButton.sprite.name);
		Assert.True(Game.Logged("ShowBanner"));
		Assert.True(Game.Logged("AddScore 0 " + Googleid.leaderboard_top_level_passed));
		Assert.True(Game.Logged("AddScore 0 " + Googleid.leaderboard_smallest_dead_when_passed_free_mode));
		PlayerPrefs.SetInt("LevelCompleted", 5);
		Menu0();
		Assert.Equal("free-mode", Menu.freeModeButton.sprite.name);
	}

	[Fact]
	public void AnUntouchedRunStartsAtOnceAndASavedOneAsksFirst()
	{
		Game.Start();
		// With no saved run, AskContiueDialog 0 starts level 1 straight away.
		Game.Do("click MainMenu.AskContiueDialog 0", "wait 2");
		Assert.Equal(1, Scene);
		PlayerPrefs.SetInt(StaticStrings.CURRENTLEVEL + "_0", 7);
		PlayerPrefs.SetInt(StaticStrings.CURRENTLEVELTIME + "_0", 300);
		PlayerPrefs.SetInt(StaticStrings.CURRENTLIVE + "_0", 2);
		Menu0();
		// With a saved run at level 7, the first call opens the continue dialog and the next one
		// closes it. Play false continues in scene 2 at level 7 with 2 lives and about 300 s less
		// the elapsed time. Play true starts over in scene 1 with a 400 s clock.
		Game.Do("click MainMenu.AskContiueDialog 0", "wait 1");
		Assert.True(Menu.askContinueDialog.activeSelf);
		Game.Do("click MainMenu.AskContiueDialog 0", "wait 1");
		Assert.False(Menu.askContinueDialog.activeSelf);
		Game.Do("click MainMenu.AskContiueDialog 0", "wait 1", "click MainMenu.Play false", "wait 2");
		Assert.Equal(2, Scene);
		Assert.Equal("7", Game.Manager.levelText.text);
		Assert.Equal("x2", Game.Manager.lifeText.text);
		Assert.InRange(int.Parse(Game.Manager.timeText.text), 297, 299);
		Menu0();
		Game.Do("click MainMenu.AskContiueDialog 0", "wait 1", "click MainMenu.Play true", "wait 2");
		Assert.Equal(1, Scene);
		Assert.Equal("1", Game.Manager.levelText.text);
		Assert.InRange(int.Parse(Game.Manager.timeText.text), 397, 399);
	}

	[Fact]
	public void PlayAndTheLevelSelectStartWithoutTheServices()
	{
		foreach (string tap in new[] { "Play true", "LevelSelect" })
		{
			Game.Start();
			// Even with the Services object destroyed and its static field cleared, Play true and
			// LevelSelect both still leave scene 0.
			Object.Destroy(Services.INSTANCE.gameObject);
			Services.INSTANCE = null;
			Game.Do("click MainMenu." + tap, "wait 2");
			Assert.NotEqual(0, Scene);
		}
	}

	[Fact]
	public void ARunWithoutLivesStartsOverAndFreeModeStaysLockedBeforeFiveLevels()
	{
		Game.Start();
		PlayerPrefs.SetInt(StaticStrings.CURRENTLEVEL + "_0", 3);
		PlayerPrefs.SetInt(StaticStrings.CURRENTLIVE + "_0", 0);
		// AskContiueDialog 2 shows the unlock toast and stays in the menu with MODEPLAY 0 while
		// fewer than five levels are done. AskContiueDialog 0 then ignores the saved run with 0
		// lives and starts level 1 with 3 lives.
		Game.Do("click MainMenu.AskContiueDialog 2", "wait 2");
		Assert.True(Game.Logged("Toast Pass 5 levels in endless mode to unlock!"));
		Assert.Equal(0, Scene);
		Assert.Equal(0, StaticStrings.MODEPLAY);
		Game.Do("click MainMenu.AskContiueDialog 0", "wait 2");
		Assert.Equal(1, Scene);
		Assert.Equal("x3", Game.Manager.lifeText.text);
	}

	[Fact]
	public void TheTopTenShowsTheModesSavedScoresAndEscapeClosesItBeforeTheSettings()
	{
		Game.Start();
		PlayerPrefs.SetInt(StaticStrings.HIGHSCORE + "_0_0", 900);
		PlayerPrefs.SetInt(StaticStrings.HIGHSCORE + "_0_1", 500);
		Menu0();
		// The top ten lists the saved 900 and 500, with "..." for an empty rank. Each Escape
		// closes the innermost open layer first: the top ten, then the settings group, which
		// slides back to y 555. The next Escape opens the quit dialog and the one after closes it.
		// Exit sets Host.quit.
		Game.Do("click MainMenu.Settings", "click MainMenu.HighScore", "wait 1");
		Transform panel = Menu.highScore.transform;
		Assert.Equal(new[] { "900", "500", "..." }, new[] { "1", "2", "3" }.Select(n => panel.Find(n).GetComponent<Text>().text));
		Game.Do("key Escape", "wait 1");
		Assert.False(Menu.highScore.activeSelf);
		Transform group = Menu.settings.transform.Find("Options").Find("Group");
		Assert.Equal(0, group.localPosition.y, 1);
		Game.Do("key Escape", "wait 1");
		Assert.Equal(555, group.localPosition.y, 1);
		Assert.False(Menu.quiteDialog.activeSelf);
		Game.Do("key Escape", "wait 1");
		Assert.True(Menu.quiteDialog.activeSelf);
		Game.Do("key Escape", "wait 1");
		Assert.False(Menu.quiteDialog.activeSelf);
		Game.Do("click MainMenu.Exit");
		Assert.True(Host.quit);
	}

	[Fact]
	public void TheSettingsSlideInAndTurnTheIcon()
	{
		Game.Start();
		Transform group = Menu.settings.transform.Find("Options").Find("Group"), icon = Menu.settings.transform.Find("Settings");
		// Settings slides the group from y 555 to 0 while the icon turns a full 360° in under a
		// second. Closing returns the group to 555 and the icon to 0.
		Game.Do("wait 1", "click MainMenu.Settings", "wait 0.1");
		Assert.InRange(group.localPosition.y, 1, 554);
		Assert.InRange(icon.eulerAngles.z, 1, 359);
		Game.Do("wait 1");
		Assert.Equal(0, group.localPosition.y, 1);
		Assert.Equal(360, icon.eulerAngles.z, 1);
		Game.Do("click MainMenu.Settings", "wait 1");
		Assert.Equal(555, group.localPosition.y, 1);
		Assert.Equal(0, icon.eulerAngles.z, 1);
	}

	static string Sprite(string button) => Game.Named(button).GetComponent<Image>().sprite.name;

	[Fact]
	public void EachToggleSwitchesItsSettingAndTheSavedOnesShowAgainAfterARestart()
	{
		Game.Start();
		foreach (string button in new[] { "Music", "Sound", "WakeUp", "Orientation", "Vibration" })
			Game.Do("click " + button + "/OnOffButton.ChangeStatus");
		Assert.Equal(0, SoundManager.instance.volumeMusic);
		Assert.Equal(0, SoundManager.instance.volumeSound);
		Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
		Assert.Equal(1, PlayerPrefs.GetInt(StaticStrings.SCREENMODE));
		Assert.Equal("landscape", Menu.modeScreen.sprite.name);
		Assert.Equal(new[] { "Music-off", "Sound-off", "WakeUp-on", "Orientation-on", "Vibration-on" },
			new[] { "Music", "Sound", "WakeUp", "Orientation", "Vibration" }.Select(Sprite));
		// Menu sounds now play at volume 0.
		Game.Do("click MainMenu.Help");
		Assert.Contains("Audio: click at volume 0", Host.log.Last());

		// The vibration setting carries into the level's GameManager, and the move sound there
		// also plays at volume 0. A Vibration toggle created inside the level switches
		// vibrationControl off, and a second click switches it back on.
		Game.Do("click MainMenu.AskContiueDialog 0", "wait 2");
		Assert.True(Game.Manager.vibrationControl);
		Game.Do("click GameManager.RightControl");
		Assert.Contains("Audio: move at volume 0", Host.log);
		var toggle = new GameObject("Vibration").AddComponent<OnOffButton>();
		toggle.type = TypeOnOff.Vibration;
		toggle.OnOff = toggle.gameObject.AddComponent<Image>();
		Game.Do("wait 0.1", "click Vibration/OnOffButton.ChangeStatus");
		Assert.False(Game.Manager.vibrationControl);
		Game.Do("click Vibration/OnOffButton.ChangeStatus");

		// Only wake-up, screen mode and vibration are copied by hand across Game.Start. After the
		// menu reloads, music and sound show on again, as do the three copied settings.
		string[] saved = { StaticStrings.WAKEUP, StaticStrings.SCREENMODE, StaticStrings.VIBRATION };
		int[] values = saved.Select(k => PlayerPrefs.GetInt(k)).ToArray();
		Game.Start();
		foreach (int i in Enumerable.Range(0, 3))
			PlayerPrefs.SetInt(saved[i], values[i]);
		Menu0();
		Assert.Equal(new[] { "Music-on", "Sound-on", "WakeUp-on", "Orientation-on", "Vibration-on" },
			new[] { "Music", "Sound", "WakeUp", "Orientation", "Vibration" }.Select(Sprite));
	}

	[Fact]
	public void TheServiceButtonsReachTheServicesAndTheStore()
	{
		Game.Start();
		foreach (string button in new[] { "Feedback", "Share", "Leaderboard", "Achievement", "Rate", "MoreGame" })
			Game.Do("click MainMenu." + button);
		foreach (string call in new[] { "EmailUs", "ShowShared", "showLeaderBoard", "showAchievement", "OpenURL https://play.google.com/store/apps/details?id=com.example.game", "OpenURL https://play.google.com/store/apps/developer?id=Example+Studio" })
			Assert.True(Game.Logged(call), call);
	}

	[Fact]
	public void TheLevelSelectOpensUnlockedPagesOnlyAndEscapeGoesBack()
	{
		Game.Start();
		PlayerPrefs.SetInt("LevelCompleted", 1);
		// With one level completed, the level select opens in scene 6 in level mode. Back, then
		// forward twice, reaches level 3, which stays locked, so OpenLevel leaves the scene at 6.
		// One page back, level 2 opens in scene 2. Escape in the level select returns to scene 0.
		Game.Do("click MainMenu.LevelSelect", "wait 2");
		Assert.Equal(6, Scene);
		Assert.True(StaticStrings.LEVELMODE);
		Game.Do("click ScrollSnapRect.PreviousScreen", "click ScrollSnapRect.NextScreen", "click ScrollSnapRect.NextScreen", "click LevelSelect.OpenLevel", "wait 2");
		Assert.Equal(6, Scene);
		Game.Do("click ScrollSnapRect.PreviousScreen", "click LevelSelect.OpenLevel", "wait 2");
		Assert.Equal(2, Scene);
		Assert.Equal("2", Game.Manager.levelText.text);
		Game.Find<LoadingScreen>().OpenLevel(6);
		Game.Do("wait 2", "key Escape", "wait 2");
		Assert.Equal(0, Scene);
	}

	[Fact]
	public void ASceneChangeShowsTheLoadingPercentThenFadesTheNewSceneIn()
	{
		Game.Start();
		// The loading panel shows 0% at once, 33% after 0.02 s and 100% after 0.06 s. At 0.08 s
		// scene 6 is active, time is paused, the fade effect is on and an interstitial has been
		// requested because canShowInterstitial was set. By 0.33 s time runs again with the mask
		// part faded, and by 0.83 s the effect is off with mask 0.
		Services.INSTANCE.canShowInterstitial = true;
		Game.Do("click LoadingScreen.OpenLevel 6");
		LoadingScreen loading = LoadingScreen.instance;
		Assert.True(loading.loadingPanel.activeSelf);
		Assert.Equal("0%", loading.percent.text);
		Game.Do("wait 0.02");
		Assert.Equal("33%", loading.percent.text);
		Game.Do("wait 0.04");
		Assert.Equal("100%", loading.percent.text);
		Game.Do("wait 0.02");
		Assert.Equal(6, Scene);
		Assert.Equal(0, Time.timeScale);
		ScreenTransitionImageEffect effect = LoadingScreen.instance.fadePanel.GetComponent<ScreenTransitionImageEffect>();
		Assert.True(effect.enabled);
		Assert.True(Game.Logged("ShowInterstitial"));
		Game.Do("wait 0.25");
		Assert.Equal(1, Time.timeScale);
		Assert.InRange(effect.maskValue, 0.3f, 0.7f);
		Game.Do("wait 0.5");
		Assert.False(effect.enabled);
		Assert.Equal(0, effect.maskValue);
	}

	[Fact]
	public void FadeInFadesThePanelInThenLoads()
	{
		Game.Start();
		// FadeIn first raises the fade panel's alpha while scene 0 stays active, and only later
		// loads scene 6.
		Game.Do("wait 1", "click LoadingScreen.FadeIn 6", "wait 0.2");
		GameObject fade = LoadingScreen.instance.fadePanel;
		Assert.True(fade.activeSelf);
		Assert.InRange(fade.GetComponent<CanvasRenderer>().GetAlpha(), 0.2f, 0.8f);
		Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
		Game.Do("wait 1");
		Assert.Equal(6, Scene);
	}

	[Fact]
	public void PluginJavaReportsTheScreenASecondAfterTheSceneStarts()
	{
		Game.Start();
		// The screen report is sent with the scene name about a second after the scene starts: it
		// is absent at 0.9 s and present by 1.4 s.
		Game.Do("wait 0.9");
		Assert.False(Game.Logged("GA_AddOncreat"));
		Game.Do("wait 0.5");
		Assert.True(Game.Logged("GA_AddOncreat MainMenu"));
	}
}
