/*
 * Registers the six scene builders and supplies the helpers they share: objects under a parent,
 * grid placement, buttons, labels, sprites, config text and sound sources. Two static fields carry
 * state between helpers while a scene is built. nextCell is the next free grid cell, and uiCamera
 * is the camera every button raycasts from. Begin resets the first and finds or makes the second,
 * so each builder calls it before any Button. BuildStartup makes the kept objects, including the
 * UICamera under GameController, and its FirstSceneLoader then loads the main menu.
 */
using System;
using UnityEngine;

/// <summary>
/// The scenes the game loads, built from the game's components as an editor scene would
/// hold them: named objects, colliders on buttons, public fields wired, tags set. No art.
/// The interface lives on a plane at y = UIY seen by the kept "UICamera"; the pages live around
/// the origin, seen by the game page's "PageCamera". Buttons take the cells of a grid in screen
/// order, so no two overlap; the bottom row is kept for the popup's buttons.
/// </summary>
public static partial class Scenes
{
	/// <summary>
	/// The interface plane lies 10000 units above the origin, where pages are laid out; every Cell
	/// point adds this to its y.
	/// </summary>
	public const float UIY = 10000;
	public const float cellHeight = 44;
	/// <summary>
	/// Each name's index is its scene number: Back loads 1, mainMenu, and the cover button loads 3,
	/// BookCover. RegisterAll pairs names[i] with builders[i], so both arrays must keep the same
	/// order.
	/// </summary>
	public static readonly string[] names = { "Startup", "mainMenu", "GamePage", "BookCover", "Gallery", "Achievements" };

	/// <summary>
	/// Button takes and advances this counter, and Begin resets it to 0 for each scene.
	/// </summary>
	static int nextCell;
	/// <summary>
	/// Set by Begin or by BuildStartup, and used by every Button built afterwards.
	/// </summary>
	static Camera uiCamera;

	public static void RegisterAll()
	{
		Action[] builders = { BuildStartup, BuildMainMenu, BuildGamePage, BuildBookCover, BuildGallery, BuildAchievements };
		for (int i = 0; i < builders.Length; i++) Application.RegisterScene(i, names[i], builders[i]);
	}

	// ---------------------------------------------------------------- building blocks

	static int columns => Math.Max(4, Screen.width / 120);
	/// <summary>
	/// There are at least 4 columns of about 120 pixels and at least 8 rows of 44, with both
	/// divisions truncating. A 1024 by 768 screen gives 8 columns of 128 and 17 rows.
	/// </summary>
	static int rows => Math.Max(8, (int)(Screen.height / cellHeight));
	static float cellWidth => (float)Screen.width / columns;

	/// The world point of a grid cell's centre on the interface plane.
	public static Vector3 Cell(int index, float z)
	{
		// Cells run left to right, then top to bottom. With 8 columns of 128 on a 1024 by 768
		// screen, index 9 is column 1, row 1: screen point (192, 702) becomes world point (-320,
		// 10318).
		float sx = (index % columns + 0.5f) * cellWidth, sy = Screen.height - (index / columns + 0.5f) * cellHeight;
		return new Vector3(sx - Screen.width / 2f, sy - Screen.height / 2f + UIY, z);
	}

	static GameObject Obj(string name, GameObject parent)
	{
		GameObject g = new GameObject(name);
		// With worldPositionStays false the new object keeps its local transform, so it starts at
		// the parent's position until At moves it.
		if (parent != null) g.transform.SetParent(parent.transform, false);
		return g;
	}

	static GameObject At(GameObject g, Vector3 world) { g.transform.position = world; return g; }
	static T Add<T>(GameObject g) where T : Component => g.AddComponent<T>();
	static UILabel Label(string name, GameObject parent, string text = "") { UILabel l = Add<UILabel>(Obj(name, parent)); l.text = text; return l; }
	static UISprite Sprite(string name, GameObject parent, string sprite = "") { UISprite s = Add<UISprite>(Obj(name, parent)); s.spriteName = sprite; return s; }
	/// <summary>
	/// Clips come from Resources under Media/soundFX; the as cast yields null when nothing loads as
	/// an AudioClip.
	/// </summary>
	static AudioClip Load(string clip) => Resources.Load("Media/soundFX/" + clip) as AudioClip;
	/// <summary>
	/// A null clip name leaves the source without a clip.
	/// </summary>
	static AudioSource Sound(string name, GameObject parent, string clip) { AudioSource a = Add<AudioSource>(Obj(name, parent)); a.clip = clip == null ? null : Load(clip); return a; }

