// Rolls, battles, saves, the inventory, items, achievements, the gallery, sound and the small
// parts, each played through the example as a player types it.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static Played;

/// <summary>
/// Hall, Fight, Number and InHand build on Played's Boot and Run. Every test reboots, so the tests
/// only share the static data folder of the latest Boot.
/// </summary>
public class PlayTests
{
	/// A new game, through the first section to the hall (section 2).
	void Hall(int width = 768, int height = 1024, string platform = null)
	{
		// The command list matches toHall in MenuAndReadingTests: a new game, three page turns and
		// the first link, which leads to section 2.
		Boot(null, width, height, platform);
		Run("tap NewGameButton", "swipe left", "swipe left", "swipe left", "link 1");
	}

	/// <summary>
	/// Only the first match counts. When nothing matches, Groups[1].Value is empty and int.Parse
	/// throws a FormatException.
	/// </summary>
	static int Number(string text, string pattern) => int.Parse(Regex.Match(text, pattern).Groups[1].Value);

	/// Taps whichever of the spinners is ready until the battle's done button shows; then taps it.
	static string Fight(params string[] spinners)
	{
		// The loop stops early once the done button exists, or after 40 rounds of four-second
		// waits. If it never shows, the NotNull assert below fails. With no spinners given, as in
		// the battle of wits, each round only waits.
		for (int round = 0; round < 40 && Player.Find("DoneButton") == null; round++)
		{
			string shown = Run("show");
			// Readiness is judged from the single "show" taken at the start of the round, so a
			// spinner that becomes ready after that waits for the next round.
			foreach (string spinner in spinners.Where(s => shown.Contains(s + ": ready to spin"))) Run("tap " + spinner);
			Run("wait 4");
		}
		string result = Run("show");
		Assert.NotNull(Player.Find("DoneButton"));
		// The result joins the battle screen seen before the done button with the page after it,
		// so callers can assert on the outcome text and on what follows.
		return result + Run("tap DoneButton", "show");
	}

	[Fact]
	public void DiceRollShowsItsTotalAndBranch()
	{
		Hall();
		string page = Run("link 3", "link 1", "show");
		int total = Number(page, "popup: You rolled (\\d+) against 10\\.");
		// Skip(1) drops group 0, the whole match, and leaves the three single-digit dice. For
		// "dice: 4 5 2" they add up to 11, which must equal the total in the popup.
		Assert.Equal(total, Regex.Match(page, "dice: (\\d) (\\d) (\\d)\n").Groups.Cast<Group>().Skip(1).Sum(g => int.Parse(g.Value)));
		// The branch is chosen the same way here: a total of 10 or more opens the door.
		Assert.Contains(total >= 10 ? "The door swings open" : "The door stays shut", page);
		Assert.Contains("link 1: Roll the dice (RollLink) [done]", page);
		Assert.DoesNotContain("popup:", Run("popup 1", "show"));
	}

	[Fact]
	public void AFightAndAMiniGameOfTheArena()
	{
		Hall();
		// The armory gives a second weapon (a popup tells of the weapon change), charges and a grenade.
		string page = Run("link 7", "link 2", "link 9", "link 1", "show");
		Assert.Contains("popup: You can change weapons in the inventory before a fight.", page);
		Assert.Contains("PlayerNote: Weapon: Pulse rifle", page);
		// Popup 1 dismisses the weapon note. The grenade then takes the rat to 5 health before the
		// fight starts.
		Assert.Contains("EnemyHealthLabel: 5", Run("popup 1", "tap GrenadeButton", "show"));
		Assert.Contains("The rat flees into a drain.", Fight("PlayerRandom", "EnemyRandom"));
		// The drone fight, the way on to the battle of wits, spends the rifle's last charge.
		page = Run("link 2", "link 1") + Fight("PlayerRandom", "EnemyRandom");
		Assert.Contains("The drone crashes into the sand.", page);
		Assert.Contains("popup: Your Pulse rifle has no charges left.", page);

		// Random1 to Random3 are tapped by hand, and Fight is then called with no spinners, so it
		// only waits for the done button.
		page = Run("popup 1", "link 2", "link 1", "tap Random1", "tap Random2", "tap Random3") + Fight();
		// The chess master loses only when the outcome label shows a high roll; otherwise he wins.
		Assert.Contains(Regex.IsMatch(page, "\nOutcomeLabel: High roll: \\d >") ? "The chess master tips over his king." : "The chess master smiles", page);
	}

