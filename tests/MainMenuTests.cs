/*
 * Drives the intro and the main menu through the engine: MenuLevel rebuilds level 1 with the named
 * objects the menu's scripts look up. Menu stores preferences before loading that level and runs
 * one frame. Tap turns a button's world position into a press and a release over two frames. The
 * tests then read back labels, scales, audio, the loaded level, and the URLs and movies Host
 * recorded. Timed transitions are waited out with Host.Run, so the waits set how long the menu's
 * animations may take, such as 0.4 seconds for panels and 0.6 for the credits.
 */
using System;
using UnityEngine;
using Xunit;

public class MainMenuTests
{
	static GameObject Obj(string name, float x = 0, float y = 0, float z = 0)
	{
		GameObject g = new GameObject(name);
		g.transform.position = new Vector3(x, y, z);
		return g;
	}

	// Level 1 as the engine would load it: the objects MainMenuController, Music and WhiteScreen look up.
	// The camera looks along +z from z -10; buttons are colliders on a grid, 64 pixels to a unit.
	static void MenuLevel()
	{
		// At z -10 the camera looks along +z at the objects on z 0. At 64 pixels a unit, world (0,
		// 0) is the screen point (480, 320) that Tap uses.
		Obj("Camera", 0, 0, -10).AddComponent<Camera>();
		Obj("Loading").AddComponent<GUITexture>();
		Obj("total-Mushrooms").AddComponent<UILabel>();
		Transform missions = Obj("missions").transform;
		// Each holder gets labels named text, count and tmp-count, which the tests reach by paths
		// such as missions/mission-1-holder/text.
		for (int i = 1; i <= 3; i++)
		{
			Transform holder = Obj("mission-" + i + "-holder").transform;
			holder.parent = missions;
			foreach (string n in new[] { "text", "count", "tmp-count" })
			{
				GameObject label = Obj(n);
				label.transform.parent = holder;
				label.AddComponent<UILabel>();
			}
		}
		GameObject white = Obj("WhiteScreen");
		white.AddComponent<MeshRenderer>();
		white.AddComponent<WhiteScreen>();
		white.AddComponent<MakeFullScreenWidget>();
		// These plain objects are only found by name, then scaled, shown or destroyed.
		foreach (string n in new[] { "broken_window", "window", "PanelStatistics", "black", "PanelLang", "PanelRate" }) Obj(n);
		Obj("particule").AddComponent<ParticleSystem>();
		Obj("char_sitting").AddComponent<Animation>();
		foreach (string n in new[] { "max-day", "max-meter", "max-mushroom" }) Obj(n).AddComponent<UILabel>();
		GameObject music = Obj("Music");
		music.AddComponent<AudioSource>();
		Music m = music.AddComponent<Music>();
		m.platformMusic = new AudioClip();
		m.tripMusic = new AudioClip();
		GameObject menu = Obj("MainMenu");
		menu.AddComponent<AudioSource>();
		// The click sound is a child of MainMenu, reached as MainMenu/buttonSound.
		GameObject click = Obj("buttonSound");
		click.transform.parent = menu.transform;
		click.AddComponent<AudioSource>();
		menu.AddComponent<MainMenuController>();
		string[] buttons = { "play-button", "shop-button", "sound-button", "mission-title", "rate-button", "twitter-button",
			"facebook-button", "statistics-button", "close-button", "credits-button", "lang-button", "close-button-lang", "close-button-rate", "ES" };
		// Fourteen buttons in two rows of seven, two units apart. Index i sits at x = -6 + (i % 7)
		// * 2, y = -4 + (i / 7) * 2, so play-button (0) is at (-6, -4) and ES (13) is at (6, -2).
		for (int i = 0; i < buttons.Length; i++) Obj(buttons[i], -6 + i % 7 * 2, -4 + i / 7 * 2).AddComponent<BoxCollider>();
		GameObject.Find("sound-button").AddComponent<UISprite>().spriteName = "sound-on";
		GameObject.Find("play-button").AddComponent<MainMenuTextAnimation>().factor = 1.1f;
		// It starts out of view at y 1500; the credits test expects it to slide down to y 0 and
		// back.
		Obj("credits-image", 0, 1500, -5).AddComponent<BoxCollider>();
	}

	static GameManager Menu(Action prefs = null)
	{
		Host.Reset();
		// Preferences are stored before the level loads, so they are in place when the menu starts
		// and reads them.
		if (prefs != null) prefs();
		Host.SetLevel(1, MenuLevel);
		Host.Load(1);
		Host.Frame();
		// MenuLevel adds no GameManager; this is the one that exists once the level has run a
		// frame, and the tests use it to check totals and sound.
		return GameObject.Find("GameManager").GetComponent<GameManager>();
	}

