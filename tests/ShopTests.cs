/*
 * Drives both shops of level 4 through touches or clicks and checks the bank, the PlayerPrefs
 * ownership keys, the labels and the loaded level. NewShop builds ShopControllerNew with four
 * swipable lists; each item's buy button sits 100 below the item's centre, so tapping world (0,
 * -100) hits whichever item is centred. OldShop builds ShopController with tab panels, cost labels
 * and confirm buttons. Each test starts through OpenNewShop or OpenOldShop, or through Host.Reset
 * and Host.Build, so the static shop field and PlayerPrefs are fresh; Common supplies the camera,
 * loading texture and bank label that both shops need.
 */
using UnityEngine;
using Xunit;

// The shops of level 4: ShopControllerNew (swiped lists, billing through the IAP stand-in) and the older ShopController.
// The camera maps one screen pixel to one world unit, screen centre at world (0, 0).
public class ShopTests
{
	static GameObject Obj(string name, Transform parent, float x, float y)
	{
		GameObject g = new GameObject(name);
		if (parent != null) g.transform.parent = parent;
		// The position is local to the parent when one is given and world otherwise.
		g.transform.localPosition = new Vector3(x, y, 0f);
		return g;
	}

	static GameObject Button(string name, Transform parent, float x, float y)
	{
		GameObject g = Obj(name, parent, x, y);
		g.AddComponent<UISprite>();
		// Every button gets a 120 by 60 collider, so a tap within 60 units across or 30 up and
		// down of its centre hits it.
		g.AddComponent<BoxCollider>().size = new Vector3(120f, 60f, 1f);
		return g;
	}

	// What both shop scenes hold besides the shop: the camera, the loading texture and the bank label.
	static void Common()
	{
		GameObject cam = Obj("Camera", null, 0f, 0f);
		cam.transform.position = new Vector3(0f, 0f, -10f);
		// An orthographic size of 320 makes the view 640 units tall, matching one unit per pixel
		// on a 640-high screen.
		cam.AddComponent<Camera>().orthographicSize = 320f;
		Obj("Loading", null, 0f, 0f).AddComponent<GUITexture>();
		Obj("totalMushrooms", null, 0f, 0f).AddComponent<UILabel>();
	}

	// A touch tap (ShopControllerNew) or a mouse click (ShopController) at a world point.
	static void Tap(float x, float y)
	{
		// Adding 480 and 320 moves the world origin to the centre of the screen; world (0, -100)
		// becomes pixel (480, 220).
		Host.Tap(new Vector3(x + 480f, y + 320f, 0f));
		Host.Frame(); Host.Frame(); Host.Frame();
	}

	static void Tap(string name)
	{
		// Only finds active objects, so a hidden button cannot be tapped by name.
		Vector3 p = GameObject.Find(name).transform.position;
		Tap(p.x, p.y);
	}

	/// <summary>
	/// Looked up again on each use, so it always reads whichever GameManager exists at that moment.
	/// </summary>
	static GameManager Gm { get { return GameObject.Find("GameManager").GetComponent<GameManager>(); } }
	static string Bank { get { return GameObject.Find("totalMushrooms").GetComponent<UILabel>().text; } }

	// ---- ShopControllerNew ----

	static ShopControllerNew shop;

	static GameObject List(string name, int items)
	{
		// The list starts at y -1000, below the view, and the shop is expected to raise the open
		// list to 0.
		GameObject list = Obj(name, null, 0f, -1000f);
		for (int i = 1; i <= items; i++)
		{
			// Items are 600 apart along x, so moving the list left by 600 centres the next item.
			Transform item = Obj("item-" + i, list.transform, 600f * (i - 1), 0f).transform;
			Obj("cost", item, 60f, -100f).AddComponent<UILabel>();
			Obj("buy-icon", item, -60f, -100f).AddComponent<UISprite>();
			Button("buy", item, 0f, -100f);
		}
		return list;
	}