	[Fact]
	public void LuckStatModSkillAndDifficultyRolls()
	{
		Hall();
		// Quick dice is set before link 4, so every roll in the loop resolves with a popup the
		// loop can read.
		Run("pref BBQuickdiceOn 1", "link 4");
		// The first three entries are links of one section. The entry for link 3 with empty texts
		// only moves on, and the last three entries are links of the section that follows.
		foreach ((string link, bool under, string win, string lose) in new[] {
			("link 1", true, "A coin falls", "A drop of cold water"), ("link 2", true, "The puzzle box opens.", "stays closed"),
			("link 3", false, "", ""),
			("link 1", false, "The gate screeches open.", "The gate does not move."), ("link 2", true, "From the top of the wall", "You land in a heap"),
			("link 3", false, "You cross the swaying bridge.", "You retreat from the swaying bridge.") })
		{
			string page = Run(link, "show");
			if (win.Length == 0) continue;
			// The total may be negative, hence "-?". Under means a roll-under check: a total of 8
			// against a target of 7 counts as a loss when under is true, but as a win for a
			// roll-over check.
			Match roll = Regex.Match(page, "popup: You rolled (-?\\d+) against (\\d+)\\.");
			int total = int.Parse(roll.Groups[1].Value), target = int.Parse(roll.Groups[2].Value);
			Assert.Contains((under ? total <= target : total >= target) ? win : lose, page);
			Run("popup 1");
		}
		// The three rolls made in the second section each leave their link marked "[done]".
		Assert.Equal(3, Regex.Matches(Run("show"), "\\[done\\]").Count);
	}

	[Fact]
	public void TradeItemRiddleAndInputLinks()
	{
		Hall();
		// Three gold from the storeroom pay for the trade.
		string page = Run("link 1", "link 2", "link 5", "link 1", "show");
		Assert.Contains("popup: Two gold coins for a stim patch?", page);
		Assert.Contains("The merchant hands you a stim patch.", Run("popup 1", "show"));
		Assert.Contains("popup: Unlock the chest with your iron key?", Run("link 2", "show"));
		Assert.Contains("Look inside the chest", Run("popup 1", "show"));
		// This chain of links and popup answers passes the riddle and enters the name Bram that
		// the register shows later.
		page = Run("link 4", "link 6", "link 1", "popup 1", "link 2", "popup 2", "show");
		Assert.Contains("The sphinx nods and steps aside.", page);
		Assert.Contains("The scribe writes: Bram.", page);
		Assert.Contains("The register reads: \"Bram\", clone number seven.", Run("link 3", "show"));
	}

	[Fact]
	public void GoBackReturnsToThePreviousStep()
	{
		Hall();
		Assert.Contains("popup: Go back one step?", Run("link 1", "tap GoBackButton", "show"));
		string page = Run("popup 1", "show");
		Assert.Contains("SectionNumber: 2\n", page);
		// After going back, section 2 again offers the storeroom link to section 10.
		Assert.Contains("link 1: The Storeroom -> 10", page);
	}