	// A tap where the button's collider is: down one frame, up (the menu's click) the next.
	static void Tap(string name)
	{
		Vector3 p = GameObject.Find(name).transform.position;
		// Maps world to screen at 64 pixels a unit around (480, 320): play-button at (-6, -4) is
		// tapped at (480 - 384, 320 - 256) = (96, 64).
		Host.Tap(new Vector3(480 + p.x * 64, 320 + p.y * 64, 0));
		// The first frame sees the press and the second the release, which counts as the click.
		Host.Frame();
		Host.Frame();
	}

	static string Label(string path) { return GameObject.Find(path).GetComponent<UILabel>().text; }
	static Vector3 Scale(string name) { return GameObject.Find(name).transform.localScale; }

	[Fact]
	public void Intro_SetsOrientation_PlaysTheMovie_ThenLoadsTheMenu()
	{
		Host.Reset();
		// The test starts from other values, so the asserts show that StartScript set these.
		Screen.orientation = 0;
		Screen.autorotateToPortraitUpsideDown = true;
		bool menuBuilt = false;
		Host.SetLevel(0, () => Obj("Intro").AddComponent<StartScript>());
		Host.SetLevel(1, () => menuBuilt = true);
		Host.Load(0);
		// The orientation settings are in place as soon as level 0 loads, before any frame has
		// run.
		Assert.Equal(ScreenOrientation.AutoRotation, Screen.orientation);
		Assert.False(Screen.autorotateToPortraitUpsideDown);

		// One frame plays the intro movie and moves on to level 1.
		Host.Frame();
		Assert.Equal(new[] { "1_v2.mp4" }, Host.Movies);
		Assert.Equal(1, Application.loadedLevel);
		Assert.True(menuBuilt);
	}

	[Fact]
	public void MainMenu_ShowsProgressMissionsRecordsAndMusic_TogglesMissions_ShopLoadsLevel4()
	{
		GameManager gm = Menu(() =>
		{
			PlayerPrefs.SetInt("total-mushrooms", 250);
			PlayerPrefs.SetInt("day-record", 7);
			PlayerPrefs.SetInt("meters-record", 1200);
			PlayerPrefs.SetInt("mushroom-record", 90);
			// Slots are saved zero-based: slot 2 shows in the third holder as "KILL 3 GNOMES",
			// with "OF 3" and a temp count of "2".
			PlayerPrefs.SetInt("mission-2-item", 3);
			PlayerPrefs.SetInt("mission-2-temp", 2);
		});
		Assert.Equal("250", Label("total-Mushrooms"));
		Assert.Equal("EAT 5 MUSHROOMS ON REAL WORLD", Label("missions/mission-1-holder/text"));
		// The first mission has no counter, so both count labels are disabled.
		Assert.False(GameObject.Find("missions/mission-1-holder/count").GetComponent<UILabel>().enabled);
		Assert.False(GameObject.Find("missions/mission-1-holder/tmp-count").GetComponent<UILabel>().enabled);
		Assert.Equal("RUN 50 METERS IN DREAM WORLD", Label("missions/mission-2-holder/text"));
		Assert.Equal("KILL 3 GNOMES", Label("missions/mission-3-holder/text"));
		Assert.Equal("OF 3", Label("missions/mission-3-holder/count"));
		Assert.Equal("2", Label("missions/mission-3-holder/tmp-count"));
		Assert.Equal(new[] { "7", "1200", "90" }, new[] { Label("max-day"), Label("max-meter"), Label("max-mushroom") });
		Assert.Equal("sound-on", GameObject.Find("sound-button").GetComponent<UISprite>().spriteName);

		GameObject music = GameObject.Find("Music");
		Assert.Same(music.GetComponent<Music>().platformMusic, music.audio.clip);
		// With sound on, the menu plays the platform clip at volume 0.3.
		Assert.Equal(0.3f, music.audio.volume);
		Assert.True(music.audio.isPlaying);
		GameObject white = GameObject.Find("WhiteScreen");
		Assert.False(white.renderer.enabled);
		Assert.True(white.transform.localScale == new Vector3(960, 640, 1));
		Assert.False(GameObject.Find("Loading").guiTexture.enabled);
		// The backdrop and the broken window are not found until they are needed, and the rate
		// panel waits at scale zero.
		Assert.Null(GameObject.Find("black"));
		Assert.Null(GameObject.Find("broken_window"));
		Assert.True(Scale("PanelRate") == Vector3.zero);

		// After half a second the play button's pulse is above its resting scale and no more than
		// the 1.1 factor.
		Host.Run(0.5f);
		float pulse = Scale("play-button").x;
		Assert.True(pulse > 1f && pulse <= 1.1f);

		Vector3 hidden = GameObject.Find("missions").transform.localPosition;
		// The mission title slides the panel to (-425, 684, 0) within 0.4 seconds and plays the
		// click; a second tap brings it back to where it started.
		Tap("mission-title");
		Host.Run(0.4f);
		Assert.True(GameObject.Find("missions").transform.localPosition == new Vector3(-425, 684, 0));
		Assert.True(GameObject.Find("MainMenu/buttonSound").audio.isPlaying);
		Tap("mission-title");
		Host.Run(0.4f);
		Assert.True(GameObject.Find("missions").transform.localPosition == hidden);

		// The shop turns the menu camera off at once and loads level 4 within 0.4 seconds. Music
		// survives the load and the mushroom total is unchanged.
		Tap("shop-button");
		Assert.False(GameObject.Find("Camera").camera.enabled);
		Host.Run(0.4f);
		Assert.Equal(4, Application.loadedLevel);
		Assert.NotNull(GameObject.Find("Music"));
		Assert.Equal(250, gm.TotalMushrooms);
	}

