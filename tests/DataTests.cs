// Rules of item descriptions, saves, bookmarks and achievements.
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;
using static World;

public class DataTests
{
	[Fact]
	public void ItemDescriptionsFollowTypeSlotsAndTemplates()
	{
		BBGameController gc = Game();
		// These check the display shapes. A name type shows Name:value, and an item with a maximum
		// shows quantity/maximum. More than one without a maximum adds xN, and one alone is just
		// the name.
		Assert.Equal("Name:Ann", new BBInventoryItem("n", "name", "Ann").inventoryDescription());
		Assert.Equal("Arrows:4/10", new BBInventoryItem("a", "item", "Arrows", 4, 10).inventoryDescription());
		Assert.Equal("Rope x3", new BBInventoryItem("r", "item", "Rope", 3, 0).inventoryDescription());
		Assert.Equal("Key", new BBInventoryItem("k", "item", "Key", 1, 0).inventoryDescription());
		Assert.Equal("Axe 2D6+3 (charges: 5)", new BBInventoryItem("x", "damage", "Axe") { diceValue = 2, baseValue = 3, charges = 5 }.inventoryDescription());
		// With no dice, the <dice> placeholder is left in the text.
		Assert.Equal("Club <dice>-1", new BBInventoryItem("c", "damage", "Club") { baseValue = -1 }.inventoryDescription());
		// damageDescription uses statValue as the dice count, with a lowercase d and a signed
		// modifier.
		Assert.Equal("Axe 2d6-1", new BBInventoryItem("x", "damage", "Axe") { statValue = 2, damageModifier = -1 }.damageDescription());
		Assert.Equal("Axe 2d6+1", new BBInventoryItem("x", "damage", "Axe") { statValue = 2, damageModifier = 1 }.damageDescription());
		BBInventoryItem proxy = new BBInventoryItem("p", "proxy", "Rex", 4, 0);
		Assert.Equal("Rex VIT:4", proxy.inventoryDescription());
		// A config template for the proxy type replaces its default VIT display.
		BBConfigManager.instance.addTempConfigEntries(Hash("inventoryDisplay_proxy", "<name> (<quantity>)"));
		Assert.Equal("Rex (4)", proxy.inventoryDescription());

		// Carried items take their name and numbers from the book on the first section.
		gc.character.inventory["Axe"] = new BBInventoryItem("Axe", "damage", "Old axe");
		gc.changeSection(1);
		BBInventoryItem axe = gc.character.inventoryItem("Axe");
		Assert.Equal("Axe fighting 7", axe.name + " " + axe.statID + " " + axe.statValue);
	}

	[Fact]
	public void SavesKeepCharactersByNameAndStepsGoBack()
	{
		BBGameController gc = Game();
		BBCharacter c = gc.character;
		BBSaveGamesController saves = gc.saveGameController;
		gc.changeSection(2); gc.autoSave();
		gc.changeSection(3); gc.autoSave();
		gc.changeSection(4); gc.autoSave();
		c.pickupItemWithID("Arrows", 2, 5);
		saves.saveCharacterWithName(c, "Mine");

		BBSaveGamesController again = new BBSaveGamesController();
		// A new controller reads the stored list back. That list keeps the autosave step and name
		// entries besides Mine, while saveGameNames lists only Mine.
		Assert.Equal("BBAutosaveBookmarkStep_1 BBAutosaveBookmarkStep_2 BBAutosaveBookmarkNameKey BBAutosaveBookmarkStep_3 Mine", string.Join(" ", again.saveGames.ToArray()));
		Assert.Equal(new object[] { "Mine" }, again.saveGameNames().ToArray());
		BBCharacter loaded = again.loadSavedCharacter("Mine");
		Assert.Equal(Canon(c.archiveRepresentation()), Canon(loaded.archiveRepresentation()));
		Assert.Equal("4 Arrows:2/5", loaded.currentSectionID + " " + loaded.inventoryItem("Arrows").inventoryDescription());
		Assert.NotEmpty(loaded.stashedInventory);

		// Back to step 2 (section 3, before the stash), without its temporary Smoke.
		gc.goBackOneStep();
		BBCharacter back = gc.character;
		Assert.Equal(3, back.currentSectionID);
		Assert.Null(back.inventoryItem("Smoke"));
		// One Lantern and no Arrows, so the pickup made after the last autosave is gone.
		Assert.Equal("1 0", Q(back, "Lantern", "Arrows"));
		// Stepping back also becomes the current autosave.
		Assert.Equal(Canon(back.archiveRepresentation()), Canon(saves.loadAutosavedCharacter().archiveRepresentation()));

		BBCharacter none = again.loadSavedCharacter("Nope");
		Assert.Empty(none.inventory);
		// Loading a missing name gives an empty character, and the test then expects this
		// controller's list to be empty.
		Assert.Empty(again.saveGames);
	}