	[Fact]
	public void BookmarkSaveAndRestart()
	{
		// The two bookmarks of section 1 are there before any save, and each is spent once.
		Boot();
		Run("tap NewGameButton");
		foreach (string note in new[] { "Bookmark placed.", "Bookmark placed.", "You have no bookmarks left." })
			Assert.Contains("popup: " + note, Run("tap BookmarkButton", "show", "popup 1"));
		// Hall reboots on a new folder, so the bookmark count starts over.
		Hall();
		Assert.Contains("popup: Bookmark placed.", Run("tap BookmarkButton", "show"));
		// The bookmark's save file is named after the act and scene of the section.
		Assert.True(File.Exists(Path.Combine(data, "savegames_Act 1 Scene 2")));
		// A weapon change is kept by the save button (following a link would save it too).
		Run("popup 1", "link 7", "tap InventoryButton", "tap WeaponButton#3", "tap CloseInventoryButton");
		// Following link 7 autosaves the armory state, so the change made in the inventory is not
		// yet in the autosave; only SaveButton writes it.
		Assert.Equal("\"PulseRifle\"", InHand());
		Run("tap SaveButton");
		Assert.Equal("\"Blaster\"", InHand());
		Assert.Contains("popup: Restart the book?", Run("tap RestartButton", "show"));
		Assert.Contains("scene: BookCover", Run("popup 1", "show"));
	}

	/// The weapon in hand in the autosaved character (its name is the weapon's gameID).
	string InHand() => Regex.Match(File.ReadAllText(Path.Combine(data, "savegames_BBAutosaveBookmarkNameKey")),
		"\"currentlyequippeditem\":\\{[^}]*\"name\":(\"\\w+\")").Groups[1].Value;

	[Fact]
	public void InventoryListsAndEquipsWeapons()
	{
		Hall();
		Assert.Contains("ItemList: No items", Run("tap InventoryButton", "show"));
		// Each opening shows the current values: the armory's items on the second.
		string page = Run("tap CloseInventoryButton", "link 7", "tap InventoryButton", "show");
		Assert.NotNull(Player.Find("InventoryPortrait"));
		Assert.Contains("InHandList: Pulse rifle 2D6+2 (charges: 2)", page);
		Assert.Contains("ItemList: Blaster cells:3/6 / Grenade", page);
		Assert.Contains("Skill: 7/12", page);
		Assert.Contains("WeaponButton(Clone)#3 \"Blaster 2D6+3\"", page);
		// Tapping the third weapon button moves the Blaster into the hand.
		Assert.Contains("InHandList: Blaster 2D6+3", Run("tap WeaponButton#3", "show"));
		Assert.Contains("SheetStats: Health x12", Run("tap CloseInventoryButton", "tap SheetButton", "show"));

		// The landscape reboot makes the inventory use its landscape layout.
		Hall(1024, 768);
		Run("tap InventoryButton");
		Assert.NotNull(Player.Find("InventoryLandscape"));
	}

	[Fact]
	public void ItemsHealAndTakeAStepBack()
	{
		Hall();
		Assert.Contains("HealthOfMax: 7/12", Run("link 7", "link 1", "tap InventoryButton", "show"));
		// This item raises health from 7 to 11. The medipack then stops at the maximum of 12.
		Assert.Contains("HealthOfMax: 11/12", Run("tap UseItemButton#3", "show"));
		// Close to full health the medipack asks first.
		Assert.Contains("HealthOfMax: 12/12", Run("tap SpecialItemButton", "popup 1", "show"));
		Assert.Contains("popup: Your health is now 17.", Run("tap HealButton", "popup 1", "show"));
		// The time byte takes the player back to the armory.
		Assert.Contains("popup: Go back one step?", Run("popup 1", "tap SpecialItemButton#2", "show"));
		Assert.Contains("SectionNumber: 40\n", Run("popup 1", "show"));
	}

	[Fact]
	public void PsychicVisionForeseesAndReturns()
	{
		Hall();
		Assert.Contains("popup: Use your psychic power?", Run("link 8", "tap InventoryButton", "tap SpecialItemButton", "show"));
		string page = Run("popup 1", "tap CloseInventoryButton", "show");
		// The vision is shown by a screen effect on the page camera, and its links lead ahead of
		// the current section.
		Assert.Contains("screen effect on: PageCamera", page);
		Assert.Contains("link 4: Take the right path -> 46", page);
		// The link to section -1234 ends the vision. Taking it returns to section 44, turns the
		// effect off and leaves health unchanged.
		Assert.Contains("link 3: End the vision -> -1234", Run("link 4", "show"));
		page = Run("link 3", "tap SheetButton", "show");
		Assert.Contains("SectionNumber: 44\n", page);
		Assert.DoesNotContain("screen effect on", page);
		Assert.DoesNotContain("link 3", page);
		Assert.Contains("SheetStats: Health x12", page);
	}