	/// A button: a collider in the next free cell (or at a given point) with BBStandaloneButton,
	/// which relays the mouse release as doTouchUp; a caption label when given.
	static GameObject Button(string name, GameObject parent, string caption = null, float z = 0, Vector3? world = null)
	{
		// The ?? evaluates Cell(nextCell++) only when no point is given, so buttons placed at a
		// fixed point don't use up a cell.
		GameObject g = At(Obj(name, parent), world ?? Cell(nextCell++, z));
		// The collider is a cell less 8 units wide and 6 high, so neighbouring buttons never
		// touch.
		Add<BoxCollider>(g).size = new Vector3(cellWidth - 8, cellHeight - 6, 1);
		Standalone(g, uiCamera);
		if (caption != null) Label(name + "Label", g, caption);
		return g;
	}

	/// A button whose caption is a config string on a text mesh (BBConfigTextMesh).
	static GameObject ConfigButton(string name, GameObject parent, string configKey)
	{
		GameObject g = Button(name, parent);
		// The caption may be 10 units narrower than a cell.
		ConfigText(name + "Caption", g, configKey, cellWidth - 10);
		return g;
	}

	static BBConfigTextMesh ConfigText(string name, GameObject parent, string configKey, float maxWidth)
	{
		GameObject g = Obj(name, parent);
		TextMesh mesh = Add<TextMesh>(g);
		// Every config text gets a new font named Serif and is drawn in white.
		mesh.font = new Font("Serif");
		Add<Renderer>(g);
		BBConfigTextMesh configText = Add<BBConfigTextMesh>(g);
		configText.configKey = configKey;
		configText.textColor = Color.white;
		configText.maxWidth = maxWidth;
		return configText;
	}

	/// A method-by-name button: BBDelegateAction sends action to target on touch up.
	static GameObject Delegate(GameObject button, GameObject target, string action)
	{
		// Returns the button so a call can wrap Button and still yield the object, as the battle
		// panels do.
		BBDelegateAction delegateAction = Add<BBDelegateAction>(button);
		delegateAction.delegateObject = target;
		delegateAction.delegateAction = action;
		return button;
	}

	static void Notify(GameObject button, string notification) => Add<BBNotificationAction>(button).notification = notification;

	/// The root of a scene's interface; its buttons cast rays from the kept "UICamera".
	static GameObject Begin(string rootName)
	{
		// Each scene's buttons start again at cell 0.
		nextCell = 0;
		// The UICamera kept from startup is reused; only when none is found is a new, unparented
		// one made.
		uiCamera = (GameObject.Find("UICamera") ?? MakeUICamera(null)).GetComponent<Camera>();
		return At(Obj(rootName, null), new Vector3(0, UIY, 0));
	}

	static GameObject MakeUICamera(GameObject parent)
	{
		// At z -100 the camera stands in front of all interface objects, which sit at z values
		// above -100.
		GameObject g = At(Obj("UICamera", parent), new Vector3(0, UIY, -100));
		Add<Camera>(g).orthographicSize = Screen.height / 2f;
		Add<UICamera>(g);
		return g;
	}

	/// <summary>
	/// Scene 1 is mainMenu in names.
	/// </summary>
	static void Back(GameObject root) => Add<BBSimpleSceneLoadAction>(Button("BackButton", root, "Back")).sceneToLoadNumber = 1;

	/// Starts the game: scene 0 hands over to the main menu through the scene loader.
	public class FirstSceneLoader : MonoBehaviour
	{
		/// <summary>
		/// Needs the BBSceneLoadController that BuildStartup adds under GameController. If none is
		/// found, the as cast gives null and the call throws.
		/// </summary>
		void Start() => (FindObjectOfType(typeof(BBSceneLoadController)) as BBSceneLoadController).loadLevelInBackground("mainMenu");
	}

