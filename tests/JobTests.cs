/*
 * Plays the game through scripted runs and checks both the text each run returns and the objects
 * it leaves behind, one player-facing job per test. Each test hands Game.Run a newline-separated
 * script of commands such as load, wait, send, press, hold, touch and pad. The returned text
 * carries scene changes, UI text, sounds, animator changes and button selections. State carries
 * over from one Game.Run call to the next within a test, so a test can act, inspect components
 * through Game.Get, then act again. Paired waits often bracket a moment, with one run just before
 * it and one just after.
 */
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>One test a job of the game, played through Play's scenes and commands.</summary>
public class JobTests {

	/// <summary>
	/// The main menu may not load within 5.9 seconds of the intro starting, but must have loaded
	/// 0.3 seconds later, so the switch falls between 5.9 and 6.2 seconds.
	/// </summary>
	[Fact]
	public void IntroLoadsTheMainMenuAfterSixSeconds () {
		Assert.DoesNotContain("-- scene Main --", Game.Run("load Intro\nwait 5.9"));
		string output = Game.Run("wait 0.3");
		Assert.Contains("Loading Mainmenu", output);
		Assert.Contains("-- scene Main --", output);
	}

	/// <summary>
	/// Each Show call selects a button on the panel it opens, and the main panel prints its button
	/// labels. Setting the pad to Xbox and then clearing it prints the pad hint and then the mouse
	/// hint.
	/// </summary>
	[Fact]
	public void MainMenuPanelsPreselectTheirButtonsShowThePadButtonsAndSound () {
		string output = Game.Run("load Main\nwait 0.04\nsend _MainMenu ShowSettingsMenu\nsend _MainMenu ShowHighscoreMenu\nsend _MainMenu ShowMainMenu\n"
			+ "pad Xbox\nwait 0.04\npad \"\"\nwait 0.04\nsend _MainMenu PlaySound mouseOver\nsend _MainMenu PlaySound mouseClick");
		Assert.Contains("selected Btn Main Menu Settings\n", output);
		Assert.Contains("selected Btn Main Menu\n", output);
		Assert.Contains("[Btn New Game Level 1] Backyard\n[Btn New Game Level 2] Joymart\n[Btn Highscores] Highscores\n[Btn Settings] Settings\n[Btn Quit] Quit\nselected Btn New Game Level 1", output);
		Assert.Contains("[XboxHint] Pad: A to choose\n[PcHint] Mouse: click a button\n", output);
		Assert.Contains("sound [_MainMenu] mouseOver\nsound [_MainMenu] mouseClick", output);
	}

	/// <summary>
	/// Each setting is printed twice: once when it is set, and again when the settings panel
	/// reopens after a trip into a level and back, which shows the value was kept. Sensitivity
	/// 4.6789 shows as 4.6, cut to one decimal rather than rounded. Volume 40 sets the listener
	/// volume to 0.4.
	/// </summary>
	[Fact]
	public void SettingsAreNamedKeptAndReadByTheLevels () {
		string output = Game.Run("load Main\nwait 0.04\nsend _MainMenu ShowSettingsMenu\nsend _MainMenu SetDifficulty 5\nsend _MainMenu SetVolume 40\n"
			+ "send _MainMenu SetMSensitivity 4.6789\nload SL01-Backyard\nwait 0.04\nload Main\nwait 0.04\nsend _MainMenu ShowSettingsMenu");
		Assert.Equal(2, Regex.Matches(output, @"\[DifficultyName\] Are you nuts\?").Count);
		Assert.Equal(2, Regex.Matches(output, @"\[VolumeName\] 40\n").Count);
		Assert.Equal(2, Regex.Matches(output, @"\[SensitivityName\] 4\.6\n").Count);
		Assert.Equal(0.4f, AudioListener.volume);
		// A zombie's animation speed is 0.5 plus half the difficulty plus up to 1.
		Assert.InRange(float.Parse(Regex.Match(output, @"speedModifier (\S+)").Groups[1].Value), 3f, 4f);
		// Stored settings outlast the test, so difficulty goes back to 2 and later runs don't play
		// at 5.
		Game.Run("send _MainMenu SetDifficulty 2");
	}