	[Fact]
	public void DeathAfterActTwoOffersTheBeginningOfTheAct()
	{
		Hall();
		string page = Run("swipe left", "link 2", "link 1", "link 2", "link 1", "show");
		Assert.Contains("popup: You have died.", page);
		Assert.Contains("popup 1: Beginning of act", page);
		// The save for the start of act 3 already exists at the moment of death, and popup 1
		// restores it at section 92.
		Assert.True(File.Exists(Path.Combine(data, "savegames_CloneActSavePointForDeadCharactersact3")));
		page = Run("popup 1", "show");
		Assert.Contains("SectionNumber: 92\n", page);
		Assert.Contains("ActLabel: Act 3", page);
		Assert.Contains("link 2: Press on to Act Four -> 93", page);
	}

	[Fact]
	public void AchievementsAreGainedAndListed()
	{
		Hall();
		// The storeroom's lantern gains the achievement on arrival, and the hall visit is recorded
		// in the allItemsWithCounts file.
		Assert.Contains("AchievementText: Achievement: Light Bringer: found the lantern", Run("link 1", "show"));
		Assert.Contains("HallSeen", File.ReadAllText(Path.Combine(data, "allItemsWithCounts")));
		string page = Run("tap MenuButton", "tap AchievementsButton", "show");
		Assert.Contains("AchievementButton1 \"(ach_light)\"", page);
		Assert.Contains("AchievementButton2 \"Classic Victor\"", page);
	}

	[Fact]
	public void GalleryAndBigImages()
	{
		Hall();
		Assert.Contains("big image: mural_col", Run("link 11", "tap InlineImage0", "show"));
		// Tapping the big image canvas closes the image. The links and MenuButton then bring the
		// player back to the menu.
		Assert.DoesNotContain("big image", Run("tap BigImageCanvas", "link 1", "link 1", "tap MenuButton", "show"));
		Assert.Contains("full screen picture: galleryTitle", Run("tap GalleryButton", "show"));
		// The gallery first shows a full-screen title picture, and a tap on it reveals the
		// thumbnails.
		string page = Run("tap FullScreenImage", "show");
		Assert.DoesNotContain("full screen picture", page);
		Assert.Contains("GalleryImage2 \"(mural_thumb)\"", page);
		Assert.Contains("big image: hall_col", Run("tap GalleryImage3", "show"));
		Assert.Contains("big image: altCover", Run("tap BigImageCanvas", "tap AltCoverButton", "show"));
	}

	[Fact]
	public void SoundsFollowTheSettings()
	{
		Boot();
		// With neither sound preference set, opening sound settings plays nothing. Once both are
		// set, background music starts, and the next tap is heard as a button click.
		Assert.DoesNotContain("sounds playing", Run("tap SoundSettingsButton", "show"));
		Assert.Contains("sounds playing: backgroundMusic", Run("pref BBSoundEffectsOn 1", "pref BBMusicOn 1", "tap SoundSettingsButton", "show"));
		Assert.Contains("sounds heard: buttonClick", Run("tap SoundSettingsButton", "show"));
		Run("tap NewGameButton", "show");
		Assert.Contains("sounds heard: pageFlip", Run("swipe left", "show"));
		// The "show" between the two links belongs to the same Run, so the fight sounds and battle
		// music are all in one output.
		string page = Run("swipe left", "swipe left", "link 1", "link 9", "show", "link 1", "show");
		Assert.Contains("sounds heard: fight, battleMusic", page);
		Assert.Contains("sounds playing: battleMusic", page);
	}

