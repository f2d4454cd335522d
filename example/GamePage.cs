using UnityEngine;

/// <summary>
/// The "GamePage" scene: the layout with its pools, prefabs and page camera, the page buttons,
/// the inventory screens and the battles, each found by its tag (Scenes.combatTags).
/// </summary>
public static partial class Scenes
{
	public static void BuildGamePage()
	{
		GameObject root = Begin("GamePageUI");

		// The pages: the page camera looks at page 0 around the origin; BBPageFlipper moves it.
		Camera pageCamera = Add<Camera>(At(Obj("PageCamera", null), new Vector3(0, 0, -100)));
		pageCamera.orthographicSize = Screen.height / 2f;
		ImageEffectBase grayscale = Add<ImageEffectBase>(pageCamera.gameObject);
		grayscale.enabled = false;
		BBWordPool wordPool = Add<BBWordPool>(Obj("WordPool", null));
		wordPool.wordPrefab = EngineHost.Prefab("Word", g => { Add<TextMesh>(g); Add<Renderer>(g); Add<BBLayoutWord>(g); });
		BBLinePool linePool = Add<BBLinePool>(Obj("LinePool", null));
		linePool.lineSpacing = 1.5f;
		linePool.placeholderPage = Obj("PlaceholderPage", linePool.gameObject);
		Sprite("BlankPage", linePool.placeholderPage, "blankPage");
		linePool.placeholderPage.SetActive(false);
		Add<BBUISpacer>(Obj("Spacer", Add<BBSpacerController>(Obj("SpacerController", null)).gameObject));

		GameObject layout = Obj("MasterLayout", null);
		layout.tag = "masterLayout";
		BBMasterLayout master = Add<BBMasterLayout>(layout);
		master.portraitFontScaleFactor = 1;
		master.linkManager = Add<BBLayoutLinkManager>(layout);
		master.linkManager.linkButtonPrefab = EngineHost.Prefab("LinkButton", g => {
			Add<BBLayoutImage>(g);
			Add<UIImageButton>(g).target = Sprite("LinkSprite", g);
			Add<BoxCollider>(g);
			Add<BBStoryLinkAction>(g);
			BBLinkButtonSoundAction sound = Add<BBLinkButtonSoundAction>(g);
			sound.linkSound = Load("buttonClick"); sound.combatSound = Load("fight"); sound.skillSound = Load("roll");
			sound.rollSound = Load("roll"); sound.tradeSound = Load("trade");
			Standalone(g, pageCamera);
		});
		master.imageManager = Add<BBLayoutImageManager>(layout);
		master.imageManager.nonMaskedImagePrefab = InlineImage("InlineImage", pageCamera);
		master.imageManager.maskedImagePrefab = InlineImage("MaskedInlineImage", pageCamera);

		BBPageFlipper flipper = Add<BBPageFlipper>(Obj("PageFlipper", null));
		flipper.pageCamera = pageCamera;
		flipper.overlayCamera = Add<Camera>(Obj("OverlayCamera", null));
		flipper.renderCamera = Add<Camera>(Obj("RenderCamera", null));
		flipper.flipAnimator = Add<BBCameraPageFlipper>(At(Obj("OverlayPage", null), new Vector3(0, 0, -10)));
		flipper.masterLayout = master;
		flipper.markerController = Add<BBPageMarkerController>(Label("PageMarker", root).gameObject);
		master.pageFlipper = flipper;

		// Gestures on the whole screen, behind the buttons: swipes and taps (left, centre, right).
		GameObject navigation = Add<BBSwipeNavigation>(Obj("SwipeNavigation", root)).gameObject;
		GameObject area = At(Obj("GestureArea", root), new Vector3(0, UIY, 50));
		Add<BoxCollider>(area).size = new Vector3(Screen.width, Screen.height, 1);
		string[] swipes = { "swipeLeft", "swipeRight", "swipeUp", "swipeDown" };
		SwipeDirection[] directions = { SwipeDirection.SwipeLeft, SwipeDirection.SwipeRight, SwipeDirection.SwipeUp, SwipeDirection.SwipeDown };
		for (int i = 0; i < swipes.Length; i++)
		{
			BBSwipeRecognizer swipe = Add<BBSwipeRecognizer>(area);
			swipe.detectionDirection = directions[i];
			swipe.target = navigation;
			swipe.message = swipes[i];
		}
		string[] taps = { "tapLeft", "tapCenter", "tapRight" };
		for (int i = 0; i < taps.Length; i++)
		{
			BBTapRecognizer tap = Add<BBTapRecognizer>(area);
			tap.normalizedMinimum = new Vector2(i / 3f, 0);
			tap.normalizedMaximum = new Vector2((i + 1) / 3f, 1);
			tap.target = navigation;
			tap.message = taps[i];
		}

		// Page buttons and labels.
		master.goBackButton = Add<BBGoBackButton>(Button("GoBackButton", root, "Go back"));
		Add<BBAddBookmarkAction>(Button("BookmarkButton", root, "Bookmark"));
		Add<BBSaveGameAction>(Button("SaveButton", root, "Save"));
		Add<BBRestartBookAction>(Button("RestartButton", root, "Restart"));
		GameObject tweet = Button("TweetButton", root, "Tweet");
		Add<BBTweetAction>(tweet);
		Add<BBTwitterButtonToggler>(tweet).movementDistance = new Vector3(0, 60, 0);
		Add<BBSimpleSceneLoadAction>(Button("MenuButton", root, "Menu")).sceneToLoad = "mainMenu";
		Add<BBHidePageButtonsAction>(Button("HideButtonsButton", root, "Hide buttons"));
		Notify(Button("InventoryButton", root, "Inventory"), "BBShowInventory");
		BBInventoryCreator creator = Add<BBInventoryCreator>(Obj("InventoryCreator", root));
		creator.portraitPrefab = Inventory("InventoryPortrait", false);
		creator.landscapePrefab = Inventory("InventoryLandscape", true);

		Add<BBPageNumberDisplay>(Label("SectionNumber", root).gameObject);
		Add<BBCloneActSceneDisplay>(Label("ActLabel", root).gameObject).showAct = true;
		Add<BBCloneActSceneDisplay>(Label("SceneLabel", root).gameObject).showScene = true;
		GameObject header = Obj("PortraitHeader", root);
		BBPortraitHeader portraitHeader = Add<BBPortraitHeader>(header);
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
		options.combatController = Add<GACombatController>(Obj("GACombatController", root));

		// The character sheet slides in and out; it starts parked and shrunk.
		GameObject sheet = Obj("CombatSheet", root);
		BBCombatSheetSlider slider = Add<BBCombatSheetSlider>(sheet);
		GameObject columns = Obj("SheetColumns", sheet);
		Add<BBInventoryColumnActivator>(columns);
		BBCloneInventoryCategory stats = Add<BBCloneInventoryCategory>(columns);
		stats.categories = new[] { "stat", "lifeStat", "attackStat", "defendStat" };
		stats.showsWhenEmpty = true;
		stats.listLabel = Label("SheetStats", columns);
		slider.controllerDelegate = columns;
		sheet.transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);
		Delegate<BBDelegateAction>(Button("SheetButton", root, "Character"), sheet, "showCombatSheet");
		Delegate<BBDelegateAction>(Button("SheetCloseButton", root, "Close sheet"), sheet, "hideCombatSheet");

