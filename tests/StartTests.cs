/*
 * Starts at the start scene and checks the seven build scenes, a new run into level one, and typed
 * commands whose target names no type.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The start: the example builds the seven build scenes and takes typed commands.</summary>
public class StartTests
{
	[Fact]
	public void EachBuildSceneLoads()
	{
		Game.Start();
		Assert.Equal(7, SceneManager.sceneCountInBuildSettings);
		for (int scene = 1; scene < 7; scene++)
		{
			Game.Find<LoadingScreen>().OpenLevel(scene);
			Game.Do("wait 2");
			Assert.Equal(scene, SceneManager.GetActiveScene().buildIndex);
			// Only the last build scene, index 6, has no GameManager.
			Assert.Equal(scene < 6, Game.Find<GameManager>() != null);
		}
	}

	[Fact]
	public void ANewRunOpensLevelOneWithTheHeroOnTheFloorAndTheControlsMoveHim()
	{
		Game.Start();
		Game.Do("click MainMenu.AskContiueDialog 0", "wait 3");
		Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
		// Answering 0 to the continue dialog starts a new run on level one, with three lives and
		// the hero standing at y 0.1.
		Assert.Equal("x3", Game.Manager.lifeText.text);
		Assert.Equal("1", Game.Manager.levelText.text);
		Assert.True(Game.Hero.isOnGround);
		Assert.Equal(0.1f, Game.Hero.transform.position.y, 2);
		Game.Do("click GameManager.RightControl", "wait 1");
		Assert.Equal(-6.3f, Game.Hero.transform.position.x, 1);
	}

	[Fact]
	public void ATargetThatNamesNoTypeIsAnsweredAndTheStartReadsOn()
	{
		Game.Start();
		// Run returns true for a target with no dot and for one with nothing before its dot.
		Assert.True(Program.Run("click Play"));
		Assert.True(Program.Run("click .Paused"));
	}
}