	static void NewShop()
	{
		Common();
		GameObject white = Obj("WhiteScreen", null, 0f, 0f);
		white.AddComponent<MeshRenderer>();
		white.AddComponent<WhiteScreen>();
		GameObject g = Obj("Shop", null, 0f, 0f);
		shop = g.AddComponent<ShopControllerNew>();
		// Sound sources are children of Shop, found by name through Playing.
		foreach (string s in new[] { "buySound", "equipSound", "notEnoughSound", "buttonSound" })
			Obj(s, g.transform, 0f, 0f).AddComponent<AudioSource>();
		shop.costumesButton = Button("costumes-button", null, -300f, 250f).GetComponent<UISprite>();
		shop.toolsButton = Button("tools-button", null, -100f, 250f).GetComponent<UISprite>();
		shop.getMushroomsButton = Button("free-mushrooms-button", null, 100f, 250f).GetComponent<UISprite>();
		shop.buyMushroomsButton = Button("buy-mushrooms-button", null, 300f, 250f).GetComponent<UISprite>();
		Button("back-button", null, -400f, -250f);
		// Each names array runs in parallel with its costs array and list size; item i + 1 in the
		// list has name and cost i.
		shop.costumeNames = new[] { "darth", "punk" }; shop.costumeCosts = new[] { 100, 300 };
		shop.costumesList = List("costumes", 2); shop.costumesListSize = 2;
		shop.toolNames = new[] { "aura", "magnet" }; shop.toolsCost = new[] { 50, 80 };
		shop.toolsList = List("tools", 2); shop.toolListSize = 2;
		shop.freeMushroomNames = new[] { "rate", "facebook", "twitter" }; shop.freeMushroomCosts = new[] { 20, 20, 20 };
		shop.freeMushroomList = List("free", 3); shop.freeMushroomListSize = 3;
		// Pack prices are floats shown with a dollar sign; the earnings say how many mushrooms
		// each pack adds.
		shop.getMushroomNames = new[] { "starter", "super" }; shop.getMushroomCosts = new[] { 0.99f, 2.99f };
		shop.getMushroomEarnings = new[] { 1000, 5000 };
		shop.getMushroomList = List("packs", 2); shop.getMushroomListSize = 2;
	}

	static void OpenNewShop(int mushrooms)
	{
		Host.Reset();
		IAP.Reset();
		PlayerPrefs.SetInt("total-mushrooms", mushrooms);
		Host.Build(NewShop);
		Host.Run(0.9f);
		// At 0.9 s the tools list is still at -1000; by 1.5 s it is expected to be open at the
		// origin.
		Assert.Equal(-1000f, shop.toolsList.transform.localPosition.y, 3);
		Host.Run(0.6f);
	}

	/// <summary>
	/// 0.7 s lets the old list slide away and the new one arrive.
	/// </summary>
	static void Switch(string button) { Tap(button); Host.Run(0.7f); }

	static void Swipe(float dx)
	{
		// The touch is at pixel (600, 100), which is world (120, -220), clear of every button, so
		// only the swipe registers.
		Vector2 from = new Vector2(600f, 100f), to = new Vector2(600f + dx, 100f);
		Host.SetTouches(Host.Touch(from, TouchPhase.Began)); Host.Frame();
		Host.SetTouches(Host.Touch(to, TouchPhase.Moved, new Vector2(dx, 0f))); Host.Frame();
		Host.SetTouches(Host.Touch(to, TouchPhase.Ended)); Host.Frame();
		// After the touches are cleared, 0.4 s lets the list settle on its page.
		Host.SetTouches(); Host.Run(0.4f);
	}

	static Transform Item(GameObject list, int i) { return list.transform.Find("item-" + i); }
	static string Label(GameObject list, int i) { return Item(list, i).Find("cost").GetComponent<UILabel>().text; }
	static bool Playing(string sound) { return shop.transform.Find(sound).audio.isPlaying; }

