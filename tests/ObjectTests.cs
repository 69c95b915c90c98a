/*
 * Exercises belts, the boss, barrels, enemies, hazards, pickups, moving ladders and level ends.
 * Each test starts a level, moves the hero or spawns objects, advances the game through Game.Do
 * waits or single Host.Frame steps, then asserts on positions, flags, animation names and the
 * score. Place teleports the hero and lets the game run so contacts resolve, and Throw spawns a
 * barrel from the boss's prefab. Several tests restart a level partway through to get a fresh
 * scene and a score of zero. Random.InitState seeds make random outcomes repeat from run to run.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Belts, the boss, barrels, enemies, hazards, pickups, moving ladders and level ends.</summary>
public class ObjectTests
{
	static MarioController Hero => Game.Hero;
	static int Score => Game.Manager.score;

	/// <summary>
	/// Sets the position directly rather than walking there, then waits so triggers at the new spot
	/// fire before the caller asserts; a short or zero wait lets a test check the moment of
	/// contact.
	/// </summary>
	static void Place(float x, float y, float wait = 0.2f)
	{
		Hero.transform.position = new Vector3(x, y, 0);
		Game.Do("wait " + wait);
	}

	/// <summary>
	/// Searches the scene on every read. Object.Destroy takes effect at the end of the frame, which
	/// is why a short wait follows bulk destroys before counting again.
	/// </summary>
	static Barel[] Barrels => Object.FindObjectsOfType<Barel>();

	/// <summary>
	/// Clones the boss's barel prefab with rotation and ladder drops switched on and only a
	/// horizontal velocity, so where it ends up is left to the barrel's own scripts.
	/// </summary>
	static Barel Throw(float x, float y, float speed)
	{
		GameObject barrel = Object.Instantiate(Game.Find<DonkeySollevia>().barel, new Vector3(x, y, 0), Quaternion.identity);
		Barel barel = barrel.GetComponent<Barel>();
		barel.canRotation = true;
		barel.canDropAtLadder = true;
		barrel.GetComponent<Rigidbody2D>().velocity = new Vector2(speed, 0);
		return barel;
	}

	[Fact]
	public void ABeltBuildsItsBallLoopAndTheBallsCirculateEitherWay()
	{
		Game.StartLevel(1);
		BangTruyen belt = Game.Named("Belt").GetComponent<BangTruyen>();
		// The four sides add up to 62 balls (27 + 4 + 27 + 4), which is the count checked next.
		Assert.Equal(new[] { 27, 4, 27, 4 }, new[] { belt.topBallNumber, belt.rightBallNumber, belt.bottomBallNumber, belt.leftBallNumber });
		Assert.Equal(62, belt.balls.Count);
		// With 27 balls on top and 4 on the right, index 40 falls in the bottom run if the loop is
		// filled top, right, bottom, left; the next assertion checks that it lies below the belt's
		// centre.
		Transform top = belt.balls[0].transform, bottom = belt.balls[40].transform;
		Assert.True(top.position.y > belt.transform.position.y && bottom.position.y < belt.transform.position.y);
		Vector3 t = top.position, b = bottom.position;
		Game.Do("wait 0.5");
		Assert.True(top.position.x > t.x && bottom.position.x < b.x);
		belt.ChangeDirectMove();
		Assert.Equal(-1, belt.colliderBangTruyen.directMove);
		t = top.position;
		Game.Do("wait 0.5");
		Assert.True(top.position.x < t.x);
	}

	[Fact]
	public void TheBossThrowsBarrelsRidesItsBeltTurnsAtWallsAndKills()
	{
		Random.InitState(1);
		Game.StartLevel(2);
		MarioController hero = Hero;
		// The hero is disabled so the boss and its barrels can run for a long time without him
		// dying.
		hero.gameObject.SetActive(false);
		DonkeySollevia boss = Game.Find<DonkeySollevia>();
		BangTruyen belt = boss.bangtruyen.GetComponent<BangTruyen>(), bottom = Game.Named("BottomFloor").transform.GetChild(0).GetComponent<BangTruyen>();
		float x = boss.transform.position.x;
		// The first barrel starts kinematic, which holds it in place, and is released within half
		// a second.
		Assert.True(Barrels.Single().GetComponent<Rigidbody2D>().isKinematic);
		Assert.Equal("Barrel-front", Barrels.Single().GetComponent<SpriteRenderer>().sprite.name);
		Game.Do("wait 0.5");
		Assert.False(Barrels.Single().GetComponent<Rigidbody2D>().isKinematic);
		Assert.True(boss.transform.position.x > x);
		// Landing on the belt again restarts the ride instead of adding a second one.
		boss.transform.position += new Vector3(0, 0.2f, 0);
		Game.Do("wait 0.5");
		x = boss.transform.position.x;
		Game.Do("wait 0.5");
		// 0.225 units in 0.5 s is 0.45 units per second. If two rides were running at once, the
		// boss would move further than this.
		Assert.Equal(0.225f, boss.transform.position.x - x, 2);
		Game.Do("wait 3.5");
		// After the waits, both belts have reversed to -1. Forty seconds later the bottom belt is
		// back to 1.
		Assert.Equal(-1, belt.moveDirect);
		Assert.Equal(-1, bottom.moveDirect);
		Game.Do("wait 40");
		Assert.Equal(1, bottom.moveDirect);
		Assert.True(Barrels.Length > 3);

		foreach (Barel barel in Barrels)
			Object.Destroy(barel.gameObject);
		Game.Do("wait 0.02");
		for (int i = 0; i < 200; i++)
			boss.MakeBarel();
		// Out of 200 calls, a count of 8 to 40 means blue barrels make up between 4% and 20% of
		// the spawns.
		Assert.InRange(Barrels.Count(b => b.name == "BarrelBlue"), 8, 40);
		foreach (Barel barel in Barrels)
			Object.Destroy(barel.gameObject);
		hero.gameObject.SetActive(true);
		// The hero lands half a unit beside the boss with only 0.05 s to run, so touching the boss
		// is enough to kill him.
		Place(boss.transform.position.x + 0.5f, 6.1f, 0.05f);
		Assert.True(Hero.playerDead);
		boss.AlphaDie();
		Game.Do("wait 1.5");
		// The skeleton's alpha fades from AlphaDie. It is about half after 1.5 s and zero by 3.5
		// s.
		Assert.InRange(boss.skeleton.A, 0.4f, 0.6f);
		Game.Do("wait 2");
		Assert.Equal(0, boss.skeleton.A);
	}

	[Fact]
	public void TheDancingBossLoopsItsDanceAndDie()
	{
		Game.StartLevel(4);
		DonkeySollevia boss = Game.Find<DonkeySollevia>();
		Assert.Equal("dance", boss.spineAnimationState.GetCurrent(0).Animation.name);
		Game.Do("wait 1.2");
		Assert.Equal("die", boss.spineAnimationState.GetCurrent(0).Animation.name);
		Game.Do("wait 1");
		Assert.Equal("dance", boss.spineAnimationState.GetCurrent(0).Animation.name);
	}

	[Fact]
	public void BarrelsRollSpinDropDownLaddersAndAreRemovedBelow()
	{
		// Seed 2 makes the six throws split between taking the ladder and rolling past it.
		Random.InitState(2);
		Game.StartLevel(2);
		Hero.gameObject.SetActive(false);
		Game.Find<DonkeySollevia>().StopAnimSpine();
		int dropped = 0, passed = 0;
		for (int i = 0; i < 6; i++)
		{
			// Each barrel starts at (3, 2.2) rolling right. After 1.5 s, a barrel below y 1 counts
			// as having gone down a ladder and one past x 4.5 as having rolled on.
			Barel barel = Throw(3, 2.2f, 2);
			Game.Do("wait 0.3");
			Assert.NotEqual(0, barel.transform.eulerAngles.z);
			Game.Do("wait 1.2");
			if (barel.transform.position.y < 1)
				dropped++;
			else if (barel.transform.position.x > 4.5f)
				passed++;
			Object.Destroy(barel.gameObject);
		}
		Assert.Equal(6, dropped + passed);
		Assert.True(dropped > 0 && passed > 0);

		Barel lastOne = Throw(-1, 0.2f, 2);
		Game.Do("wait 0.6");
		Assert.True(lastOne.transform.position.y > 0.4f);
		lastOne.GetComponent<Rigidbody2D>().velocity = new Vector2(-2, 0);
		lastOne.transform.position = new Vector3(-8.5f, 0.2f, 0);
		Game.Do("wait 1");
		// The barrel was placed at x -8.5 rolling left and is now gone. A destroyed Unity object
		// converts to false.
		Assert.False(lastOne);
	}

	[Fact]
	public void ABarrelKillsTheHeroUnlessHisHammerSmashesItForPoints()
	{
		Game.StartLevel(2);
		Game.Find<DonkeySollevia>().StopAnimSpine();
		// Clears the barrel the level starts with, so only the thrown one can reach the hero.
		foreach (Barel barel in Barrels)
			Object.Destroy(barel.gameObject);
		Throw(5, 0.2f, 2);
		Game.Do("wait 1.5");
		Assert.True(Hero.playerDead);

		Game.StartLevel(2);
		Game.Find<DonkeySollevia>().StopAnimSpine();
		Hero.OnHammer();
		Game.Do("click GameManager.LeftControl", "click GameManager.CancelMoveLeft");
		Barel smashed = Throw(6, 0.2f, 2);
		Game.Do("wait 0.8");
		Assert.False(smashed);
		Assert.False(Hero.playerDead);
		// The smash is the only scoring event in this fresh level, so the whole 300 comes from it.
		Assert.Equal(300, Score);
	}

	[Fact]
	public void AWalkerTurnsAtLedgesDiesWhenStompedAndKillsFromTheSide()
	{
		Game.StartLevel(1);
		EnemyControllerBase enemy = Game.Find<EnemyControllerBase>();
		bool turned = false;
		// Steps frame by frame, up to 600 frames, until the walker's x scale turns negative; it
		// must turn between x 7 and 7.5.
		for (int i = 0; i < 600 && !turned; i++, Host.Frame())
			turned = enemy.transform.localScale.x < 0;
		Assert.True(turned);
		Assert.InRange(enemy.transform.position.x, 7, 7.5f);

		// The hero drops from y 3 just left of the enemy's centre.
		Place(enemy.transform.position.x - 0.1f, 3, 0.5f);
		Assert.True(enemy.enemyDie);
		Assert.True(enemy.GetComponent<Animator>().GetBool("State"));
		// 100 for falling through the space above it, 100 for the stomp.
		Assert.Equal(200, Score);
		// A stomp bounces the hero upward.
		Assert.True(Hero.GetComponent<Rigidbody2D>().velocity.y > 0);
		Game.Do("wait 1");
		Assert.False(enemy);

		Game.StartLevel(1);
		enemy = Game.Find<EnemyControllerBase>();
		// The hero lands half a unit to the side on the enemy's floor. Side contact kills the hero
		// and leaves the enemy alive.
		Place(enemy.transform.position.x + 0.5f, 2.1f, 1);
		Assert.True(Hero.playerDead);
		Assert.False(enemy.enemyDie);

		Game.StartLevel(1);
		Place(Game.Find<EnemyControllerBase>().transform.position.x - 0.6f, 2.1f, 0);
		Game.Do("click GameManager.RightControl", "wait 1");
		Assert.True(Hero.playerDead);
	}

	[Fact]
	public void AStompedEnemyCanComeBackAndJumpingOverOneScoresOnce()
	{
		Game.StartLevel(1);
		EnemyControllerBase enemy = Game.Find<EnemyControllerBase>();
		// With revival on and a one-second timer, the stomped enemy is alive again after one
		// second and its Animator's State flag is cleared.
		enemy.canRestateEnemy = true;
		enemy.timeRetateEnemy = 1;
		Place(enemy.transform.position.x, 3, 0.5f);
		Assert.True(enemy.enemyDie);
		Game.Do("wait 1");
		Assert.False(enemy.enemyDie);
		Assert.False(enemy.GetComponent<Animator>().GetBool("State"));

		Game.StartLevel(1);
		enemy = Game.Find<EnemyControllerBase>();
		Place(enemy.transform.position.x + 0.6f, 2.1f, 0);
		// The hero starts 0.6 to the right of the enemy, walks left and jumps over it. He earns
		// exactly 100 points and neither he nor the enemy dies.
		Game.Do("click GameManager.LeftControl", "click GameManager.JumpControl", "wait 1.5");
		Assert.Equal(100, Score);
		Assert.False(Hero.playerDead);
		Assert.False(enemy.enemyDie);
	}

	[Fact]
	public void FireEnemiesSpawnClimbLaddersTurnAtRandomAndDieUnderIce()
	{
		Random.InitState(3);
		Game.StartLevel(4);
		Hero.transform.position = new Vector3(-7.5f, 2.1f, 0);
		FireEnemy spawner = Game.Find<FireEnemy>();
		// No fire enemy exists after 8 s; one appears by 10 s as a child of the spawner.
		Game.Do("wait 8");
		Assert.Null(Game.Find<EnemyControllerBase>());
		Game.Do("wait 2");
		EnemyControllerBase fire = Game.Find<EnemyControllerBase>();
		Assert.Equal(spawner.transform, fire.transform.parent);
		Assert.True(fire.fireEnemyAI);
		Assert.True(Game.Logged("Audio: addFireEnemy"));

		float climbed = 0;
		int turns = 0;
		// Tries up to six clones and stops early once one has climbed above 1.5. climbed keeps the
		// highest y seen and turns keeps the number of frame-to-frame changes in x scale.
		for (int i = 0; i < 6 && climbed < 1.5f; i++)
		{
			// Placed facing left, it still looks for a ladder above its centre.
			EnemyControllerBase one = Object.Instantiate(fire.gameObject, new Vector3(3.3f, 0.2f, 0), Quaternion.identity).GetComponent<EnemyControllerBase>();
			one.transform.localScale = new Vector3(-0.5f, 0.5f, 0.5f);
			float scale = -0.5f;
			for (int f = 0; f < 1200; f++, Host.Frame())
			{
				climbed = System.Math.Max(climbed, one.transform.position.y);
				turns += one.transform.localScale.x == scale ? 0 : 1;
				scale = one.transform.localScale.x;
			}
			Object.Destroy(one.gameObject);
		}
		Assert.True(climbed > 1.5f);
		Assert.True(turns > 0);

		EnemyControllerBase under = Object.Instantiate(fire.gameObject, new Vector3(0, 0.2f, 0), Quaternion.identity).GetComponent<EnemyControllerBase>();
		under.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
		// The hero lands 0.3 to the right of a fire enemy facing right. The enemy dies and no
		// object named IceShoot is left.
		Place(0.3f, 0.1f, 0.6f);
		Assert.True(under.enemyDie);
		Assert.Null(Game.Named("IceShoot"));
	}

	/// <summary>
	/// Six hazard spots in level 3. The last repeats (1.4, 0.6) with the hero's SpriteRenderer and
	/// Animator removed, so that kill cannot rely on either of them.
	/// </summary>
	[Theory]
	[InlineData(-5f, 0.1f)]
	[InlineData(-3f, 0.1f)]
	[InlineData(1.4f, 0.6f)]
	[InlineData(-1f, 0.1f)]
	[InlineData(4f, 0.1f)]
	[InlineData(1.4f, 0.6f, true)]
	public void EachHazardKillsTheHero(float x, float y, bool skeletonOnly = false)
	{
		Game.StartLevel(3);
		if (skeletonOnly)
		{
			Object.Destroy(Hero.GetComponent<SpriteRenderer>());
			Object.Destroy(Hero.GetComponent<Animator>());
		}
		Place(x, y, 1);
		Assert.True(Hero.playerDead);
	}

	[Fact]
	public void LightningBlinksAndThePlantSinksAndRises()
	{
		Game.StartLevel(3);
		Collider2D lightning = Game.Named("Lightning").GetComponent<Collider2D>();
		Transform plant = Game.Named("PirhanaPlants").transform;
		// At (-3, 2.1) the hero is safe. Lightning turns its collider and sprite off within 2 s
		// and back on by 4.5 s, while the plant stays low and then rises to about 0.25.
		Place(-3, 2.1f, 1);
		Assert.False(Hero.playerDead);
		Assert.InRange(plant.position.y, -0.4f, -0.3f);
		Game.Do("wait 2");
		Assert.False(lightning.enabled);
		Assert.False(lightning.GetComponent<SpriteRenderer>().enabled);
		Assert.InRange(plant.position.y, -0.4f, -0.3f);
		Game.Do("wait 2.5");
		Assert.True(lightning.enabled);
		Assert.Equal(0.25f, plant.position.y, 1);
	}

	[Fact]
	public void PickupsScoreOpenGatesStartLaddersAndReleaseTheFlower()
	{
		Game.StartLevel(1);
		GameObject gate = Game.Find<Heart>().gate;
		// The heart gives 2000 points, activates its gate and is removed.
		Place(-6, 0.1f);
		Assert.Equal(2000, Score);
		Assert.True(gate.activeSelf);
		Assert.Null(Game.Find<Heart>());

		Question question = Game.Find<Question>();
		Flower flower = question.flower.GetComponent<Flower>();
		Assert.False(flower.gameObject.activeSelf);
		Place(-4.5f, 0.1f);
		Game.Do("click GameManager.JumpControl");
		float top = 0, rose = 0;
		for (int i = 0; i < 90; i++, Host.Frame())
		{
			top = System.Math.Max(top, question.transform.position.y);
			// The check on flower is there because reading a destroyed object's transform throws.
			rose = flower ? System.Math.Max(rose, flower.transform.position.y) : rose;
		}
		Assert.Equal("question-hit", question.GetComponent<SpriteRenderer>().sprite.name);
		Assert.True(top > 1.25f);
		Assert.Equal(1.2f, question.transform.position.y, 2);
		Assert.True(rose > 1.65f);
		// The jump under the block shows the hit sprite, bumps the block above 1.25 before it
		// settles at 1.2, and lifts the flower above 1.65 before it disappears. Together these add
		// 500 points.
		Assert.Equal(2500, Score);
		Assert.False(flower);

		Game.StartLevel(4);
		Key key = Game.Find<Key>();
		LadderMoveVertical ladder = key.ladderMoveVerticals[0];
		// Taking the key shows keyReceived and enables the first linked ladder, which rises to
		// about y 3.3 within 6 s.
		Place(5, 2.1f);
		Assert.True(key.keyReceived.activeSelf);
		Assert.True(ladder.enabled);
		Game.Do("wait 6");
		Assert.Equal(3.3f, ladder.transform.position.y, 1);
	}

	[Fact]
	public void TheMovingLadderRungsScrollWrapAndHideBeyondTheLimits()
	{
		Game.StartLevel(3);
		LadderMove ladder = Game.Find<LadderMove>();
		GameObject first = ladder.ladderElements[0];
		float y = first.transform.position.y;
		Game.Do("wait 0.1");
		// The first rung rises, then wraps back below 2.5. Within 200 frames some rung at or below
		// 1.9 has both its collider and its sprite off, and every rung stays between 1.5 and 4.3.
		Assert.True(first.transform.position.y > y);
		Game.Do("wait 0.5");
		Assert.True(first.transform.position.y < 2.5f);
		bool hidden = false;
		for (int i = 0; i < 200; i++, Host.Frame())
			hidden |= ladder.ladderElements.Any(r => !r.GetComponent<Collider2D>().enabled && !r.GetComponent<SpriteRenderer>().enabled && r.transform.position.y <= 1.9f);
		Assert.True(hidden);
		Assert.All(ladder.ladderElements, r => Assert.InRange(r.transform.position.y, 1.5f, 4.3f));
	}

	[Fact]
	public void ThePrincessTurnsToTheHeroAndCompletesTheLevel()
	{
		Game.StartLevel(1);
		Princes princess = Game.Find<Princes>();
		Place(7.2f, 4.1f, 0.1f);
		// The princess faces the hero (negative x scale) and plays "heart". The level-complete
		// panel appears only after about a second.
		Assert.True(princess.transform.localScale.x < 0);
		Assert.Equal("heart", princess.spineAnimationState.GetCurrent(0).Animation.name);
		Assert.False(princess.help.activeSelf);
		Assert.False(Game.Manager.levelCompleted.activeSelf);
		Game.Do("wait 1.1");
		Assert.True(Game.Manager.levelCompleted.activeSelf);

		Game.StartLevel(5);
		Game.Do("click GameManager.RightControl");
		// Walks right until x 2.3 and jumps with Space, then walks on until x 5.95. Each loop has
		// a frame limit so the test cannot hang.
		for (int i = 0; i < 900 && Hero.transform.position.x < 2.3f; i++)
			Host.Frame();
		Game.Do("key Space");
		for (int i = 0; i < 300 && Hero.transform.position.x < 5.95f; i++)
			Host.Frame();
		Game.Do("click GameManager.CancelMoveRight", "key UpArrow 4", "click GameManager.LeftControl", "wait 13");
		Assert.True(Game.Manager.levelCompleted.activeSelf);
	}

	[Fact]
	public void TheLevelTwoGateOpensAndTheBossCarriesThePrincessAway()
	{
		Game.StartLevel(2);
		Level2OpenGate open = Game.Find<Level2OpenGate>();
		Place(7.2f, 6.1f, 0.1f);
		// The lock is hidden at once. By 1.5 s the gate has risen to local y 7.6 and the boss is
		// at x 2, with 7000 points; later the princess is hidden and the boss reaches y 9.
		Assert.False(open.gate.transform.Find("lock").gameObject.activeSelf);
		Game.Do("wait 1.5");
		Assert.Equal(7.6f, open.gate.transform.localPosition.y, 2);
		Assert.Equal(2, open.donkeySollevia.transform.position.x, 2);
		Assert.Equal(7000, Score);
		Game.Do("wait 2.5");
		Assert.False(open.princes.activeSelf);
		Game.Do("wait 2");
		Assert.Equal(9, open.donkeySollevia.transform.position.y, 1);
		Assert.True(Game.Manager.levelCompleted.activeSelf);
	}

	[Fact]
	public void TheGateSlidesTheHeroDownScoresOnceAndCompletesTheLevel()
	{
		Game.StartLevel(3);
		Place(-2.2f, 4.1f, 0);
		Game.Do("click GameManager.RightControl", "wait 0.5");
		// Reaching the gate disables the hero's controller and pins him at x -1.5. A second later
		// he has slid below y 3.6, with 5000 points and the level complete.
		Assert.False(Hero.enabled);
		Assert.Equal(-1.5f, Hero.transform.position.x, 2);
		Game.Do("wait 1");
		Assert.Equal(5000, Score);
		Assert.True(Hero.transform.position.y < 3.6f);
		Assert.True(Game.Manager.levelCompleted.activeSelf);
	}

	[Fact]
	public void TakingEveryLockDropsTheBossAndLowersThePrincess()
	{
		Game.StartLevel(4);
		LocksLv4 locks = Game.Find<LocksLv4>();
		Place(-7, 0.1f);
		Place(-7, 2.1f);
		// Two locks give 100 each. The third brings locksCheck to 3 and swaps the completed and
		// not-completed objects.
		Assert.Equal(200, Score);
		Assert.False(locks.whenCompleted.activeSelf);
		Place(-5, 4.1f);
		Assert.Equal(3, locks.locksCheck);
		Assert.True(locks.whenCompleted.activeSelf);
		Assert.False(locks.whenNotCompleted.activeSelf);
		Game.Do("wait 9");
		Assert.True(locks.donkeySollevia.transform.position.y <= 0.6f);
		Assert.Equal(180, locks.donkeySollevia.transform.eulerAngles.z, 1);
		Game.Do("wait 10");
		Assert.True(locks.linePrinces.transform.position.y <= 4.3f);
		// Of the 7300 points, 300 come from the locks and 7000 from what follows.
		Assert.Equal(7300, Score);
	}
}