		BigImage(root);
		Battles(root);
	}

	static void Standalone(GameObject g, Camera camera)
	{
		BBStandaloneButton standalone = Add<BBStandaloneButton>(g);
		standalone.raycastCamera = camera;
		standalone.cullingMask = -1;
	}

	/// An inline picture on the page: touching it shows it big (BBImageBigifier).
	static GameObject InlineImage(string name, Camera pageCamera)
	{
		return EngineHost.Prefab(name, g => {
			BBInlineImage image = Add<BBInlineImage>(g);
			image.imageRenderer = Add<Renderer>(Obj("ImageQuad", g));
			Add<BoxCollider>(g);
			Standalone(g, pageCamera);
			Add<BBImageBigifier>(g).imageToBigify = image.imageRenderer.gameObject;
		});
	}

	static T Quantity<T>(string name, GameObject parent, string itemID) where T : BBInventoryItemQuantity
	{
		GameObject g = Obj(name, parent);
		Add<UILabel>(g);
		T quantity = Add<T>(g);
		quantity.itemID = itemID;
		return quantity;
	}

	/// A list of item buttons made from buttonPrefab (BBCloneInventoryWeapons), in its own column.
	static BBCloneInventoryWeapons ItemButtons(string name, GameObject parent, string category, int column, GameObject buttonPrefab)
	{
		GameObject g = At(Obj(name, parent), Cell(8 * columns + column, -30));
		BBCloneInventoryWeapons list = Add<BBCloneInventoryWeapons>(g);
		list.categories = new[] { category };
		list.showsWhenEmpty = true;
		list.listLabel = Label(name + "Empty", g);
		list.buttonPrefab = buttonPrefab;
		list.height = cellHeight;
		return list;
	}

	static GameObject ItemButtonPrefab(string name, System.Action<GameObject, UILabel> wire)
	{
		return EngineHost.Prefab(name, g => {
			Add<BoxCollider>(g).size = new Vector3(cellWidth - 8, cellHeight - 6, 1);
			Standalone(g, uiCamera);
			wire(g, Label(name + "Label", g));
		});
	}

	/// The inventory screen BBInventoryCreator makes (portrait or landscape: the lists are spread
	/// over more columns in landscape). Its close button slides it away (BBCombatSheetSlider).
	static GameObject Inventory(string name, bool landscape)
	{
		return EngineHost.Prefab(name, inv => {
			At(inv, new Vector3(0, UIY, -30));
			Add<BBCombatSheetSlider>(inv);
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
			GameObject fighting = Obj("Fighting", inv);
			Add<UILabel>(fighting);
			Add<BBCloneFightingQuantity>(fighting).itemID = "fighting";
			BBInventoryCategory items = Add<BBInventoryCategory>(Obj("Items", inv));
			items.categories = new[] { "item" };
			items.showsWhenEmpty = true;
			items.listLabel = Label("ItemList", items.gameObject);
			BBCloneInventoryCategory inHand = Add<BBCloneInventoryCategory>(Obj("InHand", inv));
			inHand.categories = new[] { "equipped" };
			inHand.showInHand = inHand.showsWhenEmpty = true;
			inHand.listLabel = Label("InHandList", inHand.gameObject);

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
			ItemButtons("UseItems", inv, "item", landscape ? 6 : 4, ItemButtonPrefab("UseItemButton", (g, label) => {
				BBUseItemAction use = Add<BBUseItemAction>(g);
				use.valueLabel = label;
				use.buttonBackground = Sprite("Background", g, "button");
				use.strikethrough = Sprite("Strikethrough", g, "strikethrough");
			}));
			Add<BBHealMeButtonAction>(Button("HealButton", inv, "Heal", -30, Cell((rows - 3) * columns, -30)));
			Delegate<BBDelegateAction>(Button("CloseInventoryButton", inv, "Close", -30, Cell((rows - 3) * columns + 1, -30)), inv, "hideCombatSheet");
		});
	}

	// ---------------------------------------------------------------- battles and mini-games

	/// A battle object (tagged, always active) and its panel, which BBPopupPanelAction shows.
	static GameObject Battle(GameObject root, string name, string tag, out GameObject panel, out BBPopupPanelAction popupper)
	{
		GameObject battle = Obj(name, root);
		battle.tag = tag;
		panel = At(Obj(name + "Panel", battle), new Vector3(0, UIY, -20));
		popupper = Add<BBPopupPanelAction>(battle);
		popupper.panel = panel;
		panel.SetActive(false);
		nextCell = 6 * columns;
		return battle;
	}

	static BBCloneRandomNumberAction Spinner(string name, GameObject panel, GameObject battle, bool charisma = false)
	{
		GameObject g = Button(name, panel, null, -20);
		BBCloneRandomNumberAction spinner = Add<BBCloneRandomNumberAction>(g);
		spinner.battleObject = battle;
		spinner.charisma = charisma;
		spinner.indicator = Sprite(name + "Indicator", g, "indicator").gameObject;
		BBCloneSpinningWheel wheel = Add<BBCloneSpinningWheel>(Obj(name + "Wheel", g));
		wheel.valueAngles = new float[] { 0, 90, 180, 270 };
		wheel.spinnySound = Sound("SpinSound", wheel.gameObject, "spin");
		wheel.clickSound = Sound("ClickSound", wheel.gameObject, "buttonClick");
		spinner.wheel = wheel;
		return spinner;
	}

	static GameObject Done(GameObject panel, GameObject battle, out UILabel label)
	{
		GameObject done = Button("DoneButton", panel, null, -20);
		Delegate<BBDelegateAction>(done, battle, "closeDown");
		label = Label("DoneLabel", done, "Done");
		return done;
	}

	static BBFloatyNumber Floaty(string name, GameObject parent)
	{
		GameObject g = Obj(name, parent);
		Add<UILabel>(g);
		BBFloatyNumber floaty = Add<BBFloatyNumber>(g);
		floaty.prefab = EngineHost.Prefab("Floaty", f => { Add<UILabel>(f); Add<BBFloatyNumber>(f); });
		return floaty;
	}

	static BBCloneNumberAnimator Counter(string name, GameObject parent)
	{
		GameObject g = Obj(name, parent);
		BBCloneNumberAnimator counter = Add<BBCloneNumberAnimator>(g);
		counter.label = Add<UILabel>(g);
		counter.spatter = Sprite(name + "Spatter", g, "spatter");
		counter.spatter.gameObject.SetActive(false);
		return counter;
	}

	static void Battles(GameObject root)
	{
		GameObject panel;
		BBPopupPanelAction popupper;
		UILabel doneLabel;

		GameObject battle = Battle(root, "CombatController", "combatController", out panel, out popupper);
		BBCloneBattle fight = Add<BBCloneBattle>(battle);
		fight.popupper = popupper;
		fight.playerRandom = Spinner("PlayerSpinner", panel, battle);
		fight.enemyRandom = Spinner("EnemySpinner", panel, battle);
		fight.playerHitFloater = Floaty("PlayerHit", panel);
		fight.enemyHitFloater = Floaty("EnemyHit", panel);
		fight.playerSkillLabel = Label("PlayerSkill", panel);
		fight.playerHealthLabel = Counter("PlayerHealth", panel);
		fight.enemyNameLabel = Label("EnemyName", panel);
		fight.enemySkillLabel = Label("EnemySkill", panel);
		fight.enemyHealthLabel = Counter("EnemyHealth", panel);
		fight.playerAttackLabel = Label("PlayerAttack", panel);
		fight.enemyAttackLabel = Label("EnemyAttack", panel);
		fight.playerNote = Label("PlayerNote", panel);
		fight.enemyNote = Label("EnemyNote", panel);
		fight.winLoseButton = Done(panel, battle, out fight.winLoseLabel);
		fight.changeWeaponButton = Button("ChangeWeaponButton", panel, "Change weapon", -20);
		Notify(fight.changeWeaponButton, "BBShowInventory");
		fight.grenadeButton = Button("GrenadeButton", panel, "Grenade", -20);
		Delegate<BBDelegateAction>(fight.grenadeButton, battle, "useGrenade");
		fight.caterpillerJesusButton = Button("AvoidDamageButton", panel, "Avoid damage", -20);
		Delegate<BBDelegateAction>(fight.caterpillerJesusButton, battle, "avoidDamage");

		battle = Battle(root, "BattleOfWits", "battleOfWits", out panel, out popupper);
		BBCloneBattleOfWits wits = Add<BBCloneBattleOfWits>(battle);
		wits.popupper = popupper;
		wits.random1 = Spinner("WitsSpinner1", panel, battle);
		wits.random2 = Spinner("WitsSpinner2", panel, battle);
		wits.random3 = Spinner("WitsSpinner3", panel, battle);
		wits.note1 = Label("WitsNote1", panel); wits.note2 = Label("WitsNote2", panel); wits.note3 = Label("WitsNote3", panel);
		wits.enemyNameLabel = Label("EnemyName", panel);
		wits.enemySkillLabel = Label("EnemySkill", panel);
		wits.playerSkillLabel = Label("PlayerSkill", panel);
		wits.outcomeLabel = Label("Outcome", panel);
		wits.winLoseButton = Done(panel, battle, out wits.winLoseLabel);

		battle = Battle(root, "BattleOfWitsAndCharisma", "battleOfWitsAndCharisma", out panel, out popupper);
		BBCloneBattleOfWitsAndCharisma both = Add<BBCloneBattleOfWitsAndCharisma>(battle);
		both.popupper = popupper;
		for (int i = 1; i <= 3; i++) Spinner("WitsSpinner" + i, panel, battle);
		for (int i = 1; i <= 3; i++) Spinner("CharismaSpinner" + i, panel, battle, true);
		both.enemyNameLabel = Label("EnemyName", panel);
		both.enemySkillLabel = Label("EnemyWits", panel);
		both.playerSkillLabel = Label("PlayerWits", panel);
		both.outcomeLabel = Label("WitsOutcome", panel);
		both.outcomeNote = Label("WitsNote", panel);
		both.charismaEnemyNameLabel = Label("CharismaEnemyName", panel);
		both.charismaEnemySkillLabel = Label("EnemyCharisma", panel);
		both.charismaPlayerSkillLabel = Label("PlayerCharisma", panel);
		both.charismaOutcomeLabel = Label("CharismaOutcome", panel);
		both.charismaOutcomeNote = Label("CharismaNote", panel);
		both.winLoseButton = Done(panel, battle, out both.winLoseLabel);

		battle = Battle(root, "OneRandomNumber", "oneRandomNumber", out panel, out popupper);
		BBCloneOneRandomNumber one = Add<BBCloneOneRandomNumber>(battle);
		one.popupper = popupper;
		one.randomSpinner = Spinner("RandomSpinner", panel, battle);
		one.winloseButton = Done(panel, battle, out doneLabel);

		battle = Battle(root, "TwoRandomNumbers", "twoRandomNumbers", out panel, out popupper);
		BBCloneTwoRandomNumbers two = Add<BBCloneTwoRandomNumbers>(battle);
		two.popupper = popupper;
		two.randomSpinner1 = Spinner("RandomSpinnerA", panel, battle);
		two.randomSpinner2 = Spinner("RandomSpinnerB", panel, battle);
		two.winloseButton = Done(panel, battle, out doneLabel);

		battle = Battle(root, "Shroomer", "shroomer", out panel, out popupper);
		BBCloneShroomer shroomer = Add<BBCloneShroomer>(battle);
		shroomer.popupper = popupper;
		shroomer.randomSpinnerWits = Spinner("WitsShroom", panel, battle);
		shroomer.randomSpinnerFighting = Spinner("FightingShroom", panel, battle);
		shroomer.randomSpinnerCharisma = Spinner("CharismaShroom", panel, battle);
		shroomer.bonusWits = Label("WitsBonus", panel);
		shroomer.bonusFighting = Label("FightingBonus", panel);
		shroomer.bonusCharisma = Label("CharismaBonus", panel);
		shroomer.winloseButton = Done(panel, battle, out doneLabel);

		battle = Battle(root, "WitsGame", "witsGame", out panel, out popupper);
		BBCloneWitsGame witsGame = Add<BBCloneWitsGame>(battle);
		witsGame.popupper = popupper;
		witsGame.randomSpinner = Spinner("WitsGameSpinner", panel, battle);
		witsGame.playAgainLabel = Label("WitsGameNote", panel);
		witsGame.witsValue = Label("WitsValue", panel);
		witsGame.witsHit = Floaty("WitsHit", panel);
		witsGame.winloseButton = Done(panel, battle, out doneLabel);

		battle = Battle(root, "SquareTest", "squareTest", out panel, out popupper);
		BBCloneSquareTest squares = Add<BBCloneSquareTest>(battle);
		squares.popupper = popupper;
		squares.squareParent = Obj("Squares", panel);
		for (int i = 1; i <= 4; i++)
		{
			GameObject square = Button("Square" + i, squares.squareParent, null, -20);
			Add<UISprite>(square).spriteName = "square";
			BBCloneSquare cloneSquare = Add<BBCloneSquare>(square);
			cloneSquare.renderingCam = uiCamera;
			if (i == 2) squares.winningSquare = cloneSquare;
		}
		Delegate<BBDelegateAction>(Button("StartSquareTestButton", panel, "Start", -20), battle, "startTest");
		squares.timeRemainingLabel = Label("TimeRemaining", panel);
		squares.instructionLabel = Label("Instruction", panel);
		squares.winloseButton = Done(panel, battle, out doneLabel);
	}
}
