/*
 * Drives MarioController in level scenes started by Game. Game.Do steps click GameManager control
 * methods, hold keys or wait, and the tests then read the hero's position and state flags. Place
 * teleports the hero and waits 0.2 s so the next step sees him after physics has run at the new
 * spot. Each Control click must be followed by its Cancel click to end the motion, and positions
 * are compared to one to three decimals.
 */
using UnityEngine;
using Xunit;

/// <summary>The hero (MarioController).</summary>
public class HeroTests
{
	static MarioController Hero => Game.Hero;
	static Vector3 At => Hero.transform.position;

	static void Place(float x, float y)
	{
		Hero.transform.position = new Vector3(x, y, 0);
		Game.Do("wait 0.2");
	}

	[Fact]
	public void TheHeroWalksTurnsAndSlidesToAStopOnSlipperyGround()
	{
		Game.StartLevel(1);
		// The hero starts at x -7.5, the spawn point seen in the death test, so one second of
		// walking right reaching -6.3 means a speed of 1.2 units/s. The "Audio: move" log entry
		// shows the walk sound played.
		Game.Do("click GameManager.RightControl", "wait 1");
		Assert.Equal(-6.3f, At.x, 1);
		Assert.True(Game.Logged("Audio: move"));
		// Half a second to the left at 1.2 units/s moves him 0.6 back, to -6.9, and flips scale x
		// negative so he faces left.
		Game.Do("click GameManager.CancelMoveRight", "click GameManager.LeftControl", "wait 0.5", "click GameManager.CancelMoveLeft");
		Assert.True(Hero.transform.localScale.x < 0);
		Assert.Equal(-6.9f, At.x, 1);

		// Level 5's ground is slippery. After right is released the hero still drifts more than
		// 0.05 in the following 0.3 s, but he is at rest within about 2 s, so x no longer changes
		// to three decimals.
		Game.StartLevel(5);
		Game.Do("click GameManager.RightControl", "wait 1", "click GameManager.CancelMoveRight", "wait 0.5");
		float x = At.x;
		Game.Do("wait 0.3");
		Assert.True(At.x > x + 0.05f);
		Game.Do("wait 2");
		x = At.x;
		Game.Do("wait 0.5");
		Assert.Equal(x, At.x, 3);
	}

	[Fact]
	public void TheHeroJumpsOnlyFromTheGroundAndPassesUpThroughAPlatformOntoIt()
	{
		Game.StartLevel(1);
		// From the ground a jump rises above 0.6 within 0.2 s. A second press in mid-air is
		// ignored, so he rises less than 0.35 more in the next 0.1 s, and he lands back at ground
		// height 0.1.
		Place(-2.5f, 0.1f);
		Game.Do("click GameManager.JumpControl", "wait 0.2");
		float y = At.y;
		Assert.True(y > 0.6f);
		Game.Do("click GameManager.JumpControl", "wait 0.1");
		Assert.True(At.y < y + 0.35f);
		Game.Do("wait 1");
		Assert.Equal(0.1f, At.y, 2);
		// At x -1 a platform lies overhead. The jump passes up through it and he lands on top at y
		// 0.95, where isOnGround holds again.
		Place(-1, 0.1f);
		Game.Do("click GameManager.JumpControl", "wait 1.5");
		Assert.Equal(0.95f, At.y, 2);
		Assert.True(Hero.isOnGround);
	}

	[Fact]
	public void TheHeroClimbsAtHalfSpeedWithoutGravityAndStopsOnTheLadder()
	{
		Game.StartLevel(1);
		// x 4 is at a ladder. One second of climbing lifts him from 0.1 to 0.7, 0.6 units/s, which
		// is half the walking speed. The body is kinematic so gravity does not act, and releasing
		// the control leaves him hanging at 0.7.
		Place(4, 0.1f);
		Game.Do("click GameManager.UpControl", "wait 1");
		Assert.Equal(0.7f, At.y, 1);
		Assert.True(Hero.GetComponent<Rigidbody2D>().isKinematic);
		Game.Do("click GameManager.CancelClimbUp", "wait 1");
		Assert.Equal(0.7f, At.y, 1);
		// Three more seconds would carry him past the top, so he stops at 2.1 and the body is
		// dynamic again. Four seconds down brings him back to the ground at 0.1.
		Game.Do("click GameManager.UpControl", "wait 3", "click GameManager.CancelClimbUp", "wait 0.5");
		Assert.Equal(2.1f, At.y, 1);
		Assert.False(Hero.GetComponent<Rigidbody2D>().isKinematic);
		Game.Do("click GameManager.DownControl", "wait 4", "click GameManager.CancelClimbDown", "wait 0.5");
		Assert.Equal(0.1f, At.y, 1);
		Assert.True(Hero.isOnGround);
	}

