/*
 * Tests the game's online parts against servers registered through Host.Serve or through helpers
 * such as SettingsServer and AdGate, with the AdMob and Chartboost plugins recording their calls.
 * Those parts keep their state in statics, so the constructor and Dispose both run Launch, which
 * zeroes the static fields of the listed types and runs their static initializers again. Helpers
 * build the scenes: Part makes object paths, Networks, PlatformHud and TripHud set up the
 * interstitials and HUDs, and PopupScene wires the cross-promotion popup, which tests reach
 * through the popup, icon and ngui fields. Log captures console output so tests can check what was
 * logged.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Text;
using UnityEngine;
using Xunit;

// The online parts: remote settings, interstitials, banners, the cross-promotion popup, push, the plist switch.
public class OnlineTests : IDisposable
{
	// The engine stand-in is one process: each test starts, and leaves, the game's online statics and the ad
	// plugins as on a fresh launch of the app.
	public OnlineTests() { Launch(); }
	public void Dispose() { Launch(); }

	static void Launch()
	{
		// Constants are skipped because a literal field cannot be set. Every other static goes to
		// 0, false or null first, so a type without a static initializer still starts empty.
		foreach (Type t in new[] { typeof(WebSettings), typeof(Interstitials), typeof(NetworkPopup_Controller), typeof(NetworkPopup_Icon), typeof(NetworkPopup_Variables), typeof(GCM_Manager) })
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (!f.IsLiteral) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
			if (t.TypeInitializer == null) continue;
			// Reflection runs a type initializer only once; a call in IL runs it again.
			DynamicMethod init = new DynamicMethod("init", null, Type.EmptyTypes, t.Module, true);
			ILGenerator il = init.GetILGenerator();
			il.Emit(OpCodes.Call, t.TypeInitializer);
			il.Emit(OpCodes.Ret);
			init.Invoke(null, null);
		}
		// The plugins' recorded calls are cleared as well.
		AdMob.Reset();
		Chartboost.Reset();
	}

	static string Log(Action run)
	{
		// Console output goes to a StringWriter. The finally block puts the old writer back even
		// when an assert inside run fails, so later output is not lost.
		TextWriter old = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try { run(); } finally { Console.SetOut(old); }
		return log.ToString();
	}

	/// <summary>
	/// The day's count of shown ads is read from PlayerPrefs under this date string.
	/// </summary>
	static string Today { get { return DateTime.UtcNow.ToShortDateString(); } }

	/// <summary>
	/// Walks the slash-separated path, reusing a child found by name and creating any missing one
	/// under the level before. With no parent, the first name is always created as a new root
	/// object; under a parent, a repeated path gives back the same object. Only the last object
	/// gets the position: Part(hud.missions, "mission-1-holder/bg") adds bg inside the existing
	/// holder at (0, 0, 0).
	/// </summary>
	static GameObject Part(GameObject parent, string path, float x = 0, float y = 0, float z = 0)
	{
		Transform t = parent == null ? null : parent.transform;
		foreach (string name in path.Split('/'))
		{
			Transform c = t == null ? null : t.Find(name);
			if (c == null) { c = new GameObject(name).transform; c.parent = t; }
			t = c;
		}
		t.localPosition = new Vector3(x, y, z);
		return t.gameObject;
	}

	[Fact]
	public void WebSettings_StartOnTheDefaults_ThenTheServersSettingsAreSetAndSaved()
	{
		Host.Reset();
		SettingsServer.Serve();
		WebSettings ws = null;
		Host.Build(() => ws = new GameObject().AddComponent<WebSettings>());
		// Until its request completes, WebSettings holds the defaults: no banner, a limit of 10
		// ads a day and no primary network.
		Assert.Equal(0, WebSettings.admobBannerStatus);
		Assert.Equal(10, WebSettings.interstitialDailyLimit);
		Assert.Equal("", WebSettings.interstitialPrimary);

		// A tenth of a second lets the request finish. The answer sets the statics, is saved under
		// the same key names, and lastSettingsUpdate is stamped.
		Host.Run(0.1f);
		Assert.Equal("WebSettings", ws.name);
		Assert.Equal("chartboost", WebSettings.interstitialPrimary);
		Assert.Equal("admob", WebSettings.interstitialSecondary);
		Assert.Equal(5, WebSettings.interstitialDailyLimit);
		Assert.Equal(1, WebSettings.admobBannerStatus);
		Assert.Equal("ca-app-pub-0000000000000000/0000000001", PlayerPrefs.GetString("admobInterAd"));
		Assert.Equal("chartboost", PlayerPrefs.GetString("interstitialPrimary"));
		Assert.Equal(5, PlayerPrefs.GetInt("interstitialDailyLimit"));
		Assert.Equal(1, PlayerPrefs.GetInt("admobBannerStatus"));
		Assert.True(PlayerPrefs.GetInt("lastSettingsUpdate") > 0);
		// The component outlives a level load.
		Host.Load(1);
		Assert.True(ws != null);
	}

	[Fact]
	public void WebSettings_AnAnswerMissingAFieldOrAnError_LogsAndSavesNothing()
	{
		Host.Reset();
		// These saved values must survive an answer that lacks the other fields.
		PlayerPrefs.SetString("interstitialPrimary", "admob");
		PlayerPrefs.SetInt("interstitialDailyLimit", 4);
		PlayerPrefs.SetInt("admobBannerStatus", 1);
		Host.Serve(SettingsServer.HostName, url => Encoding.UTF8.GetBytes("{\"interstitialPrimary\":\"chartboost\",\"admobBannerStatus\":\"0\"}"));
		string log = Log(() =>
		{
			Host.Build(() => new GameObject().AddComponent<WebSettings>());
			// Right after start, the statics come from PlayerPrefs.
			Assert.Equal("admob", WebSettings.interstitialPrimary);
			Host.Run(0.1f);
			// A server that returns null makes WWW report "404 Not Found".
			Host.Serve(SettingsServer.HostName, url => null);
			Host.Build(() => new GameObject().AddComponent<WebSettings>());
			Host.Run(0.1f);
		});
		// One WebSettingsWWWError per request: the incomplete answer and the 404.
		Assert.Equal(2, log.Split("WebSettingsWWWError").Length - 1);
		Assert.Contains("404", log);
		Assert.Equal("admob", WebSettings.interstitialPrimary);
		Assert.Equal(4, WebSettings.interstitialDailyLimit);
		Assert.Equal(1, WebSettings.admobBannerStatus);
		Assert.Equal("admob", PlayerPrefs.GetString("interstitialPrimary"));
		Assert.Equal(1, PlayerPrefs.GetInt("admobBannerStatus"));
		// Neither update succeeded, so lastSettingsUpdate is never written.
		Assert.Equal(0, PlayerPrefs.GetInt("lastSettingsUpdate"));
	}

	[Fact]
	public void Interstitials_TakeTheStoredNetworks_ShowThePrimaryAndCount_ThenCacheAgain3sLater()
	{
		Host.Reset();
		PlayerPrefs.SetString("interstitialPrimary", "admob");
		PlayerPrefs.SetString("interstitialSecondary", "chartboost");
		PlayerPrefs.SetString("admobInterAd", "inter");
		PlayerPrefs.SetString("chartboostAppid", "app");
		PlayerPrefs.SetString("chartboostSecret", "sig");
		Host.Build(() => { new GameObject().AddComponent<WebSettings>(); new GameObject().AddComponent<Interstitials>(); });
		Host.Frame();
		Assert.NotNull(GameObject.Find("Interstitials"));
		// Start-up, with the networks read from PlayerPrefs, initialises Chartboost with the
		// stored app id and signature and caches a gameover ad, and AdMob requests an interstitial
		// with the stored unit.
		Assert.Equal(new[] { "init(app, sig, app, sig, True)", "cacheInterstitial(gameover)" }, Chartboost.Calls);
		Assert.Equal(new[] { "requestInterstital(inter, inter)" }, AdMob.Calls);

		// showAd uses the primary network, AdMob, and adds one to today's count; the secondary,
		// Chartboost, is not shown.
		Interstitials.showAd();
		Assert.Equal("displayInterstital()", AdMob.Calls.Last());
		Assert.DoesNotContain("showInterstitial(gameover)", Chartboost.Calls);
		Assert.Equal(1, PlayerPrefs.GetInt(Today));
		// Caching again waits 3 seconds: at 2.9 seconds AdMob has only the request and the
		// display, and by 3.1 it has made a new request.
		Host.Run(2.9f);
		Assert.Equal(2, AdMob.Calls.Count);
		Host.Run(0.2f);
		Assert.Equal("requestInterstital(inter, inter)", AdMob.Calls.Last());
	}

	static void Networks(string primary, string secondary, int limit)
	{
		// Sets the network statics directly instead of going through WebSettings, then starts
		// Interstitials and runs one frame for its first caching.
		WebSettings.interstitialPrimary = primary;
		WebSettings.interstitialSecondary = secondary;
		WebSettings.interstitialDailyLimit = limit;
		Host.Build(() => new GameObject().AddComponent<Interstitials>());
		Host.Frame();
	}

	[Fact]
	public void Interstitials_WithThePrimaryNotCached_ShowTheSecondary()
	{
		Host.Reset();
		Networks("chartboost", "admob", 10);
		// The first call shows Chartboost's cached ad. The second call finds Chartboost not cached
		// again yet and falls back to AdMob.
		Interstitials.showAd();
		Assert.Equal("showInterstitial(gameover)", Chartboost.Calls.Last());
		Interstitials.showAd();
		Assert.Equal("displayInterstital()", AdMob.Calls.Last());
		Assert.Single(Chartboost.Calls, "showInterstitial(gameover)");
		Assert.Equal(2, PlayerPrefs.GetInt(Today));
		// Neither has an ad again yet: nothing is shown, nothing counted.
		Interstitials.showAd();
		Assert.Equal(2, PlayerPrefs.GetInt(Today));
	}

	[Fact]
	public void Interstitials_AtTheDailyLimit_NeitherCacheNorShow()
	{
		Host.Reset();
		// Limit 2, no secondary: cache, show (count 1), cache again after 3 s, show (count 2). At
		// the limit the third wait caches nothing and the third call shows nothing, so both counts
		// stop at 2.
		Networks("chartboost", "", 2);
		Interstitials.showAd();
		Host.Run(3.1f);
		Interstitials.showAd();
		Host.Run(3.1f);
		Interstitials.showAd();
		Assert.Equal(2, PlayerPrefs.GetInt(Today));
		Assert.Equal(2, Chartboost.Calls.Count(c => c == "showInterstitial(gameover)"));
		Assert.Equal(2, Chartboost.Calls.Count(c => c == "cacheInterstitial(gameover)"));
	}

	static GameObject Panels(params string[] names)
	{
		// Every panel starts at local y 300, so the tests can see whether a HUD moved it.
		foreach (string n in names) Part(null, n, 0, 300);
		return GameObject.Find(names[0]);
	}

	static void PlatformHud() { Panels("PanelTL", "PanelTR", "PanelTop"); new GameObject("UI Controller").AddComponent<PlatformUIController>(); }

	static void TripHud(bool tut)
	{
		// Builds what D3TripUIController is given or looks up: mission holders with labels and a
		// bg sprite, the level bar, the Loading texture, the sound objects under the HUD and the
		// two record objects. isTut marks the tutorial level, which the banner test expects to
		// make no banner.
		Panels("PanelTL", "PanelTR", "PanelTR2", "PanelTop");
		D3TripUIController hud = new GameObject("UI Controller").AddComponent<D3TripUIController>();
		hud.isTut = tut;
		hud.missions = new GameObject("missions");
		for (int i = 1; i <= 3; i++)
		{
			foreach (string n in new[] { "text", "count", "tmp-count" }) Part(hud.missions, "mission-" + i + "-holder/" + n).AddComponent<UILabel>();
			Part(hud.missions, "mission-" + i + "-holder/bg").AddComponent<UISprite>();
		}
		hud.levelBar = new GameObject("level-bar");
		Part(hud.levelBar, "level-count").AddComponent<UILabel>();
		Part(hud.levelBar, "circle-bar").AddComponent<UIWidget>();
		new GameObject("Loading").AddComponent<GUITexture>();
		foreach (string n in new[] { "levelSound", "liquidSound", "positiveSound", "recordSound" }) Part(hud.gameObject, n);
		new GameObject("collected-record"); new GameObject("meters-record");
	}

	[Fact]
	public void Banners_WithStatus1_BothHudsCreateOne_MoveTheTopPanelsOnce_AndDestroyItWhenDisabled()
	{
		Host.Reset();
		WebSettings.admobBannerStatus = 1;
		Host.SetLevel(2, PlatformHud);
		Host.SetLevel(3, () => TripHud(false));
		Host.SetLevel(6, () => TripHud(true));
		Host.Load(2);
		// Status 1 on the platform level: AdMob is initialised, a bottom banner is created, and
		// the three panels move down 50, from y 300 to 250.
		Assert.Equal(new[] { "init(YOUR_ADMOB_PUBLISHER_ID, YOUR_ADMOB_PUBLISHER_ID)", "createBanner(YOUR_IOS_BANNER_UNIT_ID, YOUR_ANDROID_BANNER_UNIT_ID, SmartBanner, BottomCenter)" }, AdMob.Calls);
		foreach (string n in new[] { "PanelTL", "PanelTR", "PanelTop" }) Assert.Equal(new Vector3(0, 250, 0), GameObject.Find(n).transform.localPosition);
		// A retry: only the new HUD moves the new level's panels.
		Host.Load(2);
		Assert.Equal(new Vector3(0, 250, 0), GameObject.Find("PanelTL").transform.localPosition);
		// The old HUD's destroyBanner comes just before the new HUD's two calls.
		Assert.Equal("destroyBanner()", AdMob.Calls[AdMob.Calls.Count - 3]);

		Host.Load(3);
		// The trip HUD puts its banner at the top, lowers all four panels and destroys the banner
		// when its object is deactivated.
		Assert.Equal("createBanner(IOS_BANNER_AD_UNIT_ID, ANDROID_BANNER_AD_UNIT_ID, SmartBanner, TopCenter)", AdMob.Calls.Last());
		foreach (string n in new[] { "PanelTL", "PanelTR", "PanelTR2", "PanelTop" }) Assert.Equal(new Vector3(0, 250, 0), GameObject.Find(n).transform.localPosition);
		GameObject.Find("UI Controller").SetActive(false);
		Assert.Equal("destroyBanner()", AdMob.Calls.Last());

		int calls = AdMob.Calls.Count;
		// The tutorial trip level makes no AdMob call and leaves its panels at 300.
		Host.Load(6);
		Assert.Equal(calls, AdMob.Calls.Count);
		Assert.Equal(new Vector3(0, 300, 0), GameObject.Find("PanelTL").transform.localPosition);
	}

	/// <summary>
	/// PopupScene sets these so each test can reach the popup, the menu icon and the NGUI camera.
	/// </summary>
	static NetworkPopup_Controller popup;
	static NetworkPopup_Icon icon;
	static UICamera ngui;
	/// <summary>
	/// Where the popup is expected to save the icon image it shows.
	/// </summary>
	static string IconFile { get { return Host.persistentDataPath + "/networkIcon.png"; } }

	static GameObject Button(GameObject parent, string name, float x, float y)
	{
		// The renderer gives each button a material whose mainTexture the popup can set, and the
		// 1.5 by 1.5 collider lets a tap hit it.
		GameObject g = Part(parent, name, x, y);
		g.AddComponent<MeshRenderer>();
		g.AddComponent<BoxCollider>().size = new Vector3(1.5f, 1.5f, 1);
		return g;
	}

	static void PopupScene(string bundle)
	{
		// The popup's container, background, camera and five icons start inactive, so the popup
		// must open them itself. The icons sit two units apart, from x -4 to 4 at y -3. The menu
		// icon at (-6, 4) answers taps through UIButtonMessage calling buttonClicked, and has a
		// spinner child.
		Host.Build(() =>
		{
			ngui = Part(null, "Camera", 0, 0, -10).AddComponent<Camera>().gameObject.AddComponent<UICamera>();
			popup = new GameObject("NetworkPopup").AddComponent<NetworkPopup_Controller>();
			popup.bundle = bundle;
			GameObject root = popup.gameObject, box = Part(root, "Container");
			popup.popupContainer = box.transform;
			popup.popupCamera = Part(root, "PopupCamera", 0, 0, -10).AddComponent<Camera>();
			popup.popupBg = Part(root, "Bg", 0, 0, 1);
			popup.big = Button(box, "Big", 0, 1);
			popup.installButton = Button(box, "Install", 0, -5);
			popup.close = Button(box, "Close", 5, 4);
			popup.closeCollider = popup.close.collider;
			popup.outline = Part(box, "Outline");
			popup.selected = Part(box, "Selected");
			popup.icons = Enumerable.Range(0, 5).Select(i => Button(box, "Icon" + i, 2 * i - 4, -3)).ToArray();
			foreach (GameObject g in popup.icons.Concat(new[] { box, popup.popupBg, popup.popupCamera.gameObject })) g.SetActive(false);
			icon = Part(null, "NetworkIcon", -6, 4).AddComponent<NetworkPopup_Icon>();
			icon.gameObject.AddComponent<BoxCollider>();
			icon.uiTexture = icon.gameObject.AddComponent<UITexture>();
			icon.uiButtonMessage = icon.gameObject.AddComponent<UIButtonMessage>();
			icon.uiButtonMessage.functionName = "buttonClicked";
			icon.spinner = Part(icon.gameObject, "Spinner");
			icon.spinnerTexture = icon.spinner.AddComponent<UITexture>();
		});
	}

	// A tap where g is seen by the popup's camera, or by the menu's.
	static void TapOn(GameObject g, Camera cam = null)
	{
		if (cam == null) cam = popup.popupCamera;
		// Projects the world position to viewport and then to screen pixels through the chosen
		// camera, then taps there over two frames, the same mapping that Tap in the menu tests
		// uses.
		Vector3 at = cam.ViewportToScreenPoint(cam.WorldToViewportPoint(g.transform.position));
		Host.Tap(new Vector3(at.x, at.y, 0));
		Host.Frame();
		Host.Frame();
	}

	/// <summary>
	/// The selection marker sits on the chosen icon, 0.5 further along z.
	/// </summary>
	static Vector3 SelectedAt(int i) { return popup.icons[i].transform.localPosition + new Vector3(0, 0, 0.5f); }

	[Fact]
	public void Popup_ShowsTheGatesCampaigns_TurnsTheBigPicture_SelectsLinks_AndCloses()
	{
		Host.Reset();
		AdGate.Serve();
		PopupScene("net.example.game");
		// Half a second is enough for the gate's answer and all images. The popup opens at full
		// scale with five textured icons and a big picture, saves the icon file, shows the menu
		// icon, turns off NGUI's mouse and touch, and selects the first icon.
		Host.Run(0.5f);
		Assert.True(NetworkPopup_Controller.isOpen);
		Assert.True(popup.popupContainer.gameObject.active && popup.popupCamera.gameObject.active);
		Assert.Equal(Vector3.one, popup.popupContainer.localScale);
		Assert.Equal(5, popup.icons.Count(i => i.active && i.renderer.material.mainTexture != null));
		Assert.NotNull(popup.big.renderer.material.mainTexture);
		Assert.True(File.Exists(IconFile));
		Assert.True(icon.uiTexture.enabled);
		Assert.NotNull(icon.uiTexture.material.mainTexture);
		Assert.False(ngui.useMouse || ngui.useTouch);
		Assert.Equal(SelectedAt(0), popup.selected.transform.localPosition);

		// The selection then moves on by itself: to icon 1 by 5.1 seconds and to icon 2 by 7.1.
		Host.Run(4.6f);
		Assert.Equal(SelectedAt(1), popup.selected.transform.localPosition);
		Host.Run(2f);
		Assert.Equal(SelectedAt(2), popup.selected.transform.localPosition);

		Texture before = popup.big.renderer.material.mainTexture;
		// Tapping an icon selects it and changes the big picture. Tapping the big picture and then
		// the install button each reports a click to the gate and opens the selected campaign's
		// link, so there are two of each.
		TapOn(popup.icons[4]);
		Assert.Equal(SelectedAt(4), popup.selected.transform.localPosition);
		Assert.NotSame(before, popup.big.renderer.material.mainTexture);
		TapOn(popup.big);
		TapOn(popup.installButton);
		Assert.Equal(2, AdGate.Clicks);
		Assert.Equal(new[] { "market://details?id=net.example.five", "market://details?id=net.example.five" }, Host.OpenedUrls);

		// Closing shrinks the container to 0.1 within 0.4 seconds, deactivates it and the popup
		// camera, and gives NGUI its mouse and touch back.
		TapOn(popup.close);
		Host.Run(0.4f);
		Assert.True(popup.popupContainer.localScale == Vector3.one * 0.1f);
		Assert.False(popup.popupContainer.gameObject.active || popup.popupCamera.gameObject.active);
		Assert.False(NetworkPopup_Controller.isOpen);
		Assert.True(ngui.useMouse && ngui.useTouch);
	}

	[Fact]
	public void Popup_WaitsCampSeqSinceTheLastDisplay_UnlessTheIconsTapForcesIt()
	{
		Host.Reset();
		AdGate.Serve();
		// lastNetPop is kept in seconds since 1970; here it is set 3000 seconds back, and the
		// popup is expected to wait rather than open.
		PlayerPrefs.SetInt("lastNetPop", (int)(DateTime.Now - new DateTime(1970, 1, 1)).TotalSeconds - 3000);
		File.WriteAllBytes(IconFile, new byte[] { 1, 2, 3 }); // saved by that display
		string log = Log(() => { PopupScene("net.example.game"); Host.Run(0.5f); });
		Assert.Contains("NetworkPopupShouldWait", log);
		Assert.False(NetworkPopup_Controller.isOpen || popup.popupContainer.gameObject.active);
		// The saved file keeps the menu icon usable.
		Assert.True(icon.uiTexture.enabled && icon.uiButtonMessage.enabled);

		// A tap on the icon forces the popup: the spinner shows and turns on the next frame, then
		// hides once the popup has opened.
		TapOn(icon.gameObject, ngui.camera);
		Assert.True(icon.spinner.active);
		Host.Frame();
		Assert.NotEqual(0f, icon.spinner.transform.localRotation.eulerAngles.z);
		Host.Run(0.5f);
		Assert.True(NetworkPopup_Controller.isOpen && popup.popupContainer.gameObject.active);
		Assert.False(icon.spinner.active);

		// While the popup is open the menu's camera takes no tap.
		TapOn(icon.gameObject, ngui.camera);
		Assert.False(icon.spinner.active);
	}

	[Fact]
	public void Popup_ACampaignMissingAField_IsSkipped_AndTheNextTakesTheFirstSlot()
	{
		Host.Reset();
		string ad = "{\"image\":\"http://ads.example/icon.png\",\"big_image\":\"http://ads.example/big.png\",\"click\":\"http://ads.example/c\",\"link\":\"market://x\"}";
		// ad_gate requests get two campaigns, the first with only an image. Every other URL, the
		// images among them, gets three bytes.
		Host.Serve(AdGate.HostName, url => url.Contains("ad_gate") ? Encoding.UTF8.GetBytes("{\"status\":true,\"camp_seq\":0,\"data\":[{\"image\":\"x\"}," + ad + "]}")
			: new byte[] { 1, 2, 3 });
		PopupScene("net.example.game");
		Host.Run(0.5f);
		// The complete campaign takes slot 0 and the second slot stays inactive.
		Assert.True(popup.popupContainer.gameObject.active);
		Assert.NotNull(popup.icons[0].renderer.material.mainTexture);
		Assert.False(popup.icons[1].active);
	}

	[Fact]
	public void Popup_StatusFalse_OpensAndSavesNothing()
	{
		Host.Reset();
		AdGate.Serve();
		// An unknown bundle gets status false from the gate.
		string log = Log(() => { PopupScene("net.example.unknown"); Host.Run(0.5f); });
		Assert.Contains("NetworkPopupStatusFalse", log);
		Assert.False(NetworkPopup_Controller.isOpen || popup.popupContainer.gameObject.active);
		// Nothing is saved, and NGUI keeps its mouse.
		Assert.False(File.Exists(IconFile));
		Assert.True(ngui.useMouse);
		// With no icon saved, the icon is switched off and takes no tap.
		Assert.False(icon.uiButtonMessage.enabled);
		TapOn(icon.gameObject, ngui.camera);
		Assert.False(icon.spinner.active);
	}

	[Fact]
	public void GcmManager_IsAndroidPush_KeptAcrossLoads_AndKeepsTheFirstDeviceId()
	{
		Host.Reset();
		Host.SetLevel(0, () => new GameObject("GCM").AddComponent<GCM_Manager>());
		Host.Load(0);
		// One frame after level 0 loads, the registration has given the device an id.
		Host.Frame();
		string id = net.solnozo.tools.Main.device_id;
		Assert.False(string.IsNullOrEmpty(id));
		// Loading level 1 keeps the AndroidPush object, and GCM_Manager still reports that id.
		Host.Load(1);
		Assert.NotNull(GameObject.Find("AndroidPush"));
		Assert.Equal(id, GCM_Manager.DeviceID());
		// Level 0 again: a second registration hands out a new id; the kept one stays.
		Host.Load(0);
		Host.Frame();
		Assert.NotEqual(id, net.solnozo.tools.Main.device_id);
		Assert.Equal(id, GCM_Manager.DeviceID());
	}

	[Fact]
	public void GameDataHandler_AsShipped_GivesFixedValues_AndReadsOrWritesNoFile()
	{
		Host.Reset();
		// Runs as an iPhone build.
		Host.platform = RuntimePlatform.IPhonePlayer;
		Host.Build(() => new GameObject("GameData").AddComponent<GameDataHandler>());
		// Whatever is added, set, bought or reset, the getters give the same fixed values, and no
		// file appears anywhere under the folder that holds the persistent data path.
		GameDataHandler.AddMorMantar(5);
		GameDataHandler.AddKirmiziMantar(5);
		GameDataHandler.SetLevelStatus(2, 1);
		GameDataHandler.ShopItemPurchased("aura");
		GameDataHandler.ReturnToDefaults();
		Assert.False(GameDataHandler.IsUsed());
		Assert.Equal(10, GameDataHandler.GetMorMantar());
		Assert.Equal(1000, GameDataHandler.GetKirmiziMantar());
		Assert.Equal(3, GameDataHandler.GetLevelStatus(2));
		Assert.True(GameDataHandler.IsShopItemOwned("aura"));
		Assert.Empty(Directory.GetFiles(Path.GetDirectoryName(Host.persistentDataPath), "*", SearchOption.AllDirectories));
	}
}
