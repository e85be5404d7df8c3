/*
 * Tests for the trip level (index 3) and its tutorial (index 6), run without a scene file. Each
 * test calls Host.Reset, seeds saved progress through PlayerPrefs, then calls Level, which
 * registers Trip as the builder for that index and loads it. After that the test drives the game
 * with Host.Run, Host.Frame, screen taps and trigger messages, and reads the outcome from the
 * GameManager, UI labels and saved records. Trip stores the pieces the tests need in static
 * fields, so each test depends on the build from its own Level call.
 */
using System;
using UnityEngine;
using Xunit;

// The trip level (3) and its tutorial (6), built as the engine would load them.
public class TripLevelTests
{
	/// <summary>
	/// Set by Trip on every build and read by the tests afterwards. tut is assigned only when the
	/// tutorial is built, so it is meaningful only in a test that loads with isTut true.
	/// </summary>
	static D3TripCharacter ch;
	static D3TripUIController ui;
	static D3TripTutorial tut;
	static D3TripCamera tc;
	static GameObject kabak;

	/// <summary>
	/// The parent is set before localPosition, so (x, y, z) ends up relative to the parent. Setting
	/// the parent second would keep the world position and shift the local one.
	/// </summary>
	static GameObject Go(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
	{
		GameObject g = new GameObject(name);
		g.transform.parent = parent;
		g.transform.localPosition = new Vector3(x, y, z);
		return g;
	}

	static T Add<T>(string name, Transform parent = null) where T : Component { return Go(name, parent).AddComponent<T>(); }

	// A button: a collider the HUD's ray finds, in front of the level.
	static GameObject Button(string name, Transform parent, float x, float z = -30)
	{
		// Buttons share y 100 and differ in x, so a tap at one button's centre hits only that
		// button. The default z of -30 matches the tutorial's black overlay. OK is placed at -31,
		// one unit nearer the camera, so it is hit before the overlay.
		GameObject b = Go(name, parent, x, 100, z);
		b.AddComponent<BoxCollider>();
		return b;
	}

	static GameObject Pickup(string tag, Transform parent = null)
	{
		// The pickup sits at y -200, away from the runner. It reaches the character only through
		// Touch, and the test picks the moment. Its name and tag both come from the argument, so
		// GameObject.Find can also locate it by that tag.
		GameObject o = Go(tag, parent, 0, -200);
		o.tag = tag;
		o.AddComponent<SphereCollider>().isTrigger = true;
		o.AddComponent<AudioSource>();
		return o;
	}

	static void Level(int index, bool isTut)
	{
		// The lambda captures isTut, so the same loader builds either the plain level or the
		// tutorial variant when the index loads.
		Host.SetLevel(index, () => Trip(isTut));
		Host.Load(index);
	}

	static void Trip(bool isTut)
	{
		GameObject land = Host.Prefab("land"), landL = Host.Prefab("landL"), landR = Host.Prefab("landR");
		foreach (GameObject p in new[] { land, landL, landR }) p.AddComponent<MeshRenderer>();
		GameObject section = Host.Prefab("section");
		foreach (string n in new[] { "_start", "_end" })
		{
			// Only _end gets x 30, so a section's start and end markers are 30 units apart along
			// x.
			GameObject p = Go(n, section.transform, n == "_end" ? 30 : 0);
			p.AddComponent<BoxCollider>(); p.AddComponent<MeshRenderer>();
		}
		// The section holds a _coin marker at x 10 and two coins of its own. The coins prefab
		// holds three more.
		Go("_coin", section.transform, 10);
		for (int i = 0; i < 2; i++) Pickup("coin", section.transform).AddComponent<MeshRenderer>();
		GameObject coins = Host.Prefab("coins");
		for (int i = 0; i < 3; i++) Pickup("coin", coins.transform).AddComponent<MeshRenderer>();
		GameObject acne = Host.Prefab("acne");
		acne.tag = "tripAcne"; acne.AddComponent<BoxCollider>();
		kabak = Host.Prefab("kabak");
		kabak.tag = "tripKabak"; kabak.AddComponent<MeshRenderer>(); kabak.AddComponent<SphereCollider>();
		D3TripKabak k = kabak.AddComponent<D3TripKabak>();
		k.eyeClosed = new Texture(); k.eyeOpen = new Texture();
		Add<D3TripEye>("eye", kabak.transform);

		// The camera first: it makes the GameManager when the scene has none.
		GameObject cam = Go("Camera", null, 0, 0, -40);
		cam.AddComponent<Camera>(); cam.AddComponent<Rigidbody>();
		cam.AddComponent<BoxCollider>().isTrigger = true;
		tc = cam.AddComponent<D3TripCamera>();
		Go("WhiteScreen").AddComponent<MeshRenderer>().gameObject.AddComponent<WhiteScreen>();

		GameObject c = Go("Char", null, 1, -1.5f);
		c.tag = "char";
		c.AddComponent<Rigidbody>();
		Go("aura", c.transform);
		Add<SphereCollider>("trig", c.transform).isTrigger = true;
		Transform bone = Add<Animation>("Goblin", c.transform).transform;
		// Each name becomes a child of the previous one, giving a five-deep chain. After the loop,
		// bone is Fukko_Spine1, so bone.parent on the next line is Fukko_RootBone, which takes the
		// rigidbody and collider.
		foreach (string n in "Fukko_Root_Control Fukko_Up_Body_Control Fukko_Hip_Control Fukko_RootBone Fukko_Spine1".Split(' '))
			bone = Go(n, bone).transform;
		bone.parent.gameObject.AddComponent<Rigidbody>(); bone.parent.gameObject.AddComponent<BoxCollider>();
		Add<CapsuleCollider>("Physical Collider", c.transform);
		foreach (string n in new[] { "jumpSound", "falldownSound", "dieSound" }) Add<AudioSource>(n, c.transform);
		ch = c.AddComponent<D3TripCharacter>();
		// The chained assignment gives horizontalSpeedBase and horizontalSpeed the same value of
		// 10. The first test's speed check grows from this base.
		ch.horizontalSpeedBase = ch.horizontalSpeed = 10; ch.jumpForce = 15; ch.density = 1;
		tc.character = ch;

		Transform root = Go("UI Root (2D)").transform;
		foreach (string n in new[] { "PanelTL", "PanelTR", "PanelBL", "total-mushrooms-bg", "collected-record", "meters-record" }) Go(n, root);
		foreach (string n in new[] { "temp-mission-text", "mantar-count", "day-text", "total-mushrooms", "saniye" }) Add<UILabel>(n, root);
		Add<UISprite>("pause-icon", root);
		GameObject temp = Go("temp-mission", root);
		temp.AddComponent<AudioSource>();
		Add<ParticleSystem>("temp-particle", temp.transform);
		Button("pause-button", root, 0); Button("home-button", root, 5);

		GameObject u = Go("UI Controller");
		foreach (string n in new[] { "levelSound", "liquidSound", "positiveSound", "recordSound" }) Add<AudioSource>(n, u.transform);
		ui = u.AddComponent<D3TripUIController>();
		ui.isTut = isTut;
		// The missions, levelBar, levelInfo, levelUp and nextDay panels start away from local
		// zero. Tests later assert a panel's localPosition is zero to show it has moved in.
		ui.missions = Go("missions", root, 0, -500);
		for (int i = 1; i <= 3; i++)
		{
			// Holders are numbered from 1, and each gets the same child names. Paths such as
			// mission-1-holder/text therefore find slot 0's widgets.
			Transform h = Go("mission-" + i + "-holder", ui.missions.transform).transform;
			foreach (string n in new[] { "text", "tmp-count", "count" }) Add<UILabel>(n, h);
			Add<UISprite>("bg", h); Add<ParticleSystem>("level-end-star-particle", h);
		}
		ui.levelBar = Go("levelBar", root, 0, 500);
		Add<UILabel>("level-count", ui.levelBar.transform); Add<UIWidget>("circle-bar", ui.levelBar.transform);
		ui.levelInfo = Go("levelInfo", root, 0, 200);
		Add<UILabel>("collected-count", ui.levelInfo.transform); Add<UILabel>("trip-meter-count", ui.levelInfo.transform);
		ui.levelUp = Go("levelUp", root, 0, -500);
		Add<UILabel>("gift-count", ui.levelUp.transform); Add<ParticleSystem>("level-end-mushroom-particle", ui.levelUp.transform);
		ui.nextDay = Go("nextDay", root, 0, 500);
		Button("next-button", ui.nextDay.transform, 10); Button("shop-button", ui.nextDay.transform, 15);
		Go("Loading").AddComponent<GUITexture>();

		foreach (string n in new[] { "Land", "LandLeft", "LandRight" }) Go(n, null, 0, -100).AddComponent<MeshRenderer>();
		D3TripLandCreator lc = Go("LandCreator").AddComponent<D3TripLandCreator>();
		lc.land = land; lc.landLeft = landL; lc.landRight = landR;
		lc.startVector = new Vector3(-10, -3, 0); lc.character = c.transform; lc.parents = Go("Lands").transform;
		D3TripCoinCreator cc = Go("CoinCreator").AddComponent<D3TripCoinCreator>();
		cc.prefabs = new[] { coins }; cc.inekorn = acne; cc.kabak = kabak; cc.character = c.transform;
		Go("Difficulty").AddComponent<TripGlobalDifficulty>();
		D3LevelArranger la = Go("LevelArranger").AddComponent<D3LevelArranger>();
		// The arranger's only choice is one MultiGameObject wrapping the section. holyMushroom is
		// the material the items test expects on every coin.
		la.prefabs = new[] { new MultiGameObject { gameObjects = new[] { section } } };
		la.coinPrefabs = new[] { coins }; la.holyMushroom = new Material();

		GameObject boss = Go("Boss", null, -10, -1.5f);
		boss.tag = "tripBoss";
		boss.AddComponent<SphereCollider>().isTrigger = true;
		boss.AddComponent<Animation>(); boss.AddComponent<Rigidbody>(); boss.AddComponent<D3TripBoss>();
		Add<BoxCollider>("Physical", boss.transform);

		// The tutorial objects are created only for the tutorial variant.
		if (!isTut) return;
		tut = Go("Tutorial").AddComponent<D3TripTutorial>();
		tut.tut1 = new[] { Go("tut1", root) }; tut.tut2 = new[] { Go("tut2", root) }; tut.tut3 = new[] { Go("tut3", root) };
		tut.black = Go("black", root, 0, 0, -30);
		// The black overlay's 1000 by 1000 collider covers the whole HUD. While it is enabled,
		// taps land on it instead of the level, which is why the tutorial test hears no jump
		// sound.
		tut.black.AddComponent<UIWidget>(); tut.black.AddComponent<BoxCollider>().size = new Vector3(1000, 1000, 1);
		tut.dayi = Add<Animation>("dayi", root).gameObject;
		tut.bubble = Go("bubble", root);
		tut.OK = Button("OK", root, 20, -31);
		tut.OK.AddComponent<UIWidget>();
	}

	/// <summary>
	/// Looked up by name on each use rather than cached, because the GameManager is created during
	/// the load.
	/// </summary>
	static GameManager Gm { get { return GameObject.Find("GameManager").GetComponent<GameManager>(); } }
	static string Label(string path) { return GameObject.Find(path).GetComponent<UILabel>().text; }

	static void Tap(Vector3 world)
	{
		// The world point is projected through the first camera to a viewport point in 0..1, then
		// scaled by the screen size into pixels. Two frames follow, so the assertions see the
		// state after the tap.
		Vector3 v = Camera.allCameras[0].WorldToViewportPoint(world);
		Host.Tap(new Vector3(v.x * Screen.width, v.y * Screen.height, 0));
		Host.Frame(); Host.Frame();
	}

	static void Tap(string name) { Tap(GameObject.Find(name).transform.position); }

	/// <summary>
	/// Sends OnTriggerEnter straight to the character with the other object's collider, so the
	/// pickup's position does not matter and no physics step is needed.
	/// </summary>
	static void Touch(GameObject other) { ch.gameObject.SendMessage("OnTriggerEnter", other.collider); }

	// The mission in slot 0, with its count so far, as the saved progress holds it.
	static void Slot0(int id, int temp)
	{
		// Saved progress stores the mission's position in Mission.MissionList, not its ID.
		// FindIndex converts the ID, returning -1 when no entry has it.
		PlayerPrefs.SetInt("mission-0-item", Array.FindIndex(Mission.MissionList, m => m.mission.missionID == id));
		PlayerPrefs.SetInt("mission-0-temp", temp);
	}

	[Fact]
	public void Trip_RunsJumpsCollectsAndDiesInHell_ThenTheDayEnds()
	{
		Host.Reset();
		Slot0(1, 0); // collect 30 mushrooms on dream world
		Level(3, false);
		Host.Run(3);
		// At 2.82 s the expected speed is 10 × (1 + 0.0282) = 10.282. The velocity must match it
		// to three decimals.
		Assert.Equal(10f * (1 + 2.82f / 100), ch.horizontalSpeed, 3); // its last check, at 2.82 s
		Assert.Equal(ch.horizontalSpeed, ch.rigidbody.velocity.x, 3);
		D3TripBoss boss = GameObject.Find("Boss").GetComponent<D3TripBoss>();
		Assert.True(boss.rigidbody.useGravity);
		Assert.Equal(ch.horizontalSpeed, boss.rigidbody.velocity.x, 3);
		Assert.NotNull(GameObject.Find("landlord"));
		Assert.Equal(-23.094f, GameObject.Find("_start").transform.position.y, 2); // where the camera's view begins

		// The tap lands four units above the camera's position.
		Tap(tc.transform.position + Vector3.up * 4);
		Assert.True(ch.rigidbody.velocity.y > 14);
		Assert.True(ch.transform.Find("jumpSound").audio.isPlaying);
		// Velocity is reset to one unit right so the next check shows that the Jump button alone
		// raises it past 14.
		ch.rigidbody.velocity = Vector3.right;
		Host.SetButton("Jump", true);
		Host.Frame();
		Host.SetButton("Jump", false);
		Assert.True(ch.rigidbody.velocity.y > 14);

		// Thirty coins meet slot 0's target of 30 set by Slot0, so the slot reports done.
		for (int i = 0; i < 30; i++) Touch(Pickup("coin"));
		Assert.Equal("30", Label("mantar-count"));
		Assert.Equal(30, Gm.TotalMushrooms);
		Assert.Equal(1, Gm.activeMissionsDone[0]);

		// Leaving the camera's view destroys things, but not the runner.
		GameObject lands = GameObject.Find("landlord");
		// The exits are delivered by hand to the camera's trigger: one for the landlord object,
		// which must be destroyed, and one for the runner's own trig child, which must survive.
		tc.gameObject.SendMessage("OnTriggerExit", lands.collider);
		tc.gameObject.SendMessage("OnTriggerExit", ch.transform.Find("trig").collider);
		ch.transform.position = new Vector3(41, -1.5f, 0);
		Host.Frame();
		Assert.True(lands == null);
		Assert.NotNull(ch.transform.Find("trig"));
		Assert.Equal("30 M.", Label("saniye"));

		Touch(Pickup("hell"));
		Assert.True(ch.isDead);
		// The run is split so the star particle can be checked mid-sequence. The rest of the 10
		// seconds lets the day-end screens finish.
		Host.Run(4);
		Assert.True(GameObject.Find("mission-1-holder/level-end-star-particle").particleSystem.isPlaying);
		Host.Run(6);
		GameManager gm = Gm;
		Assert.Equal(2, gm.GameDay);
		Assert.Equal(2, gm.DayRecord);
		Assert.Equal(30, gm.MetersRecord);
		Assert.Equal(30, gm.MushroomRecord);
		Assert.Equal("30 M", Label("trip-meter-count"));
		Assert.Equal(1, gm.Level);
		// Precision 1 means the cutoff only has to round to 0.7.
		Assert.Equal(0.66f, GameObject.Find("circle-bar").GetComponent<UIWidget>().material.GetFloat("_Cutoff"), 1);
		Assert.Equal(0, gm.activeMissionsDone[0]); // a new mission in the slot
		Assert.Equal(gm.GetMissionText(0), Label("mission-1-holder/text"));
		Assert.Equal(Vector3.zero, ui.nextDay.transform.localPosition);

		Tap("next-button");
		Host.Run(1.5f);
		Assert.Equal(2, Application.loadedLevel);
	}

	[Fact]
	public void Creators_AcneFromTier1_PumpkinsFromTier2()
	{
		Host.Reset();
		Level(3, false);
		for (int s = 1; s <= 25; s++)
		{
			Host.Run(1);
			// Physics is not simulated here. The character is stepped right by its speed once per
			// simulated second, so the creators see distance grow.
			ch.transform.position += Vector3.right * ch.horizontalSpeed; // where physics would take it
			// Acne must still be absent after 9 seconds and pumpkins after 19. Both must exist by
			// 25 seconds, once difficulty reaches 2.
			if (s == 9) Assert.Null(GameObject.Find("acne(Clone)"));
			if (s == 19) Assert.Null(GameObject.Find("kabak(Clone)"));
		}
		Assert.Equal(2, TripGlobalDifficulty.difficulty);
		Assert.NotNull(GameObject.Find("acne(Clone)"));
		Assert.NotNull(GameObject.Find("kabak(Clone)"));
	}

	[Fact]
	public void Tutorial_OpensStepsOneAndTwo_AndThreeAtTheRunsEnd_WithoutADay()
	{
		Host.Reset();
		Level(6, true);
		Host.Run(1.6f);
		Assert.Equal(0.0001f, Time.timeScale);
		Assert.True(tut.tut1[0].active && tut.bubble.active && tut.black.collider.enabled);
		Assert.True(tut.dayi.animation.IsPlaying("idle"));
		Assert.True(tut.dayi.animation["idle"].time > 0.5f); // sampled in real time

		Host.Run(0.5f); // OK shows half a second after the step
		Tap("OK");
		Assert.False(tut.tut1[0].active || tut.bubble.active);
		Assert.False(ch.transform.Find("jumpSound").audio.isPlaying); // the overlay took the tap
		Host.Run(0.6f);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(tut.tut2[0].active);
		Host.Run(2.6f);
		Assert.True(tut.tut2[0].active);
		Host.Run(0.5f);
		Tap("OK");
		Host.Run(0.6f);
		Assert.Equal(1f, Time.timeScale);

		Touch(Pickup("hell"));
		Host.Run(3);
		Assert.True(tut.tut3[0].active);
		Assert.Equal(1, Gm.GameDay);
		Assert.Equal(1, Gm.DayRecord);
	}

	[Fact]
	public void Items_AuraAbsorbsOneHit_MagnetWidens_HolyTripDoubles()
	{
		Host.Reset();
		// Each item is marked owned before the load, so the level starts with aura, magnet and
		// holy in effect.
		foreach (string item in new[] { "aura", "magnet", "holy" }) PlayerPrefs.SetInt(item + "-owned", 1);
		Level(3, false);
		Host.Frame();
		Assert.Equal(2f, ch.transform.Find("trig").GetComponent<SphereCollider>().radius);
		// Every coin, the section's two side by side among them.
		for (GameObject g; (g = GameObject.Find("coin")) != null; g.name = "seen")
			Assert.Same(GameObject.Find("LevelArranger").GetComponent<D3LevelArranger>().holyMushroom, g.renderer.material);
		Touch(Pickup("coin"));
		// With the holy trip active, one coin adds 2 to both the run's count and the bank.
		Assert.Equal(2, ui.collectedMantar);
		Assert.Equal(2, Gm.TotalMushrooms);

		GameObject aura = ch.transform.Find("aura").gameObject;
		Touch(Pickup("tripAcne"));
		// After the first hit the aura is spent and the owned flag is cleared. The second hit then
		// kills.
		Host.Run(0.6f);
		Assert.False(ch.isDead);
		Assert.False(aura.active);
		Assert.False(Gm.CheckAura());
		Touch(Pickup("tripAcne"));
		Host.Run(0.5f);
		Assert.True(ch.isDead);
	}

	[Theory]
	[InlineData("tripAcne", 14)]
	[InlineData("tripKabak", 15)]
	[InlineData("tripBoss", 20)]
	public void EachEnemyDeath_CountsItsMission(string tag, int mission)
	{
		Host.Reset();
		Slot0(mission, 1);
		Level(3, false);
		Host.Frame();
		// Acne is a bare tagged pickup, the boss is the scene's own, and the pumpkin is a fresh
		// clone of the prefab at x 5.
		GameObject enemy = tag == "tripAcne" ? Pickup(tag) : tag == "tripBoss" ? GameObject.Find("Boss")
			: (GameObject)UnityEngine.Object.Instantiate(kabak, new Vector3(5, 0, 0), Quaternion.identity);
		Host.Frame();
		Touch(enemy);
		Assert.True(ch.isDead);
		Host.Run(2);
		// Slot0 seeded a count of 1, so a single death brings it to 2.
		Assert.Equal(2, Gm.activeMissions[0].temp);
		Assert.Equal(1, Gm.activeMissionsDone[0]);
	}

	[Fact]
	public void Enemies_BossFliesFromDay3AndTurnsAway_PumpkinBobsSwaysBlinks_EyeWatches()
	{
		Host.Reset();
		Level(3, false);
		// GameDay is set to 3 before the next frame, so the boss takes its flying setup: no
		// gravity, no physical collider, scale 1.5.
		Gm.GameDay = 3;
		GameObject k = (GameObject)UnityEngine.Object.Instantiate(kabak, new Vector3(20, 0, 0), Quaternion.identity);
		Host.Frame();
		GameObject boss = GameObject.Find("Boss");
		Assert.False(boss.rigidbody.useGravity);
		Assert.False(boss.transform.Find("Physical").collider.enabled);
		Assert.Equal(1.5f, boss.transform.localScale.x);
		Assert.Equal(UITweener.Style.PingPong, k.GetComponent<TweenPosition>().style);
		Assert.Equal(UITweener.Style.PingPong, k.GetComponent<TweenRotation>().style);
		D3TripKabak kb = k.GetComponent<D3TripKabak>();
		Assert.Same(kb.eyeClosed, k.renderer.material.mainTexture);
		Host.Run(0.12f);
		Assert.Same(kb.eyeOpen, k.renderer.material.mainTexture);
		Host.Run(1);
		Assert.NotEqual(0f, k.transform.position.y);
		Transform eye = k.transform.Find("eye");
		Vector3 look = eye.rotation * Vector3.forward, to = (ch.transform.position - eye.position).normalized;
		// Both vectors have unit length, so a dot product above 0.999 means the eye points almost
		// exactly at the character.
		Assert.True(to.x * look.x + to.y * look.y + to.z * look.z > 0.999f);

		Assert.Equal(1f, (boss.transform.rotation * Vector3.forward).z, 3);
		ch.dieFromHell();
		Host.Run(1);
		Assert.True((boss.transform.rotation * Vector3.forward).z < 0.9f); // turning to face back
	}

	[Fact]
	public void EveryThirdLevel_PaysAGift_TheDoneSlotPassesOverAMissionAnotherHolds_ThenShopLoadsLevel4()
	{
		Host.Reset();
		// Saved level 2 rises to 3 at day end, the third level, which pays the gift.
		// mission-0-done forces slot 0 to be replaced.
		PlayerPrefs.SetInt("level", 2);
		PlayerPrefs.SetInt("mission-0-done", 1);
		Level(3, false);
		Host.Frame();
		Touch(Pickup("hell"));
		Host.Run(12);
		Assert.Equal(3, Gm.Level);
		Assert.Equal("200", Label("gift-count")); // 200 + 1 * 35 = 235, down to 200
		Assert.Equal(200, Gm.TotalMushrooms);
		Assert.Equal("2", Label("level-count"));
		// "EAT 5" done: the next entry, "KILL 3 GNOMES", is passed over while slot 2 holds "KILL 1 GNOMES", where a kill counts.
		Assert.Same(Mission.MissionList[4].mission, Gm.activeMissions[0].mission);
		// FindIndex with argument 4 reports slot 2, the slot the passed-over check depends on.
		Assert.Equal(2, Gm.FindMissionIndex(4));

		Tap("shop-button");
		Host.Run(1);
		Assert.Equal(4, Application.loadedLevel);
	}

	[Fact]
	public void PauseMenu_StopsTimeShowsHomeAndBank_HomeLoadsLevel1()
	{
		Host.Reset();
		PlayerPrefs.SetInt("total-mushrooms", 120);
		Level(3, false);
		Host.Run(0.5f);
		Tap("pause-button");
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal("play-icon", GameObject.Find("pause-icon").GetComponent<UISprite>().spriteName);
		Assert.Equal("120", Label("total-mushrooms"));
		Assert.Equal("DAY 1", Label("day-text"));
		Host.Run(0.5f);
		Assert.Equal(Vector3.zero, ui.missions.transform.localPosition);

		// Escape is held for one frame only, which is enough to leave the pause menu and restore
		// time.
		Host.SetKey(KeyCode.Escape, true);
		Host.Frame();
		Host.SetKey(KeyCode.Escape, false);
		Assert.Equal(1f, Time.timeScale);
		Assert.Null(GameObject.Find("home-button"));

		Tap("pause-button");
		Tap("home-button");
		Assert.Equal(1f, Time.timeScale);
		Host.Run(1);
		Assert.Equal(1, Application.loadedLevel);
	}

	[Fact]
	public void Meters_CountForMissions2And18_AndAnyPickupBlocks18()
	{
		// The same run happens twice, once with a single coin picked up first, so mission 18's
		// no-pickup rule shows up as the only difference.
		foreach (bool pickup in new[] { false, true })
		{
			Host.Reset();
			Slot0(18, 0); // 75 meters collecting nothing; slot 1 keeps "run 50 meters"
			Level(3, false);
			Host.Frame();
			if (pickup) Touch(Pickup("coin"));
			// Each position is set directly and then 0.3 s is run, so the meter count updates
			// before the done flags are read.
			ch.transform.position = new Vector3(60, -1.5f, 0); // 44 M.
			Host.Run(0.3f);
			Assert.Equal(0, Gm.activeMissionsDone[0] + Gm.activeMissionsDone[1]);
			ch.transform.position = new Vector3(101, -1.5f, 0); // 75 M.
			Host.Run(0.3f);
			Assert.Equal(1, Gm.activeMissionsDone[1]);
			Assert.Equal(pickup ? 0 : 1, Gm.activeMissionsDone[0]);
		}
	}
}