	[Fact]
	public void AHammerLastsItsTimeWithItsColliderOnlyInTheHammerStates()
	{
		Game.StartLevel(1);
		GameObject hammer = Game.Named("Hammer");
		// A copy is placed at x -2.5 before the hero picks up the original at -3, which is
		// destroyed, so Unity's object null check makes Assert.False pass.
		GameObject second = Object.Instantiate(hammer, new Vector3(-2.5f, 0.3f, 0), Quaternion.identity);
		Place(-3, 0.1f);
		Assert.True(Hero.isHammer);
		Assert.False(hammer);
		bool seen = false;
		// The hammer collider is not steadily on, so the test only requires it to be active in at
		// least one of 10 frames.
		for (int i = 0; i < 10; i++, Host.Frame())
			seen |= Hero.colliderHammer.activeSelf;
		Assert.True(seen);
		// While a hammer is already held, touching the second leaves it in the scene. After 10 s
		// the hammer ends and its collider is off.
		Place(-2.5f, 0.1f);
		Assert.True(second);
		Game.Do("wait 10");
		Assert.False(Hero.isHammer);
		Assert.False(Hero.colliderHammer.activeSelf);
	}

	[Fact]
	public void ADeathTiltsAndShrinksOrRespawnsAtOnceAndAFallOffScreenKills()
	{
		Game.StartLevel(1);
		Place(-3, 0.1f);
		// After 0.5 s the hero is tilted 30°. At about 1.05 s he is back at spawn x -7.5 while the
		// text still reads "x3". By 1.65 s it reads "x 2" (the format now has a space) and
		// playerDead is false.
		Hero.PlayerDie(3);
		Game.Do("wait 0.5");
		Assert.Equal(30, Hero.transform.eulerAngles.z, 0);
		Game.Do("wait 0.55");
		Assert.Equal(-7.5f, At.x, 2);
		Assert.Equal("x3", Game.Manager.lifeText.text);
		Game.Do("wait 0.6");
		Assert.Equal("x 2", Game.Manager.lifeText.text);
		Assert.False(Hero.playerDead);

		Game.StartLevel(2);
		// In level 2, walking left off the edge from -8.5 counts as a death, and the hero respawns
		// at x 7.5.
		Place(-8.5f, 0.1f);
		Game.Do("click GameManager.LeftControl", "wait 1.5");
		Assert.Equal("x 2", Game.Manager.lifeText.text);
		Assert.Equal(7.5f, At.x, 2);
	}

	[Fact]
	public void AFinishContactKillsEvenAnInvulnerableHero()
	{
		Game.StartLevel(3);
		// PlayerDie(0) leaves the hero respawned with invisibleEffect active. Walking right from
		// (-7.5, 2.1) into the finish contact still costs a life, leaving "x 1".
		Hero.PlayerDie(0);
		Game.Do("wait 1");
		Assert.True(Hero.invisibleEffect.activeSelf);
		Place(-7.5f, 2.1f);
		Game.Do("click GameManager.RightControl", "wait 1.5");
		Assert.Equal("x 1", Game.Manager.lifeText.text);
	}

	[Fact]
	public void ABeltCarriesTheHeroUntilHeLeavesIt()
	{
		Game.StartLevel(1);
		// Dropped on the belt at x 1.5, he is carried about 0.4 to 0.7 units right in one second.
		// At x 0, off the belt, he stays where he is.
		Place(1.5f, 0.1f);
		Game.Do("wait 1");
		Assert.InRange(At.x, 1.9f, 2.2f);
		Place(0, 0.1f);
		Game.Do("wait 1");
		Assert.Equal(0, At.x, 2);

		// Landing on it from above, and losing and finding it again between two of its steps.
		Place(1.5f, 0.8f);
		Game.Do("wait 1");
		Assert.InRange(At.x, 1.8f, 2.1f);
		float x = At.x;
		// Every sixth of the 40 frames the hero is lifted 0.012 and loses contact for a moment.
		// The belt must pick him up again each time so that he still gains 0.2 to 0.35 over the 40
		// frames.
		for (int i = 0; i < 40; i++, Host.Frame())
			if (i % 6 == 0)
				Hero.transform.position += new Vector3(0, 0.012f, 0);
		Assert.InRange(At.x - x, 0.2f, 0.35f);
	}

	[Fact]
	public void TheArrowsWalkAndClimbAndSpaceJumps()
	{
		Game.StartLevel(1);
		// "key <name> <seconds>" holds a key. The arrows give the same 1.2 units/s distances as
		// the on-screen controls, Space jumps, and Up climbs at the ladder.
		Game.Do("key RightArrow 1");
		Assert.Equal(-6.3f, At.x, 1);
		Game.Do("key LeftArrow 0.5");
		Assert.Equal(-6.9f, At.x, 1);
		Game.Do("key Space", "wait 0.2");
		Assert.True(At.y > 0.6f);
		Game.Do("wait 1");
		Place(4, 0.1f);
		Game.Do("key UpArrow 1");
		Assert.Equal(0.7f, At.y, 1);
	}
}