	[Fact]
	public void NarrationPlaysPausesAndResumes()
	{
		Boot();
		Assert.Contains("narration playing: Act1_1", Run("pref BBVoiceOverEnabled 1", "tap NewGameButton", "show"));
		// The first pause stops the narration. The second resumes it, which shows the narration as
		// heard again.
		Assert.DoesNotContain("Act1_1", Run("tap PauseVoiceButton", "show"));
		Assert.Contains("sounds heard: Act1_1", Run("tap PauseVoiceButton", "show"));
		Assert.Contains("sounds heard: Act1_2", Run("popup 1", "swipe left", "swipe left", "swipe left", "link 1", "show"));
		// A reflow of the same section goes on with its narration.
		Assert.DoesNotContain("sounds heard", Run("tap SettingsButton", "tap FontBiggerButton", "show"));
	}

	[Fact]
	public void TweetAndItsButton()
	{
		// The platform option makes this an iPhone run. On the first page, tapping the tweet
		// button brings no popup.
		Hall(platform: "iphone");
		Assert.DoesNotContain("popup:", Run("tap TweetButton", "show"));
		Transform tweet = Player.Find("TweetButton").transform;
		float y = tweet.localPosition.y;
		Assert.Contains("popup: Tweeting is not available here.", Run("swipe left", "link 1", "tap TweetButton", "show"));
		// After the next section the button sits 60 units higher, checked to one decimal place;
		// HideButtonsButton puts it back where it was.
		Assert.Equal(y + 60, tweet.localPosition.y, 1);
		Run("popup 1", "tap HideButtonsButton");
		Assert.Equal(y, tweet.localPosition.y, 1);
	}

	[Fact]
	public void SaveOnPauseAndQuit()
	{
		// A weapon change is saved by nothing else.
		Hall();
		// The pause command alone must save the weapon change, since the reboot on the same folder
		// follows with no quit.
		Run("link 7", "tap InventoryButton", "tap WeaponButton#3", "pause");
		Boot(data);
		Assert.Contains("InHandList: Blaster", Run("tap ContinueButton", "tap InventoryButton", "show"));
		Run("tap WeaponButton");
		// The quit command goes through Player.Run with its own reader and a discarded writer;
		// what it saves restores the basic weapon after the next boot.
		Player.Run(new StringReader("quit\n"), new StringWriter());
		Boot(data);
		Assert.Contains("InHandList: Basic plasmaster", Run("tap ContinueButton", "tap InventoryButton", "show"));
	}

	[Fact]
	public void SmallParts()
	{
		Boot();
		// BBMoveOnPress: the new game button sinks while the mouse is held on it.
		Transform newGame = Player.Find("NewGameButton").transform;
		float y = newGame.localPosition.y;
		// A plain check after the hold would miss the sinking. The added Lowest component records
		// the lowest height seen in any frame, which must be 4 below the start.
		Lowest lowest = newGame.gameObject.AddComponent<Lowest>();
		Run("hold NewGameButton 0.5");
		Assert.Equal(y - 4, lowest.y, 1);
		// BBCombatSheetSlider: the character sheet slides in and away.
		Assert.Contains("SheetStats:", Run("wait 1", "tap SheetButton", "show"));
		Assert.DoesNotContain("SheetStats:", Run("tap SheetCloseButton", "show"));
		// BBNonGamebookDetector: a rules book has no bookmark or inventory button.
		string page = Run("tap MenuButton", "tap RulesButton", "show");
		Assert.DoesNotContain("BookmarkButton", page);
		Assert.DoesNotContain("InventoryButton", page);
		// BBTestAction logs touches; BBCardFlip puts the cover camera in front of the cover.
		string log = Run("tap MenuButton", "tap CreditsButton");
		Assert.Contains("touch Down!!", log);
		Assert.Contains("touch UP!!", log);
		Run("tap MenuButton", "tap CoverButton");
		// The cover camera must sit more than 600 units in front of the cover art along z.
		Assert.True(Player.Find("CoverCamera").transform.localPosition.z < Player.Find("CoverArt").transform.localPosition.z - 600);
	}
}

/// Keeps the lowest height its object has had in any frame.
class Lowest : MonoBehaviour
{
	/// <summary>
	/// Starting at float.MaxValue makes the first Update's height the minimum; if no frame runs,
	/// the value stays at float.MaxValue.
	/// </summary>
	public float y = float.MaxValue;
	void Update() => y = Math.Min(y, transform.localPosition.y);
}
