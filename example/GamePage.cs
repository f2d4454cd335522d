/*
 * Builds the game page scene in code. It makes the cameras and pools that lay out the book's
 * pages, the layout's link and image managers, the page flipper, screen-wide gesture recognizers,
 * the page buttons and labels, two inventory screen prefabs and the popup battles. The interface
 * hangs off a root on the interface plane made by Begin, while the page machinery sits near the
 * origin and raycasts through the page camera. Buttons take grid cells in the order they are
 * built, through the shared nextCell counter, so moving one Button call moves it and every later
 * button. Each Battle resets that counter so its panel's buttons start at row 6.
 */
using UnityEngine;

/// <summary>
/// The "GamePage" scene: the layout with its pools, prefabs and page camera, the page buttons,
/// the inventory screens and the battles, each found by its tag: combatController, battleOfWits,
/// battleOfWitsAndCharisma, oneRandomNumber, twoRandomNumbers, shroomer, witsGame, squareTest.
/// </summary>
public static partial class Scenes
{
	/// <summary>
	/// Wires the page machinery first, then the gestures, then the page buttons in cell order, and
	/// builds the battles last, because Battle resets nextCell.
	/// </summary>
	public static void BuildGamePage()
	{
		// Begin resets nextCell to 0 and sets uiCamera, so it must run before any Button call
		// below.
		GameObject root = Begin("GamePageUI");

		// The pages: the page camera looks at page 0 around the origin; BBPageFlipper moves it.
		Camera pageCamera = Add<Camera>(At(Obj("PageCamera", null), new Vector3(0, 0, -100)));
		// An orthographic half-height of half the screen height makes one world unit span one
		// pixel. On a 768-pixel-high screen the camera sees 384 units above and below its centre.
		pageCamera.orthographicSize = Screen.height / 2f;
		// The image effect starts disabled; the PsychicCamera's BBCloneGrayscale further down is
		// given this same effect.
		ImageEffectBase grayscale = Add<ImageEffectBase>(pageCamera.gameObject);
		grayscale.enabled = false;
		BBWordPool wordPool = Add<BBWordPool>(Obj("WordPool", null));
		// Each pooled word is a text mesh with a renderer and BBLayoutWord.
		wordPool.wordPrefab = EngineHost.Prefab("Word", g => { Add<TextMesh>(g); Add<Renderer>(g); Add<BBLayoutWord>(g); });
		BBLinePool linePool = Add<BBLinePool>(Obj("LinePool", null));
		linePool.lineSpacing = 1.5f;
		// The placeholder page is a child of the line pool showing the blankPage sprite, and it is
		// hidden straight away.
		linePool.placeholderPage = Obj("PlaceholderPage", linePool.gameObject);
		Sprite("BlankPage", linePool.placeholderPage, "blankPage");
		linePool.placeholderPage.SetActive(false);
		Add<BBUISpacer>(Obj("Spacer", Add<BBSpacerController>(Obj("SpacerController", null)).gameObject));

		GameObject layout = Obj("MasterLayout", null);
		layout.tag = "masterLayout";
		BBMasterLayout master = Add<BBMasterLayout>(layout);
		master.portraitFontScaleFactor = 1;
		master.linkManager = Add<BBLayoutLinkManager>(layout);
		// Link buttons sit on the page rather than the interface plane, so Standalone points their
		// raycasts at the page camera. The prefab also carries one sound for each kind of link.
		master.linkManager.linkButtonPrefab = EngineHost.Prefab("LinkButton", g => {
			Add<BBLayoutImage>(g);
			Add<UIImageButton>(g).target = Sprite("LinkSprite", g);
			Add<BoxCollider>(g);
			Add<BBStoryLinkAction>(g);
			BBLinkButtonSoundAction sound = Add<BBLinkButtonSoundAction>(g);
			// The skill and roll sounds both load the roll clip.
			sound.linkSound = Load("buttonClick"); sound.combatSound = Load("fight"); sound.skillSound = Load("roll");
			sound.rollSound = Load("roll"); sound.tradeSound = Load("trade");
			Standalone(g, pageCamera);
		});
		master.imageManager = Add<BBLayoutImageManager>(layout);
		// The masked and unmasked inline images are built the same way; only the prefab name
		// differs.
		master.imageManager.nonMaskedImagePrefab = InlineImage("InlineImage", pageCamera);
		master.imageManager.maskedImagePrefab = InlineImage("MaskedInlineImage", pageCamera);

		BBPageFlipper flipper = Add<BBPageFlipper>(Obj("PageFlipper", null));
		flipper.pageCamera = pageCamera;
		flipper.overlayCamera = Add<Camera>(Obj("OverlayCamera", null));
		flipper.renderCamera = Add<Camera>(Obj("RenderCamera", null));
		// The overlay page sits at z -10, between the page camera at -100 and the page at 0.
		flipper.flipAnimator = Add<BBCameraPageFlipper>(At(Obj("OverlayPage", null), new Vector3(0, 0, -10)));
		flipper.masterLayout = master;
		// The page marker is a label under the interface root, so it lives on the UI plane, not on
		// the page.
		flipper.markerController = Add<BBPageMarkerController>(Label("PageMarker", root).gameObject);
		// Layout and flipper hold each other: the flipper was given master above, and master gets
		// the flipper here.
		master.pageFlipper = flipper;

		// Gestures on the whole screen, behind the buttons: swipes and taps (left, centre, right).
		GameObject navigation = Add<BBSwipeNavigation>(Obj("SwipeNavigation", root)).gameObject;
		// At z 50 this collider is farther from a camera at z -100 than the buttons at z 0 and
		// below, which keeps it behind them. Its size covers the whole screen.
		GameObject area = At(Obj("GestureArea", root), new Vector3(0, UIY, 50));
		Add<BoxCollider>(area).size = new Vector3(Screen.width, Screen.height, 1);
		string[] messages = { "swipeLeft", "swipeRight", "swipeUp", "swipeDown", "tapLeft", "tapCenter", "tapRight" };
		SwipeDirection[] directions = { SwipeDirection.SwipeLeft, SwipeDirection.SwipeRight, SwipeDirection.SwipeUp, SwipeDirection.SwipeDown };
		// Indexes 0 to 3 make swipe recognizers that take directions[i]. Indexes 4 to 6 make tap
		// recognizers, each owning a third of the screen width. All seven share the gesture area
		// and send their message to the navigation object.
		for (int i = 0; i < messages.Length; i++)
		{
			// The cast gives the conditional a single type, the base that both recognizers share.
			BBGestureRecognizer gesture = i < 4 ? (BBGestureRecognizer)Add<BBSwipeRecognizer>(area) : Add<BBTapRecognizer>(area);
			gesture.target = navigation;
			gesture.message = messages[i];
			if (gesture is BBSwipeRecognizer swipe) swipe.detectionDirection = directions[i];
			// Tap zones in normalised x: i = 4 gives 0 to 1/3 (tapLeft), 5 gives 1/3 to 2/3
			// (tapCenter) and 6 gives 2/3 to 1 (tapRight). In y, every zone spans the full 0 to 1.
			if (gesture is BBTapRecognizer tap) { tap.normalizedMinimum = new Vector2((i - 4) / 3f, 0); tap.normalizedMaximum = new Vector2((i - 3) / 3f, 1); }
		}

		// Page buttons and labels.
		master.goBackButton = Add<BBGoBackButton>(Button("GoBackButton", root, "Go back"));
		// From the go-back button on, each Button takes the next free cell, so the order of these
		// calls is the order of the buttons on screen.
		GameObject bookmark = Button("BookmarkButton", root, "Bookmark");
		Add<BBAddBookmarkAction>(bookmark);
		// The bookmark and inventory buttons both carry BBNonGamebookDetector.
		Add<BBNonGamebookDetector>(bookmark);
		Add<BBSaveGameAction>(Button("SaveButton", root, "Save"));
		Add<BBRestartBookAction>(Button("RestartButton", root, "Restart"));
		GameObject tweet = Button("TweetButton", root, "Tweet");
		Add<BBTweetAction>(tweet);
		// The toggler's movement distance is 60 units straight up.
		Add<BBTwitterButtonToggler>(tweet).movementDistance = new Vector3(0, 60, 0);
		Add<BBSimpleSceneLoadAction>(Button("MenuButton", root, "Menu")).sceneToLoad = "mainMenu";
		Add<BBHidePageButtonsAction>(Button("HideButtonsButton", root, "Hide buttons"));
		GameObject inventory = Button("InventoryButton", root, "Inventory");
		Notify(inventory, "BBShowInventory");
		Add<BBNonGamebookDetector>(inventory);
		// Settings adds its opener button to the root in the next cell, with its own window
		// buttons after it.
		Settings(root);
		// The creator gets both orientation prefabs; the landscape one spreads the item lists over
		// more columns.
		BBInventoryCreator creator = Add<BBInventoryCreator>(Obj("InventoryCreator", root));
		creator.portraitPrefab = Inventory("InventoryPortrait", false);
		creator.landscapePrefab = Inventory("InventoryLandscape", true);

		Add<BBPageNumberDisplay>(Label("SectionNumber", root).gameObject);
		Add<BBCloneActSceneDisplay>(Label("ActLabel", root).gameObject).showAct = true;
		Add<BBCloneActSceneDisplay>(Label("SceneLabel", root).gameObject).showScene = true;
		GameObject header = Obj("PortraitHeader", root);
		BBPortraitHeader portraitHeader = Add<BBPortraitHeader>(header);
		// The title header shows the config string under the key book title, at most 600 units
		// wide.
		portraitHeader.titleHeader = ConfigText("TitleHeader", header, "book title", 600);
		portraitHeader.sectionHeader = Add<TextMesh>(Obj("SectionHeader", header));
		Add<Renderer>(portraitHeader.sectionHeader.gameObject);

		GameObject voice = Obj("VoiceOver", root);
		Add<AudioSource>(voice);
		Add<BBVoiceOverController>(voice).progressSpinner = Sprite("VoiceSpinner", voice, "spinner").gameObject;
		GameObject pause = Button("PauseVoiceButton", root, "Narration");
		BBPauseVoiceAction pauseVoice = Add<BBPauseVoiceAction>(pause);
		pauseVoice.voiceIsOnSprite = Sprite("VoiceOn", pause, "voiceOn");
		pauseVoice.voiceIsOffSprite = Sprite("VoiceOff", pause, "voiceOff");
		Add<BBCloneGrayscale>(Obj("PsychicCamera", root)).imageEffect = grayscale;
		BBNotifyGACombatAction options = Add<BBNotifyGACombatAction>(Button("CombatOptionsDoneButton", root, "Options done"));
		// The combat options button is given a GACombatController made on its own object under the
		// root.
		options.combatController = Add<GACombatController>(Obj("GACombatController", root));

		// The character sheet slides in and out; it starts parked and shrunk.
		GameObject sheet = Obj("CombatSheet", root);
		BBCombatSheetSlider slider = Add<BBCombatSheetSlider>(sheet);
		GameObject columns = Obj("SheetColumns", sheet);
		Add<BBInventoryColumnActivator>(columns);
		BBCloneInventoryCategory stats = Add<BBCloneInventoryCategory>(columns);
		// The sheet lists the four stat categories and stays visible even when they are empty.
		stats.categories = new[] { "stat", "lifeStat", "attackStat", "defendStat" };
		stats.showsWhenEmpty = true;
		stats.listLabel = Label("SheetStats", columns);
		// The slider is given the columns object as its delegate.
		slider.controllerDelegate = columns;
		sheet.transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);
		// Both sheet buttons call methods on the sheet object by name: showCombatSheet and
		// hideCombatSheet.
		Delegate(Button("SheetButton", root, "Character"), sheet, "showCombatSheet");
		Delegate(Button("SheetCloseButton", root, "Close sheet"), sheet, "hideCombatSheet");