	[Fact]
	public void NewShop_BuysAToolAndACostume()
	{
		OpenNewShop(500);
		Assert.Equal(Vector3.zero, shop.toolsList.transform.localPosition);
		Assert.Equal("active", shop.toolsButton.spriteName);
		// The first tool costs 50.
		Assert.Equal("50", Label(shop.toolsList, 1));

		Tap(0f, -100f);
		// 500 - 50 = 450, shown in the bank label too.
		Assert.Equal(450, Gm.TotalMushrooms);
		Assert.Equal(1, PlayerPrefs.GetInt("aura-owned"));
		Assert.Equal("OWNED", Label(shop.toolsList, 1));
		Assert.False(Item(shop.toolsList, 1).Find("buy-icon").gameObject.active);
		Assert.Equal("450", Bank);
		Assert.True(Playing("buySound"));

		Switch("costumes-button");
		Assert.Equal("active", shop.costumesButton.spriteName);
		Assert.Equal("bg", shop.toolsButton.spriteName);
		Assert.Equal(-1000f, shop.toolsList.transform.localPosition.y, 3);
		Tap(0f, -100f);
		// 500 - 50 - 100 = 350; a bought costume is also worn at once.
		Assert.Equal(350, PlayerPrefs.GetInt("total-mushrooms"));
		Assert.Equal(1, PlayerPrefs.GetInt("darth-owned"));
		Assert.Equal("darth", PlayerPrefs.GetString("active-costume"));
		Assert.Equal("IN USE", Label(shop.costumesList, 1));
		Assert.Equal("350", Bank);
	}

	[Fact]
	public void NewShop_SwipeMovesOneItem_OnlyTheCurrentIsLitAndBuyable_AndTooDearIsRefused()
	{
		OpenNewShop(90);
		Switch("costumes-button");
		// A 4-unit move is too small to change the page, so item 2's buy stays off.
		Swipe(-4f);
		Assert.False(Item(shop.costumesList, 2).Find("buy").collider.enabled);

		Swipe(-100f);
		// One page is 600 units; only the centred item can be bought, and the others are faded to
		// 0.25 alpha.
		Assert.Equal(-600f, shop.costumesList.transform.localPosition.x, 3);
		Assert.True(Item(shop.costumesList, 2).Find("buy").collider.enabled);
		Assert.False(Item(shop.costumesList, 1).Find("buy").collider.enabled);
		Assert.Equal(1f, Item(shop.costumesList, 2).Find("cost").GetComponent<UIWidget>().color.a, 3);
		Assert.Equal(0.25f, Item(shop.costumesList, 1).Find("cost").GetComponent<UIWidget>().color.a, 3);
		// Swiping past the last item leaves the list at -600.
		Swipe(-100f);
		Assert.Equal(-600f, shop.costumesList.transform.localPosition.x, 3);

		// punk costs 300 of 90
		Tap(0f, -100f);
		Assert.True(Playing("notEnoughSound"));
		Assert.Equal(90, Gm.TotalMushrooms);
		Assert.Equal(0, PlayerPrefs.GetInt("punk-owned"));
		Assert.Equal("original", PlayerPrefs.GetString("active-costume"));
		Assert.Equal("300", Label(shop.costumesList, 2));

		// Swiping right returns to item 1 at x 0.
		Swipe(100f);
		Assert.Equal(0f, shop.costumesList.transform.localPosition.x, 3);
		Assert.True(Item(shop.costumesList, 1).Find("buy").collider.enabled);
	}

	[Fact]
	public void NewShop_OwnedCostumeIsWorn_AndTheOneInUseGoesBackToTheOriginal()
	{
		Host.Reset();
		IAP.Reset();
		PlayerPrefs.SetInt("darth-owned", 1);
		PlayerPrefs.SetInt("punk-owned", 1);
		PlayerPrefs.SetString("active-costume", "punk");
		Host.Build(NewShop);
		// Labels are filled from PlayerPrefs at build, before any time passes.
		Assert.Equal("OWNED", Label(shop.costumesList, 1));
		Assert.Equal("IN USE", Label(shop.costumesList, 2));
		Host.Run(1.5f);
		Switch("costumes-button");

		// Tapping an owned costume wears it and the previously worn one shows OWNED again.
		Tap(0f, -100f);
		Assert.Equal("darth", PlayerPrefs.GetString("active-costume"));
		Assert.Equal("IN USE", Label(shop.costumesList, 1));
		Assert.Equal("OWNED", Label(shop.costumesList, 2));
		Assert.True(Playing("equipSound"));

		// Tapping the costume in use takes it off and restores "original"; no mushrooms change
		// hands, the bank staying at 0.
		Tap(0f, -100f);
		Assert.Equal("original", PlayerPrefs.GetString("active-costume"));
		Assert.Equal("OWNED", Label(shop.costumesList, 1));
		Assert.Equal(0, Gm.TotalMushrooms);
	}