	// ---------------------------------------------------------------- scene 0: kept objects

	public static void BuildStartup()
	{
		// Startup skips Begin: it makes the UICamera itself, as a child of GameController, and
		// later scenes find it by that name.
		nextCell = 0;
		Add<BBNotificationServer>(Obj("BBNotificationServer", null));

		// BBGameController keeps its object (and so these children) across scene loads.
		GameObject root = Obj("GameController", null);
		Add<BBGameController>(root);
		Add<BBConfigManager>(root);
		Add<BBAchievementController>(root);
		Add<BBAnimationHelper>(root);
		Add<BBFontController>(root);
		Add<BBOrientationController>(root);
		// The scene load controller gets a background loader prefab that holds BBSceneLoader.
		Add<BBSceneLoadController>(root).backgroundLoader = EngineHost.Prefab("BackgroundLoader", g => Add<BBSceneLoader>(g));
		uiCamera = MakeUICamera(root).GetComponent<Camera>();

		BBUIPopupPanel panel = Add<BBUIPopupPanel>(Obj("PopupPanel", root));
		GameObject window = At(Obj("PopupWindow", panel.gameObject), new Vector3(0, UIY, -50));
		panel.window = window;
		panel.contentLabel = Label("PopupText", window);
		// Makes one button per slot of the panel's buttons array, each in the bottom row at column
		// i and z -50, with its label stored in the matching slot.
		for (int i = 0; i < panel.buttons.Length; i++)
		{
			GameObject b = Button("PopupButton" + (i + 1), window, null, -50, Cell((rows - 1) * columns + i, -50));
			panel.buttons[i] = Add<BBPopupButtonAction>(b);
			panel.buttonLabels[i] = Label("PopupButton" + (i + 1) + "Label", b);
		}
		// The popup window starts hidden.
		window.SetActive(false);

		BBSimpleFader fader = Add<BBSimpleFader>(Obj("SimpleFader", root));
		fader.fadeCamera = Add<Camera>(Obj("FaderCamera", fader.gameObject));
		// The fader's camera starts disabled and its cover inactive.
		fader.fadeCamera.enabled = false;
		fader.cover = Obj("FaderCover", fader.gameObject);
		fader.cover.SetActive(false);

		BBDiceThrower thrower = Add<BBDiceThrower>(At(Obj("DiceThrower", root), new Vector3(0, UIY + 100, -40)));
		thrower.dice = new GameObject[3];
		for (int i = 0; i < thrower.dice.Length; i++)
		{
			thrower.dice[i] = Obj("Die" + (i + 1), thrower.gameObject);
			// Three dice spaced 70 apart, at x = -70, 0 and 70.
			thrower.dice[i].transform.localPosition = new Vector3(i * 70 - 70, 0, 0);
		}

		// The achievement popup sits 80 units below the top edge of the interface plane.
		BBAchievementPopup achievementPopup = Add<BBAchievementPopup>(At(Obj("BBAchievementPopup", root), new Vector3(0, UIY + Screen.height / 2f - 80, -45)));
		achievementPopup.achievementLabel = Label("AchievementText", achievementPopup.gameObject);

		// BBSoundFX keeps its own object.
		GameObject sound = Obj("SoundFX", null);
		// The sound object is created without a parent, apart from GameController.
		BBSoundFX fx = Add<BBSoundFX>(sound);
		fx.buttonClick = Load("buttonClick"); fx.pageFlip = Load("pageFlip"); fx.theEnd = Load("theEnd");
		fx.trade = Load("trade"); fx.fight = Load("fight"); fx.roll = Load("roll"); fx.combatHit = Load("combatHit");
		fx.backgroundMusic = Load("backgroundMusic"); fx.battleMusic = Load("battleMusic");
		fx.musicSourceBackground = Add<BBSoundFader>(Sound("BackgroundMusic", sound, null).gameObject);
		fx.musicSourceCombat = Add<BBSoundFader>(Sound("CombatMusic", sound, null).gameObject);
		// Both music sources loop.
		fx.musicSourceBackground.audio.loop = fx.musicSourceCombat.audio.loop = true;
		fx.sources = new AudioSource[4];
		for (int i = 0; i < fx.sources.Length; i++) fx.sources[i] = Sound("Source" + (i + 1), sound, null);

		// The Startup object runs FirstSceneLoader, which hands over to the main menu when it
		// starts.
		Add<FirstSceneLoader>(Obj("Startup", null));
	}