		// Parented to the page camera, the big-image viewer sits 40 units in front of it. It moves
		// with the camera whenever the flipper moves the camera.
		BigImage(pageCamera.gameObject, pageCamera);
		// Battles comes last because each Battle call sets nextCell to the start of row 6.
		Battles(root);
	}

	/// <summary>
	/// Gives a button its BBStandaloneButton, raycasting from the given camera. A culling mask of
	/// -1 has every bit set, so all layers are included.
	/// </summary>
	static void Standalone(GameObject g, Camera camera)
	{
		BBStandaloneButton standalone = Add<BBStandaloneButton>(g);
		standalone.raycastCamera = camera;
		standalone.cullingMask = -1;
	}

	/// An inline picture on the page: touching it shows it big (BBImageBigifier).
	static GameObject InlineImage(string name, Camera pageCamera)
	{
		// The image quad is a child object, and the bigifier is pointed at that quad, not at the
		// object holding the collider.
		return EngineHost.Prefab(name, g => {
			BBInlineImage image = Add<BBInlineImage>(g);
			image.imageRenderer = Add<Renderer>(Obj("ImageQuad", g));
			Add<BoxCollider>(g);
			Standalone(g, pageCamera);
			Add<BBImageBigifier>(g).imageToBigify = image.imageRenderer.gameObject;
		});
	}

	/// <summary>
	/// Makes a label object and adds T to it with the given item ID. A null ID is passed for
	/// displays that name no item, such as the character name and best weapon.
	/// </summary>
	static T Quantity<T>(string name, GameObject parent, string itemID) where T : BBInventoryItemQuantity
	{
		T quantity = Add<T>(Add<UILabel>(Obj(name, parent)).gameObject);
		quantity.itemID = itemID;
		return quantity;
	}

	/// A list of item buttons made from buttonPrefab (BBCloneInventoryWeapons), in its own column;
	/// categories are separated by commas.
	static BBCloneInventoryWeapons ItemButtons(string name, GameObject parent, string categories, int column, GameObject buttonPrefab)
	{
		// Lists sit in row 8 of the grid at z -30; with 8 columns, column 2 is cell 66.
		GameObject g = At(Obj(name, parent), Cell(8 * columns + column, -30));
		BBCloneInventoryWeapons list = Add<BBCloneInventoryWeapons>(g);
		// "item,healing" becomes the two categories item and healing; no spaces are trimmed.
		list.categories = categories.Split(',');
		list.showsWhenEmpty = true;
		list.listLabel = Label(name + "Empty", g);
		list.buttonPrefab = buttonPrefab;
		// Each button row is one cell high.
		list.height = cellHeight;
		return list;
	}

	static GameObject ItemButtonPrefab(string name, System.Action<GameObject, UILabel> wire)
	{
		return EngineHost.Prefab(name, g => {
			// The collider is 8 units narrower and 6 shorter than a cell, as in Button, which
			// leaves gaps between neighbours.
			Add<BoxCollider>(g).size = new Vector3(cellWidth - 8, cellHeight - 6, 1);
			Standalone(g, uiCamera);
			// The caption label is made before wire runs, so wire can hand it to the action it
			// adds.
			wire(g, Label(name + "Label", g));
		});
	}

	/// The inventory screen BBInventoryCreator makes (portrait or landscape: the lists are spread
	/// over more columns in landscape). Its close button slides it away (BBCombatSheetSlider).
	static GameObject Inventory(string name, bool landscape)
	{
		return EngineHost.Prefab(name, inv => {
			// The prefab root sits on the interface plane at z -30.
			At(inv, new Vector3(0, UIY, -30));
			Add<BBCombatSheetSlider>(inv);
			// The health displays all read health, and the one with a maximum uses max_health.
			Quantity<BBInventoryName>("CharacterName", inv, null);
			Quantity<BBInventoryDisplayName>("HealthName", inv, "health");
			Quantity<BBInventoryItemQuantity>("Health", inv, "health");
			Quantity<BBInventoryStatWithMax>("HealthOfMax", inv, "health").maxGameID = "max_health";
			Quantity<BBInventoryItemQuantity>("Wits", inv, "Wits");
			Quantity<BBInventoryItemQuantity>("Charisma", inv, "Charisma");
			Quantity<BBInventoryFFSkill>("Skill", inv, "fighting").maxGameID = "max_fighting";
			Quantity<BBInventoryHoHFear>("Fear", inv, "Fear");
			Quantity<BBInventoryItemDamage>("BestWeapon", inv, null);
			Quantity<BBInventoryItemDamageDice>("WeaponDice", inv, null);
			// Fighting gets BBCloneFightingQuantity directly on a label rather than through
			// Quantity.
			Add<BBCloneFightingQuantity>(Add<UILabel>(Obj("Fighting", inv)).gameObject).itemID = "fighting";
			BBInventoryCategory items = Add<BBInventoryCategory>(Obj("Items", inv));
			items.categories = new[] { "item" };
			items.showsWhenEmpty = true;
			items.listLabel = Label("ItemList", items.gameObject);
			BBCloneInventoryCategory inHand = Add<BBCloneInventoryCategory>(Obj("InHand", inv));
			inHand.categories = new[] { "equipped" };
			// The in-hand list both shows in-hand items and stays visible when empty.
			inHand.showInHand = inHand.showsWhenEmpty = true;
			inHand.listLabel = Label("InHandList", inHand.gameObject);

			// Weapons come from the damage category in column 0. Special items go in column 3 in
			// landscape or 2 in portrait, and usable items in column 6 or 4.
			ItemButtons("Weapons", inv, "damage", 0, ItemButtonPrefab("WeaponButton", (g, label) => {
				BBEquipItemAction equip = Add<BBEquipItemAction>(g);
				equip.valueLabel = label;
				equip.inHandMarker = Sprite("InHandMarker", g, "inHand");
			}));
			ItemButtons("SpecialItems", inv, "special", landscape ? 3 : 2, ItemButtonPrefab("SpecialItemButton", (g, label) => {
				BBSpecialItemAction special = Add<BBSpecialItemAction>(g);
				special.valueLabel = label;
				special.buttonBackground = Sprite("Background", g, "button");
				special.strikethrough = Sprite("Strikethrough", g, "strikethrough");
			}));
			// Items and healing items (the stim patches) are used from this list.
			ItemButtons("UseItems", inv, "item,healing", landscape ? 6 : 4, ItemButtonPrefab("UseItemButton", (g, label) => {
				BBUseItemAction use = Add<BBUseItemAction>(g);
				use.valueLabel = label;
				use.buttonBackground = Sprite("Background", g, "button");
				use.strikethrough = Sprite("Strikethrough", g, "strikethrough");
			}));
			// Heal and Close take fixed points in columns 0 and 1 of the third row from the
			// bottom; with 17 rows and 8 columns, Heal is cell 112. Because a point is given, they
			// leave nextCell alone.
			Add<BBHealMeButtonAction>(Button("HealButton", inv, "Heal", -30, Cell((rows - 3) * columns, -30)));
			// Close sends hideCombatSheet to the inventory object, which holds its own
			// BBCombatSheetSlider.
			Delegate(Button("CloseInventoryButton", inv, "Close", -30, Cell((rows - 3) * columns + 1, -30)), inv, "hideCombatSheet");
		});
	}

	// ---------------------------------------------------------------- battles and mini-games

	/// A battle object (tagged, always active, found by its tag) holding the battle component,
	/// and its panel, which BBPopupPanelAction shows; the panel's done button sends closeDown.
	static T Battle<T>(GameObject root, string tag, out GameObject panel) where T : MonoBehaviour
	{
		// The object is named after the type with BBClone removed, so BBCloneBattleOfWits becomes
		// BattleOfWits.
		GameObject battle = Obj(typeof(T).Name.Replace("BBClone", ""), root);
		battle.tag = tag;
		// The panel is a child of the battle object, placed on the interface plane at z -20. It
		// starts hidden, and BBPopupPanelAction is the one given it to show.
		panel = At(Obj(battle.name + "Panel", battle), new Vector3(0, UIY, -20));
		BBPopupPanelAction popupper = Add<BBPopupPanelAction>(battle);
		popupper.panel = panel;
		panel.SetActive(false);
		// Every panel starts its buttons at row 6, column 0, so the panels reuse the same cells.
		nextCell = 6 * columns;
		T component = Add<T>(battle);
		// T must have a public field named popupper; without one, GetField returns null and
		// SetValue throws.
		typeof(T).GetField("popupper").SetValue(component, popupper);
		GameObject done = Delegate(Button("DoneButton", panel, null, -20), battle, "closeDown");
		// Battle types spell the button field either winLoseButton or winloseButton; the first is
		// used when present.
		typeof(T).GetField(typeof(T).GetField("winLoseButton") != null ? "winLoseButton" : "winloseButton").SetValue(component, done);
		// The done button is built without a caption, so this label serves as its caption.
		UILabel doneLabel = Label("DoneLabel", done, "Done");
		// The label field is optional: the ?. skips the assignment when T has no winLoseLabel.
		typeof(T).GetField("winLoseLabel")?.SetValue(component, doneLabel);
		return component;
	}

	/// Gives each named field (UILabel, BBFloatyNumber, BBCloneNumberAnimator or spinner) a new
	/// object of that name (capitalised) under the panel; spinners report to the battle object.
	static void Parts(MonoBehaviour battle, GameObject panel, params string[] fields)
	{
		// Each name must match a public field of the battle; a missing one leaves GetField null
		// and throws.
		foreach (string field in fields)
		{
			System.Reflection.FieldInfo f = battle.GetType().GetField(field);
			// For example, playerRandom becomes the object name PlayerRandom.
			string name = char.ToUpper(field[0]) + field.Substring(1);
			// The field's type picks the builder: UILabel, BBFloatyNumber and
			// BBCloneNumberAnimator each have their own, and any other type gets a spinner.
			if (f.FieldType == typeof(UILabel)) f.SetValue(battle, Label(name, panel));
			else if (f.FieldType == typeof(BBFloatyNumber)) f.SetValue(battle, Floaty(name, panel));
			else if (f.FieldType == typeof(BBCloneNumberAnimator)) f.SetValue(battle, Counter(name, panel));
			else f.SetValue(battle, Spinner(name, panel, battle.gameObject));
		}
	}

	/// <summary>
	/// Makes a spinner button in the next cell at z -20 that reports to the battle object; charisma
	/// marks the spinners of a charisma roll.
	/// </summary>
	static BBCloneRandomNumberAction Spinner(string name, GameObject panel, GameObject battle, bool charisma = false)
	{
		GameObject g = Button(name, panel, null, -20);
		BBCloneRandomNumberAction spinner = Add<BBCloneRandomNumberAction>(g);
		spinner.battleObject = battle;
		spinner.charisma = charisma;
		spinner.indicator = Sprite(name + "Indicator", g, "indicator").gameObject;
		spinner.wheel = Add<BBCloneSpinningWheel>(Obj(name + "Wheel", g));
		// The wheel stops at four angles, a quarter turn apart.
		spinner.wheel.valueAngles = new float[] { 0, 90, 180, 270 };
		// Each sound is an AudioSource on its own child object with a BBSoundEffect added, and the
		// wheel takes that effect's audio.
		spinner.wheel.spinnySound = Add<BBSoundEffect>(Sound("SpinSound", spinner.wheel.gameObject, "spin").gameObject).audio;
		spinner.wheel.clickSound = Add<BBSoundEffect>(Sound("ClickSound", spinner.wheel.gameObject, "buttonClick").gameObject).audio;
		return spinner;
	}

	static BBFloatyNumber Floaty(string name, GameObject parent)
	{
		GameObject g = Obj(name, parent);
		Add<UILabel>(g);
		BBFloatyNumber floaty = Add<BBFloatyNumber>(g);
		// The floaty number also carries a prefab made of the same label and BBFloatyNumber pair.
		floaty.prefab = EngineHost.Prefab("Floaty", f => { Add<UILabel>(f); Add<BBFloatyNumber>(f); });
		return floaty;
	}

	static BBCloneNumberAnimator Counter(string name, GameObject parent)
	{
		BBCloneNumberAnimator counter = Add<BBCloneNumberAnimator>(Obj(name, parent));
		counter.label = Add<UILabel>(counter.gameObject);
		counter.spatter = Sprite(name + "Spatter", counter.gameObject, "spatter");
		// The spatter sprite starts hidden.
		counter.spatter.gameObject.SetActive(false);
		return counter;
	}

	static void Battles(GameObject root)
	{
		GameObject panel;
		// The one panel variable is reassigned by every Battle call, so a panel's parts must be
		// added before the next Battle.
		BBCloneBattle fight = Battle<BBCloneBattle>(root, "combatController", out panel);
		Parts(fight, panel, "playerRandom", "enemyRandom", "playerHitFloater", "enemyHitFloater", "playerSkillLabel", "playerHealthLabel",
			"enemyNameLabel", "enemySkillLabel", "enemyHealthLabel", "playerAttackLabel", "enemyAttackLabel", "playerNote", "enemyNote");
		// Change weapon sends the same BBShowInventory notification as the page's inventory
		// button.
		Notify(fight.changeWeaponButton = Button("ChangeWeaponButton", panel, "Change weapon", -20), "BBShowInventory");
		fight.grenadeButton = Delegate(Button("GrenadeButton", panel, "Grenade", -20), fight.gameObject, "useGrenade");
		// The avoid-damage button goes into the caterpillerJesusButton field and sends avoidDamage
		// to the fight object.
		fight.caterpillerJesusButton = Delegate(Button("AvoidDamageButton", panel, "Avoid damage", -20), fight.gameObject, "avoidDamage");

		BBCloneBattleOfWits wits = Battle<BBCloneBattleOfWits>(root, "battleOfWits", out panel);
		Parts(wits, panel, "random1", "random2", "random3", "note1", "note2", "note3", "enemyNameLabel", "enemySkillLabel", "playerSkillLabel", "outcomeLabel");

		BBCloneBattleOfWitsAndCharisma both = Battle<BBCloneBattleOfWitsAndCharisma>(root, "battleOfWitsAndCharisma", out panel);
		// This battle has no hold on its spinners: they are set ready to spin in the scene.
		for (int i = 1; i <= 3; i++) Spinner("WitsSpinner" + i, panel, both.gameObject).canSpin = true;
		// The second three spinners pass charisma as true.
		for (int i = 1; i <= 3; i++) Spinner("CharismaSpinner" + i, panel, both.gameObject, true).canSpin = true;
		// The labels come in two sets, plain ones for wits and ones prefixed charisma.
		Parts(both, panel, "enemyNameLabel", "enemySkillLabel", "playerSkillLabel", "outcomeLabel", "outcomeNote", "charismaEnemyNameLabel",
			"charismaEnemySkillLabel", "charismaPlayerSkillLabel", "charismaOutcomeLabel", "charismaOutcomeNote");

		// The remaining battles need only Parts: spinners, labels and numbers named after their
		// fields.
		Parts(Battle<BBCloneOneRandomNumber>(root, "oneRandomNumber", out panel), panel, "randomSpinner");
		Parts(Battle<BBCloneTwoRandomNumbers>(root, "twoRandomNumbers", out panel), panel, "randomSpinner1", "randomSpinner2");
		Parts(Battle<BBCloneShroomer>(root, "shroomer", out panel), panel, "randomSpinnerWits", "randomSpinnerFighting", "randomSpinnerCharisma",
			"bonusWits", "bonusFighting", "bonusCharisma");
		Parts(Battle<BBCloneWitsGame>(root, "witsGame", out panel), panel, "randomSpinner", "playAgainLabel", "witsValue", "witsHit");

		BBCloneSquareTest squares = Battle<BBCloneSquareTest>(root, "squareTest", out panel);
		Parts(squares, panel, "timeRemainingLabel", "instructionLabel");
		// The four squares are children of a Squares object under the panel, and the second one is
		// the winning square.
		squares.squareParent = Obj("Squares", panel);
		for (int i = 1; i <= 4; i++)
		{
			GameObject square = Button("Square" + i, squares.squareParent, null, -20);
			Add<UISprite>(square).spriteName = "square";
			BBCloneSquare cloneSquare = Add<BBCloneSquare>(square);
			// Each square is given the UI camera as its rendering camera.
			cloneSquare.renderingCam = uiCamera;
			if (i == 2) squares.winningSquare = cloneSquare;
		}
		Delegate(Button("StartSquareTestButton", panel, "Start", -20), squares.gameObject, "startTest");
		// startCombat resets the squares before they would start: this panel starts active, shrunk
		// to nothing, so the squares have started (and found their sprites) by then.
		panel.transform.localScale = Vector3.zero;
		// This undoes Battle's SetActive(false), for this panel only.
		panel.SetActive(true);
	}
}
