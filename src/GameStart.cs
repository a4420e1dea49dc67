// The start: builds level 0 and the prefabs in code (no Unity scenes here).
using UnityEngine;

/// <summary>
/// Register runs once at start and makes the prefabs that Build reuses. Build runs each time level
/// 0 loads and makes a fresh scene, so Register must set npcs and font before any load.
/// </summary>
public static class GameStart
{
	static GameObject[] npcs;
	static Font font;

	public static void Register()
	{
		font = new Font { name = "Darkwoman" };
		var E = NpcAI.AttackPattern.Escape; var AE = NpcAI.AttackPattern.AttackOrEscape; var A = NpcAI.AttackPattern.Attack;
		// The arguments after the pattern are minimum and maximum experience, hit points, minimum
		// and maximum attack, speed, then flying. For example, Boar gives 25 to 40 experience, has
		// 120 hit points, hits for 10 to 18 and moves at 7.
		npcs = new[] {
			Npc<NpcAI>("Hare", E, 5, 10, 30, 2, 4, 9),
			Npc<NpcAI>("Deer", E, 8, 14, 50, 3, 6, 10),
			Npc<NpcAI>("Fox", AE, 12, 20, 60, 5, 10, 8),
			Npc<NpcAI>("Boar", A, 25, 40, 120, 10, 18, 7),
			Npc<NpcAI>("Elk", AE, 30, 45, 150, 12, 20, 9),
			Npc<NpcAI>("Bear", A, 50, 80, 300, 20, 35, 7),
			Npc<NpcAI>("Eagle", E, 15, 25, 40, 4, 8, 10, true),
			Npc<NpcAI>("Bison", A, 40, 60, 200, 15, 25, 7)
		};
		foreach (var n in npcs)
		{
			// Each prefab is tagged before it is registered, so every clone carries the NPC tag as
			// well.
			n.tag = Tags.NPC;
			// The prefabs are registered under paths such as NPC/Hare, which are the paths
			// Resources.Load looks up.
			Host.RegisterPrefab("NPC/" + n.name, n);
		}
		// The pack member has an experience range of 0 to 0 and is marked as a player character.
		var pack = Npc<PackMemberAI>("NPC-PackMember", A, 0, 0, 100, 10, 20, 8.5f);
		pack.GetComponent<PackMemberAI>().isPlayer = true;
		Host.RegisterPrefab("NPC-PackMember", pack);
		Host.RegisterPrefab("Effects/powerUpD", Obj("powerUpD"));
		Host.RegisterPrefab("Effects/slash", Add<ParticleSystem>(null, "slash").gameObject);
		Host.RegisterPrefab("Effects/blood", Obj("blood"));
		// Only the builder is stored here; LoadLevel runs it later.
		Host.RegisterLevel(0, Build);
	}

	static Vector3 V(float x, float y, float z) { return new Vector3(x, y, z); }

