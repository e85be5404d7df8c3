/*
 * Tests a platform level's enemies, hazards, vault and companion by building named object trees,
 * then sending trigger and collision messages and asserting on the hero's z, spawned clones,
 * mission counters and component state. Level must run after Host.Reset: it replaces the shared
 * statics (roots, gm, hero, phys, dice) that every helper reads. O and P both resolve top-level
 * names through roots, so a prefab made by P is found by later O calls. Dice is swapped into
 * UnityEngine.Random after the build, so each test picks the vault's draw and every other range
 * returns its minimum.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PlatformEnemiesTests
{
	// Random.Range(0, 101) gives roll (the vault's draw); any other Range gives its minimum.
	class Dice : System.Random
	{
		/// <summary>
		/// The value handed back for the vault's draw; a test sets it just before the tap that
		/// opens the vault.
		/// </summary>
		public int roll;
		/// <summary>
		/// Every other range returns its lower bound, e.g. Range(3, 7) gives 3, so no other random
		/// choice varies between runs.
		/// </summary>
		public override int Next(int min, int max) { return max == 101 ? roll : min; }
	}

	/// <summary>
	/// Top-level name to object; lookups go through this map rather than GameObject.Find, so a
	/// prefab root "gnome" is never confused with its "gnome(Clone)" instances.
	/// </summary>
	static Dictionary<string, GameObject> roots;
	static GameManager gm;
	static PlatformCharacter hero;
	/// <summary>
	/// The hero's capsule collider, passed to enemies' and hazards' handlers to stand for the hero.
	/// </summary>
	static Collider phys;
	static Dice dice;

	// The object at path ('/' for children, made if missing; a root from P is a prefab), with these components.
	static GameObject O(string path, params Type[] comps)
	{
		GameObject g = null;
		// The first segment is looked up in roots and later ones with Transform.Find under the
		// previous object, so "a/b/c" with nothing present makes a, then b under a, then c under
		// b.
		foreach (string n in path.Split('/'))
		{
			Transform t = g == null ? (roots.ContainsKey(n) ? roots[n].transform : null) : g.transform.Find(n);
			if (t == null)
			{
				GameObject c = new GameObject(n);
				// A new top-level object is recorded so later calls reuse it; a deeper one is
				// parented to the object found so far.
				if (g == null) roots[n] = c; else c.transform.parent = g.transform;
				t = c.transform;
			}
			g = t.gameObject;
		}
		// AddComponent<T> is invoked through reflection for each given Type on every call, so
		// callers name components only on the call that first makes the path.
		foreach (Type c in comps) typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(c).Invoke(g, null);
		return g;
	}

	static GameObject P(string path, params Type[] comps)
	{
		// Only the first segment comes from Host.Prefab; once it is in roots, O builds any deeper
		// segments under it like ordinary children.
		string root = path.Split('/')[0];
		if (!roots.ContainsKey(root)) roots[root] = Host.Prefab(root);
		return O(path, comps);
	}

	/// <summary>
	/// Adds nothing, so the path must already carry a T.
	/// </summary>
	static T C<T>(string path) { return O(path).GetComponent<T>(); }

	/// <summary>
	/// z is always 0; every position in the level is given by x and y.
	/// </summary>
	static GameObject At(GameObject g, float x, float y, int layer = 0)
	{
		g.transform.position = new Vector3(x, y, 0);
		g.layer = layer;
		return g;
	}

	// The platform level's hero with its HUD, camera and ground, as the scene holds them; the missions given
	// fill the three slots; extra adds the test's own objects to the level.
	static void Level(int[] missions, Action extra)
	{
		// A new map on each call, so the second Level in one test rebuilds every object instead of
		// reusing the first level's.
		roots = new Dictionary<string, GameObject>();
		for (int i = 0; i < 3; i++)
			PlayerPrefs.SetInt("mission-" + i + "-item", Array.FindIndex(Mission.MissionList, m => m.mission.missionID == missions[i]));
		// Objects are made only inside the Build callback; extra runs last so its objects can use
		// the hero, coin and mushroom made before it.
		Host.Build(() =>
		{
			gm = O("GameManager", typeof(GameManager)).GetComponent<GameManager>();
			O("UI Controller", typeof(PlatformUIController));
			O("Controller", typeof(PlatformController));
			At(O("Camera", typeof(Camera)), 1000, 0).transform.position += Vector3.back * 10;
			At(O("key-button", typeof(BoxCollider)), 1000, 0);
			O("Main Camera", typeof(Camera), typeof(PlatformCameraControl), typeof(CameraShake), typeof(AudioSource));
			O("vignette", typeof(UIWidget));
			O("Music", typeof(Music), typeof(AudioSource));
			O("WhiteScreen", typeof(WhiteScreen), typeof(Renderer));
			O("Loading", typeof(GUITexture));
			O("temp-mission/temp-particle", typeof(ParticleSystem));
			O("temp-mission", typeof(AudioSource));
			O("pause-icon", typeof(UISprite));
			foreach (string n in "Snowing _statics Tunnel PopUp PanelLost pause-button home-button shop-button shroom-icon coffee-button pill-button Retry Continue".Split(' ')) O(n);
			foreach (string n in "temp-mission-text day-text day-animation shroom-text shop-text continue-cost".Split(' ')) O(n, typeof(UILabel));
			foreach (string n in "left-arrow right-arrow jump-button".Split(' ')) O(n, typeof(UIWidget));
			for (int i = 1; i <= 3; i++)
				foreach (string n in "text tmp-count count bg".Split(' ')) O("missions/mission-" + i + "-holder/" + n, n == "bg" ? typeof(UISprite) : typeof(UILabel));
			PlatformLevelArranger la = O("LevelArranger", typeof(PlatformLevelArranger)).GetComponent<PlatformLevelArranger>();
			la.isTut = true;
			la.forrestAmbiance = P("ambiance");
			la.cam = C<PlatformCameraControl>("Main Camera");
			// Ground on layer 16, 100 wide and 1 tall; centred at y -0.5, so with the collider
			// centred on its object its top is at y 0.
			O("ground", typeof(BoxCollider)).layer = 16;
			O("ground").GetComponent<BoxCollider>().size = new Vector3(100, 1, 4);
			O("ground").transform.position = Vector3.down * 0.5f;

			// Hero root at (0, 1) on layer 12, one unit above the ground's top; its trigger and
			// physical collider get the same place and layer.
			GameObject h = At(O("Char(Clone)", typeof(Rigidbody)), 0, 1, 12);
			foreach (string n in "tears Goblin/Fukko_Hip_Control kafa bar".Split(' ')) O("Char(Clone)/" + n);
			foreach (string n in "walk trip pain jump doubleJump fall coffee fallDown death vault".Split(' ')) O("Char(Clone)/" + n + "Sound", typeof(AudioSource));
			O("Char(Clone)/Goblin/Fukko_Root_Control/Blood", typeof(ParticleSystem));
			O("Char(Clone)/Goblin", typeof(Animation));
			At(O("Char(Clone)/trig", typeof(SphereCollider)), 0, 1, 12);
			phys = At(O("Char(Clone)/Physical Collider", typeof(CapsuleCollider)), 0, 1, 12).collider;
			// The hero root and its physical collider both carry the "char" tag.
			phys.gameObject.tag = h.tag = "char";
			// PlatformCharacter is added once all its child objects exist; the fields after it are
			// then set directly.
			hero = h.AddComponent<PlatformCharacter>();
			hero.mantarBar = O("Char(Clone)/bar", typeof(Renderer)).renderer;
			hero.kafaAnim = O("Char(Clone)/kafa", typeof(Animation)).animation;
			hero.kafaMat = new Material();
			hero.kafaTextures = new Texture[8];
			// coin and mushroom are the prefabs whose instances the tests count as "coin(Clone)"
			// and "mushroom(Clone)".
			hero.coinRigid = P("coin", typeof(Rigidbody));
			P("mushroom", typeof(Rigidbody));
			extra();
		});
		dice = new Dice();
		// Replaces UnityEngine.Random's private static rng after the build, so every later draw
		// goes through Dice.Next.
		typeof(UnityEngine.Random).GetField("rng", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, dice);
	}

	// Counts the objects of that name in the scene (renaming each one found).
	static int Count(string name)
	{
		int n = 0;
		// Each match is renamed "counted" so the next Find moves on; the loop stops when none is
		// left. A later Count of the same name sees only objects made since, e.g. the second 2
		// coins counted after the barrel hit are new ones.
		for (GameObject g; (g = GameObject.Find(name)) != null; n++) g.name = "counted";
		return n;
	}

	// A gnome prefab as the level's pieces hold it: walking capsule, animated body with its hit trigger, ragdoll
	// root bone and skin; it drops three mushrooms.
	static T Gnome<T>(string name, string bone, string hitTag) where T : Component
	{
		// Components go on the prefab root, so each Spawn copy carries them.
		GameObject g = P(name, typeof(Rigidbody), typeof(AudioSource), typeof(T));
		P(name + "/gnome_body", typeof(Animation));
		P(name + "/gnome_body/" + bone, typeof(Rigidbody), typeof(BoxCollider));
		P(name + "/gnome_body/hit", typeof(BoxCollider)).tag = hitTag;
		P(name + "/gnome_body/Plane05", typeof(Renderer));
		P(name + "/Capsule", typeof(CapsuleCollider));
		// Every collider in the gnome, including bone, hit and Capsule, goes on layer 13.
		foreach (Collider c in g.GetComponentsInChildren<Collider>()) c.gameObject.layer = 13;
		// Set through reflection because T is one of three gnome classes; each needs public
		// mushroomCount and mushroom fields.
		typeof(T).GetField("mushroomCount").SetValue(g.GetComponent<T>(), 3);
		typeof(T).GetField("mushroom").SetValue(g.GetComponent<T>(), O("mushroom"));
		return g.GetComponent<T>();
	}

	/// <summary>
	/// Ragdoll root bone of the melee and ranged gnomes; the flying gnome passes its own bone path.
	/// </summary>
	const string Root = "Root_Gizmo/Circle04/Circle01/gnome_root";

	static GameObject MeleeGnome()
	{
		return Gnome<PlatformGnomeMelee>("gnome", Root, "platformGnome").gameObject;
	}

	static GameObject Spawn(GameObject prefab, float x, float y = 0.5f)
	{
		// Default y 0.5 puts the spawn half a unit above the ground's top.
		return (GameObject)UnityEngine.Object.Instantiate(prefab, new Vector3(x, y, 0), Quaternion.identity);
	}

	/// <summary>
	/// Calls the hero's OnTriggerEnter with the collider on the given component's object, as if the
	/// hero's trigger had met it.
	/// </summary>
	static void Hit(Component by) { hero.gameObject.SendMessage("OnTriggerEnter", by.collider); }

	// A key picked up, then the HUD's key button tapped, as the player uses it.
	static void Key()
	{
		GameObject key = new GameObject("key");
		key.tag = "platformKey";
		Hit(key.AddComponent<BoxCollider>());
		// The same tap position is used wherever the key button is pressed; the 0.1 s run follows
		// before anything is asserted.
		Host.Tap(new Vector3(480, 320, 0));
		Host.Run(0.1f);
	}

	static Collision Stomp(GameObject enemy, float vy)
	{
		// One contact on the enemy's first collider at the enemy's position, normal up, with
		// relative velocity (0, vy, 0); the stomp test shows -5 does not kill and -5.5 does.
		return Host.Collision(phys, new Vector3(0, vy, 0), Host.Contact(enemy.GetComponentsInChildren<Collider>()[0], phys, enemy.transform.position, Vector3.up));
	}

	[Fact]
	public void Level_HeroIsHitByGnomeAndBarrel_StompsTheGnome_AndOpensTheVaultWithTheKey()
	{
		Host.Reset();
		// Slots hold IDs 11, 12 and 4; slot 2 is done by the stomp, slot 1 counts on entering the
		// vault and slot 0 is done once it opens.
		Level(new[] { 11, 12, 4 }, () =>
		{
			PlayerPrefs.SetInt("key-owned", 1); // a key from the shop
			PlatformEnabler en = O("Enabler", typeof(PlatformEnabler)).GetComponent<PlatformEnabler>();
			en.prevNode = O("piece").transform;
			foreach (string n in "_start _end _Enemy_Meelee _vault_point".Split(' ')) O("piece/" + n, typeof(BoxCollider), typeof(Renderer));
			// The spawn marker sits 1.2 left of the hero; half a second later its gnome clone is
			// attacking and the marker's renderer is off.
			At(O("piece/_Enemy_Meelee"), -1.2f, 0.5f);
			At(O("piece/_vault_point"), 20, 0.7f);
			en.gnomeMelee = MeleeGnome();
			en.vault = P("vault", typeof(BoxCollider), typeof(PlatformVault));
			foreach (string n in "pills coffee dream_catcher coinPack".Split(' ')) P("vault/" + n);
			P("vault/vault_door", typeof(Animation));
			P("barrel", typeof(Rigidbody), typeof(BoxCollider), typeof(AudioSource), typeof(PlatformBarrel));
			P("barrel/piece", typeof(Rigidbody), typeof(BoxCollider));
			P("barrel/hit", typeof(SphereCollider)).tag = "barrel";
			// Dropper at x 10 aiming left; its barrel clone is expected to move at (-15, 0, 0).
			PlatformDropBarrel d = At(O("dropper", typeof(PlatformDropBarrel)), 10, 0).GetComponent<PlatformDropBarrel>();
			d.barrel = O("barrel");
			d.dropDirection = Vector3.left;
		});
		Host.Run(0.5f);
		GameObject gnome = GameObject.Find("gnome(Clone)");
		Assert.True(gnome.GetComponent<PlatformGnomeMelee>().attacking);
		Assert.False(O("piece/_Enemy_Meelee").renderer.enabled);

		float z = hero.z;
		Hit(gnome.transform.Find("gnome_body/hit"));
		Host.Run(0.3f);
		// The gnome's hit costs about 3 of hero.z and spills 2 coins.
		Assert.InRange(z - hero.z, 3f, 3.1f);
		Assert.Equal(2, Count("coin(Clone)"));

		GameObject barrel = GameObject.Find("barrel(Clone)");
		Assert.Equal(new Vector3(-15, 0, 0), barrel.rigidbody.velocity);
		z = hero.z;
		Hit(barrel.transform.Find("hit"));
		// The barrel costs about 1 and 2 more coins, and the barrel itself is gone within 0.6 s of
		// touching the hero.
		barrel.SendMessage("OnCollisionEnter", Host.Collision(phys, Vector3.left));
		Host.Run(0.6f);
		Assert.InRange(z - hero.z, 1f, 1.1f);
		Assert.Equal(2, Count("coin(Clone)"));
		Assert.True(barrel == null);

		// A -8 stomp kills: the hero bounces up at 24 and the 3 mushrooms set by Gnome drop.
		gnome.SendMessage("OnCollisionEnter", Stomp(gnome, -8));
		Host.Run(0.5f);
		Assert.Equal(24f, hero.rigidbody.velocity.y);
		Assert.Equal(3, Count("mushroom(Clone)"));
		Assert.Equal(1, gm.activeMissionsDone[2]);

		GameObject vault = GameObject.Find("vault(Clone)");
		vault.SendMessage("OnTriggerEnter", phys);
		Assert.Equal(1, gm.activeMissions[1].temp);
		// Roll 10 falls in the pill band shown by the vault test's table.
		dice.roll = 10;
		Host.Tap(new Vector3(480, 320, 0));
		Host.Run(0.1f);
		Assert.Equal(1, gm.activeMissionsDone[0]);
		// The key is spent and its button hidden, while the pill button shows.
		Assert.False(gm.CheckKey());
		Assert.False(O("key-button").active);
		Assert.True(gm.CheckPill());
		Assert.True(O("pill-button").active);
		Assert.True(vault.transform.Find("vault_door").animation.IsPlaying("vault_open"));
	}

	[Fact]
	public void Stomp_KillsOnlyBelowMinusFive_ElseTheGnomeHitsTheHero()
	{
		Host.Reset();
		GameObject melee = null, ranged = null, flying = null;
		Level(new[] { 4, 5, 6 }, () =>
		{
			melee = Spawn(MeleeGnome(), -1.2f);
			ranged = Spawn(Gnome<PlatformGnomeRanged>("ranged", Root, "Untagged").gameObject, -30);
			flying = Spawn(Gnome<PlatformGnomeFlying>("flying", "FGnome_Controller_ROOT/FGnome_Controller_Belly/FGnome_RootBone", "platformGnomeFlying").gameObject, 30, 3);
		});
		Host.Run(0.3f);
		float z = hero.z;
		// A -5 stomp does not kill; the gnome's hit right after still costs 3 and gives no bounce.
		melee.SendMessage("OnCollisionEnter", Stomp(melee, -5));
		Hit(melee.transform.Find("gnome_body/hit"));
		Host.Run(0.3f);
		Assert.Equal(0, gm.activeMissions[0].temp);
		Assert.InRange(z - hero.z, 3f, 3.1f);
		Assert.Equal(0f, hero.rigidbody.velocity.y);

		// -5.5 kills: bounce 24, slot 0 done, ragdoll bone collider on and walking Capsule off.
		melee.SendMessage("OnCollisionEnter", Stomp(melee, -5.5f));
		Assert.Equal(24f, hero.rigidbody.velocity.y);
		Assert.Equal(1, gm.activeMissionsDone[0]);
		Assert.True(melee.transform.Find("gnome_body/" + Root).collider.enabled);
		Assert.False(melee.transform.Find("Capsule").collider.enabled);

		// The ranged gnome's kill counts in slot 1.
		ranged.SendMessage("OnCollisionEnter", Stomp(ranged, -6));
		Assert.Equal(1, gm.activeMissions[1].temp);

		// The flying gnome is judged by the hero's velocity at its trigger, not by a collision: -5
		// leaves slot 2 at 0, -6 kills.
		hero.rigidbody.velocity = new Vector3(0, -5, 0);
		flying.SendMessage("OnTriggerEnter", phys);
		Assert.Equal(0, gm.activeMissions[2].temp);
		hero.rigidbody.velocity = new Vector3(0, -6, 0);
		flying.SendMessage("OnTriggerEnter", phys);
		Host.Run(0.3f);
		Assert.Equal(1, gm.activeMissions[2].temp);
		Assert.Equal(24f, hero.rigidbody.velocity.y);
		// Nine mushrooms are three kills at 3 each.
		Assert.Equal(9, Count("mushroom(Clone)"));
	}

	[Fact]
	public void Hits_GiveTheHeroHalfASecondOfImmunity_AndTheAxeCountsMission19()
	{
		Host.Reset();
		GameObject melee = null;
		Level(new[] { 19, 0, 2 }, () =>
		{
			PlatformGnomeRanged r = Gnome<PlatformGnomeRanged>("ranged", Root, "Untagged");
			// Right-hand bone chain under the ranged gnome's root bone.
			P("ranged/gnome_body/" + Root + "/gnome_Spine_1/gnome_spine_2/gnome_upper_arm_R/gnome_lower_arm_R/gnome_hand_R");
			r.axe = P("axe", typeof(Rigidbody), typeof(BoxCollider), typeof(RemoveForAxe));
			r.axe.tag = "platformGnomeAxe";
			r.axe.layer = 15;
			Spawn(r.gameObject, -4);
			melee = Spawn(MeleeGnome(), -1.2f);
		});
		Host.Run(1f);
		GameObject axe = GameObject.Find("axe(Clone)");
		// After one second the thrown axe clone moves at (10, 0, 0) with its collider on.
		Assert.Equal(new Vector3(10, 0, 0), axe.rigidbody.velocity);
		Assert.True(axe.collider.enabled);
		float z = hero.z;
		Hit(axe.transform);
		// Axe and gnome hit in the same moment cost only about 2 together, so the second is not
		// counted; the axe counts slot 0 (ID 19) and is destroyed.
		Hit(melee.transform.Find("gnome_body/hit"));
		Host.Run(0.4f);
		Assert.InRange(z - hero.z, 2f, 2.1f);
		Assert.Equal(1, gm.activeMissions[0].temp);
		Assert.True(axe == null);
		Host.Run(0.2f);
		Hit(melee.transform.Find("gnome_body/hit"));
		Host.Run(0.2f);
		// 0.6 s after the first hits the gnome's hit counts again for 3 more, 5 in all, and the 4
		// coins are 2 per counted hit.
		Assert.InRange(z - hero.z, 5f, 5.1f);
		Assert.Equal(4, Count("coin(Clone)"));
	}

	[Fact]
	public void Bodies_FadeAway_UnlessMission21KeepsThemForThePit()
	{
		Host.Reset();
		GameObject gnome = null, flying = null;
		Level(new[] { 0, 2, 4 }, () =>
		{
			gnome = Spawn(MeleeGnome(), -1.2f);
			flying = Spawn(Gnome<PlatformGnomeFlying>("flying", "FGnome_Controller_ROOT/FGnome_Controller_Belly/FGnome_RootBone", "platformGnomeFlying").gameObject, 30, 3);
		});
		// Neither body is kept with no ID 21 in the slots: the melee gnome's skin is fully faded
		// at 5.3 s and the gnome is gone by 5.8 s, the flying one by 6.1 s.
		Host.Frame();
		gnome.SendMessage("OnCollisionEnter", Stomp(gnome, -8));
		hero.rigidbody.velocity = new Vector3(0, -6, 0);
		flying.SendMessage("OnTriggerEnter", phys);
		Host.Run(5.3f);
		Assert.Equal(0f, gnome.transform.Find("gnome_body/Plane05").renderer.material.color.a);
		Host.Run(0.5f);
		Assert.True(gnome == null);
		Host.Run(0.3f);
		Assert.True(flying == null);

		Host.Reset();
		// With ID 21 in slot 0 the body is still there after 7 s, its bone collider on; the pit's
		// trigger on that bone removes the gnome and counts slot 0.
		Level(new[] { 21, 2, 4 }, () =>
		{
			gnome = Spawn(MeleeGnome(), -1.2f);
			O("pit", typeof(BoxCollider), typeof(PlatformHell)).GetComponent<Collider>().isTrigger = true;
		});
		Host.Frame();
		gnome.SendMessage("OnCollisionEnter", Stomp(gnome, -8));
		Host.Run(7f);
		Collider bone = gnome.transform.Find("gnome_body/" + Root).collider;
		Assert.True(bone.enabled);
		O("pit").SendMessage("OnTriggerEnter", bone);
		Host.Frame();
		Assert.True(gnome == null);
		Assert.Equal(1, gm.activeMissions[0].temp);
	}

	[Fact]
	public void Vault_GivesPillsCoffeeOrMushroomsByItsRoll_AndNothingUnlessTheHeroIsInIt()
	{
		Host.Reset();
		PlatformVault vault = null;
		Level(new[] { 11, 12, 0 }, () =>
		{
			vault = O("vault", typeof(BoxCollider), typeof(PlatformVault)).GetComponent<PlatformVault>();
			foreach (string n in "pills coffee dream_catcher coinPack".Split(' ')) O("vault/" + n);
			O("vault/vault_door", typeof(Animation));
		});
		Host.Frame();
		// Outside the vault a used key stays, nothing is counted and the door stays shut.
		Key();
		Assert.True(gm.CheckKey());
		Assert.Equal(0, gm.activeMissions[0].temp);
		Assert.False(O("vault/vault_door").animation.IsPlaying("vault_open"));

		vault.gameObject.SendMessage("OnTriggerEnter", phys);
		// Each pair is a roll and the expected gain: pill at 0 and 19, coffee at 30 and 49, 1000
		// mushrooms at 70 and 89, nothing at 20, 50, 90 and 100.
		foreach (int[] r in new[] { new[] { 0, 'P' }, new[] { 19, 'P' }, new[] { 20, '-' }, new[] { 30, 'C' }, new[] { 49, 'C' },
			new[] { 50, '-' }, new[] { 70, 'M' }, new[] { 89, 'M' }, new[] { 90, '-' }, new[] { 100, '-' } })
		{
			dice.roll = r[0];
			// Pill and coffee are used up first, so CheckPill and CheckCoffee report only this
			// round's gain.
			gm.PillUsed(); gm.CoffeeUsed();
			int mushrooms = gm.TotalMushrooms;
			// Each round picks up a new key and taps its button.
			Key();
			char got = gm.CheckPill() ? 'P' : gm.CheckCoffee() ? 'C' : gm.TotalMushrooms == mushrooms + 1000 ? 'M' : '-';
			Assert.Equal((char)r[1], got);
		}
		// Ten openings leave slot 0 at 1 done and slot 1 at 1.
		Assert.Equal(1, gm.activeMissionsDone[0]);
		Assert.Equal(1, gm.activeMissions[1].temp);

		// Leaving clears activeVault; a pill roll then gives nothing and the key is kept.
		vault.gameObject.SendMessage("OnTriggerExit", phys);
		Assert.Null(hero.activeVault);
		dice.roll = 10;
		Key();
		Assert.False(gm.CheckPill());
		Assert.True(gm.CheckKey());
	}

	[Fact]
	public void Canon_FiresTwoMissilesEachPeriodWhileTheHeroIsInRange_AndStopsWhenHeLeaves()
	{
		Host.Reset();
		PlatformCanon canon = null;
		Level(new[] { 0, 2, 4 }, () =>
		{
			canon = At(O("cannon", typeof(BoxCollider), typeof(AudioSource), typeof(PlatformCanon)), 8, 0).GetComponent<PlatformCanon>();
			canon.missile = P("missile", typeof(Rigidbody), typeof(SphereCollider), typeof(RemoveForCannonBall));
			// Period of 2; after entry the first pair appears between 0.9 and 1.1 s, at (8, 1, 0),
			// one above the cannon's (8, 0).
			canon.missileFrequency = 2;
		});
		Host.Run(3f);
		canon.gameObject.SendMessage("OnTriggerEnter", phys);
		Host.Run(0.9f);
		Assert.Equal(0, Count("missile(Clone)"));
		Host.Run(0.2f);
		GameObject m = GameObject.Find("missile(Clone)");
		Assert.Equal(new Vector3(8, 1, 0), m.transform.position);
		Assert.Equal(2, Count("missile(Clone)"));
		Host.Run(2f);
		// Count renamed the first pair, so these 2 are the next pair, one period later.
		Assert.Equal(2, Count("missile(Clone)"));
		canon.gameObject.SendMessage("OnTriggerExit", phys);
		// Five seconds out of range make no new missile.
		Host.Run(5f);
		Assert.Equal(0, Count("missile(Clone)"));

		canon.gameObject.SendMessage("OnTriggerEnter", phys);
		Host.Run(1.1f);
		Assert.Equal(2, Count("missile(Clone)"));
		canon.gameObject.SendMessage("OnTriggerExit", phys);
		// Leaving and re-entering at once: no pair within 1.5 s, then a pair by 2.1 s.
		canon.gameObject.SendMessage("OnTriggerEnter", phys);
		Host.Run(1.5f);
		Assert.Equal(0, Count("missile(Clone)"));
		Host.Run(0.6f);
		Assert.Equal(2, Count("missile(Clone)"));
	}

	[Fact]
	public void Hazards_SpikesHurt_FragileFallsAfterSixTenths_SlidingCarriesTheHero()
	{
		Host.Reset();
		GameObject frag = null, slide = null;
		Level(new[] { 0, 2, 4 }, () =>
		{
			O("spikes", typeof(BoxCollider), typeof(Spikes));
			frag = O("fragile", typeof(Animation), typeof(Rigidbody), typeof(BoxCollider), typeof(FragilePlatform));
			frag.rigidbody.isKinematic = true;
			O("slider/Start");
			At(O("slider/End"), 4, 0);
			slide = O("slider/platform", typeof(BoxCollider), typeof(SlidingPlatform));
		});
		Host.Frame();
		float z = hero.z;
		O("spikes").SendMessage("OnTriggerEnter", phys);
		frag.SendMessage("OnCollisionEnter", Host.Collision(phys, Vector3.down));
		Host.Run(0.5f);
		// Spikes and the fragile platform in the same moment cost about 2 and 2 coins.
		Assert.InRange(z - hero.z, 2f, 2.1f);
		Assert.Equal(2, Count("coin(Clone)"));
		Assert.True(frag.animation.IsPlaying("Fragile"));
		// The fragile platform plays "Fragile" and stays kinematic at 0.5 s, then is falling by
		// 0.7 s.
		Assert.True(frag.rigidbody.isKinematic);
		Host.Run(0.2f);
		Assert.False(frag.rigidbody.isKinematic);

		slide.SendMessage("OnCollisionEnter", Host.Collision(phys, Vector3.down));
		// Landing parents the hero to the slider; 0.2 s later he is 0.8 further right, 4 units a
		// second.
		Assert.Equal(slide.transform, hero.transform.parent);
		float x = hero.transform.position.x;
		Host.Run(0.2f);
		Assert.Equal(x + 0.8f, hero.transform.position.x, 3);
		slide.SendMessage("OnCollisionExit", Host.Collision(phys, Vector3.down));
		Assert.Null(hero.transform.parent);
		// Leaving clears the hero's parent while his physical collider stays his child.
		Assert.Equal(hero.transform, phys.transform.parent);
	}

	[Fact]
	public void Yeti_WalksSeesAndRunsAtTheHero_HitsForThreeOnlyInItsSwing_AndItsStompCountsMission7()
	{
		Host.Reset();
		GameObject yeti = null;
		Level(new[] { 7, 0, 2 }, () =>
		{
			PlatformYeti y = P("yeti", typeof(Rigidbody), typeof(PlatformYeti)).GetComponent<PlatformYeti>();
			P("yeti/Yeti_body", typeof(Animation));
			P("yeti/Yeti_body/Bip02", typeof(Rigidbody), typeof(BoxCollider));
			P("yeti/Yeti_body/eye", typeof(BoxCollider)).tag = "platformYeti";
			P("yeti/Yeti_Physic", typeof(CapsuleCollider));
			foreach (string n in "attackSound deathSound seeSound".Split(' ')) P("yeti/" + n, typeof(AudioSource));
			foreach (Collider c in y.GetComponentsInChildren<Collider>()) c.gameObject.layer = 13;
			y.walkSpeed = 1; y.runSpeed = 4; y.mushroomCount = 2; y.mushroom = O("mushroom");
			yeti = Spawn(y.gameObject, -20, 1);
		});
		Transform eye = yeti.transform.Find("Yeti_body/eye");
		Host.Run(0.3f);
		// At x -20 it walks right at walkSpeed 1; moved to -6, it sees the hero, plays seeSound
		// and runs at 4.
		Assert.Equal(Vector3.right, yeti.rigidbody.velocity);
		yeti.transform.position = new Vector3(-6, 1, 0);
		Host.Run(0.5f);
		Assert.Equal(new Vector3(4, 0, 0), yeti.rigidbody.velocity);
		Assert.True(yeti.transform.Find("seeSound").audio.isPlaying);
		float z = hero.z;
		Hit(eye);
		yeti.transform.position = new Vector3(-1.2f, 1, 0);
		Host.Run(0.6f);
		// An eye hit before its swing costs nothing; at -1.2 it stops and attacks, and an eye hit
		// then costs 3 and 3 coins.
		Assert.InRange(z - hero.z, 0f, 0.1f);
		Assert.True(yeti.GetComponent<PlatformYeti>().attacking);
		Assert.Equal(Vector3.zero, yeti.rigidbody.velocity);
		z = hero.z;
		Hit(eye);
		Host.Run(0.3f);
		Assert.InRange(z - hero.z, 3f, 3.1f);
		Assert.Equal(3, Count("coin(Clone)"));

		// Nothing calls its die(companion): only the stomp kills a yeti.
		yeti.SendMessage("OnCollisionEnter", Stomp(yeti, -8));
		Host.Run(0.3f);
		// The stomp counts slot 0 (ID 7), drops mushroomCount 2 mushrooms and turns off
		// Yeti_Physic.
		Assert.Equal(1, gm.activeMissions[0].temp);
		Assert.Equal(2, Count("mushroom(Clone)"));
		Assert.False(yeti.transform.Find("Yeti_Physic").collider.enabled);
	}

	[Fact]
	public void Companion_WakesOnTheHero_FliesAtAGnomeItSeesOnce_KillsIt_AndEnemyDownSendsItBack()
	{
		Host.Reset();
		GameObject ass = null, gnome = null, ranged = null;
		Level(new[] { 4, 0, 2 }, () =>
		{
			PlatformAss a = P("ass", typeof(Rigidbody), typeof(CapsuleCollider), typeof(PlatformAss)).GetComponent<PlatformAss>();
			a.flySpeed = 1;
			P("ass/Flyng_ass", typeof(Animation));
			P("ass/hitter", typeof(SphereCollider)).tag = "ass";
			ass = Spawn(a.gameObject, 3, 2);
			MeleeGnome();
			P("gnome/awake", typeof(BoxCollider)).tag = "platformEnemy";
			P("gnome/Blood", typeof(ParticleSystem));
			gnome = Spawn(O("gnome"), 20);
			ranged = Spawn(Gnome<PlatformGnomeRanged>("ranged", Root, "Untagged").gameObject, -20);
		});
		Animation anim = ass.transform.Find("Flyng_ass").animation;
		Collider awake = gnome.transform.Find("awake").collider;
		Host.Frame();
		// Until the hero's collider reaches it the companion plays idle and stays still.
		Assert.True(anim.IsPlaying("idle"));
		Assert.Equal(Vector3.zero, ass.rigidbody.velocity);
		ass.SendMessage("OnTriggerEnter", phys);
		Host.Frame();
		Vector3 follow = hero.transform.position - ass.transform.position - hero.direction + Vector3.up;
		// Following, its velocity is hero position minus its own, minus hero.direction, plus one
		// up; it plays fly and its capsule height becomes 12.
		Assert.Equal(follow, ass.rigidbody.velocity);
		Assert.True(anim.IsPlaying("fly"));
		Assert.Equal(12f, ass.GetComponent<CapsuleCollider>().height);

		ass.SendMessage("OnTriggerEnter", awake);
		Host.Frame();
		// On the gnome's "awake" trigger it heads straight for the gnome at speed 10.
		Assert.Equal((gnome.transform.position - ass.transform.position).normalized * 10, ass.rigidbody.velocity);
		gnome.SendMessage("OnTriggerEnter", ass.transform.Find("hitter").collider);
		// Its hitter kills the gnome: slot 0 done, Blood playing, walking Capsule off.
		Assert.Equal(1, gm.activeMissionsDone[0]);
		Assert.True(gnome.transform.Find("Blood").particleSystem.isPlaying);
		Assert.False(gnome.transform.Find("Capsule").collider.enabled);
		ass.SendMessage("OnTriggerEnter", awake);
		Host.Frame();
		// The same gnome's trigger again sends it back to following.
		Assert.Equal(follow, ass.rigidbody.velocity);

		// Its kills are knocked away from it, sideways.
		ranged.SendMessage("OnTriggerEnter", ass.transform.Find("hitter").collider);
		// The gnome at x 20 is knocked right faster than 40, the ranged one at -20 left faster
		// than 40.
		Assert.True(gnome.transform.Find("gnome_body/" + Root).rigidbody.velocity.x > 40);
		Assert.True(ranged.transform.Find("gnome_body/" + Root).rigidbody.velocity.x < -40);
	}

	[Fact]
	public void Breakables_CrateOnAHardVerticalHit_VaseMushroomsTurnCoins_RollerTurnsAtEachEnd_ZoomPoint()
	{
		Host.Reset();
		GameObject crate = null, vase = null, zoom = null;
		PlatformRoller roller = null;
		Level(new[] { 0, 2, 4 }, () =>
		{
			O("mushroom").tag = "coin";
			crate = O("crate", typeof(Rigidbody), typeof(BoxCollider), typeof(AudioSource), typeof(PlatformCrate));
			vase = O("vase", typeof(BoxCollider), typeof(AudioSource), typeof(Vazo));
			foreach (GameObject g in new[] { crate, vase }) O(g.name + "/piece", typeof(Rigidbody), typeof(BoxCollider));
			crate.GetComponent<PlatformCrate>().mushroom = vase.GetComponent<Vazo>().mushroom = O("mushroom");
			crate.GetComponent<PlatformCrate>().mushroomCount = vase.GetComponent<Vazo>().mushroomCount = 2;
			roller = At(O("roller", typeof(PlatformRoller)), 0, 3).GetComponent<PlatformRoller>();
			roller.speed = 5;
			At(O("roller/A"), 10, 3);
			At(O("roller/B"), 14, 3);
			O("roller/carBody");
			zoom = O("zoom", typeof(Renderer), typeof(BoxCollider), typeof(PlatformZoomPoint));
		});
		Host.Frame();
		Rigidbody piece = crate.transform.Find("piece").rigidbody;
		// A (-20, -10) hit leaves the crate whole, its piece kinematic with the collider off.
		crate.SendMessage("OnCollisionEnter", Host.Collision(phys, new Vector3(-20, -10, 0)));
		Assert.True(piece.isKinematic);
		Assert.False(piece.collider.enabled);
		crate.SendMessage("OnCollisionEnter", Host.Collision(phys, new Vector3(0, 11, 0)));
		// A (0, 11) hit breaks it: piece freed, crate collider off, 2 mushrooms, crate gone within
		// 0.5 s.
		Assert.False(piece.isKinematic);
		Assert.True(piece.collider.enabled);
		Assert.False(crate.collider.enabled);
		Assert.Equal(2, Count("mushroom(Clone)"));
		Host.Run(0.5f);
		Assert.True(crate == null);

		vase.SendMessage("OnTriggerEnter", phys);
		Assert.False(vase.transform.Find("piece").rigidbody.isKinematic);
		GameObject m = GameObject.Find("mushroom(Clone)");
		Host.Run(0.28f);
		// Its mushroom clone is still untagged at 0.28 s and tagged "coin" by 0.32 s.
		Assert.Equal("Untagged", m.tag);
		Host.Run(0.04f);
		Assert.Equal("coin", m.tag);
		Assert.Equal(2, Count("mushroom(Clone)"));

		// The roller set out from A = 10 and passed B = 14 at 0.8 s; it turns for half a second.
		Transform body = roller.transform.Find("carBody");
		Assert.Equal(Vector3.zero, roller.direction);
		Assert.InRange(roller.transform.position.x, 14f, 14.2f);
		Host.Run(0.5f);
		Assert.Equal(Vector3.left, roller.direction);
		Assert.Equal(180f, body.rotation.eulerAngles.y, 2);
		Host.Run(0.9f);
		Assert.Equal(Vector3.zero, roller.direction);
		Assert.InRange(roller.transform.position.x, 9.8f, 10f);
		Host.Run(0.5f);
		Assert.Equal(Vector3.right, roller.direction);
		Assert.Equal(0f, body.rotation.eulerAngles.y, 2);

		PlatformCameraControl cam = C<PlatformCameraControl>("Main Camera");
		zoom.transform.position = cam.transform.position;
		Host.Frame();
		// With the zoom point on the camera z_distance is 15; 30 units right of it, 10.
		Assert.Equal(15f, cam.z_distance);
		zoom.transform.position += Vector3.right * 30;
		Host.Frame();
		Assert.Equal(10f, cam.z_distance);
	}
}
