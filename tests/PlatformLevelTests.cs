/*
 * Plays the platform level and its tutorial end to end by building each scene's objects in code
 * inside Host.Build, advancing time with Host.Run and Host.Frame, and asserting on the resulting
 * game state. Input reaches the game in three ways: touches on HUD widgets, whose positions are
 * projected through the HUD camera; trigger messages sent straight to the hero; and values written
 * into PlayerPrefs before the build. The static fields hold the objects of the level built last,
 * and Level reassigns them on every call. So each test first calls Host.Reset and then Level, and
 * reads the fields only after that.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The platform level (level 2) and its tutorial (level 5), built as the scenes hold them.
public class PlatformLevelTests
{
	/// <summary>
	/// Taken from a GameManager object that already exists when Level runs, if there is one, so
	/// that its state (for example activeMissions) carries into the level; otherwise a new one is
	/// created.
	/// </summary>
	static GameManager gm;
	static PlatformCharacter hero;
	static PlatformController controller;
	static PlatformTutorial tut;
	static Camera hudCam;
	/// <summary>
	/// Filled only by tutorial builds (ten coins at x 30 to 39) and cleared at the start of every
	/// Level call, so after a plain build it is empty.
	/// </summary>
	static readonly List<Collider> coins = new List<Collider>();

	static GameObject O(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
	{
		GameObject g = new GameObject(name);
		// The parent is set before localPosition, so x, y and z are offsets from the parent when
		// one is given and world coordinates otherwise.
		if (parent != null) g.transform.parent = parent.transform;
		g.transform.localPosition = new Vector3(x, y, z);
		return g;
	}

	// A HUD widget with a collider, hit by the rays of the HUD camera "Camera".
	static GameObject B(string name, GameObject parent, float x, float y = 0)
	{
		GameObject g = O(name, parent, x, y);
		g.AddComponent<UISprite>();
		// The collider keeps its default size; only the tutorial's "black" widget is resized.
		g.AddComponent<BoxCollider>();
		return g;
	}

	/// <summary>
	/// Adds a label with whatever text UILabel starts with; Text reads it back.
	/// </summary>
	static void L(string name, GameObject parent) { O(name, parent).AddComponent<UILabel>(); }

	static GameObject Coin(GameObject parent, float x)
	{
		GameObject c = O("coin", parent, x, 1);
		// The "coin" tag is what the hero's pickup handling matches; the renderer lets the
		// arranger change the material, as the holy-mushroom test checks.
		c.tag = "coin";
		c.AddComponent<BoxCollider>();
		c.AddComponent<MeshRenderer>();
		c.AddComponent<AudioSource>();
		return c;
	}

	// A level piece: markers "_start" and "_end" 10 apart, an enemy marker, ground (layer 16) and two mushrooms.
	static GameObject[] Pieces(string name)
	{
		// Each marker sits at y 1: _start at local x 0, _end at 10 and _enemy_spawn at 5, so a
		// piece placed after another starts where the previous one's _end lies.
		GameObject p = Host.Prefab(name);
		foreach (string m in new[] { "_start", "_end", "_enemy_spawn" })
		{
			GameObject g = O(m, p, m == "_start" ? 0 : m == "_end" ? 10 : 5, 1);
			g.AddComponent<BoxCollider>();
			g.AddComponent<MeshRenderer>();
		}
		// The ground on layer 16 is centred at x 5 and is 10 wide, so it spans a piece's local x
		// from 0 to 10.
		GameObject ground = O("_statics", p, 5);
		ground.layer = 16;
		ground.AddComponent<BoxCollider>().size = new Vector3(10, 1, 1);
		Coin(p, 3); Coin(p, 4);
		// The same prefab fills all four slots, so whichever index the arranger picks, the clone
		// has the same layout and name.
		return new[] { p, p, p, p };
	}

	static void Level(int day, bool isTut = false)
	{
		coins.Clear();
		// Looked up before building so that a GameManager from an earlier Host.Build in the same
		// test is reused instead of a second one being made.
		GameObject kept = GameObject.Find("GameManager"); // the menu's, when a test made it
		Host.Build(() =>
		{
			gm = kept != null ? kept.GetComponent<GameManager>() : O("GameManager").AddComponent<GameManager>();
			// The day selects the theme and the meter target; the tests expect fullMantarCount to
			// be (day - 1) * 1.5 + 12.5, for example 15.5 on day 3.
			gm.GameDay = day;
			O("Interstitials").AddComponent<Interstitials>();
			Music music = O("Music").AddComponent<AudioSource>().gameObject.AddComponent<Music>();
			music.platformMusic = new AudioClip(); music.tripMusic = new AudioClip();
			// The HUD camera and the UI root both sit at world x 1000, far from the level near x
			// 0, so rays from this camera reach only HUD widgets.
			hudCam = O("Camera", null, 1000, 0, -10).AddComponent<Camera>();
			GameObject hud = O("UI(Clone)", null, 1000);
			GameObject ms = O("missions", hud);
			for (int i = 1; i <= 3; i++)
			{
				GameObject h = O("mission-" + i + "-holder", ms);
				L("text", h); L("count", h); L("tmp-count", h);
				O("bg", h).AddComponent<UISprite>();
			}
			O("temp-particle", O("temp-mission", hud)).AddComponent<ParticleSystem>();
			GameObject.Find("temp-mission").AddComponent<AudioSource>();
			foreach (string l in new[] { "temp-mission-text", "day-text", "day-animation", "shroom-text", "shop-text" }) L(l, hud);
			O("shroom-icon", hud);
			O("vignette", hud).AddComponent<UIWidget>();
			O("pause-icon", hud).AddComponent<UISprite>();
			O("PanelBL", hud); O("PanelBR", hud);
			string[] row = { "shop-button", "pause-button", "home-button", "coffee-button", "pill-button", "key-button", "left-arrow", "right-arrow", "jump-button" };
			// Nine buttons in a row at y 3, with x = i * 1.5 - 6: shop-button at -6, and each next
			// one 1.5 further right up to jump-button at 6.
			for (int i = 0; i < row.Length; i++) B(row[i], hud, i * 1.5f - 6, 3);
			GameObject lost = O("PanelLost", hud);
			B("retry-button", O("Retry", lost, -2, -2), 0);
			GameObject cont = O("Continue", lost, 2, -2);
			B("continue-button", cont, 0);
			L("continue-cost", cont);
			// PopUp starts at y 550, out of view; the continue test expects it to move to y 50
			// when the bank is short.
			GameObject pop = O("PopUp", hud, 0, 550, -5);
			B("buy-button", pop, -1); B("back-button", pop, 1);
			O("Tunnel").AddComponent<MeshRenderer>();
			O("WhiteScreen").AddComponent<MeshRenderer>().gameObject.AddComponent<WhiteScreen>();
			O("Loading").AddComponent<GUITexture>();
			O("Background").AddComponent<GUITexture>();
			O("Snowing");

			GameObject ch = O("Char(Clone)");
			ch.AddComponent<Rigidbody>();
			hero = ch.AddComponent<PlatformCharacter>(); // starts before the HUD: it may complete a mission
			hero.isTut = isTut;
			PlatformUIController uic = O("UI Controller").AddComponent<PlatformUIController>();
			uic.isTut = isTut;
			GameObject orig = O("original", ch), punk = O("punk", ch);
			orig.AddComponent<Animation>(); punk.AddComponent<Animation>();
			// The tests expect only the worn costume to stay findable ("punk" is gone on day 1),
			// and the remaining one to be reachable as "Char(Clone)/Goblin".
			ch.AddComponent<PlatformClothManager>().goblins = new[] { orig, punk };
			O("Plane05", orig).AddComponent<MeshRenderer>();
			O("Blood", O("Fukko_Root_Control", orig)).AddComponent<ParticleSystem>();
			O("Fukko_Hip_Control", orig);
			O("Physical Collider", ch).AddComponent<CapsuleCollider>();
			O("tears", ch);
			// Ten sound children, each named by its prefix plus "Sound".
			foreach (string s in "walk trip pain jump doubleJump fall coffee fallDown death vault".Split(' ')) O(s + "Sound", ch).AddComponent<AudioSource>();
			hero.kafaAnim = O("kafa", ch).AddComponent<Animation>();
			hero.kafaMat = new Material();
			// Ten empty slots; nothing is assigned to them here.
			hero.kafaTextures = new Texture[10];
			hero.mantarBar = O("bar", hud).AddComponent<MeshRenderer>();
			hero.coinRigid = Host.Prefab("coinRigid");
			hero.coinRigid.AddComponent<Rigidbody>();
			hero.tripFukko = new Material();

			controller = O("Controller").AddComponent<PlatformController>();
			GameObject mc = O("Main Camera");
			mc.AddComponent<Camera>(); mc.AddComponent<AudioSource>(); mc.AddComponent<CameraShake>();
			PlatformCameraControl cc = mc.AddComponent<PlatformCameraControl>();
			// Bounds the camera's movement, set high enough that they play no part in these tests.
			cc.max_x = 1000; cc.max_y = 100;

			PlatformLevelArranger la = O("LevelArranger").AddComponent<PlatformLevelArranger>();
			la.isTut = isTut;
			la.cam = cc;
			la.holyMushroom = new Material();
			// One prefab serves every ambiance field and one serves every enemy type, so any
			// choice the arranger makes produces "ambiance(Clone)" or "gnome(Clone)".
			la.cityAmbiance = la.forrestAmbiance = la.snowAmbiance = Host.Prefab("ambiance");
			la.gnomeFlying = la.gnomeRanged = la.gnomeWorker = la.gnomeMelee = la.yeti = Host.Prefab("gnome");
			la.cityStartPrefab = Pieces("cityStart")[0];
			la.cEasy = Pieces("cEasy"); la.cEasyStart = Pieces("cEasyStart");
			la.cMedium = Pieces("cMedium"); la.cMediumStart = Pieces("cMediumStart");
			la.forrestprefabs = Pieces("forest"); la.forrestStartprefabs = Pieces("forestStart");
			la.snowprefabs = Pieces("snow"); la.snowStartprefabs = Pieces("snowStart");
			// Non-tutorial builds end here; everything below exists only when isTut is set.
			if (!isTut) return;

			O("_statics");
			// A trigger at x 20; the tutorial test sends it to the hero and expects the bar lesson
			// to open and this collider to be disabled.
			O("tut_3", null, 20, 1).AddComponent<BoxCollider>();
			for (int i = 0; i < 10; i++) coins.Add(Coin(null, 30 + i).collider);
			tut = O("Tutorial").AddComponent<PlatformTutorial>();
			tut.uiController = uic;
			tut.black = B("black", hud, 0);
			// Pushed back to z 5 and widened to 20 by 20, black covers the HUD behind OK, so a ray
			// from the camera at z -10 through OK reaches OK at z 0 first.
			tut.black.transform.localPosition = new Vector3(0, 0, 5);
			tut.black.GetComponent<BoxCollider>().size = new Vector3(20, 20, 1);
			tut.OK = B("OK", hud, 0, -4);
			tut.dayi = O("dayi", hud, 0, -3);
			tut.bubble = O("bubble", hud);
			// Holds only the meter bar's object.
			tut.barOlayi = new[] { hero.mantarBar.gameObject };
			tut.arrowTutorial = Lesson(0, hud); tut.jumpTutorial = Lesson(1, hud); tut.stressTutorial = Lesson(2, hud);
			tut.barTutorial = Lesson(3, hud); tut.doubleJumpTutorial = Lesson(4, hud); tut.jumpOnHeadTutorial = Lesson(5, hud);
			tut.keyTutorial = Lesson(6, hud); tut.tripTutorial = Lesson(7, hud);
		});
	}

	/// <summary>
	/// Each lesson is a one-element array with a child named after its index.
	/// </summary>
	static GameObject[] Lesson(int i, GameObject hud) { return new[] { O("lesson-" + i, hud) }; }

	static Vector3 OnScreen(string name)
	{
		Vector3 v = hudCam.WorldToViewportPoint(GameObject.Find(name).transform.position);
		// Viewport coordinates run from 0 to 1, so they are scaled by the screen size to give
		// pixels; on a 960 by 640 screen, viewport (0.5, 0.5) becomes (480, 320). z is dropped.
		return new Vector3(v.x * Screen.width, v.y * Screen.height, 0);
	}

	static void Tap(string name)
	{
		Host.Tap(OnScreen(name));
		// Three frames give the game time to read the tap and act on it before the caller asserts.
		Host.Frame(); Host.Frame(); Host.Frame();
	}

	static void Hit(string tag)
	{
		GameObject g = new GameObject(tag);
		g.tag = tag;
		// The collider is passed straight as the OnTriggerEnter argument, so no physics overlap is
		// needed; the object's name and tag are both the given tag.
		hero.gameObject.SendMessage("OnTriggerEnter", g.AddComponent<BoxCollider>());
	}

	/// <summary>
	/// Throws a NullReferenceException if no active object has that name, because GameObject.Find
	/// skips inactive objects.
	/// </summary>
	static string Text(string name) { return GameObject.Find(name).GetComponent<UILabel>().text; }

	[Fact]
	public void Level_IsBuiltFromPieces_TheHeroRunsJumpsAndCollects_AndAFullMeterAsksForTheTrip()
	{
		Host.Reset();
		Level(1);
		Host.Run(0.3f);
		// Day 1: the easy city pieces after the fixed start piece, play at once, no Continue.
		Assert.Equal(new Vector3(0, 1, 0), GameObject.Find("cityStart(Clone)/_start").transform.position);
		// The start piece's _end at x 10 is where the first easy piece's _start is placed.
		Assert.Equal(new Vector3(10, 1, 0), GameObject.Find("cEasy(Clone)/_start").transform.position);
		// The test expects the arranger to disable the markers' colliders and renderers once the
		// pieces are placed.
		Assert.False(GameObject.Find("cEasy(Clone)/_end").collider.enabled);
		Assert.False(GameObject.Find("cEasy(Clone)/_enemy_spawn").renderer.enabled);
		Assert.NotNull(GameObject.Find("gnome(Clone)"));
		Assert.Null(GameObject.Find("Continue"));
		// Day 1 gives (1 - 1) * 1.5 + 12.5 = 12.5.
		Assert.Equal(12.5f, hero.fullMantarCount);
		Assert.Null(GameObject.Find("punk"));
		Assert.True(hero.isGrounded);
		Music music = GameObject.Find("Music").GetComponent<Music>();
		Assert.Same(music.platformMusic, music.audio.clip);
		Assert.Equal(0.75f, music.audio.volume);

		Vector3 arrow = OnScreen("right-arrow");
		// A held Moved touch over the right arrow; after 0.2 s the speed is still ramping, and
		// after 0.6 s in total it is at the cap of 7.
		Host.SetTouches(Host.Touch(new Vector2(arrow.x, arrow.y), TouchPhase.Moved));
		Host.Run(0.2f);
		Assert.InRange(hero.rigidbody.velocity.x, 1f, 6f);
		Host.Run(0.4f);
		Assert.Equal(7f, hero.rigidbody.velocity.x);
		// A wall on the ground layer just ahead blocks the run.
		GameObject wall = new GameObject("wall");
		wall.layer = 16;
		// The wall is on layer 16, the ground's layer, and sits just ahead of the hero near the
		// origin, so the test expects it to count as blocking.
		wall.transform.position = new Vector3(0.8f, 1, 0);
		wall.AddComponent<BoxCollider>();
		// The speed is zeroed so the assertion shows that the block keeps it at 0, not merely that
		// it decays.
		hero.rigidbody.velocity = Vector3.zero;
		Host.Run(0.2f);
		Assert.True(hero.isBlocked);
		Assert.Equal(0f, hero.rigidbody.velocity.x);
		Object.Destroy(wall);
		Host.SetTouches();
		// With the touches cleared, the main camera is expected to follow the hero at a height
		// between 2 and 8.
		Assert.InRange(GameObject.Find("Main Camera").transform.position.y, 2f, 8f);

		Tap("jump-button");
		Assert.Equal(20f, hero.rigidbody.velocity.y);
		Assert.True(hero.anim.IsPlaying("fukko_jump"));
		// Raising the hero by 3 takes it off the ground, so the second tap counts as a double jump
		// (roll) and not as a fresh jump.
		hero.transform.position += Vector3.up * 3;
		Host.Frame();
		Tap("jump-button");
		Assert.True(hero.jumpDoubled);
		Assert.True(hero.anim.IsPlaying("fukko_roll"));

		float z = hero.z;
		// A missile is expected to take 1.5 to 1.6 off the meter within 0.2 s and to drop a
		// coinRigid clone.
		Hit("missile");
		Host.Run(0.2f);
		Assert.InRange(hero.z, z - 1.6f, z - 1.5f);
		Assert.NotNull(GameObject.Find("coinRigid(Clone)"));

		// Ten pickups of the same coin, sent directly, fill the meter past the day-1 target; the
		// test expects this to kill the hero into the trip, which replaces the hero's material,
		// removes the UI and switches the music.
		for (int i = 0; i < 10; i++) hero.gameObject.SendMessage("OnTriggerEnter", GameObject.Find("cEasy(Clone)/coin").collider);
		Host.Run(0.6f);
		Assert.Equal(10, gm.TotalMushrooms);
		Assert.True(hero.isDead);
		Assert.Same(hero.tripFukko, GameObject.Find("Char(Clone)/Goblin/Plane05").renderer.material);
		Assert.Null(GameObject.Find("UI(Clone)"));
		Assert.Same(music.tripMusic, music.audio.clip);
		Assert.True(music.audio.isPlaying);
		Assert.True(music.audio.volume < 0.75f); // fading in
		// After the trip, level 3 is loaded and the trip has been counted for mission 0.
		Host.Run(10);
		Assert.Equal(3, Application.loadedLevel);
		Assert.Equal(1, gm.activeMissionsDone[0]);
		Assert.True(music.audio.volume >= 0.75f);
	}

	[Fact]
	public void AMissionCompletedWhileTheLevelWakes_IsSavedAtOnce_AndPopsUpOnceTheLevelHasStarted()
	{
		Host.Reset();
		PlayerPrefs.SetInt("mission-0-item", 27); // PLAY BETWEEN THE HOURS [X]
		Host.Build(() => O("GameManager").AddComponent<GameManager>());
		// Setting number to the current hour satisfies the mission as soon as the level builds.
		GameObject.Find("GameManager").GetComponent<GameManager>().activeMissions[0].number = System.DateTime.Now.Hour;
		Level(1);
		// Checked straight after Level with no Run in between, so the completion must be written
		// during the build itself.
		Assert.Equal(1, PlayerPrefs.GetInt("mission-0-done"));
		Host.Run(0.5f);
		Assert.NotNull(GameObject.Find("cEasy(Clone)"));
		// The popup text shows only after the level has started, once its pieces exist.
		Assert.Equal(gm.GetMissionText(0), Text("temp-mission-text"));
	}

	[Fact]
	public void Tutorial_LessonsOpenAndCloseOnOK_AndAFullMeterOpensLesson7_ThenLevel6()
	{
		Host.Reset();
		Level(1, true);
		// The first lesson bubble is still hidden at 0.9 s and is shown by 2.1 s, with black fully
		// opaque, the controller off and the meter held at 2.
		Host.Run(0.9f);
		Assert.False(tut.bubble.active);
		Host.Run(1.2f);
		Assert.True(tut.bubble.active);
		Assert.True(tut.arrowTutorial[0].active);
		Assert.Equal(1f, tut.black.GetComponent<UIWidget>().color.a);
		Assert.False(controller.enabled);
		Assert.Equal(2f, hero.z);

		// OK closes the lesson and gives control back within 0.6 s.
		Tap("OK");
		Host.Run(0.6f);
		Assert.False(tut.bubble.active);
		Assert.False(tut.arrowTutorial[0].active);
		Assert.True(controller.enabled);

		// The coffee button stays hidden until the bar lesson brings it in, together with a drain
		// of 0.015.
		Assert.Null(GameObject.Find("coffee-button"));
		float barZ = hero.mantarBar.transform.localPosition.z;
		hero.gameObject.SendMessage("OnTriggerEnter", GameObject.Find("tut_3").collider);
		Host.Run(1.1f);
		Assert.True(tut.barTutorial[0].active);
		Assert.False(GameObject.Find("tut_3").collider.enabled);
		Assert.False(controller.enabled);
		Assert.NotNull(GameObject.Find("coffee-button"));
		Assert.Equal(0.015f, hero.drainAmount);
		Tap("OK");
		Tap("OK"); // the lesson closes once
		Host.Run(0.6f);
		Assert.False(tut.barTutorial[0].active);
		Assert.Equal(barZ, hero.mantarBar.transform.localPosition.z);

		// The ten tutorial coins fill the meter; the trip lesson follows, and its OK marks the
		// tutorial done and loads level 6.
		foreach (Collider c in coins) hero.gameObject.SendMessage("OnTriggerEnter", c);
		Host.Run(5);
		Assert.True(tut.tripTutorial[0].active);
		Tap("OK");
		Host.Run(1);
		Assert.True(gm.IsPlatformTutorialDone());
		Assert.Equal(6, Application.loadedLevel);
	}

	[Theory]
	[InlineData(2, "cMediumStart", "cMedium", true)]
	[InlineData(3, "forestStart", "forest", false)]
	[InlineData(7, "snowStart", "snow", false)]
	public void TheDay_PicksTheTheme_AndTheMeterTarget(int day, string start, string piece, bool city)
	{
		Host.Reset();
		Level(day);
		Host.Run(0.3f);
		Assert.Equal(new Vector3(0, 1, 0), GameObject.Find(start + "(Clone)/_start").transform.position);
		Assert.Equal(new Vector3(10, 1, 0), GameObject.Find(piece + "(Clone)/_start").transform.position);
		// "Snowing" is built on every day but is expected to remain only on day 7.
		Assert.Equal(day == 7, GameObject.Find("Snowing") != null);
		PlatformLevelArranger la = GameObject.Find("LevelArranger").GetComponent<PlatformLevelArranger>();
		Assert.Equal(city, la.city);
		Assert.Equal(city ? la.cityFogColor : day == 7 ? la.snowFogColor : la.forrestFogColor, RenderSettings.fogColor);
		// For example, day 7 gives 6 * 1.5 + 12.5 = 21.5.
		Assert.Equal((day - 1) * 1.5f + 12.5f, hero.fullMantarCount);
	}

	[Fact]
	public void AnEmptyMeter_KillsByStress_AndOpensTheLoseMenu()
	{
		Host.Reset();
		AdMob.Reset();
		// Sets the interstitial source that the lose menu is expected to use; the finally block
		// clears it so later tests do not inherit it.
		WebSettings.interstitialPrimary = "admob";
		try
		{
			PlayerPrefs.SetInt("total-mushrooms", 247);
			Level(3);
			Host.Run(2);
			// Day 3 waits in the start state, the meter at half and not draining.
			Assert.Equal(7.75f, hero.z);
			Assert.NotNull(GameObject.Find("shop-button"));
			Host.Run(1.5f);
			// Below a fifth of the meter the camera shakes, a vignette flash every 1.5 s, once over however the meter dips.
			UIWidget vignette = GameObject.Find("vignette").GetComponent<UIWidget>();
			int flashes = 0;
			// The meter at 3, 5, then 3 again, for 10, 10 and 160 frames.
			foreach (int[] step in new[] { new[] { 3, 10 }, new[] { 5, 10 }, new[] { 3, 160 } })
			{
				hero.z = step[0];
				// A flash is counted only on the frame where alpha rises from below 0.05 to above
				// it, so each flash counts once however long it fades.
				for (int i = 0; i < step[1]; i++) { float a = vignette.color.a; Host.Frame(); if (a < 0.05f && vignette.color.a > 0.05f) flashes++; }
			}
			Assert.Equal(4, flashes);
			// Two pickups add 2 to the bank: 247 + 2 = 249 in shroom-text. The continue cost is 3
			// * 50 + 100 = 250.
			for (int i = 0; i < 2; i++) hero.gameObject.SendMessage("OnTriggerEnter", GameObject.Find("forest(Clone)/coin").collider);
			// 60 s in steps of 0.1 s gives the draining meter time to empty and kill the hero.
			Host.Run(60, 0.1f);
			Assert.True(hero.isDead);
			Assert.True(GameObject.Find("Main Camera").audio.isPlaying);
			Assert.Equal(Vector3.zero, GameObject.Find("PanelLost").transform.localPosition);
			Assert.Equal("250", Text("continue-cost"));
			Assert.Equal("249", Text("shroom-text")); // the bank with this day's mushrooms
			Assert.Contains("displayInterstital()", AdMob.Calls);
			Assert.Null(GameObject.Find("pause-button"));
			Assert.NotNull(GameObject.Find("home-button"));
		}
		finally { WebSettings.interstitialPrimary = ""; }
	}

	[Fact]
	public void Continue_ShowsTheBuyPopUpWhenShort_AndPaysDayTimes50Plus100ToReloadTheLevel()
	{
		Host.Reset();
		// 200 is below the day-3 continue cost of 250, so the first Continue shows the buy popup.
		PlayerPrefs.SetInt("total-mushrooms", 200);
		Level(3);
		Host.Run(3.2f);
		// A "hell" trigger kills the hero at once and opens the lose menu.
		Hit("hell");
		Host.Run(1);
		Tap("continue-button");
		Host.Run(0.5f);
		Assert.Equal(new Vector3(0, 50, -5), GameObject.Find("PopUp").transform.localPosition);
		Assert.Equal(200, gm.TotalMushrooms);

		// 260 - 250 = 10 is left after paying; the day stays at 3 and level 2 is reloaded.
		gm.TotalMushrooms = 260;
		Tap("continue-button");
		Host.Run(0.5f);
		Assert.Equal(10, gm.TotalMushrooms);
		Assert.Equal(3, gm.GameDay);
		Assert.Equal(2, Application.loadedLevel);
	}

	[Theory]
	[InlineData("retry-button", 2)]
	[InlineData("home-button", 1)]
	public void RetryAndHome_FromTheLoseMenu_ResetTheDay(string button, int level)
	{
		Host.Reset();
		Level(4);
		Host.Run(3.2f);
		Hit("hell");
		Host.Run(1);
		Tap(button);
		Host.Run(1);
		// Both buttons reset the day to 1; retry reloads level 2 and home loads level 1.
		Assert.Equal(1, gm.GameDay);
		Assert.Equal(level, Application.loadedLevel);
	}

	[Fact]
	public void Coffee_IsSpentOnUse_AndHoldsTheDrainFor30Seconds_AKeyPickupShowsTheKeyButton()
	{
		Host.Reset();
		PlayerPrefs.SetInt("coffee-owned", 1);
		Level(1);
		Host.Run(0.5f);
		// Pill and key are not owned, so their buttons are expected to be gone.
		Assert.Null(GameObject.Find("pill-button"));
		Assert.Null(GameObject.Find("key-button"));
		Tap("coffee-button");
		float z = hero.z;
		Assert.Null(GameObject.Find("coffee-button"));
		// One coffee was owned and using it spends it.
		Assert.False(gm.CheckCoffee());
		// For 29.5 s the meter holds still; within the next second the drain resumes.
		Host.Run(29.5f, 0.1f);
		Assert.Equal(z, hero.z);
		Host.Run(1, 0.1f);
		Assert.True(hero.z < z);

		// Picking up a key shows the key button and records the key in the GameManager.
		Hit("platformKey");
		Assert.NotNull(GameObject.Find("key-button"));
		Assert.True(gm.CheckKey());
	}

	[Fact]
	public void Pause_FreezesTimeAndShowsTheMissions_AndResumes()
	{
		Host.Reset();
		Level(1);
		Host.Run(0.5f);
		// The holders count from 1, so mission-1-holder shows mission 0.
		Assert.Equal(gm.GetMissionText(0), Text("mission-1-holder/text"));
		Tap("pause-button");
		Host.Run(1);
		float z = hero.z;
		Assert.Equal(0f, Time.timeScale);
		// The mission panel is expected at y 364 while paused and at y -120 while playing.
		Assert.Equal(new Vector3(-1100, 364, 0), GameObject.Find("missions").transform.localPosition);
		Assert.NotNull(GameObject.Find("home-button"));
		Host.Run(2);
		// With timeScale at 0, the meter does not drain over 2 s of frames.
		Assert.Equal(z, hero.z);

		Tap("pause-button");
		Host.Run(0.5f);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(new Vector3(-1100, -120, 0), GameObject.Find("missions").transform.localPosition);
		Assert.Null(GameObject.Find("home-button"));
		Assert.True(hero.z < z);
	}

	[Fact]
	public void HolyMushrooms_AreUsedByTheArranger_FillTheMeterDouble_AndCountDoubleForMission0()
	{
		Host.Reset();
		PlayerPrefs.SetInt("holy-owned", 1);
		Level(1);
		Host.Run(0.3f);
		// Owning holy mushrooms makes the arranger give the coins the holyMushroom material.
		Assert.Same(GameObject.Find("LevelArranger").GetComponent<PlatformLevelArranger>().holyMushroom, GameObject.Find("cEasy(Clone)/coin").renderer.material);
		float z = hero.z;
		hero.gameObject.SendMessage("OnTriggerEnter", GameObject.Find("cEasy(Clone)/coin").collider);
		Host.Run(0.2f);
		// One holy coin adds 2 to the meter, less the drain over 0.2 s, and 2 to the bank.
		Assert.InRange(hero.z - z, 1.9f, 2f);
		Assert.Equal(2, gm.TotalMushrooms);
		hero.gameObject.SendMessage("OnTriggerEnter", GameObject.Find("cEasy(Clone)/coin").collider);
		Host.Run(0.6f);
		Assert.Equal(0, gm.activeMissionsDone[0]); // eat 5 mushrooms: 4 so far
		hero.gameObject.SendMessage("OnTriggerEnter", GameObject.Find("cEasy(Clone)/coin").collider);
		Host.Run(0.6f);
		// The third holy coin brings the count to 6, at least the 5 the mission needs.
		Assert.Equal(1, gm.activeMissionsDone[0]);

		// A long run: past 500 pickups each still counts.
		hero.fullMantarCount = 2000;
		for (int i = 0; i < 501; i++) hero.gameObject.SendMessage("OnTriggerEnter", Coin(null, 0).collider);
		Assert.Equal(6 + 1002, gm.TotalMushrooms);
	}

	[Fact]
	public void Missions_ReachingTheDayIsCheckedAtStart_SnowmenAndBrokenIceCount()
	{
		Host.Reset();
		int[] ids = { 3, 17, 16 }; // reach day 5, find 3 snowmen, break 3 ice blocks
		// Stores the list index of each mission ID; FindIndex returns -1 if an ID is absent.
		for (int i = 0; i < 3; i++) PlayerPrefs.SetInt("mission-" + i + "-item", System.Array.FindIndex(Mission.MissionList, m => m.mission.missionID == ids[i]));
		Level(5);
		// A single frame suffices, since reaching day 5 is checked when the level starts.
		Host.Frame();
		Assert.Equal(1, gm.activeMissionsDone[0]);

		Hit("snowman"); Hit("snowman");
		Assert.Equal(0, gm.activeMissionsDone[1]);
		Hit("snowman");
		// temp counts the snowmen; the third one completes the mission.
		Assert.Equal(3, gm.activeMissions[1].temp);
		Assert.Equal(1, gm.activeMissionsDone[1]);

		GameObject ice = null;
		for (int i = 0; i < 3; i++)
		{
			ice = new GameObject("ice");
			ice.tag = "breakTheIce";
			ice.AddComponent<Animation>();
			O("Cube", ice).AddComponent<BoxCollider>();
			// Each block's own collider is the trigger sent; its "Cube" child is what the test
			// expects to be disabled.
			hero.gameObject.SendMessage("OnTriggerEnter", ice.AddComponent<BoxCollider>());
		}
		Host.Run(1);
		Assert.False(ice.transform.Find("Cube").collider.enabled);
		// Breaking counts only when the block is destroyed, so temp stays 0 until it is gone by
		// 2.5 s.
		Assert.Equal(0, gm.activeMissions[2].temp);
		Host.Run(1.5f);
		Assert.True(ice == null);
		Assert.Equal(1, gm.activeMissionsDone[2]);
	}
}
