/*
 * Builds each scene in code the way the project would. Register names the layers, sets which
 * layers ignore each other, registers resources and hands Host one builder per build index. Every
 * builder starts with Common, which clears the shared dialogs list and adds camera, canvas,
 * loading screen, sound and services. The five levels go through Level, which adds the game
 * manager with its HUD and panels, the right wall, the fall-out trigger and the hero, then calls
 * the level's own builder with the level root and the hero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The seven build scenes, as Unity would load them from the project: 0 the menu, 1 to 5 the
/// levels, 6 the level select. The camera sees x from -8.9 to 8.9 and y from -0.4 to 9.6; floors
/// lie at y 0, 2, 4 and 6.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Layer numbers, used as indices into Host.layers, as GameObject.layer values and in masks;
	/// the hero's ground mask is 1 &lt;&lt; 8 = 256.
	/// </summary>
	public const int Ground = 8, Player = 9, Ladder = 10, Enemy = 11, Barrel = 12;
	/// <summary>The panels the scripts open and close, for the show command.</summary>
	public static List<GameObject> dialogs = new List<GameObject>();

	public static void Register()
	{
		// These names are what LayerMask.NameToLayer resolves, such as Barel's look-ups of Ladder
		// and Ground.
		Host.layers[0] = "Default";
		Host.layers[Ground] = "Ground";
		Host.layers[Player] = "Player";
		Host.layers[Ladder] = "Ladder";
		Host.layers[Enemy] = "Enemy";
		Host.layers[Barrel] = "Barrel";
		// Enemies pass through each other, barrels through each other, and barrels through
		// enemies; all three layers still collide with Ground and Player.
		Physics2D.IgnoreLayerCollision(Enemy, Enemy);
		Physics2D.IgnoreLayerCollision(Barrel, Barrel);
		Physics2D.IgnoreLayerCollision(Barrel, Enemy);
		// The Score prefab is a root with one Text child named Text, built through Host.Build and
		// registered under the resource path Score.
		Host.Build(() =>
		{
			GameObject score = new GameObject("Score");
			Label("Text", score.transform, "");
			Host.RegisterResource("Score", Host.Prefab(score));
		});
		// Two named mask textures for the scene wipe, registered under the FadeScene/Masks paths.
		Host.RegisterResource("FadeScene/Masks/Circle", new Texture2D { name = "Circle" });
		Host.RegisterResource("FadeScene/Masks/Stripes", new Texture2D { name = "Stripes" });
		Host.RegisterScene(0, Menu);
		// Each level index gets a builder that passes its own content method to Level, so all five
		// share the same frame of objects.
		Host.RegisterScene(1, () => Level(1, Level1));
		Host.RegisterScene(2, () => Level(2, Level2));
		Host.RegisterScene(3, () => Level(3, Level3));
		Host.RegisterScene(4, () => Level(4, Level4));
		Host.RegisterScene(5, () => Level(5, Level5));
		Host.RegisterScene(6, LevelSelect);
	}

	// ---- building blocks ----

	static Sprite Art(string name, float w = 1, float h = 1) => new Sprite { name = name, size = new Vector2(w, h) };

	/// <summary>
	/// The parent is set before localPosition, so x and y are relative to the parent; with a null
	/// parent they are world coordinates. Activity is set last, after the object has its place.
	/// </summary>
	static GameObject Obj(string name, Transform parent, float x = 0, float y = 0, bool active = true)
	{
		var go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, 0);
		go.SetActive(active);
		return go;
	}

	/// <summary>
	/// Every UI object gets a CanvasRenderer, which Show reads the alpha from. Panels built with
	/// dialog set are also recorded for the show command's list of open panels.
	/// </summary>
	static GameObject Ui(string name, Transform parent, bool active = true, bool dialog = false)
	{
		var go = new GameObject(name, typeof(RectTransform));
		go.transform.parent = parent;
		go.AddComponent<CanvasRenderer>();
		go.SetActive(active);
		if (dialog)
			dialogs.Add(go);
		return go;
	}

	static Text Label(string name, Transform parent, string text, bool active = true)
	{
		Text t = Ui(name, parent, active).AddComponent<Text>();
		t.text = text;
		return t;
	}

	/// <summary>
	/// A null sprite name leaves the image without a sprite, and show skips images without one.
	/// </summary>
	static Image Pic(string name, Transform parent, string sprite = null, bool active = true, bool dialog = false)
	{
		Image i = Ui(name, parent, active, dialog).AddComponent<Image>();
		i.sprite = sprite == null ? null : Art(sprite);
		return i;
	}

	/// <summary>A sprite with a box collider of the same size.</summary>
	static GameObject Block(string name, Transform parent, float x, float y, float w, float h, int layer = 0, bool trigger = false, string tag = "Untagged")
	{
		// The sprite is named after the object, and both sprite and collider are centred on its
		// position, so a block spans x ± w/2 and y ± h/2.
		GameObject go = Obj(name, parent, x, y);
		go.layer = layer;
		go.tag = tag;
		go.AddComponent<SpriteRenderer>().sprite = Art(name, w, h);
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(w, h);
		box.isTrigger = trigger;
		return go;
	}

	/// <summary>A floor from x1 to x2 whose top is at y.</summary>
	static GameObject Floor(Transform parent, float x1, float x2, float y) => Block("Floor", parent, (x1 + x2) / 2, y - 0.1f, x2 - x1, 0.2f, Ground);

	/// <summary>A ladder at x from the floor at y1 up through the floor at y2.</summary>
	static GameObject LadderAt(Transform parent, float x, float y1, float y2) => Block("Ladder", parent, x, (y1 + y2) / 2 + 0.05f, 0.3f, y2 - y1, Ladder, true);

	/// <summary>
	/// The MeshRenderer is added before the SkeletonAnimation, and animationNames holds the
	/// animation names the scripts' fields are set to.
	/// </summary>
	static SkeletonAnimation Skeleton(GameObject go, params string[] animations)
	{
		go.AddComponent<MeshRenderer>();
		SkeletonAnimation s = go.AddComponent<SkeletonAnimation>();
		s.animationNames = animations;
		return s;
	}

	static AudioClip Clip(string name) => new AudioClip { name = name };

	/// <summary>What every scene holds: camera, canvas, loading screen, sound, services and the screen
	/// report. The sound manager of the first scene is kept, so only the menu gives the music a clip.</summary>
	static Transform Common(string screenName, AudioClip music)
	{
		// Each scene build starts a fresh dialogs list, so show lists only panels made for the
		// current scene.
		dialogs.Clear();
		GameObject camera = Obj("Main Camera", null, 0, 4.6f);
		// Obj leaves a local z of 0, so the world position is set again with z -10. Centred at y
		// 4.6, a view 10 high covers y -0.4 to 9.6.
		camera.transform.position = new Vector3(0, 4.6f, -10);
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		Transform canvas = Ui("Canvas", null).transform;

		LoadingScreen loading = Obj("LoadingScreen", null).AddComponent<LoadingScreen>();
		// The loading panel starts hidden and counts as a dialog; its Percent label starts at 0%.
		loading.loadingPanel = Ui("Loading", canvas, false, true);
		loading.percent = Label("Percent", loading.loadingPanel.transform, "0%");
		loading.canShowPercent = true;
		loading.fadePanel = Ui("Fade", canvas);

		GameObject sound = Obj("SoundManager", null);
		// The first AudioSource carries the scene's music clip, and the second one gets none.
		AudioSource musicSource = sound.AddComponent<AudioSource>();
		musicSource.clip = music;
		sound.AddComponent<AudioSource>();
		SoundManager sm = sound.AddComponent<SoundManager>();
		sm.themeMusic = Clip("themeMusic");
		sm.themeMusicPlay = Clip("themeMusicPlay");
		sm.clickSound = Clip("click");
		sm.hitItemSound = Clip("hitItem");
		sm.moveSound = Clip("move");
		sm.climbSound = Clip("climb");
		sm.jumpSound = Clip("jump");
		sm.dieSound = Clip("die");
		sm.gameOverSound = Clip("gameOver");
		sm.winSound = Clip("win");
		sm.enemyDie = Clip("enemyDie");
		sm.IceDrop = Clip("iceDrop");
		sm.AddFireEnemy = Clip("addFireEnemy");
		sm.DonkeySolleviaDrop = Clip("bossDrop");

		Obj("Services", null).AddComponent<Services>();
		// PluginJava receives the screen name passed in, such as MainMenu or Level3.
		Obj("PluginJava", null).AddComponent<PluginJava>().ScreenName = screenName;
		return canvas;
	}

	/// <summary>
	/// Ten placeholder rows, named 1 to 10, under a high-score panel.
	/// </summary>
	static void Ranks(GameObject panel)
	{
		for (int i = 1; i <= 10; i++)
			Label("" + i, panel.transform, "...");
	}

	// ---- scene 0: the menu ----

	static void Menu()
	{
		Transform canvas = Common("MainMenu", Clip("themeMusic"));
		Text title = Label("Title", canvas, "Platformer");
		TweenAnimation pulse = title.gameObject.AddComponent<TweenAnimation>();
		// The title pulses through the scale part of its TweenAnimation.
		pulse.m_ScaleAnimation.Enable = true;

		MainMenu menu = Obj("MainMenu", null).AddComponent<MainMenu>();
		menu.freeModeButton = Pic("FreeMode", canvas);
		menu.freeModeLocked = Art("free-mode-locked");
		menu.freeModeUnlocked = Art("free-mode");
		menu.backBG = Pic("BackBG", canvas, null, false);
		// The continue, quit and high-score panels start hidden and count as dialogs.
		menu.askContinueDialog = Ui("ContinueDialog", canvas, false, true);
		Label("Question", menu.askContinueDialog.transform, "Continue the saved game?");
		menu.quiteDialog = Ui("QuitDialog", canvas, false, true);
		Label("Question", menu.quiteDialog.transform, "Quit the game?");
		menu.highScore = Ui("HighScore", canvas, false, true);
		Ranks(menu.highScore);

		menu.settings = Ui("Settings", canvas);
		Pic("Settings", menu.settings.transform, "settings");
		Transform group = Ui("Group", Ui("Options", menu.settings.transform).transform).transform;
		// The options group sits 555 units up inside the settings panel.
		group.localPosition = new Vector3(0, 555, 0);
		menu.modeScreen = Pic("ModeScreen", group);
		menu.spritesModeScreen = new[] { Art("portrait"), Art("landscape") };
		// Adds one on/off image per TypeOnOff value, named after the value. That name is what the
		// part of a click target before its slash is matched against. Its sprites are the value's
		// name plus -on and -off.
		foreach (TypeOnOff type in Enum.GetValues(typeof(TypeOnOff)))
		{
			Image image = Pic(type.ToString(), group);
			OnOffButton button = image.gameObject.AddComponent<OnOffButton>();
			button.type = type;
			button.OnOff = image;
			button.onStatus = Art(type + "-on");
			button.offStatus = Art(type + "-off");
		}
	}

	// ---- scene 6: the level select ----

	static void LevelSelect()
	{
		// The level select passes no music clip and has five page labels under a ScrollSnapRect.
		Transform canvas = Common("LevelSelect", null);
		Obj("LevelSelect", null).AddComponent<LevelSelect>();
		GameObject pages = Ui("Pages", canvas);
		pages.AddComponent<ScrollSnapRect>();
		for (int i = 1; i <= 5; i++)
			Label("Level" + i, pages.transform, "Level " + i);
	}

	// ---- scenes 1 to 5: the levels ----

	static void Level(int number, Action<Transform, MarioController> content)
	{
		// The common objects come first, then the GameManager and everything it refers to. The
		// hero is built before content, so a level can move it or change its settings.
		Transform canvas = Common("Level" + number, null);
		GameManager gm = Obj("GameManager", null).AddComponent<GameManager>();
		Transform hud = Ui("HUD", canvas).transform;
		gm.scoreText = Label("Score", hud, "0");
		gm.highScore = Label("HighScore", hud, "0");
		gm.lifeText = Label("Life", hud, "x3");
		gm.timeText = Label("Time", hud, "400");
		gm.levelText = Label("Level", hud, "1");
		gm.blackBG = Pic("BlackBG", canvas, null, false);

		gm.pause = Ui("Pause", canvas, false, true);
		Transform mute = Ui("Mute", gm.pause.transform).transform;
		Pic("On", mute, "sound-on");
		Pic("Off", mute, "sound-off");

		// Four direction buttons, each holding an Icon image named after the lower-case direction,
		// plus a Jump image.
		gm.controls = Ui("Controls", canvas);
		foreach (string control in new[] { "Up", "Down", "Left", "Right" })
			Pic("Icon", Ui(control, gm.controls.transform).transform, control.ToLower());
		Pic("Jump", gm.controls.transform, "jump");
		// Pressed and plain sprites come in pairs, pressed first, in the order jump, left, right,
		// down, up.
		gm.spriteControls = new[] { "jump-pressed", "jump", "left-pressed", "left", "right-pressed", "right", "down-pressed", "down", "up-pressed", "up" }
			.Select(n => Art(n)).ToArray();

		gm.gameOver = Ui("GameOver", canvas, false, true);
		Transform dialog = Ui("Dialog", gm.gameOver.transform).transform;
		// The game-over dialog carries one title per ending (game completed, time out, game over),
		// plus empty score and high-score labels.
		Label("Title-GameCompleted", dialog, "Game completed");
		Label("Title-Timeout", dialog, "Time out");
		Label("Title-GameOver", dialog, "Game over");
		Label("Score", dialog, "");
		Label("HighScore", dialog, "");

		gm.RateDialog = Ui("RateDialog", canvas, false, true);
		Label("Question", gm.RateDialog.transform, "Rate the game?");
		gm.highScoreDialog = Ui("HighScore", canvas, false, true);
		Ranks(gm.highScoreDialog);
		gm.freeModeGameComplete = Ui("FreeModeGameComplete", canvas, false, true);
		dialog = Ui("Dialog", gm.freeModeGameComplete.transform).transform;
		Label("Score-HighScore", dialog, "");
		Label("TotalDead-SmallestDead", dialog, "");
		gm.askVideo = Ui("AskVideo", canvas, false, true);
		Label("Question", gm.askVideo.transform, "Watch a video for two more lives?");
		// The confirm panel is an image with no sprite of its own and counts as a dialog. The
		// restart and menu sprites go to the GameManager next to it.
		gm.dialogConfirm = Pic("Confirm", canvas, null, false, true).gameObject;
		gm.restart = Art("confirm-restart");
		gm.menu = Art("confirm-menu");
		gm.levelCompleted = Ui("LevelCompleted", canvas, false, true);
		Label("Title", Ui("Dialog", gm.levelCompleted.transform).transform, "Level completed");

		Transform level = Obj("Level", null).transform;
		// The right wall spans y 0 to 10 at x 9, just past the camera's edge at 8.9.
		Block("WallRight", level, 9, 5, 0.2f, 10);
		// A trigger 30 wide, from y -2 to -1, lies below the camera's bottom at -0.4 and carries
		// LimitBottom.
		Block("LimitBottom", level, 0, -1.5f, 30, 1, 0, true).AddComponent<LimitBottom>();
		MarioController hero = Hero(level);
		content(level, hero);
	}

	static MarioController Hero(Transform level)
	{
		GameObject go = Obj("Mario", level, -7.5f, 0.1f);
		go.tag = "Player";
		go.layer = Player;
		go.AddComponent<SpriteRenderer>().sprite = Art("Mario", 0.375f, 0.5f);
		go.AddComponent<Animator>();
		Skeleton(go, "idle", "walk", "die", "jump", "hammerIdle", "hammerRun", "climb");
		go.AddComponent<Rigidbody2D>();
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(0.3f, 0.4f);
		// At y 0.1, with offset 0.1 and height 0.4, the collider's bottom is at 0.1 + 0.1 - 0.2 =
		// 0, on the top of a floor at 0.
		box.offset = new Vector2(0, 0.1f);
		MarioController hero = go.AddComponent<MarioController>();
		hero.idleAnimationName = "idle";
		hero.walkAnimationName = "walk";
		hero.dieAnimationName = "die";
		hero.jumpAnimationName = "jump";
		hero.hammerIdleAnimationName = "hammerIdle";
		hero.hammerRunAnimationName = "hammerRun";
		hero.climbAnimationName = "climb";
		hero.jumpSpeed = 5;
		hero.groundLayer = 1 << Ground;
		hero.topCheckTop = Obj("TopCheckTop", go.transform, 0, 0.5f).transform;
		hero.topCheckBottom = Obj("TopCheckBottom", go.transform, 0, 0.35f).transform;
		// The hammer is a trigger block in front of the hero, tagged Hammer, which is the tag
		// Barel checks on trigger entry to score and destroy itself.
		hero.colliderHammer = Block("Hammer", go.transform, 0.3f, 0.15f, 0.3f, 0.3f, 0, true, "Hammer");
		// The invisible effect starts inactive.
		hero.invisibleEffect = Obj("Invisible", go.transform, 0, 0, false);
		return hero;
	}

	/// <summary>A walker that turns at ledges, with the trigger child that tells a stomp from a touch
	/// and a thin trigger above it that scores a jump over it.</summary>
	static EnemyControllerBase Walker(string name, Transform parent, float x, float y, float size, bool fire = false)
	{
		// A solid block on the Enemy layer tagged Enemy. The Rigidbody2D lets physics move it.
		GameObject go = Block(name, parent, x, y, size, size, Enemy, false, "Enemy");
		go.AddComponent<Rigidbody2D>();
		BoxCollider2D over = go.AddComponent<BoxCollider2D>();
		over.isTrigger = true;
		over.size = new Vector2(0.1f, 1.6f);
		// The jump-over trigger starts at the walker's top. For size 0.3 the offset is 0.8 + 0.15
		// = 0.95, so it spans 0.15 to 1.75 above the centre.
		over.offset = new Vector2(0, 0.8f + size / 2);
		Skeleton(go, "walk", "idle", "die");
		go.AddComponent<Animator>();
		EnemyControllerBase enemy = go.AddComponent<EnemyControllerBase>();
		enemy.idleAnimationName = "idle";
		enemy.walkAnimationName = "walk";
		enemy.dieAnimationName = "die";
		// The ground check sits one size ahead of and one size below the centre, beyond the
		// block's bottom at -size/2.
		enemy.groundCheck = Obj("GroundCheck", go.transform, size, -size).transform;
		if (fire)
		{
			// A fire walker also gets a trigger circle of half its size and is set to climb
			// ladders.
			go.AddComponent<CircleCollider2D>().radius = size / 2;
			go.GetComponent<CircleCollider2D>().isTrigger = true;
			enemy.fireEnemyAI = true;
			enemy.canClimbLadder = true;
		}
		Obj("Trigger", go.transform).AddComponent<BoxCollider2D>().isTrigger = true;
		// The child is found again by the name Trigger to add the controller, so that name must
		// match the Obj call above.
		go.transform.Find("Trigger").gameObject.AddComponent<EnemyTriggerController>();
		return enemy;
	}

	static BangTruyen Belt(string name, Transform parent, float x1, float x2, float top, int direction = 1)
	{
		// The body is centred 0.2 below the belt's top, with a 0.3 high collider spanning top-0.35
		// to top-0.05.
		GameObject go = Obj(name, parent, (x1 + x2) / 2, top - 0.2f);
		go.AddComponent<BoxCollider2D>().size = new Vector2(x2 - x1, 0.3f);
		BangTruyen belt = go.AddComponent<BangTruyen>();
		belt.moveDirect = direction;
		// Adds four empty children named Top, Right, Bottom and Left. The left and right points
		// both start at the belt's centre.
		foreach (string group in new[] { "Top", "Right", "Bottom", "Left" })
			Obj(group, go.transform);
		belt.leftPoint = Obj("LeftPoint", go.transform).transform;
		belt.rightPoint = Obj("RightPoint", go.transform).transform;
		GameObject ball = Obj("BeltBall", null);
		ball.AddComponent<SpriteRenderer>().sprite = Art("ball", 0.08f, 0.08f);
		ball.AddComponent<MoveRoundShape>();
		// The ball, with its MoveRoundShape, is made into a prefab through Host.Prefab and handed
		// to the belt.
		belt.ball = Host.Prefab(ball);
		// The walkable top is a Ground-layer block tagged Ball at local y 0.15, 0.1 high, so its
		// top lies exactly at top. With top 0 it lines up with a floor at 0.
		GameObject top1 = Block("BeltTop", go.transform, 0, 0.15f, x2 - x1, 0.1f, Ground, false, "Ball");
		belt.colliderBangTruyen = top1.AddComponent<ColliderBangtruyen>();
		return belt;
	}

	static GameObject Pickup<T>(string name, Transform parent, float x, float y) where T : Component
	{
		// Pickups are 0.3 triggers on the Default layer carrying the given component.
		GameObject go = Block(name, parent, x, y, 0.3f, 0.3f, 0, true);
		go.AddComponent<T>();
		return go;
	}

	static Princes Princess(Transform parent, float x, float y, bool opensGate)
	{
		GameObject go = Block("Princess", parent, x, y, 0.4f, 0.6f, 0, true);
		Skeleton(go, "help", "heart");
		Princes princess = go.AddComponent<Princes>();
		princess.heplAnimationName = "help";
		princess.heartAnimationName = "heart";
		princess.help = Obj("Help", go.transform, 0, 0.5f);
		// Of the princesses built here, only Level 2's gets this flag set.
		princess.canEffectMoveDK = opensGate;
		return princess;
	}

	static DonkeySollevia Boss(Transform parent, float x, float y, bool attack)
	{
		GameObject go = Block("DonkeySollevia", parent, x, y, 0.8f, 1.0f);
		go.AddComponent<Rigidbody2D>();
		Skeleton(go, "dance", "throw", "die", "climb", "climbPrincess", "fallDown");
		Obj("DKAttack", go.transform);
		Animator animator = go.AddComponent<Animator>();
		// The attack clip calls MakeBarel at 0.5 seconds and ReleaseBarel at 1.2, so each barrel
		// is made before it is let go.
		animator.runtimeAnimatorController = new RuntimeAnimatorController
		{
			animationClips = new[]
			{
				new AnimationClip
				{
					name = "DonkeySolleviaAttack",
					events = new[] { new AnimationEvent { time = 0.5f, functionName = "MakeBarel" }, new AnimationEvent { time = 1.2f, functionName = "ReleaseBarel" } }
				}
			}
		};
		DonkeySollevia boss = go.AddComponent<DonkeySollevia>();
		boss.danceAnimationName = "dance";
		boss.throwBarelAnimationName = "throw";
		boss.dieAnimationName = "die";
		boss.climbAnimationName = "climb";
		boss.climPrincessAnimationName = "climbPrincess";
		boss.fallDownAnimationName = "fallDown";
		boss.animAttack = animator;
		boss.canAttack = attack;
		boss.speed = 100;
		// Barrels are made 0.8 above the boss and released 0.7 to the right of and 0.3 below its
		// centre.
		boss.barrelMakePosition = Obj("MakePosition", go.transform, 0, 0.8f).transform;
		boss.barelReleasePosision = Obj("ReleasePosition", go.transform, 0.7f, -0.3f).transform;
		boss.barel = BarrelPrefab("Barrel");
		boss.barelBlue = BarrelPrefab("BarrelBlue");
		return boss;
	}

	static GameObject BarrelPrefab(string name)
	{
		GameObject go = Obj(name, null);
		// Tag Barrel and layer 12, the layer Register names Barrel; the radius 0.15 matches the
		// 0.3 sprites.
		go.tag = "Barrel";
		go.layer = Barrel;
		go.AddComponent<SpriteRenderer>();
		go.AddComponent<Rigidbody2D>();
		CircleCollider2D circle = go.AddComponent<CircleCollider2D>();
		circle.radius = 0.15f;
		circle.sharedMaterial = new PhysicsMaterial2D { name = "BarrelBounce" };
		Barel barel = go.AddComponent<Barel>();
		barel.faceFront = Art(name + "-front", 0.3f, 0.3f);
		barel.baseSpritel = Art(name, 0.3f, 0.3f);
		return Host.Prefab(go);
	}

	/// <summary>Level 1: heart, question block and flower, hammer, a low platform, a belt, a walker
	/// on the upper floor and the princess at the top right.</summary>
	static void Level1(Transform level, MarioController hero)
	{
		Block("WallLeft", level, -9, 5, 0.2f, 10);
		// Floor(-8.8, 1, 0) becomes a block centred at x -3.9, y -0.1, 9.8 wide and 0.2 high, so
		// its top is at y 0.
		Floor(level, -8.8f, 1, 0);
		// The belt fills the gap from x 1 to 3 between the two ground floors, with its top also at
		// y 0.
		Belt("Belt", level, 1, 3, 0);
		Floor(level, 3, 8.8f, 0);
		// The heart gets an inactive gate object 1.2 above it.
		Pickup<Heart>("Heart", level, -6, 0.3f).GetComponent<Heart>().gate = Obj("HeartGate", level, -6, 1.5f, false);
		GameObject question = Block("Question", level, -4.5f, 1.2f, 0.4f, 0.4f, 0, true);
		question.AddComponent<Animator>();
		Question q = question.AddComponent<Question>();
		q.hited = Art("question-hit");
		// The flower sits 0.8 above the question block, hidden at start, and is handed to the
		// question block.
		GameObject flower = Block("Flower", level, -4.5f, 2, 0.4f, 0.4f, 0, true);
		Flower f = flower.AddComponent<Flower>();
		f.showWhenStart = false;
		f.stepMoveY = new Vector3(0, 0.02f, 0);
		q.flower = flower;
		Pickup<Hammer>("Hammer", level, -3, 0.3f);
		Block("Platform", level, -1, 0.75f, 1.2f, 0.2f, Ground);
		// LadderAt(4, 0, 2) is a trigger 2 high centred at y 1.05. It spans 0.05 to 2.05, starting
		// just above the ground floor and reaching 0.05 above the next floor's top.
		LadderAt(level, 4, 0, 2);
		Floor(level, 2, 7.5f, 2);
		// Size 0.3 at y 2.15 puts the walker's bottom on the floor top at 2.
		Walker("Enemy", level, 5, 2.15f, 0.3f);
		LadderAt(level, 6.5f, 2, 4);
		Floor(level, 5.5f, 8.8f, 4);
		// At 0.6 high and y 4.3, the princess stands on the floor at 4.
		Princess(level, 7.5f, 4.3f, false);
	}

	/// <summary>Level 2: the boss throws barrels from its belt at the top; the princess beside it
	/// makes Level2OpenGate open the gate and carry both away.</summary>
	static void Level2(Transform level, MarioController hero)
	{
		// The hero starts at the right end of the ground floor instead.
		hero.transform.localPosition = new Vector3(7.5f, 0.1f, 0);
		Block("WallLeft", level, -9, 5.25f, 0.2f, 9.5f);
		Floor(level, -8.8f, 8.8f, 0);
		// A trigger on the ground floor at x 0 carries an AddForce of 200 upward.
		Block("AddForce", level, 0, 0.25f, 0.3f, 0.5f, 0, true).AddComponent<AddForce>().AddFore = new Vector2(0, 200);
		Pickup<Hammer>("Hammer", level, -2, 0.3f);
		LadderAt(level, 4, 0, 2);
		Floor(level, -8.8f, -1, 2);
		Transform bottom = Obj("BottomFloor", level).transform;
		// A belt running left (direction -1) fills the gap from -1 to 1 under its own BottomFloor
		// parent.
		Belt("Belt", bottom, -1, 1, 2, -1);
		Floor(level, 1, 7.5f, 2);
		LadderAt(level, -4, 2, 4);
		Floor(level, -7.5f, 8.8f, 4);
		LadderAt(level, 6, 4, 6);
		Transform top = Obj("TopFloor", level).transform;
		// The boss's belt is the left part of the top floor. Two Wall-tagged triggers stand 0.1
		// inside its ends, at -7.4 and -2.6.
		BangTruyen belt = Belt("BeltBoss", top, -7.5f, -2.5f, 6);
		Block("Wall", top, -7.4f, 6.5f, 0.2f, 1, 0, true, "Wall");
		Block("Wall", top, -2.6f, 6.5f, 0.2f, 1, 0, true, "Wall");
		// At 1 high and y 6.5, the boss stands on the belt top at 6; the belt's transform is
		// handed to it.
		DonkeySollevia boss = Boss(top, -5, 6.5f, true);
		boss.bangtruyen = belt.transform;
		Floor(level, 3, 8.8f, 6);
		Princes princess = Princess(level, 7.5f, 6.3f, true);

		Level2OpenGate open = Obj("Level2OpenGate", level).AddComponent<Level2OpenGate>();
		// The gate covers y 6 to 7 at x 1.5, in the gap between the boss's belt ending at -2.5 and
		// the floor starting at 3.
		open.gate = Block("Gate", level, 1.5f, 6.5f, 0.2f, 1);
		Obj("lock", open.gate.transform);
		open.posGateWhenOpenY = 7.6f;
		// Three points on the line x 2, at y 6.5, 8 and 9, which Level2OpenGate receives along
		// with the boss and the princess.
		open.posDonkeyStartClimb = Obj("StartClimb", level, 2, 6.5f).transform;
		open.posDonkeySolleviaTakePrinces = Obj("TakePrincess", level, 2, 8).transform;
		open.posDonkeySolleviaEndLevel = Obj("EndLevel", level, 2, 9).transform;
		open.donkeySollevia = boss.gameObject;
		open.princes = princess.gameObject;
	}

	/// <summary>Level 3: fire, lightning, a piranha plant, a pit and ice on the ground floor, spikes,
	/// a ladder of moving rungs, and the gate that ends the level at the top left.</summary>
	static void Level3(Transform level, MarioController hero)
	{
		Block("WallLeft", level, -9, 5, 0.2f, 10);
		Floor(level, -8.8f, 1, 0);
		// A trigger under the gap from 1 to 1.8 in the ground floor, with its top at -0.2.
		Block("GroundDie", level, 1.4f, -0.3f, 0.8f, 0.2f, 0, true).AddComponent<GroundDie>();
		Floor(level, 1.8f, 8.8f, 0);
		Block("Fire", level, -5, 0.15f, 0.3f, 0.3f, 0, true).AddComponent<Fire>();
		// This lightning blinks; Level 5's lightning leaves canBlink unset.
		Block("Lightning", level, -3, 0.75f, 0.2f, 1.5f, 0, true).AddComponent<Lightning>().canBlink = true;
		GameObject plant = Block("PirhanaPlants", level, -1, 0.25f, 0.3f, 0.5f, 0, true);
		plant.AddComponent<PirhanaPlants>().stepMoveY = new Vector3(0, 0.01f, 0);
		GameObject ice = Block("IceShoot", level, 4, 1.5f, 0.2f, 0.4f, 0, true);
		// A kinematic body is not pulled by gravity, so the ice stays where it is placed.
		ice.AddComponent<Rigidbody2D>().isKinematic = true;
		IceShoot shoot = ice.AddComponent<IceShoot>();
		shoot.distanceX = 0.4f;
		shoot.distanceY = 2;
		LadderAt(level, 6, 0, 2);
		Floor(level, -8.8f, 7.5f, 2);

		// The spikes are solid, not a trigger, and tagged Finish.
		Block("Spikes", level, -6.5f, 2.1f, 0.3f, 0.2f, 0, false, "Finish");

		LadderMove moving = Obj("LadderMove", level).AddComponent<LadderMove>();
		moving.moveUp = true;
		moving.topLimit = Obj("Top", level, -6, 4.3f).transform;
		moving.bottomLimit = Obj("Bottom", level, -6, 1.9f).transform;
		// Five rungs 0.5 apart, at y 4.05, 3.55, 3.05, 2.55 and 2.05, each 0.45 high on the Ladder
		// layer, between the limits at 1.9 and 4.3. The LadderMove object sits at the level's
		// origin, so their local positions are level positions.
		moving.ladderElements = new GameObject[5];
		for (int i = 0; i < 5; i++)
			moving.ladderElements[i] = Block("Rung", moving.transform, -6, 4.05f - 0.5f * i, 0.3f, 0.45f, Ladder, true);
		Floor(level, -8.8f, -1, 4);
		// At 0.8 high and y 4.4, the exit stands on the floor at 4, which ends at x -1.
		Block("GatePassLevel", level, -1.5f, 4.4f, 0.5f, 0.8f, 0, true).AddComponent<GatePassLevel>();
	}

	/// <summary>Level 4: a key that starts a rising ladder, a fire-enemy spawner, ice over the ground
	/// floor, and three locks that drop the dancing boss and lower the princess.</summary>
	static void Level4(Transform level, MarioController hero)
	{
		Block("WallLeft", level, -9, 5, 0.2f, 10);
		Floor(level, -8.8f, 8.8f, 0);
		GameObject spawner = Obj("FireEnemy", level, -7, 0.3f);
		FireEnemy fire = spawner.AddComponent<FireEnemy>();
		fire.timeAdd = 10;
		// The fire walker is built without a parent at the origin, with size 0.5, and made into
		// the spawner's prefab.
		fire.fireEnemy = Host.Prefab(Walker("FireEnemyAI", null, 0, 0, 0.5f, true).gameObject);
		GameObject ice = Block("IceShoot", level, 0, 1.5f, 0.2f, 0.4f, 0, true);
		ice.AddComponent<Rigidbody2D>().isKinematic = true;
		IceShoot shoot = ice.AddComponent<IceShoot>();
		shoot.distanceX = 0.4f;
		shoot.distanceY = 2;
		LadderAt(level, 3, 0, 2);
		Floor(level, -8.8f, 6, 2);

		// The rising ladder starts spanning 2.05 to 3.55 with its component disabled. At Max (y
		// 3.3) it spans 2.55 to 4.05, reaching 0.05 above the floor at 4 like LadderAt's ladders.
		GameObject rising = Block("LadderMoveVertical", level, -3, 2.8f, 0.3f, 1.5f, Ladder, true);
		LadderMoveVertical vertical = rising.AddComponent<LadderMoveVertical>();
		vertical.enabled = false;
		vertical.minPos = Obj("Min", level, -3, 2.8f).transform;
		vertical.maxPos = Obj("Max", level, -3, 3.3f).transform;
		Key key = Pickup<Key>("Key", level, 5, 2.3f).GetComponent<Key>();
		key.keyReceived = Obj("KeyReceived", level, 5, 9, false);
		// The key gets the one vertical ladder and an inactive KeyReceived object at y 9.
		key.ladderMoveVerticals = new[] { vertical };
		Floor(level, -6, 8.8f, 4);

		DonkeySollevia boss = Boss(level, 6, 4.5f, false);
		LocksLv4 locks = Obj("LocksLv4", level).AddComponent<LocksLv4>();
		// One lock on each of the three floors, all under LocksLv4 at the level's origin.
		Pickup<LockLevel4>("Lock", locks.transform, -7, 0.3f);
		Pickup<LockLevel4>("Lock", locks.transform, -7, 2.3f);
		Pickup<LockLevel4>("Lock", locks.transform, -5, 4.3f);
		// The closed and open cage objects sit where the boss stands; the open one starts
		// inactive.
		locks.whenNotCompleted = Obj("Cage", level, 6, 4.5f);
		locks.whenCompleted = Obj("CageOpen", level, 6, 4.5f, false);
		locks.donkeySollevia = boss.gameObject;
		locks.posStopDrop = Obj("StopDrop", level, 6, 0.6f).transform;
		locks.posStopDropPrinces = Obj("StopDropPrincess", level, 7.5f, 4.3f).transform;
		// The princess hangs at the origin of PrincessLine at y 8, with a stop point below it at
		// 4.3.
		locks.linePrinces = Obj("PrincessLine", level, 7.5f, 8);
		Princess(locks.linePrinces.transform, 0, 0, false);
	}

	/// <summary>Level 5: slippery ground, a belt, lightning, a spinning star and the princess on
	/// the upper floor at the left.</summary>
	static void Level5(Transform level, MarioController hero)
	{
		// Level 5 is the one level here that sets canSlide on the hero.
		hero.canSlide = true;
		Block("WallLeft", level, -9, 5, 0.2f, 10);
		Floor(level, -8.8f, -2, 0);
		// A leftward belt fills the ground gap from -2 to 0.
		Belt("Belt", level, -2, 0, 0, -1);
		Floor(level, 0, 8.8f, 0);
		Block("Lightning", level, 3, 0.3f, 0.2f, 0.6f, 0, true).AddComponent<Lightning>();
		LadderAt(level, 6, 0, 2);
		Floor(level, -8.8f, 7.5f, 2);
		GameObject starObject = Obj("Star", level, 0, 3);
		starObject.AddComponent<SpriteRenderer>().sprite = Art("star", 0.3f, 0.3f);
		TweenAnimation star = starObject.AddComponent<TweenAnimation>();
		star.m_RotationAnimation.Enable = true;
		// The star turns a full 360 degrees about z and loops.
		star.m_RotationAnimation.Max = new Vector3(0, 0, 360);
		star.m_RotationAnimation.loopType = iTween.LoopType.loop;
		Princess(level, -7.5f, 2.3f, false);
	}
}
