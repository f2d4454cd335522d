// The main menu, then reading a section and following its links, each played through the example
// as a player types it.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Played;

/// <summary>
/// Each test starts with Boot, which resets the engine and points it at a new data folder, so
/// nothing carries over between tests except where a test calls Boot(data) itself. Tests run one at
/// a time because the assembly turns off xUnit's parallel runs.
/// </summary>
public class MenuAndReadingTests
{
	/// From the main menu through the first section to the hall (section 2).
	static readonly string[] toHall = { "tap NewGameButton", "swipe left", "swipe left", "swipe left", "link 1" };

	/// The quantity of an item in the autosaved character.
	int Saved(string gameID)
	{
		// The autosave is read again on every call, so the result reflects whatever the engine
		// last wrote after the latest command. A missing file makes File.ReadAllText throw, and a
		// save without an "inventory" table makes the indexer below throw.
		Hashtable save = (Hashtable)BBJSONParser.JsonDecode(File.ReadAllText(Path.Combine(data, "savegames_BBAutosaveBookmarkNameKey")));
		// An item with no entry comes back as null through the cast with "as", so Saved reports 0
		// for it instead of failing.
		Hashtable item = ((Hashtable)save["inventory"])[gameID] as Hashtable;
		return item == null ? 0 : BBSystemHelper.intFromHashObject(item["quantity"]);
	}

	/// The page's lines as show prints them.
	static string Lines(string shown) => string.Join("\n", shown.Split('\n').Where(line => line.StartsWith("  |")));

	[Fact]
	public void NewGameOpensTheBookAtSectionOne()
	{
		Boot();
		string page = Run("tap NewGameButton", "show");
		Assert.Contains("scene: GamePage", page);
		// The trailing newline keeps this match exact: "SectionNumber: 1\n" cannot match the start
		// of "SectionNumber: 10".
		Assert.Contains("SectionNumber: 1\n", page);
		Assert.Contains("  | You wake in a glass tank that smells of salt and copper.", page);
	}

	[Fact]
	public void ContinueGoesWhereThePlayerStands()
	{
		Boot();
		// On a fresh folder there is nothing to continue, so Continue lands on the cover.
		// BackButton then returns to the menu before the walk to the hall.
		Assert.Contains("scene: BookCover", Run("tap ContinueButton", "show"));
		Run("tap BackButton");
		Run(toHall);
		// Quitting and then booting on the same folder restarts the engine over the files the
		// first run wrote, so Continue resumes from that autosave at section 2.
		EngineHost.Quit();
		Boot(data);
		Assert.Contains("SectionNumber: 2\n", Run("tap ContinueButton", "show"));
		// Dead without bookmarks: the cover.
		Assert.Contains("scene: mainMenu", Run("swipe left", "link 3", "link 1", "show"));
		Assert.Contains("scene: BookCover", Run("tap ContinueButton", "show"));
		// Dead with a bookmark: the popup, whose first button goes back to the bookmark.
		Run("tap BackButton");
		Run(toHall);
		// The first popup only dismisses the "Bookmark placed." note, as BookmarkSaveAndRestart
		// shows. The swipe and links 3 and 1 then take the same deadly path as before, but this
		// time a bookmark exists.
		Run("tap BookmarkButton", "popup 1", "swipe left", "link 3", "link 1");
		string popup = Run("tap ContinueButton", "show");
		Assert.Contains("popup: You have died. Return to your last bookmark?", popup);
		Assert.Contains("popup 2: Restart", popup);
		// Popup 1 is the return-to-bookmark answer; popup 2 would restart.
		string page = Run("popup 1", "show");
		Assert.Contains("scene: GamePage", page);
		Assert.Contains("SectionNumber: 2\n", page);
	}

	[Fact]
	public void RulesCreditsAndExtrasOpenTheirBooksAndScenes()
	{
		Boot();
		Assert.Contains("  | How to play", Run("tap RulesButton", "show"));
		Assert.Contains("  | Thank you for reading.", Run("tap MenuButton", "tap CreditsButton", "show"));
		// The extras popup numbers its choices: 1 rules, 2 gallery, 3 achievements and 4 lore, as
		// the asserts below trace one by one.
		string extras = Run("tap MenuButton", "tap ExtrasButton", "show");
		Assert.Contains("popup: Extras", extras);
		Assert.Contains("popup 4: Lore", extras);
		Assert.Contains("  | The Clone Works", Run("popup 4", "show"));
		Assert.Contains("  | How to play", Run("tap MenuButton", "tap ExtrasButton", "popup 1", "show"));
		Assert.Contains("scene: Gallery", Run("tap MenuButton", "tap ExtrasButton", "popup 2", "show"));
		// The gallery is left by BackButton rather than MenuButton before the extras popup is
		// opened again.
		Assert.Contains("scene: Achievements", Run("tap BackButton", "tap ExtrasButton", "popup 3", "show"));
	}