	[Fact]
	public void StartingALevelShowsTheLoadingBar () {
		// The loading text and slider appear at 0 and climb while Joymart loads, all within 0.2
		// seconds.
		string output = Game.Run("load Main\nwait 0.04\nsend _MainMenu PlayLevelJoyMart\nwait 0.2");
		Assert.Contains("[LoadingText] Loading...\n[LoadingSlider] 0\n0\n0.075\n0.20625", output);
		Assert.Contains("-- scene SL02-Joymart --", output);
	}

	[Fact]
	public void SubmittedScoresShowInTheMainMenuBestFirst () {
		// Leaderboard.Start(0) returns a port, and this proxy sends HttpClient requests that use
		// the default proxy to the local leaderboard on that port.
		HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + Leaderboard.Start(0));
		// Alice escapes on foot after one Food pickup, which gives 5 plus 0.5 and shows as 6.
		// After NewGame, Bob escapes with no items and gets 5, so Alice is listed first. "Bob B"
		// is quoted so that the space stays in the name.
		Game.Run("load SL01-Backyard\nwait 0.04\n" + Game.PickUp("Food") + "touch Victoria EscapeZone\nwait 1.1\ntype UsernameText Alice\n"
			+ "send _GameManager SubmitScore\nwait 0.04\nsend _GameManager NewGame\nwait 0.04\ntouch Victoria EscapeZone\nwait 1.1\n"
			+ "type UsernameText \"Bob B\"\nsend _GameManager SubmitScore\nwait 0.04");
		string output = Game.Run("send _GameManager ReturnToMainMenu\nwait 0.04\nsend _MainMenu ShowHighscoreMenu\nwait 0.04");
		Assert.Contains("[HighscoreText] Alice: 6\nBob B: 5\n", output);
	}

	[Fact]
	public void PauseCursorPromptIconMessagesAndSounds () {
		// Opening the pause menu plays a hover sound, selects Resume, shows the cursor and freezes
		// time. The second Menu press resumes with a click sound and hides the cursor.
		string output = Game.Run("load SL01-Backyard\nwait 0.04\npress Menu\nwait 0.04");
		Assert.Contains("sound [_Global] mouseOver\n[Btn Resume Game] Resume", output);
		Assert.Contains("selected Btn Resume Game\ncursor shown", output);
		Assert.Equal(0, Time.timeScale);
		// Setting the pad to Xbox swaps the use prompt to the pad icon, and clearing the pad and
		// moving the mouse swaps it back to the key icon. A printed message must still show 3.9
		// seconds later and be cleared by 4.1. An unknown sound name logs an error.
		output = Game.Run("press Menu\nwait 0.04\npad Xbox\nwait 0.04\npad \"\"\nhold \"Mouse X\" 1\nwait 0.04\nhold \"Mouse X\" 0\n"
			+ "send _GameManager PrintMessage Hello\nsend _Global PlaySound nope\nwait 3.9");
		Assert.Contains("sound [_Global] mouseClick\ncursor hidden", output);
		Assert.Contains("[UseImage] image xboxA\n[UseImage] image eKey\n[MessageText] Hello\n", output);
		Assert.Contains("Error: Soundclip does not exist: nope", output);
		Assert.DoesNotContain("[MessageText] \n", output);
		Assert.Contains("[MessageText] \n", Game.Run("wait 0.2"));
	}

	[Fact]
	public void InventoryScreenShowsStacksWrapsAndUsesItems () {
		// The inventory holds only a Food and the shopping list at first, so one pickup stacks
		// Food to two. Next and previous wrap both ways over the two entries: Food(2), list,
		// Food(2), list, Food(2). Eating then leaves a single Food, and closing the screen brings
		// time scale back to 1.
		string output = Game.Run("load SL02-Joymart\nwait 0.04\n" + Game.PickUp("Food") + "press Inventory\nsend _GameManager ShowNextItem\n"
			+ "send _GameManager ShowNextItem\nsend _GameManager ShowPrevItem\nsend _GameManager ShowPrevItem\nsend _GameManager UseCurrentItem\npress Inventory");
		string[] names = Regex.Matches(output, @"\[InventoryName\] (.*)").Select(m => m.Groups[1].Value).ToArray();
		Assert.Equal(new[] { "Food(2)", "Shopping list", "Food(2)", "Shopping list", "Food(2)", "Food" }, names);
		Assert.Contains("[InventoryDescription] Stuff to get:", output);
		Assert.Contains("[Btn Use Item] Eat", output);
		Assert.Contains("sound [_Global] eat", output);
		Assert.Contains("selected Btn Use Item", output);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void ItemsHealCraftArrowsStackAndFillTheShoppingList () {
		// Joymart starts with one Food, so one pickup makes 2, and the shopping list counts each
		// wanted type against what is carried.
		Game.Run("load SL02-Joymart\nwait 0.04\n" + Game.PickUp("Radio") + Game.PickUp("Chemical") + Game.PickUp("Food") + Game.PickUp("Wine"));
		PlayerController player = Game.Get<PlayerController>("Victoria");
		Inventory inventory = player.inventory;
		Assert.Equal(2, inventory.AmountOf(InventoryItemType.food));
		string list = inventory.items.OfType<ShoppingList>().Single().Description;
		Assert.Contains("Food   2 / ", list);
		Assert.Contains("Wine   1 / ", list);
		Assert.Contains("Toiletpaper   0 / ", list);
		// Food heals 5, taking health from 50 to 55. The radio and the chemical each craft one
		// arrow and are used up, raising the quiver from 5, 1, 1 to 5, 2, 2.
		player.health = 50;
		inventory.items.First(i => i.type == InventoryItemType.food).Use();
		Assert.Equal(55, player.health);
		inventory.items.First(i => i.type == InventoryItemType.radio).Use();
		inventory.items.First(i => i.type == InventoryItemType.chemical).Use();
		Assert.Equal(new[] { 5, 2, 2 }, player.crossbow.arrowCount);
		Assert.False(inventory.Contains(InventoryItemType.radio) || inventory.Contains(InventoryItemType.chemical));
	}

	[Fact]
	public void ItemSpawnsStartWithFoodAreWeightedByDifficultyAndLimitedByCount () {
		// Picks the first seed whose first Random.value falls in [0.1, 0.15), so the random pick
		// sees the same roll at both difficulties.
		int seed = Enumerable.Range(0, 100000).First(s => { UnityEngine.Random.InitState(s); float r = UnityEngine.Random.value; return r >= 0.1f && r < 0.15f; });
		InventoryItemManager items = null;
		foreach (int difficulty in new[] { 2, 4 }) {
			PlayerPrefs.SetFloat("difficulty", difficulty);
			Game.Run("load SL01-Backyard");
			items = Game.Get<InventoryItemManager>("_GameManager");
			UnityEngine.Random.InitState(seed);
			// With that roll, difficulty 2 yields a keycode and difficulty 4 yields car keys, so
			// the weights shift with difficulty.
			Assert.Equal(difficulty == 2 ? InventoryItemType.keycode : InventoryItemType.carKeys, items.GetPrefab(InventoryItemType.random).GetComponent<InventoryItem>().type);
		}
		// The level has one keycode; once it is spawned another type comes instead.
		Assert.Equal(InventoryItemType.keycode, items.GetPrefab(InventoryItemType.keycode).GetComponent<InventoryItem>().type);
		Assert.NotEqual(InventoryItemType.keycode, items.GetPrefab(InventoryItemType.keycode).GetComponent<InventoryItem>().type);
		// Difficulty goes back to 2 before the level's first frame, after which the player's
		// current item is the Food the level hands out.
		PlayerPrefs.SetFloat("difficulty", 2);
		Game.Run("wait 0.04");
		Assert.Equal("Food", Game.Get<PlayerController>("Victoria").inventory.GetCurrentItem().name);
		// Once every item that a random pick can choose is spawned, none is left, and new zombies carry no loot.
		while (items.GetPrefab(InventoryItemType.random) != null) { }
		// Difficulty 0 for eight seconds lets zombies spawn with no item left to carry. The run
		// must still show a walking zombie and print no exception, and difficulty is then restored
		// to 2.
		PlayerPrefs.SetFloat("difficulty", 0);
		string output = Game.Run("wait 8");
		PlayerPrefs.SetFloat("difficulty", 2);
		Assert.Contains("state zombie_walking", output);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void VictoriaMovesStopsTurnsAndHurriesWithFootsteps () {
		// Holding forward turns Victoria to 325 degrees, sets the moving flag and starts the
		// footsteps. With the pad, half forward and half right turn her to 25.
		string output = Game.Run("load SL01-Backyard\npad \"\"\nwait 0.04\nhold Vertical 1\nwait 0.04");
		Transform victoria = Game.Get<Transform>("Victoria");
		PlayerController player = victoria.GetComponent<PlayerController>();
		Assert.Contains("anim [Victoria] isMoving True\nsound [FootstepsSound] footsteps", output);
		Assert.Equal(325, victoria.eulerAngles.y, 2);
		Game.Run("pad Xbox\nhold Vertical 0.5\nhold Horizontal 0.5\nwait 0.04");
		Assert.Equal(25, victoria.eulerAngles.y, 2);
		// Releasing the input leaves her stopping until the EvtStoppingReady event arrives. After
		// that, the right stick turns her to 265 and mouse movement turns her to 270.
		Game.Run("hold Vertical 0\nhold Horizontal 0\nwait 0.04");
		Assert.Equal(PlayerState.isStopping, player.playerState);
		Game.Run("send Victoria EvtStoppingReady\nhold \"RightStick X\" -1\nhold \"RightStick Y\" 0.5\nwait 0.04\nhold \"RightStick X\" 0\nhold \"RightStick Y\" 0");
		Assert.Equal(265, victoria.eulerAngles.y, 2);
		Game.Run("pad \"\"\nhold \"Mouse Y\" 0.01\nmouse -5 0\nwait 0.04\nhold \"Mouse Y\" 0");
		Assert.Equal(270, victoria.eulerAngles.y, 2);
		// F switches on fast mode. After she moves and the input is released, she is idle and the
		// footsteps stop.
		output = Game.Run("press F\nhold Vertical 1\nwait 0.04\nhold Vertical 0\nwait 0.04");
		Assert.Contains("anim [Victoria] fastMovingMode True", output);
		Assert.Equal(PlayerState.isIdle, player.playerState);
		Assert.False(Game.Get<AudioSource>("FootstepsSound").isPlaying);
	}

	[Fact]
	public void PickingUpCountsForTheWinScreen () {
		// Three pickups count 0.5 each for 1.5, plus 2 for the code, 2 for the car keys and 5 for
		// escaping on foot, which totals 10.
		string output = Game.Run("load SL01-Backyard\nwait 0.04\n" + Game.PickUp("Keycode") + Game.PickUp("CarKeys") + Game.PickUp("Radio")
			+ "touch Victoria EscapeZone\nwait 1.1");
		Assert.Contains("sound [ActionSound] pickup", output);
		Assert.Contains("[MessageText] Stashed item Keycode", output);
		Assert.Contains("Items: 1.5\nFound code: 2\nFound car keys: 2\nYou escaped by foot: 5\n--------\nScore: 10", output);
	}

	[Fact]
	public void KeypadOpensTheGateOnlyWithTheKeycode () {
		// Without a keycode, Use plays the not-knowing animation and voice line, and the gate
		// stays at z 1.4.
		string output = Game.Run("load SL01-Backyard\nwait 0.04\ntouch Victoria Keypad\npress Use\nsend Victoria EvtDontKnowReady\nwait 1\nleave Victoria Keypad\n");
		Assert.Contains("anim [Victoria] isNotKnowing trigger\nsound [VerbalSound] noCode1", output);
		Assert.Equal(1.4f, Game.Get<Transform>("Gate").position.z);
		// With the keycode, the keypad beeps and the gate motor runs. The gate reaches z 2.1 after
		// one second and comes to rest between 3.8 and 3.82 three seconds later.
		output = Game.Run(Game.PickUp("Keycode") + "touch Victoria Keypad\npress Use\nsend Victoria EvtUsingKeypadReady\nwait 1");
		Assert.Contains("anim [Victoria] isUsingKeypad trigger\nsound [Keypad] keypadBeep", output);
		Assert.Contains("sound [Gate] gateMotor", output);
		Assert.Equal(2.1f, Game.Get<Transform>("Gate").position.z, 2);
		Game.Run("wait 3");
		Assert.InRange(Game.Get<Transform>("Gate").position.z, 3.8f, 3.82f);
	}

	[Fact]
	public void CarTakesVictoriaAwayOnlyWithTheKeys () {
		// The first Use, without keys, plays the no-keys line. After the keys are picked up, Use
		// plus setting the animator value handOnGrabPoint to 1 starts the engine.
		string output = Game.Run("load SL01-Backyard\nwait 0.04\ntouch Victoria Corsa\npress Use\nsend Victoria EvtDontKnowReady\nleave Victoria Corsa\n"
			+ Game.PickUp("CarKeys") + "touch Victoria Corsa\npress Use\nanim Victoria handOnGrabPoint 1\nwait 3.9");
		Assert.Contains("sound [VerbalSound] noKeys1", output);
		Assert.Contains("sound [Corsa] engine", output);
		Assert.DoesNotContain("You win!", output);
		// Within 3.9 seconds the car has carried Victoria to z 22 to 24 with no win screen yet,
		// and 0.2 seconds later the screen shows the car escape worth 10.
		Assert.InRange(Game.Get<Transform>("Victoria").position.z, 22, 24);
		Assert.Contains("You escaped by car: 10", Game.Run("wait 0.2"));
	}

	[Fact]
	public void EscapeZoneWinsOnFootASecondLater () {
		// Touching the escape zone disables player control and camera follow at once, and the win
		// screen comes between 0.9 and 1.1 seconds later.
		Assert.DoesNotContain("You win!", Game.Run("load SL01-Backyard\nwait 0.04\ntouch Victoria EscapeZone\nwait 0.9"));
		Assert.False(Game.Get<PlayerController>("Victoria").enabled || Game.Get<FollowPlayer>("Main Camera").enabled);
		Assert.Contains("You escaped by foot: 5", Game.Run("wait 0.2"));
	}

	[Fact]
	public void CrossbowAimsLoadsTheChosenTypeShootsAndUnloads () {
		// Arrow2 picks the explosive type. Aiming with Fire2 and holding Fire1 spawns the arrow on
		// the bow and takes it from the quiver, from 5, 1, 1 to 5, 0, 1.
		string output = Game.Run("load SL01-Backyard\nwait 0.04\npress Arrow2\nhold Fire2 1\nwait 0.04\nhold Fire1 1\nwait 0.04");
		CrossbowController crossbow = Game.Get<PlayerController>("Victoria").crossbow;
		ArrowController arrow = Game.Get<ArrowController>("Crossbow/ExplosiveArrow(Clone)");
		Assert.Contains("anim [Victoria] isAiming True\n[Crossbow] line on", output);
		Assert.Equal(ArrowState.isOnBow, arrow.arrowState);
		Assert.Equal(new[] { 5, 0, 1 }, crossbow.arrowCount);
		// Releasing Fire1 launches the arrow at speed 20 and empties the bow.
		Game.Run("hold Fire1 0\nwait 0.04");
		Assert.Equal(ArrowState.isFlying, arrow.arrowState);
		Assert.Equal(20, arrow.GetComponent<Rigidbody>().velocity.magnitude, 3);
		Assert.Equal(CrossbowState.isEmpty, crossbow.crossbowState);
		// A normal arrow is loaded next, leaving 4, 0, 1. Dropping the aim turns the line off, and
		// releasing Fire1 while not aiming puts the arrow back in the quiver instead of firing it.
		Assert.Contains("[Crossbow] line off", Game.Run("press Arrow1\nhold Fire1 1\nwait 0.04\nhold Fire2 0\nwait 0.04"));
		Assert.Equal(new[] { 4, 0, 1 }, crossbow.arrowCount);
		Game.Run("hold Fire1 0\nwait 0.04");
		Assert.Equal(new[] { 5, 0, 1 }, crossbow.arrowCount);
		Assert.Equal(CrossbowState.isEmpty, crossbow.crossbowState);
	}

	[Fact]
	public void ArrowsKillLandBlastAndLure () {
		// A normal arrow in the spine kills the zombie and becomes collectible, and picking it up
		// brings the normal count back to 5.
		Game.Run("load SL01-Backyard\nwait 0.04\n" + Game.Shoot("Arrow1") + "move Zombie(Clone) 5 0 5\nhit Zombie(Clone)/Spine Arrow(Clone)");
		Assert.True(Game.FirstZombie().isDead);
		Assert.Equal(ArrowState.isCollectible, Game.Get<ArrowController>("Arrow(Clone)").arrowState);
		Assert.Contains("You picked up an arrow", Game.Run(Game.PickUp("Arrow(Clone)")));
		Assert.Equal(5, Game.Get<PlayerController>("Victoria").crossbow.arrowCount[0]);
		GameObject crawler = GameObject.FindGameObjectsWithTag("Zombie").First(z => !z.GetComponent<ZombieController>().isDead);
		// The explosive arrow lands next to the crawler and kills it. Health drops from 100 to 70,
		// kills reach 2, and the arrow object is removed.
		string output = Game.Run(Game.Shoot("Arrow2") + "move \"" + crawler.name + "\" 1 0 1\nmove ExplosiveArrow(Clone) 1 0 0\nhit ExplosiveArrow(Clone) Floor\nwait 0.04");
		Assert.Contains("sound [ExplosiveArrow(Clone)] explosion", output);
		Assert.True(crawler.GetComponent<ZombieController>().isDead);
		Assert.Contains("[HealthText] 70\n[KillsText] 2", output);
		Assert.Null(GameObject.Find("ExplosiveArrow(Clone)"));
		// After the stand-up event and an eight-second wait, a noise arrow on the floor makes the
		// last walking zombie target the noise capsule instead of the object tagged Target. The
		// arrow is gone within 10 seconds.
		output = Game.Run("send Victoria EvtStandingUpReady\nwait 8\n" + Game.Shoot("Arrow3") + "move NoiseArrow(Clone) 3 0 -3\nhit NoiseArrow(Clone) Floor\nwait 0.04");
		Assert.Contains("sound [NoiseArrow(Clone)] noise", output);
		ZombieController walker = GameObject.FindGameObjectsWithTag("Zombie").Select(z => z.GetComponent<ZombieController>()).Last(z => !z.isDead && z.zombieState == ZombieState.isWalking);
		Assert.Equal("NoiseCapsule", walker.GetComponent<ZombieWalkScript>().Target.tag);
		Game.Run("wait 10");
		Assert.Null(GameObject.Find("NoiseArrow(Clone)"));
	}

	[Fact]
	public void ZombiesSpawnWalkCrawlStandChaseWanderAttackAndMuteTheirGroans () {
		string output = Game.Run("load SL01-Backyard\nwait 0.04");
		ZombieController[] zombies = GameObject.FindGameObjectsWithTag("Zombie").Select(z => z.GetComponent<ZombieController>()).ToArray();
		// The two zombies present after the first frame are told apart by the state their
		// animators start in.
		ZombieController walker = zombies[0], crawler = zombies[1];
		Assert.Contains("anim [" + walker.name + "] state zombie_walking", output);
		Assert.Contains("anim [" + crawler.name + "] state running crawl", output);
		Assert.Equal("Target", walker.GetComponent<ZombieWalkScript>().Target.tag);
		// The two zombies are placed 0.7 apart before the double-sound check runs on each of them.
		Game.Run("move \"" + crawler.name + "\" -8 0 8.3\nmove \"" + walker.name + "\" -8 0 9\nwait 0.04\n"
			+ "send \"" + walker.name + "\" CheckForDoubleSound\nsend \"" + crawler.name + "\" CheckForDoubleSound");
		Assert.Equal(ZombieState.isWalking, crawler.zombieState);
		// The newer zombie of a close pair keeps groaning; the older one stops looping.
		Assert.False(walker.GetComponent<AudioSource>().loop);
		Assert.True(crawler.GetComponent<AudioSource>().loop);
		// A third zombie spawns within eight seconds.
		Game.Run("wait 8");
		Assert.Equal(3, GameObject.FindGameObjectsWithTag("Zombie").Length);
		// Placed at x 3, the walker is near x 2 a second later. After 1.5 more seconds it attacks,
		// and its damage event takes 10 to 15 health.
		Game.Run("move \"" + walker.name + "\" 3 0 0\nwait 1");
		Assert.InRange(walker.transform.position.x, 1.9f, 2.1f);
		output = Game.Run("wait 1.5\nsend \"" + walker.name + "\" EvtCanDealDamage 1\nwait 0.04");
		Assert.Contains("anim [" + walker.name + "] state zombie atack2", output);
		Assert.Contains("sound [" + walker.name + "] zombieAttack", output);
		Assert.InRange(Game.Get<PlayerController>("Victoria").health, 85, 90);
	}

	[Fact]
	public void DeadZombiesDropTheirLootVaporAndVanish () {
		Game.Run("load SL01-Backyard\nwait 0.04");
		ZombieController zombie = Game.FirstZombie();
		// Loot is random; one more item makes sure there is some to drop.
		zombie.inventory.Stash(((GameObject)Object.Instantiate(Game.Get<InventoryItemManager>("_GameManager").GetPrefab(InventoryItemType.note))).GetComponent<InventoryItem>(), false);
		InventoryItem[] loot = zombie.inventory.items.ToArray();
		// Right after the kill, the loot lies at the body and no vapor exists yet; the vapor
		// appears within the next 0.2 seconds.
		string output = Game.Run(Game.Shoot("Arrow1") + "move \"" + zombie.name + "\" 5 0 5\nhit \"" + zombie.name + "/Spine\" Arrow(Clone)\nwait 2.9");
		Assert.Contains("sound [StabbingSound] stabbing\nanim [" + zombie.name + "] isDead True\n[KillsText] 1", output);
		Assert.All(loot, item => Assert.True(item.gameObject.activeSelf && (item.transform.position - zombie.transform.position).magnitude < 0.3f));
		Assert.Null(GameObject.Find("ZombieVapor(Clone)"));
		// Standing in the vapor for two seconds makes Victoria cough and costs her a little
		// health, less than 5.
		output = Game.Run("wait 0.2\nmove ZombieVapor(Clone) 0 0 0\ntouch Victoria ZombieVapor(Clone)\nwait 2");
		Assert.Contains("sound [VerbalSound] coughing", output);
		Assert.InRange(Game.Get<PlayerController>("Victoria").health, 95, 99.9f);
		// The body is still present when the waits since the hit add up to 11.9 seconds, and gone
		// by 12.1.
		Game.Run("leave Victoria ZombieVapor(Clone)\nwait 6.8");
		Assert.NotNull(GameObject.Find(zombie.name));
		Game.Run("wait 0.2");
		Assert.Null(GameObject.Find(zombie.name));
	}

	[Fact]
	public void VictoriaCollapsesRisesOnceThenLosesTheRound () {
		Game.Run("load SL01-Backyard\nwait 0.04");
		PlayerController player = Game.Get<PlayerController>("Victoria");
		string zombie = Game.FirstZombie().name;
		player.health = 19;
		// Moves the zombie next to Victoria, fires its damage event once, then sends it far away
		// so it can't strike again.
		string attack = "move \"" + zombie + "\" 0.3 0 0\nwait 0.04\nsend \"" + zombie + "\" EvtCanDealDamage 1\nwait 0.04\nmove \"" + zombie + "\" 20 0 -20\nwait 0.04\n";
		string output = Game.Run(attack + "wait 4.8");
		Assert.Contains("anim [Victoria] isDying trigger", output);
		Assert.Equal(PlayerState.isDead, player.playerState);
		// After the stand-up event she is back on her feet, and a second hit collapses her for
		// good with health 0. The loss screen appears between 4.8 and 5.0 seconds after that
		// attack.
		output = Game.Run("wait 0.2\nsend Victoria EvtStandingUpReady\n" + attack + "wait 4.8");
		Assert.Contains("anim [Victoria] isStandingUp trigger", output);
		Assert.Equal(0, player.health);
		Assert.DoesNotContain("You lost!", output);
		output = Game.Run("wait 0.2");
		Assert.Contains("[DeathWinTitle1] You lost!", output);
		Assert.Contains("You escaped: 0\n--------\nScore: 0", output);
	}

	[Fact]
	public void WinScreenBreaksTheScoreDownAndLeadsOn () {
		Game.Run("load SL01-Backyard\nwait 0.04");
		PlayerController player = Game.Get<PlayerController>("Victoria");
		// 3 kills, 5 items at 0.5 each (2.5), 2 for the code and 10 for the car escape add to
		// 17.5, which shows as 18. Car keys count 0 because none were collected.
		player.kills = 3;
		player.collectedItems = 5;
		player.collectedCode = 1;
		player.carWasUsed = true;
		// On the win screen, Menu and Inventory open neither pause nor inventory. NewGame reloads
		// the level and ReturnToMainMenu loads Main. After QuitGame, the later load prints
		// nothing, so the output ends with Quit!.
		string output = Game.Run("send _GameManager WinGame\npress Menu\npress Inventory\nsend _GameManager NewGame\nwait 0.04\nsend _GameManager ReturnToMainMenu\nwait 0.04\n"
			+ "send _MainMenu QuitGame\nload Intro");
		Assert.Contains("Kills: 3\nItems: 2.5\nFound code: 2\nFound car keys: 0\nYou escaped by car: 10\n--------\nScore: 18\n", output);
		Assert.Contains("sound [_Global] winJingle", output);
		Assert.DoesNotContain("[PauseTitle]", output);
		Assert.DoesNotContain("openInventory", output);
		Assert.Contains("-- scene SL01-Backyard --", output);
		Assert.Contains("-- scene Main --", output);
		Assert.EndsWith("Quit!\n", output);
	}

	[Fact]
	public void GlobalObjectsAreKeptAcrossSceneLoads () {
		Game.Run("load Main\nwait 0.04");
		GameObject global = GameObject.Find("_Global"), events = GameObject.Find("EventSystem");
		// The objects found in the main menu survive loading a level and the intro. Only one
		// _Global exists, and its SoundManager is the static instance.
		Game.Run("load SL01-Backyard\nwait 0.04\nload Intro\nwait 0.04");
		Assert.Same(global, GameObject.Find("_Global"));
		Assert.Same(events, GameObject.Find("EventSystem"));
		Assert.Single(Host.Objects, g => g.name == "_Global");
		Assert.Same(global.GetComponent<SoundManager>(), SoundManager.instance);
	}

	[Fact]
	public void ShootArrowDrawsWhileHeldAndShootsOnRelease () {
		// The right mouse button loads and aims the bow and draws the aim line. Holding the left
		// button draws the string, and releasing it plays the shot clip with a queued follow-up,
		// ends aiming, turns the line off and sends the arrow at speed 35.
		string output = Game.Run("load SL01-Backyard\nwait 0.04\nhold mouse1 1\nwait 0.04\nhold mouse1 0\nhold mouse0 1\nwait 2\nhold mouse0 0\nwait 0.04");
		Assert.Contains("anim [Bow] state ArmatureAction_001", output);
		Assert.Contains("anim [Bow] isAiming True", output);
		Assert.Contains("[Bow] line on", output);
		Assert.Contains("anim [Bow] state ArmatureAction_002\nanim [Bow] queued Animation1\nanim [Bow] isAiming False", output);
		Assert.EndsWith("[Bow] line off\n", output);
		Assert.Equal(35, GameObject.Find("BowArrow(Clone)").GetComponent<Rigidbody>().velocity.magnitude, 3);
		// Drawing again without loading another arrow shoots nothing.
		Assert.DoesNotContain("ArmatureAction_002", Game.Run("hold mouse0 1\nwait 1\nhold mouse0 0\nwait 0.04"));
	}
}