	// ---------------------------------------------------------------- scene 1: main menu

	public static void BuildMainMenu()
	{
		GameObject root = Begin("MainMenu");

		// New game
		BBLoadBookAction newGame = Add<BBLoadBookAction>(ConfigButton("NewGameButton", root, "main menu new game"));
		// New game loads GamePage as a gamebook and resets the character, with the same settings
		// as the cover's Begin button.
		newGame.sceneToLoad = "GamePage"; newGame.bookPrefixKey = "gamebookPrefix"; newGame.isGameBook = true; newGame.resetCharacter = true;
		// Pressing the button moves it 4 units down.
		Add<BBMoveOnPress>(newGame.gameObject).movementVector = new Vector3(0, -4, 0);
		// Continue
		Add<BBCheckPlayerStateAction>(ConfigButton("ContinueButton", root, "main menu continue"));
		// Non-game books
		Add<BBLoadNonGameBookAction>(ConfigButton("RulesButton", root, "main menu rules")).bookKey = "rules";
		GameObject credits = ConfigButton("CreditsButton", root, "main menu credits");
		Add<BBShowCreditsAction>(credits);
		Add<BBTestAction>(credits);
		GameObject extras = ConfigButton("ExtrasButton", root, "main menu extras");
		Add<BBExtrasButtonAction>(extras);
		// Extras sends didPressButton to its own object, which holds BBExtrasButtonAction.
		Delegate(extras, extras, "didPressButton");
		// Language
		Add<BBChangeLanguageAction>(Button("FrenchButton", root, "Français")).language = BBLanguage.FRENCH;
		Add<BBChangeLanguageAction>(Button("EnglishButton", root, "English")).language = BBLanguage.ENGLISH;
		// Scene loads
		Add<BBSimpleSceneLoadAction>(ConfigButton("GalleryButton", root, "main menu gallery")).sceneToLoad = "Gallery";
		// Gallery loads by name through BBSimpleSceneLoadAction, achievements through
		// BBSceneLoadAction, and the cover by scene number 3.
		Add<BBSceneLoadAction>(ConfigButton("AchievementsButton", root, "main menu achievements")).sceneToLoad = "Achievements";
		Add<BBSimpleSceneLoadAction>(Button("CoverButton", root, "Book cover")).sceneToLoadNumber = 3;

		// Settings
		Settings(root);

		// Debug drawer and dice test
		GameObject debug = Obj("DebugPanel", root);
		BBShowDebugAction showDebug = Add<BBShowDebugAction>(Button("DebugButton", root, "Debug"));
		showDebug.clippingPanel = Add<UIPanel>(debug);
		// The debug panel's clip range starts 300 wide and 0 high, and openRange holds the
		// 200-high size it opens to.
		showDebug.clippingPanel.clipRange = new Vector4(0, 0, 300, 0);
		showDebug.openRange = new Vector4(0, 0, 300, 200);
		GameObject runTest = Button("RunDiceTestButton", debug, "Run dice test");
		// The dice test runs with a delay of half a second.
		Add<BBRunDiceTestAction>(runTest).delay = 0.5f;
		GameObject holder = Obj("DiceTestHolder", debug);
		Label("DiceTestNote", holder, "Dice test");
		Add<BBStopDiceTestAction>(Button("StopDiceTestButton", holder, "Stop dice test")).parentHolder = holder;
		// Opening the debug drawer activates both the run button and the holder of the stop
		// button.
		showDebug.objectsToActivate = new[] { runTest, holder };

		// Outside links and stored achievements
		GameObject web = Button("WebsiteButton", root, "Website");
		Add<BBLoadExternalURLAction>(web).url = "http://127.0.0.1/website";
		// The same button also logs an event with param website.
		BBLogEventAction log = Add<BBLogEventAction>(web);
		log.param = "website";
		Add<BBLoadGameCenterAchieves>(Button("RestoreAchievementsButton", root, "Restore achievements"));
	}

