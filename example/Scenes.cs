/*
 * Builds each scene's objects in code. Program calls Build through Engine.sceneBuilder on every
 * scene load; Build clears onClick and runs MainMenu or Game. Those methods create GameObjects
 * with small helpers (Obj, Label, Loc, ButtonObj, Img, Box), add the game's components and fill
 * the components' public fields with the objects they use. Every ButtonObj adds its Button and
 * handler string to onClick, and Program.Press reads that list to refuse handlers whose buttons
 * are hidden or locked. Names and nesting are part of the contract, because Program finds Canvas
 * panels, peg colliders, limbs and pickups by name and path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Creates the scenes' objects with the game's components and references, as the scene files
/// would. The art is blank: sprites, clips and textures carry only a name.
/// </summary>
static class Scenes
{
	/// <summary>The handler, with its argument, that each button of the scene calls, as a scene file's onClick holds it.</summary>
	public static readonly List<(Button button, string click)> onClick = new List<(Button, string)> ();

	/// <summary>
	/// Clearing first stops the previous scene's buttons from deciding whether a handler can be
	/// pressed. Any other scene name throws ArgumentException.
	/// </summary>
	public static void Build (string name)
	{
		onClick.Clear ();
		if (name == "MainMenu") {
			MainMenu ();
		} else if (name == "GameOnePlayer") {
			Game ();
		} else {
			throw new ArgumentException ("no scene named " + name);
		}
	}

	/// <summary>
	/// The parent is set before localPosition, so x and y are relative to the parent. z is always
	/// 0, and the active state is set last.
	/// </summary>
	static GameObject Obj (string name, GameObject parent = null, float x = 0, float y = 0, bool active = true)
	{
		var obj = new GameObject (name);
		if (parent != null) {
			obj.transform.SetParent (parent.transform);
		}
		obj.transform.localPosition = new Vector3 (x, y);
		obj.SetActive (active);
		return obj;
	}

	/// <summary>
	/// Creates blank art with only the name set; the name is what Show prints for sprites and
	/// textures.
	/// </summary>
	static T Art<T> (string name) where T : UnityEngine.Object, new() => new T { name = name };

	static Text Label (GameObject parent, string name, string text)
	{
		var label = Obj (name, parent).AddComponent<Text> ();
		label.text = text;
		return label;
	}

	/// <summary>A label that tx_LOC translates by its key.</summary>
	static Text Loc (GameObject parent, string key, string text)
	{
		// The object is named after the key, so BEST_SCORE gives best_scoreLabel, and text is what
		// the label shows before translation.
		var label = Label (parent, key.ToLower () + "Label", text);
		label.gameObject.AddComponent<tx_LOC> ().STRING = key;
		return label;
	}

	static GameObject ButtonObj (GameObject parent, string name, string click, bool active = true)
	{
		var button = Obj (name, parent, active: active);
		button.AddComponent<Image> ();
		onClick.Add ((button.AddComponent<Button> (), click));
		return button;
	}

	static Image Img (GameObject parent, string name, bool active = true) => Obj (name, parent, active: active).AddComponent<Image> ();

	static BoxCollider2D Box (GameObject parent, string name, float x, float y)
	{
		// Used for limbs and wheel pegs; each collider gets its own kinematic Rigidbody2D.
		var box = Obj (name, parent, x, y).AddComponent<BoxCollider2D> ();
		box.gameObject.AddComponent<Rigidbody2D> ().isKinematic = true;
		return box;
	}

	static void Camera ()
	{
		// Tagged MainCamera, the tag Unity's Camera.main looks up. z is moved to -10 after Obj set
		// it to 0.
		var camera = Obj ("Main Camera", null, 0, 0);
		camera.tag = "MainCamera";
		camera.transform.localPosition = new Vector3 (0, 0, -10);
		camera.AddComponent<Camera> ();
	}

	static void Audio ()
	{
		var audio = Obj ("AudioManager").AddComponent<AudioManager> ();
		audio.audioSource = audio.gameObject.AddComponent<AudioSource> ();
		// Each AudioClip field gets a clip named after the field: the first letter is upper-cased
		// and the last four characters are dropped, so a field named shootClip would give Shoot.
		foreach (var field in typeof (AudioManager).GetFields ().Where (f => f.FieldType == typeof (AudioClip))) {
			field.SetValue (audio, Art<AudioClip> (char.ToUpper (field.Name[0]) + field.Name.Substring (1, field.Name.Length - 5)));
		}
	}

	static void MainMenu ()
	{
		// The Canvas children are the panels Show lists. Only MainMenu starts active; the other
		// panels stay hidden until something activates them.
		Camera ();
		Audio ();
		Obj ("TextManager").AddComponent<TextManager> ();
		var ui = Obj ("UIControl").AddComponent<UIControl> ();
		var canvas = Obj ("Canvas");

		var main = Obj ("MainMenu", canvas);
		ui.mainMenu = main;
		Loc (main, "BEST_SCORE", "Best score");
		ui.bestScoreDisplay = Label (main, "BestScore", "0");
		ui.coinsDisplay = Label (main, "Coins", "0");
		Loc (main, "PLAY", "Play");
		Loc (main, "TWO_PLAYERS", "Two players");
		Loc (main, "TUTORIAL", "Tutorial");
		Loc (main, "SHOP", "Shop");
		Loc (main, "SETTINGS", "Settings");
		var spinButton = ButtonObj (main, "SpinButton", "ShowSpinMenu");
		ui.spinTextToTranslate = Label (spinButton, "SpinLabel", "SPIN");
		ui.spinTimer = Obj ("SpinTimer", spinButton);
		ui.spinTimerDisplay = Label (ui.spinTimer, "SpinTimerText", "");
		ui.LogInButton = ButtonObj (main, "LogInButton", "LogIn");
		// LogOut starts hidden, so pressing LogOut is refused until something shows that button.
		ui.LogOutButton = ButtonObj (main, "LogOutButton", "LogOut", false);
		ui.UserImg = Obj ("UserImg", main);
		ui.UserImg.AddComponent<RawImage> ();
		ui.UserName = Label (main, "UserName", "Log In");
		ui.defaultUserIcon = Art<Texture> ("DefaultUserIcon");

		var settings = Obj ("Settings", canvas, active: false);
		ui.settingsMenu = settings;
		Loc (settings, "LANGUAGE", "Language");
		Loc (settings, "SOUND", "Sound");
		ui.soundIndicatorImage = Img (settings, "SoundButton");
		ui.soundOnSprite = Art<Sprite> ("SoundOn");
		ui.soundOffSprite = Art<Sprite> ("SoundOff");

		ui.noEnoughCoins = Obj ("NoEnoughCoins", canvas, active: false);
		Loc (ui.noEnoughCoins, "NO_COINS", "Not enough coins");
		ui.shopPanel = Shop (canvas, ui.noEnoughCoins);
		ui.spinMenu = Spin (canvas);

		ui.dailyRewardMenu = Obj ("DailyReward", canvas, active: false);
		var daily = ui.dailyRewardMenu.AddComponent<DailyChallangeScript> ();
		Loc (ui.dailyRewardMenu, "DAILY_REWARD", "Daily reward");
		daily.dayDisplays = new Text[7];
		daily.checkmarks = new GameObject[7];
		// Seven days, each with a label Day1 to Day7 and a Done mark inside it.
		for (int i = 0; i < 7; i++) {
			daily.dayDisplays[i] = Label (ui.dailyRewardMenu, "Day" + (i + 1), "Day " + (i + 1));
			daily.checkmarks[i] = Img (daily.dayDisplays[i].gameObject, "Done").gameObject;
		}
		Loc (ButtonObj (ui.dailyRewardMenu, "CollectButton", "CollectReward"), "COLLECT", "Collect");

		ui.rateMenu = Obj ("RateMenu", canvas, active: false);
		Loc (ui.rateMenu, "RATE_US", "Rate us");
		ButtonObj (ui.rateMenu, "RateButton", "Rate");
		ui.exitMenu = Obj ("ExitMenu", canvas, active: false);
		Loc (ui.exitMenu, "EXIT_QUESTION", "Quit the game?");
		ButtonObj (ui.exitMenu, "QuitButton", "QuitApp");
	}

	static GameObject Shop (GameObject canvas, GameObject noEnoughCoins)
	{
		var panel = Obj ("Shop", canvas, active: false);
		var shop = panel.AddComponent<ShopPanelScript> ();
		shop.powerGradient = new Gradient ();
		Loc (panel, "POWER", "Power");
		shop.powerDisplay = Label (panel, "Power", "0");
		shop.coinDisplay = Label (panel, "ShopCoins", "0");
		shop.noEnoughCoinsPopup = noEnoughCoins;
		shop.activeTabSprite = Art<Sprite> ("ActiveTab");
		shop.inactiveTabSprite = Art<Sprite> ("InactiveTab");
		shop.bowTabImage = Img (panel, "BowTabButton");
		shop.bowText = Loc (shop.bowTabImage.gameObject, "BOWS", "Bows");
		shop.arrowTabImage = Img (panel, "ArrowTabButton");
		shop.arrowText = Loc (shop.arrowTabImage.gameObject, "ARROWS", "Arrows");
		shop.bowTab = Obj ("BowTab", panel);
		shop.arrowTab = Obj ("ArrowTab", panel);
		// Prices line up with the items: item i costs prices[i], so bow 2 costs 1000, and the
		// first bow and first arrow are free.
		shop.bowPrices = new[] { 0, 500, 1000, 2000, 3000 };
		shop.arrowPrices = new[] { 0, 300, 600, 1200, 2000 };
		shop.bowItems = Items (shop.bowTab, "Bow", shop.bowPrices, "BuyOrUseBow");
		shop.arrowItems = Items (shop.arrowTab, "Arrow", shop.arrowPrices, "BuyOrUseArrow");
		shop.watchVieoButton = ButtonObj (panel, "WatchVideoButton", "WatchVideo");
		return panel;
	}

	/// <summary>Each item: child 0 its price, 1 the buy button, 2 the use button, 3 the in-use mark.</summary>
	static Transform[] Items (GameObject tab, string name, int[] prices, string click)
	{
		return prices.Select ((price, i) => {
			var item = Obj (name + i, tab);
			item.AddComponent<Image> ();
			Label (item, "Price", price.ToString ());
			// Buy and Use call the same handler with the item index, for example BuyOrUseBow 2.
			// Use starts hidden, but the handler stays pressable through Buy.
			ButtonObj (item, "Buy", click + " " + i);
			ButtonObj (item, "Use", click + " " + i, false);
			Img (item, "InUse", false);
			return item.transform;
		}).ToArray ();
	}

	static GameObject Spin (GameObject canvas)
	{
		var menu = Obj ("SpinMenu", canvas, active: false);
		var wheel = Obj ("Wheel", menu).AddComponent<SpinWheel> ();
		// The whole menu serves as both the menu and the wheel holder.
		wheel.wholeMenuGO = menu;
		wheel.wheelHolder = menu;
		// Ten prizes, one per 36-degree slice, with a peg between slices.
		wheel.prize = Enumerable.Range (0, 10).ToList ();
		for (int i = 0; i < 10; i++) {
			// All pegs sit at the wheel's centre and only their names matter, because
			// Program.PinContacts works out the peg from the wheel's angle and finds Peg0 to Peg9
			// by name.
			Box (wheel.gameObject, "Peg" + i, 0, 0);
		}
		// Leaves 0 with slope 2 and levels off into the keyframe at 1.
		var easeOut = new AnimationCurve (new Keyframe (0, 0, 0, 2), new Keyframe (1, 1));
		wheel.animationCurves = new List<AnimationCurve> { AnimationCurve.EaseInOut (0, 0, 1, 1), AnimationCurve.EaseInOut (0, 0, 1, 1), easeOut };
		var pin = Obj ("Pin", menu);
		pin.AddComponent<BoxCollider2D> ();
		pin.AddComponent<SpiningWheelPinScript> ();
		wheel.spinTimer = Label (menu, "SpinText", "");
		wheel.spinButton = ButtonObj (menu, "SpinButton", "StartSpinning");
		wheel.payToSpinButton = ButtonObj (menu, "PayToSpinButton", "PayToSpin").GetComponent<Button> ();
		Label (wheel.payToSpinButton.gameObject, "Price", "400");
		wheel.watchVideoButton = ButtonObj (menu, "WatchVideoButton", "WatchVideoToSpin");
		wheel.claimButton = ButtonObj (menu, "ClaimButton", "Claim");
		wheel.closeButton = ButtonObj (menu, "CloseButton", "Close");
		// Made with a RectTransform through the constructor and parented by hand, rather than
		// through Obj.
		wheel.itemWonBg = new GameObject ("ItemWonBg", typeof (RectTransform));
		wheel.itemWonBg.transform.SetParent (menu.transform);
		Obj ("Glow", wheel.itemWonBg);
		Obj ("Rays", wheel.itemWonBg);
		wheel.coinsWon = Obj ("CoinsWon", menu);
		wheel.coinWonAmount = Label (wheel.coinsWon, "Amount", "");
		wheel.itemsWon = Obj ("ItemsWon", menu);
		wheel.itemWonDisplay = Img (wheel.itemsWon, "Item");
		wheel.itemWonAmount = Label (wheel.itemsWon, "Amount", "");
		wheel.jackpotWon = Obj ("JackpotWon", menu);
		Loc (wheel.jackpotWon, "JACKPOT", "2 x health, shield and freeze");
		wheel.shieldSprite = Art<Sprite> ("Shield");
		wheel.lifeSprite = Art<Sprite> ("Health");
		wheel.freezeSprite = Art<Sprite> ("Freeze");
		return menu;
	}

	static void Game ()
	{
		Camera ();
		Audio ();
		Obj ("Aim").AddComponent<LineRenderer> ();
		Obj ("SecondAim").AddComponent<LineRenderer> ();
		var playerHeadshot = Obj ("PlayerHeadshotText");
		playerHeadshot.AddComponent<Animator> ();
		// The ground lies below the characters, whose roots stand at y = -2.5.
		Obj ("Ground", null, 0, -4.6f).AddComponent<BoxCollider2D> ();
		// One platform moves at the origin; the other turns at (2, 2.5).
		Platform ("MovingPlatform", 0, 0, true, false);
		Platform ("SpinningPlatform", 2, 2.5f, false, true);

		// The player stands at x = -5.5, opposite the enemies at 5.5.
		var player = Character ("Player", null, -5.5f);
		var pc = player.AddComponent<PlayerControl> ();
		// Goes from red at 0 to green near full health.
		pc.healthGrad = new Gradient { colorKeys = new[] { new GradientColorKey (Color.red, 0), new GradientColorKey (Color.green, 0.9677419f) } };
		var bar = Obj ("HealthBar", player, 0, 2);
		pc.fillBar = Obj ("Fill", bar).AddComponent<SpriteRenderer> ();
		// The shield is a direct child of the player, which is the condition Program.Hit checks to
		// send enemy projectiles into it first.
		pc.shield = Obj ("Shield", player, 0.3f, 0);
		pc.shield.AddComponent<BoxCollider2D> ();
		// LegB and Body are created by Character, so those names must not change.
		pc.legAnimator = player.transform.Find ("LegB").gameObject.AddComponent<Animator> ();
		pc.bodyAnimator = player.transform.Find ("Body").gameObject.AddComponent<Animator> ();
		pc.bows = Sprites ("Bow");
		pc.bowLineMat = Art<Material> ("BowLine");
		pc.trailMat = Art<Material> ("Trail");
		// Five colours, one for each of the five bow and arrow sprites that Sprites makes.
		pc.weaponColors = new[] { new Color (0, 0, 1), new Color (0.5f, 0, 0.5f), Color.green, Color.red, new Color (1, 1, 0) };
		var arm = Obj ("Arm", player.transform.Find ("Body").gameObject, 0.2f, 0.4f);
		pc.bowHoldingArm = arm.transform;
		var bowObj = Obj ("Bow", arm, 0.5f, 0);
		pc.bowRB = bowObj.AddComponent<Rigidbody2D> ();
		pc.bowRB.isKinematic = true;
		// The bow's body starts kinematic and not simulated.
		pc.bowRB.simulated = false;
		pc.bowCollider = bowObj.AddComponent<EdgeCollider2D> ();
		pc.bow = Bow<BowControl> (bowObj, player.GetComponent<Animator> (), arm.transform);
		pc.bow.arrowPrefab = Projectile ("PlayerArrow", true);
		pc.bow.arrowsSprites = Sprites ("Arrow");
		// Its trajectoryPoints are filled at the end of Game, once the dot objects exist.
		var trajectory = Obj ("Trajectory", null, -5, 0.4f).AddComponent<TrajectoryScript> ();

		var enemies = Obj ("Enemies");
		var arrows = Obj ("EnemyArrowControl").AddComponent<EnemyArrowControl> ();
		arrows.arrowsPrefab = Projectile ("Arrow", false);
		arrows.spearsPrefab = Projectile ("Spear", false);
		arrows.axesPrefab = Projectile ("Axe", false);
		arrows.knivesPrefab = Projectile ("Knife", false);
		arrows.bombsPrefab = Projectile ("Bomb", false);
		arrows.shurikenPrefab = Projectile ("Shuriken", false);
		arrows.macePrefab = Projectile ("Mace", false);
		arrows.headshotText = Obj ("HeadshotText", active: false);
		arrows.headshotText.AddComponent<Animator> ();
		arrows.bombEffect = Obj ("BombEffect");
		// One enemy object per weapon; the first one starts.
		var weapons = new[] { ("Archer", 20), ("SpearThrower", 25), ("AxeThrower", 30), ("KnifeThrower", 15), ("Bomber", 35), ("ShurikenThrower", 15), ("MaceThrower", 30) };
		foreach (var (name, damage) in weapons) {
			var enemy = Character (name, enemies, 5.5f);
			enemy.SetActive (name == "Archer");
			var ec = enemy.AddComponent<EnemyControl> ();
			ec.damage = damage;
			// Every enemy holds the same PlayerControl.
			ec.player = pc;
			var enemyArm = Obj ("Arm", enemy.transform.Find ("Body").gameObject, -0.2f, 0.4f);
			if (name == "Archer") {
				// The archer gets an EnemyBow. Each other thrower gets a SpearContol on its arm
				// with the flag for its weapon, and SpearThrower sets none of the flags.
				ec.bow = Bow<EnemyBow> (Obj ("Bow", enemyArm, -0.5f, 0), enemy.GetComponent<Animator> (), enemyArm.transform);
			} else {
				ec.spear = enemyArm.AddComponent<SpearContol> ();
				ec.spear.charAnimator = enemy.GetComponent<Animator> ();
				ec.spear.spearPos = Obj ("Hand", enemyArm, -0.5f, 0).transform;
				ec.spear.workWithAxe = name == "AxeThrower";
				ec.spear.workWithKnives = name == "KnifeThrower";
				ec.spear.workWithBombs = name == "Bomber";
				ec.spear.workWithShuriken = name == "ShurikenThrower";
				ec.spear.workWithMace = name == "MaceThrower";
			}
		}

		// The pickups are inactive root objects with box colliders, so Hit can reach them once
		// they are shown.
		var collectables = Obj ("Collectables", null, 0, 2).AddComponent<CollectablesControl> ();
		collectables.shieldCollectable = Obj ("ShieldPickup", null, active: false);
		collectables.healthCollectable = Obj ("HealthPickup", null, active: false);
		collectables.freezeCollectable = Obj ("FreezePickup", null, active: false);
		foreach (var pickup in new[] { collectables.shieldCollectable, collectables.healthCollectable, collectables.freezeCollectable }) {
			pickup.AddComponent<BoxCollider2D> ();
		}
		// Its negative x puts it on the left side when Program.Drag chooses a handler in
		// two-player mode.
		Obj ("LeftDragArea", null, -4, 0).AddComponent<PlayerDragScript> ();

		var canvas = Obj ("Canvas");
		var ui = Obj ("GameUI").AddComponent<GameUIControl> ();
		ui.player = pc;
		ui.healthPrice = 50;
		ui.shieldPrice = 75;
		ui.icePrice = 60;
		// The ice starts hidden, at the spot where the enemies stand.
		ui.ice = Obj ("Ice", null, 5.5f, -2.5f, false);
		ui.healEffect = Obj ("HealEffect", player);
		ui.topWall = Obj ("TopWall").transform;
		ui.botWall = Obj ("BottomWall").transform;
		ui.leftWall = Obj ("LeftWall").transform;
		ui.rightWall = Obj ("RightWall").transform;
		foreach (var wall in new[] { ui.topWall, ui.botWall, ui.leftWall, ui.rightWall }) {
			wall.gameObject.AddComponent<BoxCollider2D> ();
		}

		// GameMenu and MultiplayerGameMenu both start active, so Show lists both unless a script
		// hides one.
		ui.gameMenu = Obj ("GameMenu", canvas);
		Loc (ui.gameMenu, "SCORE", "Score");
		ui.scoreDisplay = Label (ui.gameMenu, "Score", "0");
		ui.coinDisplay = Label (ui.gameMenu, "Coins", "0");
		ui.soundIndicatorImage = Img (ui.gameMenu, "SoundButton");
		ui.soundOnSprite = Art<Sprite> ("SoundOn");
		ui.soundOffSprite = Art<Sprite> ("SoundOff");
		ButtonObj (ui.gameMenu, "HealthButton", "BuyHealth");
		ui.freeHealth = Obj ("FreeHealth", ui.gameMenu);
		ui.freeHealthDisplay = Label (ui.freeHealth, "Count", "0");
		ButtonObj (ui.gameMenu, "ShieldButton", "BuyShield");
		ui.freeShield = Obj ("FreeShield", ui.gameMenu);
		ui.freeShieldDisplay = Label (ui.freeShield, "Count", "0");
		ButtonObj (ui.gameMenu, "FreezeButton", "BuyFreeze");
		ui.freeFreeze = Obj ("FreeFreeze", ui.gameMenu);
		ui.freeFreezeDisplay = Label (ui.freeFreeze, "Count", "0");

		ui.multiplayerGameMenu = Obj ("MultiplayerGameMenu", canvas);
		ui.leftPlayerScoreDisplay = Label (ui.multiplayerGameMenu, "LeftScore", "0");
		ui.timerDisplay = Label (ui.multiplayerGameMenu, "Timer", "3:00");
		ui.rightPlayerScoreDisplay = Label (ui.multiplayerGameMenu, "RightScore", "0");

		ui.pauseMenu = Obj ("PauseMenu", canvas, active: false);
		Loc (ui.pauseMenu, "PAUSED", "Paused");
		ui.pauseMenuScoreDisplay = Label (ui.pauseMenu, "Score", "0");
		ui.pauseMenuMultiplayer = Obj ("PauseMenuMultiplayer", canvas, active: false);
		Loc (ui.pauseMenuMultiplayer, "PAUSED", "Paused");
		ui.gameOverMenu = Obj ("GameOver", canvas, active: false);
		Loc (ui.gameOverMenu, "GAME_OVER", "Game over");
		ui.gameOverScoreDisplay = Label (ui.gameOverMenu, "Score", "0");
		ui.gameOverBestScoreDisplay = Label (ui.gameOverMenu, "BestScore", "0");
		// Starts hidden, so WatchVideo is refused here until the button is shown.
		ui.watchVideoButton = ButtonObj (ui.gameOverMenu, "WatchVideoButton", "WatchVideo", false);
		ui.multiplayerGameOverMenu = Obj ("MultiplayerGameOver", canvas, active: false);
		ui.multiplayerLeftPlayerScore = Label (ui.multiplayerGameOverMenu, "LeftScore", "0");
		ui.multiplayerRightPlayerScore = Label (ui.multiplayerGameOverMenu, "RightScore", "0");
		ui.exitMenu = Obj ("ExitMenu", canvas, active: false);
		Loc (ui.exitMenu, "EXIT_QUESTION", "Quit the game?");

		ui.tutororialMenu = Obj ("TutorialMenu", canvas);
		Loc (ui.tutororialMenu, "TUTORIAL_DRAG", "Drag back to draw, release to shoot");
		var aim = Obj ("TutorialAim", ui.tutororialMenu, -4, -1).AddComponent<TutorialAim> ();
		aim.gameObject.AddComponent<LineRenderer> ();
		aim.handTransform = Obj ("Hand", ui.tutororialMenu, -6, -2).transform;
		// The dots hang under a root object rather than under Canvas, so Show's panels leave them
		// out; World counts them by their Dot prefix.
		ui.tutorialDots = Obj ("TrajectoryDots");
		trajectory.trajectoryPoints = Enumerable.Range (1, 10).Select (i => {
			var dot = Obj ("Dot" + i, ui.tutorialDots);
			dot.AddComponent<SpriteRenderer> ();
			return dot;
		}).ToList ();
	}

	/// <summary>
	/// Five sprites, name0 to name4, one for each shop item.
	/// </summary>
	static Sprite[] Sprites (string name) => Enumerable.Range (0, 5).Select (i => Art<Sprite> (name + i)).ToArray ();

	/// <summary>A character: root body, collider, animator and ragdoll, and the limbs the projectiles hit.</summary>
	static GameObject Character (string name, GameObject parent, float x)
	{
		// The roots stand at y = -2.5. The Head, Body, LegB and leg children give the paths that
		// Hit targets, such as Player/Head.
		var character = Obj (name, parent, x, -2.5f);
		character.AddComponent<Rigidbody2D> ();
		character.AddComponent<BoxCollider2D> ();
		character.AddComponent<Animator> ();
		character.AddComponent<RagdollControll> ();
		Box (character, "Head", 0, 1.2f);
		Box (character, "Body", 0, 0.3f);
		Box (character, "LegB", -0.2f, -0.8f);
		Box (character, "leg", 0.2f, -0.8f);
		return character;
	}

	static T Bow<T> (GameObject bowObj, Animator animator, Transform arm) where T : MonoBehaviour
	{
		bowObj.AddComponent<LineRenderer> ();
		Obj ("BowSprite", bowObj).AddComponent<SpriteRenderer> ();
		// The string points are ordered top, middle, bottom.
		var points = new[] { Obj ("StringTop", bowObj, 0, 0.6f).transform, Obj ("StringMiddle", bowObj).transform, Obj ("StringBottom", bowObj, 0, -0.6f).transform };
		var spawn = Obj ("ArrowSpawn", bowObj, 0.1f, 0).transform;
		var finger = Obj ("Finger", bowObj).transform;
		var bow = bowObj.AddComponent<T> ();
		// dynamic sets the same-named fields on BowControl and on EnemyBow alike; a type that
		// lacks one of them throws when the scene is built.
		dynamic fields = bow;
		fields.lineRendPositions = points;
		fields.arrowSpawnPoint = spawn;
		fields.finger = finger;
		fields.charAnimator = animator;
		fields.armHolder = arm;
		return bow;
	}

	/// <summary>An inactive prefab: ArrowScript, body and box collider, its sprite in child 0.</summary>
	static GameObject Projectile (string name, bool player)
	{
		// Kept inactive. isPlayerArrow decides whether Hit redirects the projectile into the
		// player's shield.
		var prefab = Obj (name, active: false);
		prefab.AddComponent<ArrowScript> ().isPlayerArrow = player;
		prefab.AddComponent<Rigidbody2D> ();
		prefab.AddComponent<BoxCollider2D> ();
		Obj ("Sprite", prefab).AddComponent<SpriteRenderer> ();
		return prefab;
	}

	static void Platform (string name, float x, float y, bool move, bool rotate)
	{
		var platform = Obj (name, null, x, y);
		platform.AddComponent<Rigidbody2D> ().isKinematic = true;
		platform.AddComponent<BoxCollider2D> ();
		var controller = platform.AddComponent<PlatformController> ();
		controller.move = move;
		// Both platforms share speed 1.5 and angle 2; the move and rotate flags choose which
		// motion each one makes.
		controller.speed = 1.5f;
		controller.rotate = rotate;
		controller.angle = 2;
	}
}
