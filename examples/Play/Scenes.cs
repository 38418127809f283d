/*
 * Builds each scene's objects in code: Host calls Build with the scene name (Play.Run installs it
 * as Host.buildScene) each time a scene is loaded. Every scene first gets the global sound manager
 * and event system, then the intro text, the main menu panels or a level, where the Joymart flag
 * only adds two pickups. Level creates the HUD and menus, Victoria with her crossbow, the item,
 * arrow, vapor and zombie prefabs registered with Host.Prefab, the spawners, gate, keypad, car and
 * escape zone, and wires each script's fields to them. The helpers at the end create, place and
 * dress single objects; Host runs Awake only after Build returns, so every field set here is in
 * place when the scripts wake.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The game's scenes, built in code as the engine would load them: every object, name, tag, layer and
/// field that the scripts look up. Art and sound are blank placeholders.
/// </summary>
public static class Scenes {

	public static void Build (string scene) {
		Console.WriteLine("-- scene " + scene + " --");
		// Every scene holds the global objects, so that each can be started alone; the first copy is kept.
		GameObject global = Obj("_Global");
		global.AddComponent<KeepGlobalGameManager>();
		SoundManager sounds = global.AddComponent<SoundManager>();
		// This source gets no clip here; the seven clips below are separate fields of the manager.
		sounds.actionSoundSource = Sound(global);
		sounds.mouseOverAudioClip = Clip("mouseOver");
		sounds.mouseClickAudioClip = Clip("mouseClick");
		sounds.openInventoryAudioClip = Clip("openInventory");
		sounds.eatItemAudioClip = Clip("eat");
		sounds.craftItemAudioClip = Clip("craft");
		sounds.winJingleAudioClip = Clip("winJingle");
		sounds.looseJingleAudioClip = Clip("looseJingle");
		GameObject events = Obj("EventSystem");
		events.AddComponent<EventSystem>();
		events.AddComponent<KeepGlobalGUI>();

		// Any name other than Intro and Main builds a level; only SL02-Joymart turns on the extra
		// pickups.
		if (scene == "Intro") {
			Obj("_Intro").AddComponent<IntroManager>();
			Label("IntroText", null, "Victoria's last day");
		} else if (scene == "Main") {
			MainMenu();
		} else {
			Level(scene == "SL02-Joymart");
		}
	}

	static void MainMenu () {
		GameObject manager = Obj("_MainMenu");
		MainMenuManager menu = manager.AddComponent<MainMenuManager>();
		menu.mouseOver = Sound(manager, "mouseOver");
		menu.mouseClick = Sound(manager, "mouseClick");
		// Each button string is Name=Label, and of these panels only MainMenu starts active.
		menu.highscoreMenu = Panel("HighscoreMenu", false, "Btn Main Menu=Back");
		manager.AddComponent<HighscoreManager>().scoreField = Label("HighscoreText", menu.highscoreMenu.transform);
		menu.mainMenu = Panel("MainMenu", true, "Btn New Game Level 1=Backyard", "Btn New Game Level 2=Joymart", "Btn Highscores=Highscores", "Btn Settings=Settings", "Btn Quit=Quit");
		Transform settings = (menu.settingsMenu = Panel("SettingsMenu", false, "Btn Main Menu Settings=Back")).transform;
		menu.diffSlider = Obj("DifficultySlider", settings).AddComponent<Slider>();
		menu.diffName = Label("DifficultyName", settings);
		menu.volumeSlider = Obj("VolumeSlider", settings).AddComponent<Slider>();
		menu.volumeName = Label("VolumeName", settings);
		menu.sensitivitySlider = Obj("SensitivitySlider", settings).AddComponent<Slider>();
		menu.sensitivityName = Label("SensitivityName", settings);
		Transform loading = (menu.loadingMenu = Panel("LoadingMenu", false)).transform;
		Label("LoadingText", loading, "Loading...");
		menu.loadingSlider = Obj("LoadingSlider", loading).AddComponent<Slider>();
		menu.pcButtons = Obj("PcButtons");
		Label("PcHint", menu.pcButtons.transform, "Mouse: click a button");
		menu.xboxButtons = Obj("XboxButtons");
		menu.xboxButtons.SetActive(false);
		Label("XboxHint", menu.xboxButtons.transform, "Pad: A to choose");
	}

	static void Level (bool joymart) {
		GameObject manager = Obj("_GameManager");
		GameManager game = manager.AddComponent<GameManager>();
		InventoryItemManager itemManager = manager.AddComponent<InventoryItemManager>();
		HighscoreManager highscores = manager.AddComponent<HighscoreManager>();

		Transform hud = Obj("HUD").transform;
		Label("HealthText", hud, "100");
		Image("HealthImage", hud, "heart").gameObject.AddComponent<Animator>();
		Image("ActionButtonImage", hud, "actionButton").gameObject.AddComponent<Animator>();
		Label("KillsText", hud, "0");
		game.messageText = Label("MessageText", hud);
		game.eImage = Art("eKey");
		game.xboxAImage = Art("xboxA");
		game.guiUseImage = Image("UseImage", hud, null);
		// The use prompt starts with the keyboard sprite; xboxAImage holds the other sprite for
		// it.
		game.guiUseImage.sprite = game.eImage;
		game.pauseMenu = Panel("PauseMenu", false, "Btn Resume Game=Resume", "Btn Pause Main Menu=Main menu", "Btn Pause Quit=Quit");
		Label("PauseTitle", game.pauseMenu.transform, "Paused");
		Transform inventory = (game.inventoryMenu = Panel("InventoryMenu", false, "Btn Prev Item=<", "Btn Next Item=>")).transform;
		game.guiInventoryName = Label("InventoryName", inventory);
		game.guiInventoryDescription = Label("InventoryDescription", inventory);
		game.guiInventoryImage = Image("InventoryImage", inventory, null);
		// One object carries both the Text and the Button, so the use label is itself the button.
		game.guiInventoryAction = Label("Btn Use Item", inventory);
		game.guiInventoryActionButton = game.guiInventoryAction.gameObject.AddComponent<Button>();
		Transform end = (game.deathWinMenu = Panel("DeathWinMenu", false, "Btn Submit Score=Submit score", "Btn New Game=New game", "Btn End Main Menu=Main menu", "Btn End Quit=Quit")).transform;
		game.deathWinTitle1Text = Label("DeathWinTitle1", end);
		game.deathWinTitle2Text = Label("DeathWinTitle2", end);
		Label("ScoreText", end);
		highscores.usernameField = Label("UsernameText", end);
		highscores.scoreField = Label("HighscoreText", end);

		// The floor is 0.1 thick at y -0.05, so its top is at y 0; layer 8 is Floor in the list
		// Play.Run sets.
		GameObject floor = At(Obj("Floor"), 0, -0.05f, 0);
		floor.layer = 8;
		floor.AddComponent<BoxCollider>().size = new Vector3(100, 0.1f, 100);

		GameObject victoria = Obj("Victoria", null, "Player");
		// Playing Idle during the build already prints an anim line, since Play.Run installs the
		// printer before any scene is built.
		victoria.AddComponent<Animator>().Play("Idle");
		victoria.AddComponent<CapsuleCollider>();
		victoria.AddComponent<Rigidbody>();
		PlayerController player = victoria.AddComponent<PlayerController>();
		player.inventory = victoria.AddComponent<Inventory>();
		// At sets world positions after parenting, so hip, abdomen and chest stand at heights 1,
		// 1.2 and 1.4 in the world, not as stacked offsets.
		player.victoriaHip = At(Obj("Hip", victoria.transform), 0, 1, 0).transform;
		player.victoriaAbdomen = At(Obj("Abdomen", player.victoriaHip), 0, 1.2f, 0).transform;
		player.victoriaChest = At(Obj("Chest", player.victoriaAbdomen), 0, 1.4f, 0).transform;
		GameObject crossbow = At(Obj("Crossbow", player.victoriaChest), 0.2f, 1.3f, 0.3f);
		player.crossbow = crossbow.AddComponent<CrossbowController>();
		player.crossbow.laser = crossbow.AddComponent<LineRenderer>();
		player.crossbow.laser.enabled = false;
		// The three arrays are indexed by ArrowType: normal, explosive and noise start with 5, 1
		// and 1 arrows and are capped at 10, 3 and 3.
		player.crossbow.arrowPrefabs = new[] { Arrow("Arrow", ArrowType.normal), Arrow("ExplosiveArrow", ArrowType.explosive), Arrow("NoiseArrow", ArrowType.noise) };
		player.crossbow.arrowCount = new[] { 5, 1, 1 };
		player.crossbow.maxArrowCount = new[] { 10, 3, 3 };
		// Looping, so Play.Run prints it only when it starts.
		Sound(Obj("FootstepsSound", victoria.transform), "footsteps").loop = true;
		player.actionSound = Sound(Obj("ActionSound", victoria.transform));
		player.verbalSound = Sound(Obj("VerbalSound", victoria.transform));
		player.pickupItemAudioClip = Clip("pickup");
		player.coughingAudioClip = Clip("coughing");
		player.keyCodeAudioClips = new[] { Clip("noCode1"), Clip("noCode2"), Clip("noCode3"), Clip("noCode4") };
		player.carKeysAudioClips = new[] { Clip("noKeys1"), Clip("noKeys2"), Clip("noKeys3"), Clip("noKeys4") };

		// FollowPlayer reads the offset in Start; with Victoria at the origin it is (0, 10, -6).
		GameObject camera = At(Obj("Main Camera", null, "MainCamera"), 0, 10, -6);
		camera.AddComponent<Camera>();
		camera.AddComponent<FollowPlayer>().player = victoria.transform;

		List<GameObject> items = new List<GameObject>();
		// Names of the rows that also get a live copy placed in the level.
		List<string> pickups = new List<string> { "Food", "Radio", "Chemical", "Keycode", "CarKeys" };
		if (joymart) pickups.AddRange(new[] { "Wine", "ToiletPaper" });
		// Each row is name|type|count|description|action, where type must be an InventoryItemType
		// member name.
		foreach (string row in new[] {
			"Picture|picture|20|A faded photo of a family.|", "Note|note|20|Run! They are everywhere.|",
			"Food|food|20|A can of beans. Heals 5.|Eat", "Keycode|keycode|1|The code of the gate's keypad.|",
			"CarKeys|carKeys|1|The keys of an old car.|", "Radio|radio|10|An old radio. Makes a noise arrow.|Craft",
			"Chemical|chemical|10|Something that burns. Makes an explosive arrow.|Craft", "Wine|wine|10|A bottle of red.|",
			"ToiletPaper|toiletPaper|10|Worth more than gold now.|", "ShoppingList|shoppingList|1||" }) {
			string[] f = row.Split('|');
			// Every row makes a prefab for allItems; a pickup row makes a second, live object from
			// the same fields.
			GameObject prefab = Item(f);
			Host.Prefab(prefab);
			items.Add(prefab);
			// Pickups stand in a line at z 3 by their row: Food, the third row, at x 2, Keycode at
			// 4, CarKeys at 6, Radio at 8, Chemical at 10.
			if (pickups.Contains(f[0])) At(Item(f), items.Count * 2 - 4, 0, 3);
		}
		// All ten prefabs in row order, pickups or not.
		itemManager.allItems = items.ToArray();

		GameObject vapor = Obj("ZombieVapor");
		Host.Prefab(vapor);
		// A prefab the zombie reaches through zombieVapor, with an 8-second time and a trigger
		// box.
		vapor.AddComponent<ZombieVapor>().timeInSeconds = 8;
		vapor.AddComponent<BoxCollider>().isTrigger = true;

		// One prefab serves both spawners; it is never placed in the scene itself.
		GameObject zombie = Obj("Zombie", null, "Zombie");
		Host.Prefab(zombie);
		zombie.AddComponent<Animator>();
		// The zombie's own looping source has no clip; the groan clips go to walkAudioClip.
		Sound(zombie).loop = true;
		Sound(Obj("StabbingSound", zombie.transform), "stabbing");
		zombie.AddComponent<CapsuleCollider>();
		zombie.AddComponent<BoxCollider>();
		ZombieController zombieController = zombie.AddComponent<ZombieController>();
		zombieController.inventory = zombie.AddComponent<Inventory>();
		zombieController.attackAudioClip = Clip("zombieAttack");
		zombieController.walkAudioClip = new[] { Clip("groan1"), Clip("groan2") };
		zombieController.zombieVapor = vapor;
		// Three bones at heights 0.9, 1.3 and 1.7, each with a Rigidbody and a 0.4 box; Spine
		// becomes bodyPosition.
		foreach (string part in new[] { "Hips", "Spine", "Head" }) {
			GameObject body = At(Obj(part, zombie.transform), 0, part == "Hips" ? 0.9f : part == "Spine" ? 1.3f : 1.7f, 0);
			body.AddComponent<Rigidbody>();
			body.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 0.4f);
			if (part == "Spine") zombieController.bodyPosition = body.transform;
		}
		zombie.AddComponent<NavMeshAgent>().speed = 1;
		zombie.AddComponent<ZombieWalkScript>();
		zombie.AddComponent<ZombieRagdollSetup>();

		// Walkers spawn at (12, 0, 12) with the spawner's own defaults; crawlers spawn at (-12, 0,
		// 12) in the crawling state with spawn times of 15 and 20 seconds.
		SpawnController walkers = At(Obj("ZombieSpawner"), 12, 0, 12).AddComponent<SpawnController>();
		walkers.zombies = new[] { zombie };
		SpawnController crawlers = At(Obj("CrawlerSpawner"), -12, 0, 12).AddComponent<SpawnController>();
		crawlers.zombies = new[] { zombie };
		crawlers.spawnState = ZombieState.isCrawling;
		crawlers.minSpawnTimeSeconds = 15;
		crawlers.maxSpawnTimeSeconds = 20;
		At(Obj("WalkTrigger"), -8, 0, 8);
		At(Obj("Target1", null, "Target"), 10, 0, -10);
		At(Obj("Target2", null, "Target"), -10, 0, -10);
		At(Obj("Target3", null, "Target"), 0, 0, 15);

		// The gate stands turned so that its local down is the world's forward: it slides open until z 3.8.
		GameObject gate = At(Obj("Gate"), 10, 0, 1.4f);
		gate.transform.rotation = Quaternion.Euler(270, 0, 0);
		gate.AddComponent<BoxCollider>();
		Sound(gate, "gateMotor");
		GameObject keypad = At(Obj("Keypad", null, "Keypad"), 8, 1, 0);
		keypad.AddComponent<BoxCollider>().isTrigger = true;
		// Next, KeypadController.target gets a GateOpener added to the gate, and that opener's
		// gate field is set to the gate object.
		Sound(keypad, "keypadBeep");
		(keypad.AddComponent<KeypadController>().target = gate.AddComponent<GateOpener>()).gate = gate;

		// Found by the Corsa tag; its looping engine source is the one CorsaController.Escape
		// plays.
		GameObject car = At(Obj("Corsa", null, "Corsa"), -10, 0, 0);
		car.AddComponent<BoxCollider>().isTrigger = true;
		Sound(car, "engine").loop = true;
		car.AddComponent<CorsaController>();
		// A trigger zone at z 20, found by its EscapeZone tag.
		GameObject escape = At(Obj("EscapeZone", null, "EscapeZone"), 0, 0, 20);
		escape.AddComponent<BoxCollider>().isTrigger = true;

		// The mouse-held bow of the first prototype.
		GameObject bow = At(Obj("Bow"), 3, 1, -3);
		bow.AddComponent<LineRenderer>();
		bow.AddComponent<Animation>();
		ShootArrow shootArrow = bow.AddComponent<ShootArrow>();
		shootArrow.animator = bow.AddComponent<Animator>();
		// The bow's arrow prefab has a Rigidbody and a collider but no ArrowController.
		shootArrow.arrow = Obj("BowArrow", null, "Arrow");
		Host.Prefab(shootArrow.arrow);
		shootArrow.arrow.AddComponent<Rigidbody>();
		shootArrow.arrow.AddComponent<CapsuleCollider>();
		shootArrow.fpsCamera = shootArrow.isoCamera = camera.GetComponent<Camera>();
		shootArrow.victoria = victoria.transform;
		shootArrow.victoriaAbdomen = player.victoriaAbdomen;
	}

	static GameObject Item (string[] f) {
		GameObject g = Obj(f[0], null, "InventoryItem");
		g.AddComponent<BoxCollider>().isTrigger = true;
		// Enum.Parse is case-sensitive, so the second field must match a member name exactly; an
		// unknown one throws.
		InventoryItemType type = Enum.Parse<InventoryItemType>(f[1]);
		// The shoppingList type gets the ShoppingList subclass; every other row gets a plain
		// InventoryItem.
		InventoryItem item = type == InventoryItemType.shoppingList ? g.AddComponent<ShoppingList>() : g.AddComponent<InventoryItem>();
		item.name = f[0] == "ShoppingList" ? "Shopping list" : f[0] == "CarKeys" ? "Car keys" : f[0];
		item.type = type;
		item.count = int.Parse(f[2]);
		item.description = f[3];
		item.action = f[4];
		item.guiImage = Art(f[0]);
		if (item is ShoppingList list) {
			// Its possible entries: food 3, wine 2, toilet paper 4.
			list.possibleItems.Add(new ShoppingList.ShoppingEntry(InventoryItemType.food, 3));
			list.possibleItems.Add(new ShoppingList.ShoppingEntry(InventoryItemType.wine, 2));
			list.possibleItems.Add(new ShoppingList.ShoppingEntry(InventoryItemType.toiletPaper, 4));
		}
		return g;
	}

	static GameObject Arrow (string name, ArrowType type) {
		GameObject arrow = Obj(name, null, "Arrow");
		Host.Prefab(arrow);
		arrow.AddComponent<Rigidbody>();
		arrow.AddComponent<CapsuleCollider>().isTrigger = true;
		arrow.AddComponent<ArrowController>().arrowType = type;
		// The explosive arrow gets the explosion clip; normal and noise arrows both get the noise
		// clip.
		Sound(arrow, type == ArrowType.explosive ? "explosion" : "noise");
		return arrow;
	}

	// A panel with its buttons, each "Name=Label".
	static GameObject Panel (string name, bool active, params string[] buttons) {
		GameObject panel = Obj(name);
		foreach (string b in buttons) {
			// Split on =, so a label cannot contain one, and a string without = throws.
			string[] nameLabel = b.Split('=');
			Label(nameLabel[0], panel.transform, nameLabel[1]).gameObject.AddComponent<Button>();
		}
		// Activation is set after the buttons exist, so a hidden panel hides them all.
		panel.SetActive(active);
		return panel;
	}

	static GameObject Obj (string name, Transform parent = null, string tag = "Untagged") {
		GameObject g = new GameObject(name) { tag = tag };
		g.transform.parent = parent;
		return g;
	}

	static GameObject At (GameObject g, float x, float y, float z) {
		g.transform.position = new Vector3(x, y, z);
		return g;
	}

	static Text Label (string name, Transform parent, string text = "") {
		Text t = Obj(name, parent).AddComponent<Text>();
		t.text = text;
		return t;
	}

	static Image Image (string name, Transform parent, string sprite) {
		Image image = Obj(name, parent).AddComponent<Image>();
		image.sprite = sprite == null ? null : Art(sprite);
		return image;
	}

	static AudioSource Sound (GameObject g, string clip = null) {
		AudioSource source = g.AddComponent<AudioSource>();
		source.clip = clip == null ? null : Clip(clip);
		return source;
	}

	/// <summary>
	/// Blank assets known only by name, which is what the transcript prints.
	/// </summary>
	static AudioClip Clip (string name) { return new AudioClip { name = name }; }
	static Sprite Art (string name) { return new Sprite { name = name }; }
}