	[Fact]
	public void BookmarksAreCountedNamedAndLoaded()
	{
		BBGameController gc = Game();
		BBCharacter c = gc.character;
		BBSaveGamesController saves = gc.saveGameController;
		BBConfigManager.instance.addTempConfigEntries(Hash("use random display IDs", "YES"));
		gc.changeSection(2);
		Assert.False(c.hasBookmarks());
		c.pickupItemWithID("Bookmark", 2);
		saves.autosaveCharacter(c);
		// After autosaving, the Bookmark items are no longer carried, yet hasBookmarks turns true.
		Assert.False(c.carryingItem("Bookmark"));
		Assert.True(c.hasBookmarks());
		// Three uses with two bookmarks save only two names, and the second at the same display ID
		// gets #2.
		for (int i = 0; i < 3; i++) saves.useNextBookmarkForCharacter(c, gc.section.displayID);
		Assert.Equal(new object[] { "Act 1 Scene 17", "Act 1 Scene 17 #2" }, saves.saveGameNames().ToArray());
		Assert.Equal(0, saves.availableBookmarkCount());
		Assert.False(c.hasBookmarks());
		// This item makes hasBookmarks true even with no bookmarks left.
		c.pickupItemWithID("canHaveUnlimitedBookmarks", 1);
		Assert.True(c.hasBookmarks());

		gc.changeSection(3);
		Assert.True(gc.hasPlacedBookmarks());
		gc.loadLastBookmark();
		// Loading the last bookmark swaps in a new character object at section 2.
		Assert.NotSame(c, gc.character);
		Assert.Equal(2, gc.character.currentSectionID);
		Assert.Equal(0, gc.character.inventoryItemQuantity("Smoke"));

		gc.changeSection(-1);
		// Section -1 leaves the autosaved character dead.
		Assert.True(saves.loadAutosavedCharacter().isDead());
	}

	[Fact]
	public void AchievementsAreGainedOnceFromCountsAndKept()
	{
		BBGameController gc = Game();
		BBCharacter c = gc.character;
		BBAchievementController ach = BBAchievementController.instance;
		// An ID with no achievement shows nothing and holds up no later one.
		BBAchievementPopup.popupWithAchievement("Nope");
		c.pickupItemWithID("Lantern", 1);
		Assert.False(ach.hasGainedAchievement("ACH7"));
		c.pickupItemWithID("Lantern", 1);
		// The second Lantern gains ACH7 and shows its popup text.
		Assert.True(ach.hasGainedAchievement("ACH7"));
		Assert.Equal("Achievement: Light bearer: carry light", GameObject.Find("AchievementText").GetComponent<UILabel>().text);
		c.pickupItemWithID("Lantern", 1);
		// Three Lanterns are counted, but ACH7 stays at 1, so it is gained only once.
		Assert.Equal("3 1", ach.itemCount("Lantern") + " " + ach.itemCount("ACH7"));

		// No requirement: collecting the achievement's own ID gains it.
		c.pickupItemWithID("Hoarder", 1);
		Assert.True(ach.hasGainedAchievement("ACH3"));
		// The classic win needs the classic difficulty.
		c.pickupItemWithID("WinToken", 1);
		Assert.False(ach.hasGainedAchievement("ACH9"));
		c.setClassic();
		c.pickupItemWithID("WinToken", 1);
		Assert.True(ach.hasGainedAchievement("ACH9"));

		ach.diceDidRollWithResults(new ArrayList { 6, 1, 6, 6, 1 });
		// These five results gain ACH5 but not ACH6.
		Assert.Equal("True False", ach.hasGainedAchievement("ACH5") + " " + ach.hasGainedAchievement("ACH6"));
		ach.gainAchievementWithImage("map");
		Assert.True(ach.hasGainedAchievement("ACH11"));

		// Sorted by ID; ACH11, gained from an image, is not in this list.
		Assert.Equal("3 5 6 7 9", string.Join(" ", ach.itemAchievementList().Select(a => a.achievementID)));
		BBConfigManager.instance.addTempConfigEntries(Hash("autoSortAchievements", false, "achievementOrder", "LightBearer,Nope,Hoarder"));
		// With sorting off, the configured order decides and the unknown Nope is skipped.
		// Achievements not named there are left out.
		Assert.Equal("LightBearer Hoarder", string.Join(" ", ach.itemAchievementList().Select(a => a.gameID)));
		Assert.Equal("LightBearer", ach.achievementWithGameCenterID("HOH_7").gameID);

		// This book's achievements have no wall images: the gallery and the achievements scene still show.
		Scenes.RegisterAll();
		// Each scene is loaded and given one frame to start.
		foreach (string scene in new[] { "Gallery", "Achievements" }) { Application.LoadLevel(scene); EngineHost.Advance(1); }
		Assert.Equal("Light bearer", GameObject.Find("AchievementButton1Label").GetComponent<UILabel>().text);

		// Kept in the data folder: a restarted game still has them.
		gc.autoSave();
		// A new game that reads the same data folder.
		Game(Application.persistentDataPath);
		Assert.True(BBAchievementController.instance.hasGainedAchievement("ACH7"));
		Assert.Equal(3, BBAchievementController.instance.itemCount("Lantern"));
	}
}