	/// The settings window (main menu and game page): font size and set, free choice, sounds.
	static void Settings(GameObject root)
	{
		GameObject settings = Obj("Settings", root);
		Add<BBSettingsWindow>(settings);
		Delegate(Button("SettingsButton", root, "Settings"), settings, "open");
		ConfigText("SettingsTitle", settings, "main menu settings", 200);
		UILabel sizeLabel = Label("FontSizeLabel", settings);
		// Step 1 makes the bigger button first, then -1 the smaller, and both report to one size
		// label.
		foreach (int step in new[] { 1, -1 })
		{
			BBFontSizeAdjustmentAction size = Add<BBFontSizeAdjustmentAction>(Button(step > 0 ? "FontBiggerButton" : "FontSmallerButton", settings, step > 0 ? "A+" : "A-"));
			size.fontAdjustmentStep = step;
			size.fontSizeLabel = sizeLabel;
		}
		UILabel styleLabel = Label("FontStyleLabel", settings);
		Add<BBUILabelContent>(styleLabel.gameObject);
		Add<BBFontStyleAdjustmentAction>(Button("FontStyleButton", settings, "Font")).fontStyleLabel = styleLabel;
		Add<BBFreeChoiceButtonAction>(Button("FreeChoiceButton", settings, "Free choice"));
		GameObject sounds = Button("SoundSettingsButton", settings, "Apply sound settings");
		// The sounds button both notifies BBSoundSettingsChanged and plays a sound.
		Notify(sounds, "BBSoundSettingsChanged");
		Add<BBPlaySoundAction>(sounds);
		Add<BBSoundEffect>(Sound("MenuChime", settings, "buttonClick").gameObject);
		GameObject slider = Button("VolumeSlider", settings);
		Add<UISlider>(slider);
		BBSliderWithValueLabel sliderLabel = Add<BBSliderWithValueLabel>(slider);
		sliderLabel.valueLabel = Label("VolumeLabel", settings);
		// The slider is marked hot.
		sliderLabel.hot = true;
		Add<BBCloseSettingsWindowAction>(Button("CloseSettingsButton", settings, "Close"));
	}

	// ---------------------------------------------------------------- scene 3: book cover

	public static void BuildBookCover()
	{
		GameObject root = Begin("BookCover");
		ConfigText("CoverTitle", root, "book title", 600);
		BBLoadBookAction start = Add<BBLoadBookAction>(Button("StartBookButton", root, "Begin"));
		start.sceneToLoad = "GamePage"; start.bookPrefixKey = "gamebookPrefix"; start.isGameBook = true; start.resetCharacter = true;
		GameObject cover = Obj("CoverArt", root);
		Sprite("CoverSprite", cover, "cover");
		Camera coverCamera = Add<Camera>(Obj("CoverCamera", root));
		// This camera is set to perspective; BBCardFlip on it flips the cover art object.
		coverCamera.orthographic = false;
		Add<BBCardFlip>(coverCamera.gameObject).panelToFlip = cover;
		GalleryCover(root);
		BigImage(root);
		Back(root);
	}

	static void GalleryCover(GameObject root)
	{
		GameObject altCover = Button("AltCoverButton", root, "Alternative cover");
		BBGalleryCoverButton coverButton = Add<BBGalleryCoverButton>(altCover);
		// The alternative cover's sprite starts hidden, and the button is tied to achievement
		// FoundLight with an English and a French texture.
		coverButton.mySprite = Sprite("AltCoverSprite", altCover);
		coverButton.mySprite.gameObject.SetActive(false);
		coverButton.achievementID = "FoundLight";
		coverButton.forceBigTexture = Resources.Load<Texture>("Images/altCover");
		coverButton.forceBigTexture_fr = Resources.Load<Texture>("Images/altCover_fr");
	}