	[Fact]
	public void NewShop_FreeItemOpensItsLink_AndPaysOnlyWhenTheGameResumesAfterMoreThanSevenSeconds()
	{
		OpenNewShop(10);
		Switch("free-mushrooms-button");
		Assert.Equal("+20", Label(shop.freeMushroomList, 1));

		// The first free item opens one link and pays nothing yet.
		Tap(0f, -100f);
		Assert.Single(Host.OpenedUrls);
		Assert.StartsWith("market://", Host.OpenedUrls[0]);
		Host.Run(3f);
		// Resuming after 3 s does not pay.
		shop.gameObject.SendMessage("OnApplicationPause", false);
		Assert.Equal(10, Gm.TotalMushrooms);
		Assert.Equal(0, PlayerPrefs.GetInt("rate-owned"));

		Tap(0f, -100f);
		Host.Run(8f);
		shop.gameObject.SendMessage("OnApplicationPause", true);
		// Resuming after 8 s, more than seven, pays 20: 10 + 20 = 30, and marks the item owned.
		shop.gameObject.SendMessage("OnApplicationPause", false);
		Assert.Equal(30, Gm.TotalMushrooms);
		Assert.Equal(1, PlayerPrefs.GetInt("rate-owned"));
		Assert.Equal("OWNED", Label(shop.freeMushroomList, 1));
		Assert.Equal("30", Bank);

		// An owned free item still opens its link; items 2 and 3 open one link each, four in all.
		Tap(0f, -100f);
		Assert.Equal(2, Host.OpenedUrls.Count);
		Swipe(-100f);
		Tap(0f, -100f);
		Swipe(-100f);
		Tap(0f, -100f);
		Assert.Equal(4, Host.OpenedUrls.Count);
		Assert.StartsWith("http://", Host.OpenedUrls[2]);
		Assert.StartsWith("http://", Host.OpenedUrls[3]);
	}

	[Fact]
	public void NewShop_PackAddsNothingUnpaid_AndItsMushroomsOnceTheStoreAnswersPaid()
	{
		OpenNewShop(5);
		// The shop is expected to be ready for purchases once open.
		Assert.True(shop.IAPReady);
		Switch("buy-mushrooms-button");
		Assert.Equal("0.99 $", Label(shop.getMushroomList, 1));

		Tap(0f, -100f);
		// The purchase is requested with the product id, but without payment the bank stays at 5.
		Assert.Contains("purchaseConsumableProduct(ms_starter_pack)", IAP.Calls);
		Assert.Equal(5, Gm.TotalMushrooms);

		IAP.PurchasesPay = true;
		// Payment is switched on only for this tap, and the finally block restores it even if the
		// tap throws.
		try { Tap(0f, -100f); }
		finally { IAP.PurchasesPay = false; }
		// 5 + 1000 from the starter pack.
		Assert.Equal(1005, Gm.TotalMushrooms);
		Assert.Equal("1005", Bank);
	}

	[Fact]
	public void NewShop_BackAndEscape_LoadTheMenuOnDayOneAndThePlatformLevelLater()
	{
		OpenNewShop(0);
		// Registers the builder for level 4 so that Host.Load(4) rebuilds this shop.
		Host.SetLevel(4, NewShop);
		Tap("back-button");
		Host.Run(0.3f);
		// On day 1, back loads level 1.
		Assert.Equal(1, Application.loadedLevel);

		Host.Load(4);
		Gm.GameDay = 2;
		Host.Run(1.5f);
		Host.SetKey(KeyCode.Escape, true);
		Host.Run(0.3f);
		// On day 2, Escape loads level 2.
		Assert.Equal(2, Application.loadedLevel);
	}

