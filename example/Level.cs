// The start's scene builder: one level built in code the way a scene file sets it up. Every object
// is named as the scripts look it up and every inspector field they read is set; blank
// placeholders stand for art (sprites, meshes, clips).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Level
{
	public GameManager gm;
	public PlayerController pc;
	public GameObject player, gameMenu, tutor, perkMenu, win, lose;
	/// <summary>
	/// These are the three cards in order perk1 to perk3, and the host's "perk N" command selects
	/// cards[N - 1].
	/// </summary>
	public Perk[] cards = new Perk[3];
	public Text clock;
	public Env env;
	public Sky sky;
	/// <summary>
	/// Holds every bot that Bot made, the companion included, in the order they were made; a
	/// destroyed bot stays in the list and compares equal to null.
	/// </summary>
	public List<BotController> bots = new List<BotController>();

	/// <summary>
	/// Both perk arrays have 21 entries, the same count as pc.perks and each card's sprite array,
	/// and a perk's name and text share an index; entries 15 to 17 are dashes in both.
	/// </summary>
	static readonly string[] PerkNames = { "Slow hunger", "Hunter", "Light bite", "Stroll", "Sprint", "Feeder", "Slow prey",
		"Fireproof", "Thick skin", "Regrowth", "Regrowth II", "Second wind", "Starving strength", "Scavenger", "Windfall",
		"-", "-", "-", "Well fed", "Hungry rage", "Medic" };
	static readonly string[] PerkTexts = { "Stats tick every second", "More XP a kill", "Bites take 10", "Faster walk",
		"Faster run", "More XP a kill", "Bots met later are slower", "Flamers hit for 3", "Others hit for 3",
		"Sometimes heal", "Sometimes heal more", "Running dry gives energy for health", "Sometimes energy while starving",
		"Sometimes no hunger", "250 XP now", "-", "-", "-", "Over 75 food: faster, bites harder",
		"Under 25 food: faster, bites harder", "More med kits" };
	/// <summary>
	/// Build gives each name its own scene object with an AudioSource, so this name is what the
	/// host prints when that source plays.
	/// </summary>
	static readonly string[] Sounds = { "soundPlayerAttack", "soundPunch", "soundEat", "soundWin", "soundCoin", "soundPlayerDamage",
		"soundBotDog", "soundBotZ", "soundBotManW", "soundBotManWW", "soundDogDie", "soundZDie", "soundManDie" };

	/// <summary>
	/// The parent is set before the position, so x, y and z are local: a child at (0, 0, 0.5) of an
	/// unturned object at the origin sits at world (0, 0, 0.5), and it moves and turns with its
	/// parent.
	/// </summary>
	static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static Text Label(string name, GameObject parent) => Host.Add<Text>(Make(name, parent));

	/// <summary>
	/// Colliders are spheres here: two colliders on different root objects touch while their
	/// centres are no farther apart than the sum of their radii, and only when at least one of them
	/// is a trigger.
	/// </summary>
	static Collider Sphere(GameObject go, float radius, bool trigger)
	{
		Collider c = Host.Add<Collider>(go);
		c.radius = radius;
		c.isTrigger = trigger;
		return c;
	}

	/// <summary>
	/// The indicator is a child with an Image, and pmax 100 matches the 100 that LoadPlayerData
	/// gives health, energy and food when nothing is saved.
	/// </summary>
	static Bar MakeBar(string name, GameObject parent)
	{
		Bar bar = Host.Add<Bar>(Make(name, parent));
		bar.BarIndicator = Make("indicator", bar.gameObject);
		Host.Add<Image>(bar.BarIndicator);
		bar.pmax = 100;
		return bar;
	}

	static GameObject Fader(string name, GameObject parent)
	{
		GameObject go = Make(name, parent);
		Host.Add<Image>(go);
		FadeRed fade = Host.Add<FadeRed>(go);
		fade.intensity = 0.5f;
		fade.speed = 1;
		return go;
	}

	public static Level Build()
	{
		Level l = new Level();
		GameObject manager = Make("GameManager");
		l.gm = Host.Add<GameManager>(manager);
		PlayerController pc = l.pc = Host.Add<PlayerController>(manager);
		pc.animalType = PlayerController.AnimalType.ZOMBIE;
		pc.waterHeight = -10;
		pc.perks = new bool[21];

		// The player, with the trigger in front of it.
		l.player = l.gm.PL = pc.player = pc.playerMesh = Make("Player");
		l.player.tag = "Player";
		Sphere(l.player, 1, false);
		Host.Add<Rigidbody>(l.player);
		Animation anim = Host.Add<Animation>(l.player);
		foreach (string clip in new[] { "IDLE", "WALK", "WALKBACK", "RUN", "ATTACK", "EAT", "SWIM", "FLY", "JUMP" })
			anim.AddClip(clip);
		// The bite reaches 1.25 ahead, within the 1.3 at which a person's death pays.
		GameObject front = Make("trForward", l.player, 0, 0, 0.5f);
		// A bot straight ahead touches this trigger once its centre is 0.5 + 0.25 + 0.5 = 1.25
		// from the player's centre; as a child of the player, the trigger shares its root and so
		// never touches the player's own body.
		Sphere(front, 0.25f, true);
		Host.Add<PlayerTriggerCollider>(front);
		pc.trForward = front.transform;
		Optimizer optimizer = Host.Add<Optimizer>(l.player);
		optimizer.on = true;
		optimizer.gtag = "wall";
		// This is a squared distance: 2500 is 50 units.
		optimizer.sqrDist = 2500;
		optimizer.steps = 2;

		// HUD
		GameObject hud = l.gameMenu = Make("GameMenu");
		pc.barHealth = MakeBar("barHealth", hud);
		pc.barEnergy = MakeBar("barEnergy", hud);
		pc.barFood = MakeBar("barFood", hud);
		pc.barOO = MakeBar("barOO", hud);
		pc.barOO.gameObject.SetActive(false);
		pc.counterXP = Label("counterXP", hud);
		pc.counterLEVEL = Label("counterLEVEL", hud);
		pc.ctext = Label("ctext", hud);
		pc.textMissionMain = Label("textMissionMain", hud).gameObject;
		pc.textMissionDetail = Label("textMissionDetail", hud);
		pc.swimBtn = Make("swimBtn", hud);
		pc.jumpBtn = Make("jumpBtn", hud);
		pc.flyBtn = Make("flyBtn", hud);
		pc.eatBtn = Make("eatBtn", hud);
		pc.CDogs = Make("CDogs", hud);
		pc.CPeoples = Make("CPeoples", hud);
		pc.CSoldiers = Make("CSoldiers", hud);
		foreach (GameObject off in new[] { pc.swimBtn, pc.eatBtn, pc.CDogs, pc.CPeoples, pc.CSoldiers })
			off.SetActive(false);
		GameObject joy = new GameObject("SingleJoyBack");
		// Host.Add swaps the RectTransform in for the object's Transform, so the parent is set on
		// it after adding; a parent set earlier would be lost with the old Transform.
		Host.Add<RectTransform>(joy).parent = hud.transform;
		Host.Add<GUITexture>(joy);
		Host.Add<CreateOnAwake>(joy);
		pc.FadeRed = Fader("FadeRed", hud);
		pc.FadeRedOO = Fader("FadeRedOO", hud);
		l.tutor = Make("TUTOR1", hud);

		// Perk cards, win and lose screens
		l.perkMenu = pc.perkMenu = Make("PerkMenu");
		for (int i = 0; i < 3; i++)
		{
			GameObject card = Make("perk" + (i + 1), l.perkMenu);
			Perk perk = l.cards[i] = Host.Add<Perk>(card);
			perk.txtname = Label("name", card);
			perk.txt = Label("text", card);
			perk.img = Host.Add<Image>(Make("image", card));
			perk.strsname = PerkNames;
			perk.strs = PerkTexts;
			perk.sps = new Sprite[21];
			for (int n = 0; n < 21; n++)
				perk.sps[n] = new Sprite();
			perk.gm = l.gm;
		}
		pc.perk1 = l.cards[0];
		pc.perk2 = l.cards[1];
		pc.perk3 = l.cards[2];
		l.win = l.gm.winScreen = Make("win");
		pc.winXP = Label("winXP", l.win);
		pc.evolveXP = Label("evolveXP", l.win);
		pc.barHealthE = MakeBar("barHealthE", l.win);
		pc.barEnergyE = MakeBar("barEnergyE", l.win);
		pc.barFoodE = MakeBar("barFoodE", l.win);
		l.lose = l.gm.loseScreen = Make("lose");
		// These are switched off only after they are fully built, because components under an
		// inactive object get no Awake, Start or Update until it is shown.
		foreach (GameObject off in new[] { l.perkMenu, l.win, l.lose })
			off.SetActive(false);

		// Camera, sky, light and helpers
		Host.Add<CameraSetPos>(Make("Camera"));
		l.env = Host.Add<Env>(Make("Env"));
		l.sky = Host.Add<Sky>(Make("Sky Dome (Mobile)"));
		// The value is in hours, so 8.5 is half past eight.
		l.sky.Cycle.TimeOfDay = 8.5f;
		GameObject sun = Make("Sun");
		DayNight dayNight = Host.Add<DayNight>(sun);
		dayNight.sun = Host.Add<Light>(sun);
		dayNight.txt = l.clock = Label("clock", hud);
		dayNight.txtb = Label("clockShadow", hud);
		Host.Add<Init>(Make("Init")).prefs = new[] { Host.Prefab("Rocks") };
		foreach (string sound in Sounds)
			Host.Add<AudioSource>(Make(sound));

		// Prefabs
		GameObject medKit = Host.Prefab("MedKit");
		medKit.tag = "food";
		Sphere(medKit, 2, true);
		Host.Add<MedKit>(medKit).timer = 20;
		pc.partsofman = Host.Prefab("partsofman");
		pc.partsofman.tag = "food";
		Sphere(pc.partsofman, 1.2f, true);

		// Walls, a border that turns bots round, a place that kills them
		foreach ((float x, float z) in new[] { (25f, 0f), (-25f, 0f), (0f, 25f), (0f, -25f) })
			Sphere(Make("wall", null, x, 0, z), 2, false).gameObject.tag = "wall";
		// The centre is about 25.5 from the origin, so with radius 4 the near edge is about 21.5
		// away.
		Sphere(Make("BotBorder", null, 18, 0, 18), 4, true).gameObject.tag = "BotBorder";
		Sphere(Make("DeadForAnimal", null, -18, 0, -18), 2, true).gameObject.tag = "DeadForAnimal";

		// Bots: enough of each kind for missions 1 to 4, and a companion
		int b = 0;
		foreach ((string name, int count) in new[] { ("BotMan", 5), ("BotManW", 4), ("BotManWW", 4), ("BotDogZ", 7), ("BotZ1", 2) })
			for (int n = 0; n < count; n++, b++)
				l.Bot(name, (8 + b % 4 * 4) * (float)Math.Sin(b * 0.7), (8 + b % 4 * 4) * (float)Math.Cos(b * 0.7)).transform.rotation = Quaternion.Euler(0, b * 47, 0);
		BotController companion = l.Bot("Companion", 3, -3);
		companion.isCompanion = true;
		// Replacing the Animal tag that Bot gave it means the player's front trigger, which keeps
		// only Animal and food, never keeps the companion.
		companion.gameObject.tag = "Comp";
		return l;
	}

	// A bot as its prefab sets it up: body, head trigger, health bar, and the flamer's fire.
	public BotController Bot(string name, float x, float z)
	{
		GameObject go = Make(name, null, x, 0, z);
		go.tag = "Animal";
		Sphere(go, 0.5f, false);
		Host.Add<Rigidbody>(go);
		BotController bot = Host.Add<BotController>(go);
		// This is true for BotMan, BotManW and BotManWW, and false for the dog and Z kinds and the
		// companion.
		bool man = name.StartsWith("BotMan");
		bot.isAnimator = name == "BotManW" || name == "BotManWW";
		if (bot.isAnimator)
			Host.Add<Animator>(go);
		else
		{
			Animation anim = Host.Add<Animation>(go);
			foreach (string clip in new[] { "idle", "run", "walk", "attack", "death" })
				anim.AddClip(clip);
		}
		bot.sAIDLE = "idle";
		bot.sARUN = "run";
		bot.sAWALK = "walk";
		bot.sAATTACK = "attack";
		bot.sADEATH = "death";
		bot.healthMax = 100;
		bot.distToFollow = 15;
		bot.distToAttack = 2;
		bot.attackTimer = 1;
		// Men move at 0.3, and every other kind, the companion included, moves at 0.6.
		bot.speedAnimal = man ? 0.3f : 0.6f;
		bot.withMedKit = true;
		// The head sits 1 up and 0.5 ahead along the bot's facing, so it turns with the yaw that
		// Build sets after this returns.
		bot.head = Make("head", go, 0, 1, 0.5f);
		Sphere(bot.head, 0.3f, true);
		BotHeadTrigger head = Host.Add<BotHeadTrigger>(bot.head);
		head.bot = go;
		head.isMan = man;
		GameObject bar = Make("health", go, 0, 2, 0);
		HealthIndicator indicator = Host.Add<HealthIndicator>(bar);
		indicator.botc = bot;
		indicator.ind = Make("ind", bar).transform;
		indicator.indb = Make("indb", bar).transform;
		// The fire is switched off, so its FireW gets no Awake or Update until the fire is
		// activated.
		if (name == "BotManWW")
		{
			bot.fire = Make("fire", go, 0, 1, 0.8f);
			Host.Add<FireW>(bot.fire);
			bot.fire.SetActive(false);
		}
		bots.Add(bot);
		return bot;
	}
}