	/// <summary>
	/// The parent is set before the local position and rotation, so pos and rot (Euler degrees) are
	/// relative to that parent.
	/// </summary>
	static GameObject Obj(string name, GameObject parent = null, Vector3 pos = default, Vector3 rot = default)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.localPosition = pos;
		go.transform.localRotation = Quaternion.Euler(rot);
		return go;
	}

	static T Add<T>(GameObject parent, string name, Vector3 pos = default) where T : Component, new()
	{
		return Obj(name, parent, pos).AddComponent<T>();
	}

	static UILabel Label(GameObject parent, string name, string key = null)
	{
		var l = Add<UILabel>(parent, name);
		l.trueTypeFont = font;
		// Only labels given a key get LabelI18n. The others, such as the dialog text, are left for
		// code to fill.
		if (key != null) l.gameObject.AddComponent<LabelI18n>().key = key;
		return l;
	}

	static AudioClip[] Clips(string name)
	{
		return new[] { new AudioClip { name = name + "1" }, new AudioClip { name = name + "2" }, new AudioClip { name = name + "3" } };
	}

	static Texture[] Textures(params string[] names)
	{
		return System.Array.ConvertAll(names, n => new Texture { name = n });
	}

	static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger = false)
	{
		var b = go.AddComponent<BoxCollider>();
		b.center = center;
		b.size = size;
		b.isTrigger = trigger;
		return b;
	}

	/// <summary>
	/// Builds the body that the player and every animal share. Gravity is off for the player and
	/// for flying animals.
	/// </summary>
	static T Character<T>(string name, float hp, float a1, float a2, float speed, bool gravity) where T : ICharacter, new()
	{
		var go = Obj(name);
		var c = go.AddComponent<T>();
		c.hpMax = hp;
		c.attackMin = a1;
		c.attackMax = a2;
		c.speed = speed;
		c.rotationSpeed = 3;
		c.crit = 10;
		go.AddComponent<Rigidbody>().useGravity = gravity;
		var cc = go.AddComponent<CapsuleCollider>();
		// With its centre 1 up and a height of 2, the capsule runs from the feet at 0 to 2 up.
		cc.center = Vector3.up;
		cc.radius = 0.5f;
		cc.height = 2;
		Add<Animator>(go, "Model");
		var popup = Add<TextMesh>(go, "Popup", V(0, 2.5f, 0));
		popup.text = "";
		popup.gameObject.AddComponent<PopupLabel>();
		var at = Obj("AttackTrigger", go);
		// The attack trigger is centred 2 ahead with a depth of 4. It covers 0 to 4 units in
		// front, 1.5 to each side and 0 to 2 up.
		Box(at, V(0, 1, 2), V(3, 2, 4), true);
		at.AddComponent<AttackCollider>();
		return c;
	}

	static GameObject Npc<T>(string name, NpcAI.AttackPattern pattern, int e1, int e2, float hp, float a1, float a2, float speed, bool flying = false) where T : NpcAI, new()
	{
		var n = Character<T>(name, hp, a1, a2, speed, !flying);
		n.attackPattern = pattern;
		n.MIN_EXP = e1;
		n.MAX_EXP = e2;
		n.isFlying = flying;
		// The eyes see ahead only, so a wolf behind the animal stays hidden.
		var eyes = Add<SphereCollider>(n.gameObject, "Eyes");
		eyes.isTrigger = true;
		// Centred 7 ahead with a radius of 5.5, the eyes cover 1.5 to 12.5 units in front along
		// the facing line.
		eyes.center = V(0, 1, 7);
		eyes.radius = 5.5f;
		eyes.gameObject.AddComponent<NpcEyes>();
		var ears = Add<SphereCollider>(n.gameObject, "Ears");
		ears.isTrigger = true;
		// The ears are centred on the animal, so they reach 8 units in every direction, behind as
		// well.
		ears.radius = 8;
		ears.gameObject.AddComponent<NpcEars>();
		return n.gameObject;
	}

	/// <summary>
	/// Runs inside LoadLevel, which wakes the active objects only after this returns. The objects
	/// switched off at the end therefore get no Awake until they are switched on.
	/// </summary>
	static void Build()
	{
		var gc = Obj("GameController");
		gc.tag = Tags.GameController;
		gc.AddComponent<HashIDs>();
		var snd = gc.AddComponent<SoundController>();
		snd.stepSounds = Clips("step");
		snd.hitSounds = Clips("hit");
		snd.howlSounds = Clips("howl");
		gc.AddComponent<FlurryController>();
		gc.AddComponent<AdsController>();
		var dn = gc.AddComponent<DayNightChange>();
		dn.dayDuration = 60;
		dn.nightDuration = 30;
		dn.duskDownDuration = 5;
		var sun = Obj("Sun", null, V(0, 100, 0), V(50, -30, 0));
		sun.AddComponent<Light>().color = Color.white;
		// The Light must exist before this point, because TweenColor colours the Light on its own
		// object. Played forward, it fades from white to dark blue.
		dn.light = sun.AddComponent<TweenColor>();
		dn.light.from = Color.white;
		dn.light.to = new Color(0.1f, 0.1f, 0.35f);
		dn.daySkyBox = new Material { name = "DaySky" };
		dn.nightSkyBox = new Material { name = "NightSky" };
		RenderSettings.skybox = dn.daySkyBox;
		RenderSettings.fogColor = new Color(138f / 255f, 170f / 255f, 182f / 255f);

		// A size of 700 around centre 325 spans -25 to 675 on x and z. The box is 1 thick, so its
		// top lies at y 0.
		Box(Obj("Ground"), V(325, -0.5f, 325), V(700, 1, 700));
		var pond = Obj("Pond");
		pond.layer = Tags.LayerWater;
		// The pond covers x 290 to 310 and z 320 to 340, so its centre is 30 units from the spawn
		// point.
		Box(pond, V(300, 0, 330), V(20, 0.2f, 20));
		var spawn = Obj("SpawnPoint", null, V(300, 0, 300));
		var cave = Obj("Cave-Rock", null, V(320, 0, 280)).AddComponent<CaveWithPuppies>();
		cave.puppies = new GameObject[4];
		for (int i = 0; i < 4; i++)
			cave.puppies[i] = Add<Animator>(cave.gameObject, "Puppy" + (i + 1), V(i - 1.5f, 0, 2)).gameObject;

		var a1 = Obj("MenuCameraAnchor1", null, V(305, 2, 292), V(10, 30, 0)).transform;
		var a2 = Obj("MenuCameraAnchor2", null, V(308, 1.5f, 295), V(10, 20, 0)).transform;
		// The menu camera starts at anchor 1, and its tween moves it to anchor 2.
		var mcam = Obj("MenuCamera", null, a1.position, a1.eulerAngles);
		// Both cameras are tagged MainCamera. Camera.main takes the enabled one on an active
		// object, so it is the menu camera while the player is switched off.
		mcam.tag = "MainCamera";
		mcam.AddComponent<Camera>().fieldOfView = 60;
		var mtw = mcam.AddComponent<TweenTransform>();
		mtw.from = a1;
		mtw.to = a2;
		var wolf = Obj("MenuWolf", null, V(310, 0, 300), V(0, 200, 0));
		wolf.AddComponent<Animator>();
		wolf.AddComponent<HowlAnimationSound>();

		var p = Character<PlayerController>("Player", 100, 10, 20, 8, false);
		var pg = p.gameObject;
		pg.tag = Tags.Player;
		p.isPlayer = true;
		p.hpRegen = 5;
		p.dashSpeed = 8;
		p.spawnPoint = spawn;
		p.tweenRotation = pg.transform.Find("Model").gameObject.AddComponent<TweenRotation>();
		var ns = pg.AddComponent<NpcSpawnController>();
		ns.spawnDelayMin = 1;
		ns.spawnDelayMax = 2;
		ns.npcs = npcs;
		pg.AddComponent<TweenPosition>().duration = 0.5f;
		var anchor = Obj("CameraAnchor", pg, V(0, 3, -8), V(10, 0, 0));
		Obj("AttackCamera1Anchor", pg, V(4, 2, 3), V(10, -115, 0));
		Obj("AttackCamera2Anchor", pg, V(-4, 2, 3), V(10, 115, 0));
		// The game camera is a child of the player, so it follows the player, and it starts where
		// CameraAnchor is. Its tween moves it from wherever it then stands back to that anchor.
		var cam = Obj("GameCamera", pg, V(0, 3, -8), V(10, 0, 0));
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>().fieldOfView = 60;
		var ctw = cam.AddComponent<TweenTransform>();
		ctw.from = cam.transform;
		ctw.to = anchor.transform;
		ctw.duration = 1;
		for (int i = 0; i < 2; i++)
		{
			// The first notification label sits 1 up and the second level with the camera, both 6
			// units ahead.
			var t = Add<TextMesh>(cam, i == 0 ? "NotificationLabel" : "NotificationLabel2", V(0, 1 - i, 6));
			t.text = "";
			t.gameObject.AddComponent<NotificationLabel>();
		}
		pg.transform.position = spawn.transform.position;

		var ui = Obj("UI Root");
		ui.AddComponent<UIRoot>().minimumHeight = 700;
		var ms = Add<MainScreen>(ui, "MainScreen");
		var cc = Add<CreateCharacterScreen>(ui, "CreateCharacterScreen");
		var dlg = Add<DialogScreen>(ui, "DialogScreen");
		var hs = Add<HudScreen>(ui, "HUD");
		var hud = hs.gameObject;

		ms.dialogScreen = dlg;
		ms.createCharacterScreen = cc.gameObject;
		// The main and create-character screens share the same menu camera, anchors, wolves and
		// HUD.
		ms.mainMenuCamera = cc.mainMenuCamera = mtw;
		ms.mainMenuCameraAnchor1 = cc.mainMenuCameraAnchor1 = a1;
		ms.mainMenuCameraAnchor2 = cc.mainMenuCameraAnchor2 = a2;
		ms.menuWolf = cc.menuWolf = wolf;
		ms.hudScreen = cc.hudScreen = hud;
		ms.gameWolf = cc.gameWolf = pg;
		cc.mainScreen = ms.gameObject;
		cc.skinTextures = Textures("skin1", "skin2", "skin3");
		ms.buttonContinue = Add<UIButtonColor>(ms.gameObject, "ButtonContinue");
		ms.buttonContinue.gameObject.AddComponent<BoxCollider>();
		Label(ms.buttonContinue.gameObject, "Label", "ui.button_continue");
		Label(ms.gameObject, "ButtonNewGame", "ui.button_new_game");
		Label(ms.gameObject, "ButtonQuit", "ui.button_quit");
		Label(cc.gameObject, "ButtonStart", "ui.button_start");
		Label(cc.gameObject, "ButtonBack", "ui.button_back");
		dlg.textLabel = Label(dlg.gameObject, "Text");
		Label(dlg.gameObject, "ButtonYes", "ui.dialog_yes");
		Label(dlg.gameObject, "ButtonNo", "ui.dialog_no");

		hs.attackButton = Add<UITexture>(hud, "AttackButton");
		hs.avatarLvl = Label(hud, "AvatarLvl");
		hs.xpText = Label(hud, "XpText");
		hs.xpProgress = Add<UIProgressBar>(hud, "XpProgress");
		hs.hpProgress = Add<UIProgressBar>(hud, "HpProgress");
		hs.hpProgress.value = 1;
		hs.mapBG = Add<UITexture>(hud, "MapBG");
		hs.mapBG.SetDimensions(200, 200);
		hs.mapDot = Add<UITexture>(Obj("MapPivot", hs.mapBG.gameObject), "MapDot").gameObject;
		hs.stealthTextures = Textures("stealth_hidden", "stealth_visible");
		hs.stealthIndicator = Add<UITexture>(hud, "StealthIndicator");
		hs.stealthLabel = Label(hud, "StealthLabel");
		hs.eatButton = Obj("EatButton", hud);
		hs.eatButtonText = Label(hs.eatButton, "Label");
		hs.dialogScreen = dlg;
		hs.createCharacterScreen = cc;
		hs.portraitTextures = Textures("portrait1", "portrait2");
		hs.portrait = Add<UITexture>(hud, "Portrait");
		hs.portrait.mainTexture = hs.portraitTextures[0];
		var joy = Add<Joystick>(hud, "Joystick");
		joy.joystickImage = Add<UITexture>(joy.gameObject, "joystickImage").gameObject;
		joy.joystickBG = Add<UITexture>(joy.gameObject, "joystickBG").gameObject;
		var sk = Add<SkillsScreen>(hud, "SkillsScreen");
		hs.skillsScreen = sk.gameObject;
		Label(sk.gameObject, "Title", "ui.skills_title");
		// Skill1 unlocks at level 1 and Skill6 at level 30, and the items follow this array's
		// order.
		int[] lvl = { 1, 5, 11, 20, 25, 30 };
		sk.items = new SkillsScreenItem[lvl.Length];
		for (int i = 0; i < lvl.Length; i++)
		{
			sk.items[i] = Add<UITexture>(sk.gameObject, "Skill" + (i + 1)).gameObject.AddComponent<SkillsScreenItem>();
			sk.items[i].UnlockLvl = lvl[i];
		}
		var tc = Add<TouchCamera>(hud, "TouchCamera");
		tc.camera = cam.transform;
		tc.tween = ctw;
		tc.restorePosDelay = 3;

		// Among the screens, only the main screen stays on. The skills screen and eat button sit
		// under the HUD and are switched off themselves, so they stay hidden after the HUD turns
		// on.
		foreach (var go in new[] { sk.gameObject, hs.eatButton, hud, dlg.gameObject, cc.gameObject, pg })
			go.SetActive(false);
	}
}