	// ---- ShopController ----

	static readonly string[] costumes = { "darth", "hipster", "horse", "punk" };
	/// <summary>
	/// Array order sets each tool's x at -375 + 150 * i; costumes use -300 + 200 * i.
	/// </summary>
	static readonly string[] tools = { "aura", "coffee", "holy", "key", "magnet", "pill" };

	static void OldShop()
	{
		Common();
		Transform panel = Obj("PanelShop", null, 0f, 0f).transform;
		Button("costumes-button", panel, -300f, 250f);
		Button("tools-button", panel, -100f, 250f);
		Obj("costumes-header", panel, 100f, 250f);
		Obj("tools-header", panel, 100f, 250f);
		Obj("arrow-up", panel, 400f, 100f);
		Obj("arrow-down", panel, 400f, -100f);
		Button("exit-button", panel, -400f, -250f);
		Obj("confirm-panel", panel, 0f, -200f);
		Button("confirm-green-button", panel, -100f, -250f);
		Button("confirm-red-button", panel, 100f, -250f);
		Obj("confirm-cost", panel, 0f, -200f).AddComponent<UILabel>();
		Transform costumesPanel = Obj("PanelCostumes", panel, 0f, 0f).transform;
		Transform sprites = Obj("sprite", costumesPanel, 0f, 0f).transform;
		for (int i = 0; i < costumes.Length; i++)
		{
			Obj(costumes[i] + "-cost", costumesPanel, -300f + 200f * i, -60f).AddComponent<UILabel>();
			foreach (string state in new[] { "buy", "owned", "equipped" })
				Button(costumes[i] + "-costume-" + state, sprites, -300f + 200f * i, 0f);
		}
		Transform toolsPanel = Obj("PanelTools", panel, 0f, 0f).transform;
		for (int i = 0; i < tools.Length; i++)
		{
			Obj(tools[i] + "-cost", toolsPanel, -375f + 150f * i, -60f).AddComponent<UILabel>();
			Button(tools[i] + "-item-buy", toolsPanel, -375f + 150f * i, 0f);
			Button(tools[i] + "-item-owned", toolsPanel, -375f + 150f * i, 0f);
		}
		ShopController s = Obj("Shop", null, 0f, 0f).AddComponent<ShopController>();
		// Costs are set after AddComponent, before the shop runs, so they show in the cost labels.
		s.darthCostumeCost = 100; s.hipsterCostumeCost = 150; s.horseCostumeCost = 200; s.punkCostumeCost = 250;
		s.auraToolCost = 50; s.coffeeToolCost = 20; s.holyToolCost = 60; s.keyToolCost = 30; s.magnetToolCost = 40; s.pillToolCost = 25;
	}

	static void OpenOldShop(int mushrooms)
	{
		Host.Reset();
		PlayerPrefs.SetInt("total-mushrooms", mushrooms);
		Host.Build(OldShop);
		Host.Run(0.9f);
		// At 0.9 s the panel is still off to the right at x 1024; by 1.5 s it is expected at the
		// origin.
		Assert.Equal(1024f, GameObject.Find("PanelShop").transform.localPosition.x, 3);
		Host.Run(0.6f);
	}

	/// <summary>
	/// Relies on GameObject.Find skipping inactive objects, so hidden widgets count as not shown.
	/// </summary>
	static bool Shown(string name) { return GameObject.Find(name) != null; }