	[Fact]
	public void MainMenu_PanelsOpenAndClose_LinksOpen_EscapeQuits()
	{
		Menu();
		// Both panels behave the same: they open to scale one with the black backdrop shown, and
		// close to scale zero with the backdrop gone.
		foreach (string[] p in new[] { new[] { "statistics-button", "close-button", "PanelStatistics" }, new[] { "lang-button", "close-button-lang", "PanelLang" } })
		{
			Tap(p[0]);
			Host.Run(0.4f);
			Assert.True(Scale(p[2]) == Vector3.one);
			Assert.NotNull(GameObject.Find("black"));
			Tap(p[1]);
			Host.Run(0.4f);
			Assert.True(Scale(p[2]) == Vector3.zero);
			Assert.Null(GameObject.Find("black"));
		}

		Tap("credits-button");
		Host.Run(0.6f);
		Assert.True(GameObject.Find("credits-image").transform.localPosition == new Vector3(0, 0, -5));
		// Tap reads the current position, so once the credits are at (0, 0) the tap lands on the
		// screen centre (480, 320).
		Tap("credits-image");
		Host.Run(0.6f);
		Assert.True(GameObject.Find("credits-image").transform.localPosition == new Vector3(0, 1500, -5));

		// Each social button opens its page, and OpenedUrls keeps the pages in tap order.
		Tap("twitter-button");
		Tap("facebook-button");
		Assert.Equal(new[] { "https://www.twitter.com/examplegame", "https://www.facebook.com/examplegame" }, Host.OpenedUrls);

		Assert.False(Host.QuitCalled);
		Host.SetKey(KeyCode.Escape, true);
		Host.Frame();
		Assert.True(Host.QuitCalled);
	}

	/// <summary>
	/// The saved platform-tutorial flag picks the level that play leads to: 0 sends it to level 5,
	/// 1 to level 2.
	/// </summary>
	[Theory]
	[InlineData(0, 5)]
	[InlineData(1, 2)]
	public void Play_JumpsBreaksTheWindowFadesToWhite_ThenLoadsTutorialOrPlatformLevel(int tutorialDone, int level)
	{
		Menu(() => PlayerPrefs.SetInt("platform-tutorial", tutorialDone));
		Tap("play-button");
		// The tap turns off the menu camera and starts the jump animation in the same frame.
		Assert.False(GameObject.Find("Camera").camera.enabled);
		Assert.True(GameObject.Find("char_sitting").animation.IsPlaying("office_jump"));
		Assert.NotNull(GameObject.Find("window"));

		// By 1.8 seconds the window has given way to the broken one, and the particles and the
		// menu's sound are playing.
		Host.Run(1.8f);
		Assert.NotNull(GameObject.Find("broken_window"));
		Assert.Null(GameObject.Find("window"));
		Assert.True(GameObject.Find("particule").particleSystem.isPlaying);
		Assert.True(GameObject.Find("MainMenu").audio.isPlaying);

		// At 4.8 seconds the white screen is fading in and level 1 is still loaded; 0.4 seconds
		// later the chosen level has loaded and the GameManager is still there.
		Host.Run(3f);
		Renderer white = GameObject.Find("WhiteScreen").renderer;
		Assert.True(white.enabled);
		Assert.True(white.material.color.a > 0f);
		Assert.Equal(1, Application.loadedLevel);

		Host.Run(0.4f);
		Assert.Equal(level, Application.loadedLevel);
		Assert.NotNull(GameObject.Find("GameManager"));
	}