	[Fact]
	public void LanguageSwitchesMenuAndBook()
	{
		Boot();
		// The language switch redraws the menu at once; the book opened next also uses the French
		// text.
		string menu = Run("tap FrenchButton", "show");
		Assert.Contains("NewGameButton \"Nouvelle partie\"", menu);
		Assert.Contains("SettingsTitle: Réglages", menu);
		Assert.Contains("  | La Salle des Portes", Run("tap NewGameButton", "show"));
		Assert.Contains("NewGameButton \"New Game\"", Run("tap MenuButton", "tap EnglishButton", "show"));
	}

	[Fact]
	public void SceneLoadsByNameAndNumber()
	{
		Boot();
		Assert.Contains("scene: Gallery", Run("tap GalleryButton", "show"));
		Assert.Contains("scene: mainMenu", Run("tap BackButton", "show"));
		Assert.Contains("scene: Achievements", Run("tap AchievementsButton", "show"));
		Assert.Contains("scene: BookCover", Run("tap BackButton", "tap CoverButton", "show"));
		// From the game page, MenuButton leads back to the main menu scene.
		Assert.Contains("scene: mainMenu", Run("tap BackButton", "tap NewGameButton", "tap MenuButton", "show"));
	}

	[Fact]
	public void SettingsAdjustTheReadingAndClose()
	{
		Boot();
		// DebugButton toggles: the first tap shows the dice test button and the second tap hides
		// it again.
		Assert.Contains("RunDiceTestButton", Run("tap DebugButton", "show"));
		Assert.DoesNotContain("RunDiceTestButton", Run("tap DebugButton", "show"));
		Run(toHall);
		// Before free choice is on, the hall's link 3 does not lead to a page offering the vault.
		Assert.DoesNotContain("Enter the vault", Run("link 3", "show"));
		// Free choice: a popup the first time, then the section is read in full.
		Assert.Contains("popup: Free choice", Run("tap FreeChoiceButton", "show"));
		string page = Run("popup 1", "show");
		Assert.Contains("  | Enter the vault [", page);
		Assert.DoesNotContain("popup:", Run("tap FreeChoiceButton", "show"));
		// Font size: one step up lays the page out again; the largest size holds.
		string bigger = Run("tap FontBiggerButton", "show");
		// Each tap steps the size by one; the page text is then laid out again, so the "  |" lines
		// differ from the earlier page.
		Assert.Contains("FontSizeLabel: 21", bigger);
		Assert.NotEqual(Lines(page), Lines(bigger));
		// The preference is set to 32 first, and tapping bigger still shows 32, so 32 is the upper
		// bound.
		Assert.Contains("FontSizeLabel: 32", Run("pref BBFontSize 32.0", "tap FontBiggerButton", "show"));
		Assert.Contains("FontStyleLabel: Sans", Run("tap FontStyleButton", "show"));
		// Only the presence of the volume label is checked; the value it shows after the drag is
		// not asserted.
		Assert.Contains("VolumeLabel: ", Run("drag VolumeSlider 30 0", "show"));
		string closed = Run("tap CloseSettingsButton", "show");
		// Closing settings removes both the labels and the buttons; SettingsButton brings them
		// back.
		Assert.DoesNotContain("FontSizeLabel", closed);
		Assert.DoesNotContain("FontBiggerButton", closed);
		Assert.Contains("FontBiggerButton", Run("tap SettingsButton", "show"));
	}

	[Fact]
	public void DiceTestRollsUntilStopped()
	{
		Boot();
		// Waiting three seconds lets the test roll; after Stop and another wait, no dice line is
		// left and the stop button is gone.
		Assert.Contains("dice: ", Run("tap DebugButton", "tap RunDiceTestButton", "wait 3", "show"));
		string stopped = Run("tap StopDiceTestButton", "wait 3", "show");
		Assert.DoesNotContain("dice: ", stopped);
		Assert.DoesNotContain("StopDiceTestButton", stopped);
	}

	[Fact]
	public void WebsiteOpensItsUrlAndLogsAnEvent()
	{
		Boot();
		// Opening links and metric events print to standard output, which Run captures, so this
		// test needs no "show".
		string output = Run("tap WebsiteButton");
		Assert.Contains("open url: http://127.0.0.1/website", output);
		Assert.Contains("metric event: button_metric (website)", output);
	}

	[Fact]
	public void StoredAchievementsAreRestored()
	{
		Boot();
		// The preference holds the stored achievement IDs before the restore, so the wall shows
		// them as gained. The restore also records MuralSeen in the allItemsWithCounts file.
		string wall = Run("pref BBGameCenterAchievementsGained HOH_3,HOH_8", "tap RestoreAchievementsButton", "tap AchievementsButton", "show");
		Assert.Contains("AchievementButton3 \"(ach_lucky)\"", wall);
		Assert.Contains("AchievementButton1 \"Light Bringer\"", wall);
		Assert.Contains("MuralSeen", File.ReadAllText(Path.Combine(data, "allItemsWithCounts")));
	}