	/// "bigImage": the full-screen viewer; a touch on the shown image closes it. On the game page it
	/// rides in front of the page camera, so it covers the page's own touch targets.
	static void BigImage(GameObject parent, Camera camera = null)
	{
		// Without a camera, the viewer sits on the interface plane at z -60; with one, it sits 40
		// units in front of that camera.
		Vector3 world = camera == null ? new Vector3(0, UIY, -60) : camera.transform.position + new Vector3(0, 0, 40);
		BBBigImage big = Add<BBBigImage>(At(Obj("bigImage", parent), world));
		big.blackFlag = Obj("BlackFlag", big.gameObject);
		Add<Renderer>(big.blackFlag);
		// The canvas is a Button at the viewer's own point, so it takes no cell. Its collider is
		// then shrunk to one unit, and on the game page it raycasts from the page camera instead
		// of the UI camera.
		big.imageCanvas = Button("BigImageCanvas", big.gameObject, null, -60, world);
		big.imageCanvas.GetComponent<BoxCollider>().size = Vector3.one;
		if (camera != null) big.imageCanvas.GetComponent<BBStandaloneButton>().raycastCamera = camera;
		Add<Renderer>(big.imageCanvas);
		Delegate(big.imageCanvas, big.gameObject, "doCloseImage");
	}

	// ---------------------------------------------------------------- scenes 4 and 5: extras

	public static void BuildGallery()
	{
		GameObject root = Begin("Gallery");
		Add<BBArtGalleryViewController>(root);
		// n numbers the buttons across all achievements, two per image achievement, colour then
		// not. Three achievements give GalleryImage1 to GalleryImage6.
		int n = 1;
		// Reads the image achievements at build time, through BBAchievementController.instance.
		foreach (BBAchievement achievement in BBAchievementController.instance.imageAchievementList())
		{
			foreach (bool color in new[] { true, false })
			{
				GameObject g = Button("GalleryImage" + n++, root);
				BBBotZArtGalleryButton button = Add<BBBotZArtGalleryButton>(g);
				button.achievementID = achievement.gameID;
				button.isColor = color;
				button.mySprite = Sprite("Thumbnail", g);
				button.label = Label(g.name + "Label", g);
				Add<BBGalleryItem>(g).imageName = achievement.imageRequired;
			}
		}
		GalleryCover(root);
		BigImage(root);

		// A title picture shown over the gallery on arrival; a touch fades it away.
		GameObject splash = Button("FullScreenImage", root, null, -70, new Vector3(0, UIY, -70));
		// Given a point, the splash takes no cell; at z -70 with a full-screen collider it sits in
		// front of every gallery button.
		splash.GetComponent<BoxCollider>().size = new Vector3(Screen.width, Screen.height, 1);
		BBFullScreenImage full = Add<BBFullScreenImage>(splash);
		full.blackBackdrop = Add<BBFader>(Obj("Backdrop", splash));
		full.imageFader = Add<BBFader>(Obj("ImageFade", splash));
		GameObject picture = Obj("GalleryTitleImage", splash);
		// The picture's own collider is added but disabled.
		Add<BoxCollider>(picture).enabled = false;
		full.image = Add<BBInlineImage>(picture);
		full.image.imageRenderer = Add<Renderer>(Obj("Quad", picture));
		full.imageName = "galleryTitle";
		full.showOnStart = true;
		Back(root);
	}

	public static void BuildAchievements()
	{
		GameObject root = Begin("Achievements");
		Add<BBAchievementViewController>(root);
		// Twelve achievement buttons take cells 0 to 11, each with a hidden icon and a label.
		for (int i = 1; i <= 12; i++)
		{
			GameObject g = Button("AchievementButton" + i, root);
			BBAchievementButton button = Add<BBAchievementButton>(g);
			button.mySprite = Sprite("Icon", g);
			button.mySprite.gameObject.SetActive(false);
			button.myLabel = Label(g.name + "Label", g);
		}
		// Back takes the next cell, 12.
		Back(root);
	}
}