	[Fact]
	public void SoundButton_TurnsSoundOnAndOffAgain_FromASavedOff()
	{
		// With sound saved off, the menu starts muted and gives Music no clip.
		GameManager gm = Menu(() => PlayerPrefs.SetInt("sound", 0));
		UISprite sprite = GameObject.Find("sound-button").GetComponent<UISprite>();
		AudioSource music = GameObject.Find("Music").audio;
		Assert.Equal("sound-off", sprite.spriteName);
		Assert.False(music.isPlaying);
		Assert.Null(music.clip); // muted, the music takes no clip for the menu

		// Each tap switches the sprite, GameManager's sound flag, the music, and AudioListener's
		// pause and volume together.
		Tap("sound-button");
		Assert.Equal("sound-on", sprite.spriteName);
		Assert.True(gm.GetSound());
		Assert.True(music.isPlaying);
		Assert.False(AudioListener.pause);
		Assert.Equal(1f, AudioListener.volume);

		Tap("sound-button");
		Assert.Equal("sound-off", sprite.spriteName);
		Assert.False(gm.GetSound());
		// GetInt's default of 1 shows that the 0 was really saved.
		Assert.Equal(0, PlayerPrefs.GetInt("sound", 1));
		Assert.False(music.isPlaying);
		Assert.True(AudioListener.pause);
		Assert.Equal(0f, AudioListener.volume);
	}

	[Fact]
	public void RateButton_OpensTheStore_PaysOnlyAfterMoreThanSevenSecondsAway()
	{
		GameManager gm = Menu(() => PlayerPrefs.SetInt("total-mushrooms", 10));
		GameObject menu = GameObject.Find("MainMenu");

		// The rate button opens a store URL; the reward depends on how long the app then stays
		// paused.
		Tap("rate-button");
		Assert.StartsWith("market://", Assert.Single(Host.OpenedUrls));
		// Six seconds away pays nothing and leaves the game unrated.
		menu.SendMessage("OnApplicationPause", true);
		Host.Run(6f);
		menu.SendMessage("OnApplicationPause", false);
		Assert.Equal(10, gm.TotalMushrooms);
		Assert.False(gm.IsRated());

		Tap("rate-button");
		menu.SendMessage("OnApplicationPause", true);
		// 7.5 seconds away adds 1000 mushrooms (10 becomes 1010), updates the label and marks the
		// game rated.
		Host.Run(7.5f);
		menu.SendMessage("OnApplicationPause", false);
		Assert.Equal(1010, gm.TotalMushrooms);
		Assert.Equal("1010", Label("total-Mushrooms"));
		Assert.True(gm.IsRated());
	}

	[Theory]
	[InlineData(4, 0, true)]
	[InlineData(5, 0, false)]
	[InlineData(4, 1, false)]
	public void RatePanel_ShowsOnEveryFifthGameCount_UnlessRated(int savedCount, int rated, bool shown)
	{
		// A new GameManager counts one game more than was saved. A saved 4 starts game 5 and shows
		// the panel within a second, a saved 5 starts game 6 and does not, and rate-owned 1 hides
		// the panel at any count.
		Menu(() => { PlayerPrefs.SetInt("game-count", savedCount); PlayerPrefs.SetInt("rate-owned", rated); });
		Host.Run(1f);
		Assert.Equal(shown, Scale("PanelRate") == Vector3.one);
		Assert.Equal(shown, GameObject.Find("black") != null);
		if (!shown) return;
		Tap("close-button-rate");
		Host.Run(0.4f);
		Assert.True(Scale("PanelRate") == Vector3.zero);
		Assert.Null(GameObject.Find("black"));
	}

	[Fact]
	public void LanguageButton_SavesTheLanguage_AndReloadsTheMenuInIt()
	{
		GameManager gm = Menu();
		Tap("ES");
		// The extra frame lets the reload of level 1 finish. The same GameManager survives it, and
		// the texts come back in Spanish.
		Host.Frame();
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal("ES", PlayerPrefs.GetString("language"));
		Assert.Same(gm, GameObject.Find("GameManager").GetComponent<GameManager>());
		Assert.Equal("COME 5 CHAMPIÑONES EN EL MUNDO REAL", Label("missions/mission-1-holder/text"));
	}
}