	[Fact]
	public void SectionIsLaidOutInPages()
	{
		Boot();
		string first = Run("tap NewGameButton", "show");
		Assert.Contains("page 1 / 4", first);
		// Printed page lines carry a "  | " prefix; an empty layout line prints as "  | " followed
		// by a newline.
		Assert.Contains("  | The Hall of Doors\n  | \n  | Act One: the waking\n", first);
		Assert.Contains("ActLabel: Act 1", first);
		Assert.Contains("SceneLabel: Scene 1", first);
		string second = Run("swipe left", "show");
		// A word too long for the line is split with a hyphen: "extra-" ends one line and
		// "ordinarily" begins the next.
		Assert.Contains("  | your wits, your charm, your luck, your patience with extra-\n  | ordinarily long corridors", second);
		Assert.Contains("  | [image hall_col]\n", second);
		Assert.Contains("TitleHeader: The Hall of Doors", second);
		Assert.Contains("  | Open the door to the Hall of Doors [1]", Run("swipe left", "swipe left", "show"));
		// Landscape: two columns a spread.
		Boot(null, 1024, 768);
		string spread = Run("tap NewGameButton", "show");
		Assert.Contains("page 1 / 4", spread);
		Assert.Contains("  (right page)\n  | The room is round and white.", spread);
	}

	[Fact]
	public void SwipesTurnPages()
	{
		Boot();
		Run("tap NewGameButton");
		string second = Run("swipe left", "show");
		Assert.Contains("page 2 / 4", second);
		Assert.Contains("  | the hall of doors.", second);
		Assert.Contains("page 1 / 4", Run("swipe right", "show"));
		// The swipe right has returned to page 1, so four swipes left go 1→2→3→4 and then stay at
		// 4: swiping past the last page holds.
		Assert.Contains("page 4 / 4", Run("swipe left", "swipe left", "swipe left", "swipe left", "show"));
	}

	[Fact]
	public void LinksChangeTheSectionAndTheCharacter()
	{
		Boot();
		// The output of the walk is joined with the "show" output; the match only needs the shown
		// section number.
		Assert.Contains("SectionNumber: 2\n", Run(toHall) + Run("show"));
		string storeroom = Run("link 1", "show");
		Assert.Contains("SectionNumber: 10\n", storeroom);
		Assert.Contains("  | By the light of your lantern", storeroom);
		// Quantities come from the autosave. The storeroom gives 3 gold and 1 rope. Following link
		// 1 to section 11 leaves 1 gold and 0 rope and adds the lantern. The two link 2 steps lose
		// the lantern, and section 15 gives it back.
		Assert.Equal(3, Saved("Gold"));
		Assert.Equal(1, Saved("Rope"));
		Assert.Contains("SectionNumber: 11\n", Run("link 1", "show"));
		Assert.Equal(1, Saved("Gold"));
		Assert.Equal(0, Saved("Rope"));
		Assert.Equal(1, Saved("Lantern"));
		Run("link 2", "link 2");
		Assert.Equal(0, Saved("Lantern"));
		Assert.Contains("SectionNumber: 15\n", Run("link 1", "show"));
		Assert.Equal(1, Saved("Lantern"));
	}

	[Fact]
	public void SpecialLinksStoreDifficultyAndOpenLinks()
	{
		Boot();
		Run(toHall);
		Run("link 10");
		Run("link 2", "link 1", "link 2", "link 10");
		// The difficulty chosen through the special links is stored straight in PlayerPrefs rather
		// than in the character save.
		Assert.Equal("DifficultyLevelBookworm", PlayerPrefs.GetString("BBCharacterCreateDifficulty"));
		Run("link 4", "swipe left", "link 1");
		// Each of these links prints its "open url" line to standard output, so the Run result is
		// matched directly.
		Assert.Contains("open url: http://127.0.0.1/review", Run("link 1"));
		Assert.Contains("open url: http://127.0.0.1/more-books", Run("link 2"));
		Assert.Contains("open url: http://127.0.0.1/problem-report", Run("link 3"));
	}

	[Fact]
	public void TheEndGoesToTheMenuOrTheActPopup()
	{
		Boot();
		// Sound effects are on, so the ending sound shows among the sounds listed by "show".
		Run("pref BBSoundEffectsOn 1");
		Run(toHall);
		Run("show");
		string end = Run("swipe left", "link 3", "link 1", "show");
		Assert.Contains("scene: mainMenu", end);
		Assert.Contains("theEnd", end);
		Run(toHall);
		// This path dies later in the book, so the death popup offers the beginning of the act;
		// popup 2 goes to the main menu.
		string act = Run("swipe left", "link 2", "link 1", "link 1", "show");
		Assert.Contains("popup: You have died.", act);
		Assert.Contains("popup 1: Beginning of act", act);
		Assert.Contains("scene: mainMenu", Run("popup 2", "show"));
	}
}