	[Fact]
	public void OldShop_BuysACostumeAndATool_AfterConfirming()
	{
		OpenOldShop(500);
		Assert.Equal(Vector3.zero, GameObject.Find("PanelShop").transform.localPosition);
		// The costumes tab opens first: its panel and header are shown, and the button for the
		// open tab is hidden.
		Assert.True(Shown("PanelCostumes") && Shown("tools-button") && Shown("costumes-header"));
		Assert.False(Shown("PanelTools") || Shown("costumes-button"));
		Assert.Equal("100", GameObject.Find("darth-cost").GetComponent<UILabel>().text);

		Tap("darth-costume-buy");
		Assert.True(Shown("confirm-panel"));
		// Buying asks for confirmation first, showing the cost.
		Assert.Equal("100", GameObject.Find("confirm-cost").GetComponent<UILabel>().text);
		Tap("confirm-green-button");
		// 500 - 100 = 400, and the costume is worn at once.
		Assert.Equal(400, Gm.TotalMushrooms);
		Assert.Equal(1, PlayerPrefs.GetInt("darth-owned"));
		Assert.Equal("darth", PlayerPrefs.GetString("active-costume"));
		Assert.True(Shown("darth-costume-equipped"));
		Assert.False(Shown("darth-costume-buy") || Shown("darth-costume-owned") || Shown("confirm-panel"));
		Assert.Equal("400", Bank);

		Tap("tools-button");
		Assert.True(Shown("PanelTools") && Shown("costumes-button"));
		Assert.False(Shown("PanelCostumes"));
		Tap("aura-item-buy");
		Tap("confirm-green-button");
		// 400 - 50 = 350.
		Assert.Equal(350, PlayerPrefs.GetInt("total-mushrooms"));
		Assert.Equal(1, PlayerPrefs.GetInt("aura-owned"));
		Assert.True(Shown("aura-item-owned"));
		Assert.False(Shown("aura-item-buy"));
		Assert.Equal("350", Bank);
		// Tapping an owned tool asks nothing.
		Tap("aura-item-owned");
		Assert.False(Shown("confirm-panel"));
	}

	[Fact]
	public void OldShop_AsksOnlyWhenAffordable_AndRedCancels()
	{
		OpenOldShop(50);
		Tap("darth-costume-buy");
		// Darth costs 100 of 50, so no confirmation opens.
		Assert.False(Shown("confirm-panel"));

		Tap("tools-button");
		Tap("aura-item-buy");
		// Aura costs exactly 50, which is enough to ask.
		Assert.Equal("50", GameObject.Find("confirm-cost").GetComponent<UILabel>().text);
		Tap("confirm-red-button");
		Assert.False(Shown("confirm-panel"));
		// Red cancels without spending or buying.
		Assert.Equal(50, Gm.TotalMushrooms);
		Assert.Equal(0, PlayerPrefs.GetInt("aura-owned"));
		Assert.True(Shown("aura-item-buy"));
	}

	[Fact]
	public void OldShop_OwnedCostumeIsWorn_AndTheWornOneTakenOff()
	{
		Host.Reset();
		PlayerPrefs.SetInt("darth-owned", 1);
		PlayerPrefs.SetInt("punk-owned", 1);
		PlayerPrefs.SetString("active-costume", "punk");
		Host.Build(OldShop);
		Host.Run(1.5f);
		// Button states are taken from PlayerPrefs at build: worn, owned and unowned.
		Assert.True(Shown("punk-costume-equipped") && Shown("darth-costume-owned") && Shown("horse-costume-buy"));

		Tap("darth-costume-owned");
		Assert.Equal("darth", PlayerPrefs.GetString("active-costume"));
		Assert.True(Shown("darth-costume-equipped") && Shown("punk-costume-owned"));
		Assert.False(Shown("darth-costume-owned") || Shown("punk-costume-equipped"));

		// Tapping the worn costume takes it off, leaving "original".
		Tap("darth-costume-equipped");
		Assert.Equal("original", PlayerPrefs.GetString("active-costume"));
		Assert.True(Shown("darth-costume-owned") && Shown("punk-costume-owned"));
		Assert.False(Shown("darth-costume-equipped") || Shown("horse-costume-owned"));
	}

	[Fact]
	public void OldShop_Exit_LoadsTheMenuOnDayOneAndThePlatformLevelLater()
	{
		OpenOldShop(0);
		Host.SetLevel(4, OldShop);
		Tap("exit-button");
		Host.Run(0.6f);
		// On day 1 exit loads the menu; on day 2 it loads the platform level.
		Assert.Equal(1, Application.loadedLevel);

		Host.Load(4);
		Gm.GameDay = 2;
		Host.Run(1.5f);
		Tap("exit-button");
		Host.Run(0.6f);
		Assert.Equal(2, Application.loadedLevel);
	}
}
