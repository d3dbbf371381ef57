// Unity's part of Dead Waves: the scenes in build order, built in plain C# with the objects, prefabs and
// values that the scenes would hold. Art and sounds are blank placeholders (named textures and clips).
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Each scene is a method that creates its objects directly. Register hands those methods to Runner
/// under the scene names, and the small helpers below build objects, components and named
/// placeholder textures.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Must be set before the level selector scene is built, because Selector copies it into both
	/// help file URLs. Program.Start sets it ahead of Register.
	/// </summary>
	public static string HelpUrl;
	/// <summary>
	/// Register adds one scene per name, and Arena builds all of them, so every arena has the same
	/// layout. The count also sizes the background textures, the level textures and the per-level
	/// kill and wave arrays.
	/// </summary>
	public static readonly string[] Levels = { "arena_1", "arena_2", "arena_3", "arena_4" };

	// The 14 guns, by id: name, price, damage, rpm, recoil (stability), magazine, reserve, reload time, handgun.
	// Ids 6 and 10 are scoped; 11 is the shotgun (damage per pellet).
	public static readonly object[][] Guns =
	{
		new object[] { "M4A1", 1200, 12f, 750f, 0.8f, 30, 180, 1.2f, false },
		new object[] { "AK-47", 1400, 15f, 600f, 1.2f, 30, 180, 1.3f, false },
		new object[] { "MP5", 800, 10f, 800f, 0.6f, 30, 210, 1.1f, false },
		new object[] { "UMP45", 900, 13f, 600f, 0.7f, 25, 175, 1.1f, false },
		new object[] { "SCAR-H", 2000, 18f, 550f, 1.4f, 20, 140, 1.4f, false },
		new object[] { "G36C", 1600, 13f, 750f, 0.8f, 30, 180, 1.2f, false },
		new object[] { "M24", 2500, 60f, 45f, 3f, 5, 40, 2f, false },
		new object[] { "M249", 3000, 14f, 800f, 1.5f, 100, 300, 3f, false },
		new object[] { "P90", 1800, 11f, 900f, 0.5f, 50, 250, 1.5f, false },
		new object[] { "AUG", 2200, 14f, 700f, 0.8f, 30, 180, 1.3f, false },
		new object[] { "L96", 3500, 80f, 40f, 3.5f, 5, 35, 2.2f, false },
		new object[] { "M870", 1500, 10f, 80f, 2.5f, 7, 56, 2f, false },
		new object[] { "M9", 300, 9f, 400f, 0.7f, 15, 120, 1f, true },
		new object[] { "Desert Eagle", 1000, 25f, 200f, 2f, 7, 56, 1.2f, true },
	};

	/// <summary>
	/// Casts the boxed cell of each row, so T must be the exact stored type. Gun&lt;float&gt;(2)
	/// works because damages are written as floats, while Gun&lt;float&gt;(1) would throw
	/// InvalidCastException because prices are ints. Row order is kept, so index i is gun id i.
	/// </summary>
	static T[] Gun<T>(int column) { return Guns.Select(g => (T)g[column]).ToArray(); }
	/// <summary>
	/// Uses the invariant culture, so a recoil of 0.8f becomes "0.8" on any machine rather than
	/// "0,8" under a comma-decimal locale.
	/// </summary>
	static string[] GunText(int column) { return Guns.Select(g => Convert.ToString(g[column], System.Globalization.CultureInfo.InvariantCulture)).ToArray(); }

	/// <summary>
	/// Clears earlier registrations first. The order of the calls gives the build indices: choose
	/// is 0, the selector is 1 and the arenas are 2 to 5.
	/// </summary>
	public static void Register()
	{
		Runner.ClearScenes();
		Runner.AddScene("choose", Choose);
		Runner.AddScene("LevelSelector_single", Selector);
		foreach (string level in Levels) Runner.AddScene(level, Arena);
	}

	/// <summary>
	/// The position is applied after parenting, so x, y and z are local to the parent when one is
	/// given and world coordinates otherwise.
	/// </summary>
	static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
	{
		var g = new GameObject(name);
		if (parent != null) g.transform.parent = parent;
		g.transform.localPosition = new Vector3(x, y, z);
		return g;
	}

	static T Add<T>(GameObject g) where T : Component { return (T)g.AddComponent(typeof(T)); }
	/// <summary>
	/// A blank 4x4 texture; only its name tells the placeholders apart.
	/// </summary>
	static Texture2D Tex(string name) { return new Texture2D(4, 4) { name = name }; }
	/// <summary>
	/// Gives n textures named name_0 to name_(n-1); for example, Texs("bg", 4) gives bg_0 to bg_3.
	/// </summary>
	static Texture2D[] Texs(string name, int n) { return Enumerable.Range(0, n).Select(i => Tex(name + "_" + i)).ToArray(); }
	static AudioClip[] Clips(string name, int n) { return Enumerable.Range(0, n).Select(i => new AudioClip { name = name + "_" + i }).ToArray(); }

	static GameObject GuiTexture(string name, string texture)
	{
		GameObject g = Obj(name);
		Add<GUITexture>(g).texture = Tex(texture);
		return g;
	}

	/// <summary>
	/// The background starts on bg_0 and carries one texture per level, indexed like Levels.
	/// </summary>
	static GameObject Background()
	{
		GameObject g = GuiTexture("BackGround", "bg_0");
		Add<BackGroundTexture>(g).textures = Texs("bg", Levels.Length);
		return g.MarkAsPrefab();
	}

	static void Choose()
	{
		Obj("Main Camera");
		var choose = Add<global::Choose>(Obj("Choose"));
		choose.guiSkin = new GUISkin();
		choose.bgTexPrefab = Background();
		// The lookup keeps a second ad object from being made when one with that name already
		// exists, for example when this scene is built again.
		if (!GameObject.Find("AdmobVNTISInterstitialObject")) Add<AdmobVNTISInterstitialObject>(Obj("AdmobVNTISInterstitialObject"));
	}

	/// <summary>
	/// The gun arrays are parallel and in table order, so entry i of each one describes gun id i.
	/// </summary>
	static void Selector()
	{
		GameObject g = Obj("LevelSelector");
		Add<LeaderBoardReceiver>(g);
		Add<AudioSource>(g);
		var s = Add<LevelSelector_single>(g);
		s.guiSkin = new GUISkin();
		s.strings = new[] { "bot", "count", "skill", "enemy", "match\npoint", "equip", "back", "play", "options", "ally",
			"weapon", "slot 1", "slot 2", "slot 3", "damage", "rate of fire", "stability", "magazine", "aim sensitivity",
			"aim mode", "volume", "graphics", "weapon unavailable", "button\nposition", "high", "middle", "low",
			"smooth", "quick", "stick" };
		s.bgTexPrefab = Background();
		s.bgTexs = Texs("bg", Levels.Length);
		s.gunName = Gun<string>(0);
		s.gunTex = Texs("gun", Guns.Length);
		s.gunDmg = GunText(2);
		s.gunRpm = GunText(3);
		s.gunRec = GunText(4);
		s.gunAmo = GunText(5);
		// The ids are simply 0 to 13, one per table row.
		s.gunIdNum = Enumerable.Range(0, Guns.Length).ToArray();
		s.gunPrice = GunText(1);
		s.lvlTexs = Texs("level", Levels.Length);
		s.lvlNames = new[] { "Warehouse", "Streets", "Mall", "Harbor" };
		s.lvlGameModeIds = new[] { "board_arena_1", "board_arena_2", "board_arena_3", "board_arena_4" };
		s.lvlStrs = Levels;
		// Both per-level records start at zero, with one slot per level.
		s.lvlKill = new int[Levels.Length];
		s.lvlWave = new int[Levels.Length];
		// Two empty help slots, matching the two file names and URLs below. Both files come from
		// the same HelpUrl base.
		s.helpTexs = new Texture2D[2];
		s.fileUrls = new[] { HelpUrl, HelpUrl };
		s.fileNames = new[] { "help_0.png", "help_1.png" };
		s.fireBtn = GuiTexture("fireBtn", "fire").MarkAsPrefab();
		s.adsBtn = GuiTexture("adsBtn", "ads").MarkAsPrefab();
	}

	/// <summary>
	/// Builds whichever arena is loaded. The blood prefab and the skin are made once here and
	/// shared by the player, the zombie, the bot and the weapon menu.
	/// </summary>
	static void Arena()
	{
		GameObject blood = Obj("blood").MarkAsPrefab();
		GUISkin skin = new GUISkin();

		GameObject waveMes = Obj("waveMessage");
		Add<GUIText>(waveMes);
		GameObject mesBg = GuiTexture("waveMessageBg", "message");
		mesBg.transform.parent = waveMes.transform;
		// The message background is attached as a child before waveMes is marked a prefab, so it
		// belongs to the prefab too.
		Add<SupplyMessage>(waveMes).bgTex = mesBg.guiTexture;
		Add<GameManager>(Obj("GameManager")).waveMesPrefab = waveMes.MarkAsPrefab();

		Player(blood, skin);

		// Walls hide the spawn points from the middle of the arena.
		for (int i = 0; i < 4; i++)
		{
			// Picks one side per i. For i=0, sx=1 and sz=0, which gives a wall at (30, 2, 0) with
			// its spawn point at (40, 0, 0). For i=2, sx=0 and sz=1, which gives a wall at (0, 2,
			// 30) and a point at (0, 0, 40).
			float sx = i == 0 ? 1 : i == 1 ? -1 : 0, sz = i == 2 ? 1 : i == 3 ? -1 : 0;
			var wall = Add<BoxCollider>(Obj("wall_" + i, null, sx * 30, 2, sz * 30));
			// Walls on the x sides run 24 m along z, and walls on the z sides run 24 m along x, so
			// each one faces the arena centre.
			wall.size = sx != 0 ? new Vector3(1, 6, 24) : new Vector3(24, 6, 1);
			// Each spawn point sits 10 m behind its wall and carries the Spawnner tag.
			Obj("SpawnPoint_" + i, null, sx * 40, 0, sz * 40).tag = "Spawnner";
		}
		// The spawner's list holds a single zombie prefab.
		Add<Spawnner>(Obj("Spawnner")).zombie = new[] { Zombie(blood) };

		// A row of machines 10 m ahead of the start: ammo straight ahead, the others 6 m apart to its sides.
		float[] machineX = { 0, 6, -6, 12, -12, 18 };
		// Types run from 0 to 5, so machine 2, at x = -6, is the one that gets the weapon buying
		// menu.
		for (int type = 0; type < machineX.Length; type++)
		{
			GameObject m = Obj("VendingMachine_" + type, null, machineX[type], 0, 10);
			var trigger = Add<BoxCollider>(m);
			// A 4 m trigger cube raised 2 m, so its bottom is level with the machine's base.
			trigger.isTrigger = true;
			trigger.center = new Vector3(0, 2, 0);
			trigger.size = new Vector3(4, 4, 4);
			var vm = Add<VendingMachine>(m);
			vm.type = type;
			GameObject btn = GuiTexture("buyBtn_" + type, "buyButton");
			GameObject mes = Obj("buyMes_" + type, btn.transform);
			vm.buyBtn = btn.guiTexture;
			vm.buyMes = Add<GUIText>(mes);
			// The buy button and its message child start hidden.
			btn.active = false;
			if (type == 2) vm.buyWepObj = WeaponMenu(skin);
		}

		Bot(blood);

		GameObject grenades = Obj("grenadeHUD");
		// The offset uses the screen size at build time, 90% across and 20% up. Nothing here
		// recomputes it.
		Add<GUIText>(grenades).pixelOffset = new Vector2(Screen.width * 0.9f, Screen.height * 0.2f);
		Add<GrenadeThrow>(grenades);

		GameObject sky = Obj("Skydome");
		Add<Renderer>(sky);
		Add<SkydomeIllum>(sky).color = new Color(0.55f, 0.6f, 0.7f);
		Add<PositionReSetter>(Obj("fallenProp", null, 5, 0, 5));
		GameObject crate = Obj("crate", null, -5, 0, 5);
		Add<Rigidbody>(crate).mass = 100;
		Add<rigidtest>(crate);
	}

	/// <summary>
	/// Builds the player with its camera, arm and gun rigs. Layer 13 is also the bot's layer.
	/// </summary>
	static void Player(GameObject blood, GUISkin skin)
	{
		GameObject player = Obj("Player_run_res_single");
		player.layer = 13;
		Add<CharacterController>(player).center = new Vector3(0, 1, 0);
		Add<AudioSource>(player);
		Add<Animation>(player);
		var p = Add<Player_single>(player);
		p.guiSkin = skin;
		p.bld = blood;

		// The camera pivot sits at eye height, 1.6 m above the player's origin.
		Transform camAxis0 = Obj("camAxis0", player.transform, 0, 1.6f).transform;
		GameObject cam = Obj("Main Camera", camAxis0);
		p.camAxis0 = camAxis0;
		p.cam = cam;
		p.camTf = cam.transform;
		p.lvlCam = Add<Camera>(cam);
		p.gunCam = Add<Camera>(Obj("gunCam", cam.transform));
		p.armAxis0 = Obj("armAxis0", cam.transform).transform;
		p.armAxis1 = Obj("armAxis1", p.armAxis0).transform;
		p.armAxis2 = Obj("armAxis2", p.armAxis1).transform;
		p.aimingLine = Obj("aimingLine", cam.transform).transform;
		// A point 14 m along the aiming line. GameManager.FindPlayers keeps it as playerAimingPos.
		p.aimingPos = Obj("aimingPos", p.aimingLine, 0, 0, 14).transform;
		p.flashPar = Obj("flashPar", cam.transform).transform;
		p.flash = new[] { Obj("flash_0", p.flashPar).transform, Obj("flash_1", p.flashPar).transform };
		p.flashPar.gameObject.active = false;
		p.fp = Obj("fp", player.transform);
		p.tp = Obj("tp", player.transform);

		int n = Guns.Length;
		p.guns = new GameObject[n];
		p.bolt = new Transform[n];
		p.flashPos = new Transform[n];
		for (int i = 0; i < n; i++)
		{
			// One inactive gun object per table row, named from the first column (for example
			// gun_M4A1). Each has a bolt and a muzzle 0.6 m forward.
			p.guns[i] = Obj("gun_" + Guns[i][0], player.transform);
			p.bolt[i] = Obj("bolt", p.guns[i].transform).transform;
			p.flashPos[i] = Obj("muzzle", p.guns[i].transform, 0, 0, 0.6f).transform;
			p.guns[i].active = false;
		}
		p.dmgs = Gun<float>(2);
		p.fireRate = Gun<float>(3);
		p.rec = Gun<float>(4);
		p.magCap = Gun<int>(5);
		// Each Gun call builds a new array, so mag and magCap start equal but stay separate:
		// emptying a magazine leaves its capacity unchanged. The same holds for amo and amoCap.
		p.mag = Gun<int>(5);
		p.amoCap = Gun<int>(6);
		p.amo = Gun<int>(6);
		p.relTime = Gun<float>(7);
		p.isHG = Gun<bool>(8);
		// Spread is derived from recoil as (r, 2r); the M4A1's 0.8 gives (0.8, 1.6).
		p.acu = p.rec.Select(r => new Vector2(r, r * 2)).ToArray();
		p.boltPos = Enumerable.Repeat(-0.05f, n).ToArray();
		p.sfxVol = Enumerable.Repeat(0.8f, n).ToArray();
		p.fireSfx = Clips("fire", n);
		p.flashSize = Enumerable.Repeat(new Vector2(0.8f, 1.2f), n).ToArray();
		p.adsPos = Enumerable.Repeat(new Vector3(0, 1.3f, 0.4f), n).ToArray();
		p.footSfx = new AudioClip { name = "foot" };
		p.hitSfx = new AudioClip { name = "hit" };

		p.rtclTex = Tex("reticle");
		p.scopeTex = Tex("scope");
		p.rtcl = GuiTexture("reticle", "reticle");
		p.scrVig = GuiTexture("screenVignette", "vignette").guiTexture;
		p.joy = GuiTexture("joystick", "stick");
		Add<Joystick>(p.joy);
		p.joy.MarkAsPrefab();
		p.joyBase = GuiTexture("joystickBase", "stickBase").MarkAsPrefab();
		p.fireBtn = GuiTexture("fireBtn", "fire").MarkAsPrefab();
		p.adsBtn = GuiTexture("adsBtn", "ads").MarkAsPrefab();
		p.ammoBg = GuiTexture("ammoBg", "ammo").MarkAsPrefab();
		p.hpBg = GuiTexture("hpBg", "health").MarkAsPrefab();
		p.pauseBtn = GuiTexture("pauseBtn", "pause").MarkAsPrefab();

		GameObject rag = Obj("Player_ragdoll");
		Add<Animation>(rag);
		Add<Rigidbody>(rag);
		Add<LeaderBoardReceiver>(rag);
		var r = Add<Ragdoll>(rag);
		r.guiSkin = skin;
		r.cam = Obj("ragdollCam", rag.transform, 0, 2, -3);
		Add<Camera>(r.cam);
		r.cam.active = false;
		GameObject vig = GuiTexture("deathVignette", "vignette");
		vig.transform.parent = rag.transform;
		// The death vignette starts dark red and fully transparent.
		vig.guiTexture.color = new Color(0.5f, 0, 0, 0);
		r.vig = vig.transform;
		// The ragdoll is built whole, with its camera and vignette as children, before it is
		// marked a prefab.
		p.ragDoll = rag.MarkAsPrefab();
	}

	static GameObject Zombie(GameObject blood)
	{
		// The ragdoll is made first so that the live zombie can refer to it.
		GameObject doll = Obj("Zombie_ragdoll");
		Add<AudioSource>(doll);
		Add<Animation>(doll);
		var d = Add<DeadBody>(doll);
		d.deadShout = Clips("deadShout", 2);
		d.tex = Texs("zombieSkin", 3);
		d.skin = Obj("skin", doll.transform);
		Add<Renderer>(d.skin);
		// Eleven kinematic rigidbodies stacked 0.15 m apart, from 0 m up to 1.5 m.
		d.bodyPart = Enumerable.Range(0, 11).Select(i => { var b = Add<Rigidbody>(Obj("bodyPart_" + i, doll.transform, 0, 0.15f * i)); b.isKinematic = true; return b; }).ToArray();
		d.bldFx = blood;

		GameObject zombie = Obj("Zombie");
		// Zombies are tagged B on layer 8. The bot is tagged A on layer 13, like the player.
		zombie.tag = "B";
		zombie.layer = 8;
		// The 1.7 scale applies on top of the collider's local size, so the 1.7 m capsule stands
		// about 2.9 m tall.
		zombie.transform.localScale = new Vector3(1.7f, 1.7f, 1.7f);
		var col = Add<CapsuleCollider>(zombie);
		col.center = new Vector3(0, 0.87f, 0);
		col.radius = 0.3f;
		col.height = 1.7f;
		Add<NavMeshAgent>(zombie);
		Add<AudioSource>(zombie);
		Add<Animation>(zombie);
		var z = Add<Zombie_normal>(zombie);
		z.atkSfx = Clips("zombieAttack", 3);
		z.shoutSfx = Clips("zombieShout", 3);
		z.skin = Obj("skin", zombie.transform);
		Add<Renderer>(z.skin);
		z.tex = Texs("zombieSkin", 3);
		z.ragDoll = doll.MarkAsPrefab();
		return zombie.MarkAsPrefab();
	}

	static GameObject WeaponMenu(GUISkin skin)
	{
		GameObject g = Obj("WeaponBuyingMenu");
		var w = Add<WeaponBuyingMenu>(g);
		w.guiSkin = skin;
		w.gunIdNum = Enumerable.Range(0, Guns.Length).ToArray();
		w.gunPrice = GunText(1);
		w.gunName = Gun<string>(0);
		w.gunTex = Texs("gun", Guns.Length);
		w.gunDmg = GunText(2);
		w.gunRpm = GunText(3);
		w.gunRec = GunText(4);
		w.gunAmo = GunText(5);
		return g.MarkAsPrefab();
	}

	static void Bot(GameObject blood)
	{
		GameObject bot = Obj("Bot", null, 3, 0, -3);
		bot.tag = "A";
		bot.layer = 13;
		var col = Add<CapsuleCollider>(bot);
		col.center = new Vector3(0, 0.9f, 0);
		col.height = 1.8f;
		Add<NavMeshAgent>(bot);
		Add<Animation>(bot);
		Add<AudioSource>(bot);
		var b = Add<global::Bot>(bot);
		b.bld = blood;
		b.marker = Obj("marker").MarkAsPrefab();
		b.ragDoll = Obj("Bot_ragdoll").MarkAsPrefab();
		b.hip = Obj("hip", bot.transform, 0, 1).transform;
		b.spn = Obj("spine", b.hip, 0, 0.2f).transform;
		b.armTf = Obj("arm", b.spn).transform;
		b.guns = new[] { Obj("rifle", b.armTf), Obj("smg", b.armTf) };
		// The bot starts with only the rifle shown and its muzzle flash off.
		b.guns[1].active = false;
		b.flash = Obj("flash", b.armTf, 0, 0, 0.8f).transform;
		b.flash.gameObject.active = false;
		b.bodyMesh = Obj("body", bot.transform);
		Add<Renderer>(b.bodyMesh);
		b.gasMask = Obj("gasMask", b.spn);
		b.teamTexA = Texs("teamA", 2);
		b.teamTexB = Texs("teamB", 2);
		b.fireSfx = Clips("botFire", 2);
		b.legs = new[] { Obj("legL", b.hip).transform, Obj("legR", b.hip).transform };
		// One angle per leg, both starting at zero.
		b.legsAng = new float[2];
	}
}
