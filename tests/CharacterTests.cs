// Rules of BBCharacter: inventory, section effects, stats, equipping, temporary items and stash.
using System.Linq;
using UnityEngine;
using Xunit;
using static World;

public class CharacterTests
{
	[Fact]
	public void PickupAndDropFollowSlotsMaxItemsAndTheBook()
	{
		BBCharacter c = Game().character;
		c.pickupItemWithID("Arrows", 2, 3);
		c.pickupItemWithID("Arrows", 4);
		Assert.Equal("Arrows:3/3", c.inventoryItem("Arrows").inventoryDescription());
		c.dropItemWithID("Arrows", 1, 1);
		Assert.Equal("Arrows:2/2", c.inventoryItem("Arrows").inventoryDescription());
		c.dropItemWithID("Arrows", 5);
		Assert.Equal(0, c.inventoryItem("Arrows").quantity);
		Assert.False(c.carryingItem("Arrows"));

		c.pickupItemWithID("max_health", 10);
		c.pickupItemWithID("health", 8);
		c.pickupItemWithID("health", 5);
		Assert.Equal(10, c.inventoryItemQuantity("health"));

		// Unknown to the book: a hidden item that drops cannot touch.
		c.pickupItemWithID("Feather", 2);
		c.dropItemWithID("Feather", 1);
		Assert.Equal("hidden 2", c.inventoryItem("Feather").type + " " + c.inventoryItemQuantity("Feather"));

		c.pickupItemWithID("Axe", 1);
		c.pickupItemWithID("Ring", 1);
		BBInventoryItem axe = c.inventoryItem("Axe"), ring = c.inventoryItem("Ring");
		Assert.Equal("damage 2 fighting 7 3", axe.type + " " + axe.diceValue + " " + axe.statID + " " + axe.statValue + " " + axe.charges);
		Assert.Equal("fighting 2", ring.bonusID + " " + ring.bonusValue);
		Assert.True(axe.pickupOrder > c.inventoryItem("Arrows").pickupOrder);

		c.pickupItemWithID("Lantern", 1);
		c.dropItemWithID("type:item", 0);
		Assert.Equal("0 0 1", Q(c, "Lantern", "Ring", "Axe"));

		// Persistent items come back in every new character, once.
		c.pickupItemWithID("Charm", 1);
		c.pickupItemWithID("Charm", 1);
		BBCharacter next = new BBCharacter();
		Assert.Equal(1, next.inventoryItemQuantity("Charm"));
	}

	[Fact]
	public void SectionEffectsRunInOrderOnceAVisitUnderFilters()
	{
		BBGameController gc = Game();
		BBCharacter c = gc.character;
		gc.changeSection(1);
		gc.changeSection(1);
		Assert.Equal(1, c.inventoryItemQuantity("Coin"));

		gc.changeSection(2);
		Assert.Equal("1 5 0 2 0 0", Q(c, "Lantern", "Gold", "Trap", "Rope", "Tax", "BenzadrineFueledWits"));
		gc.changeSection(2);
		Assert.Equal("1 5", Q(c, "Lantern", "Gold"));

		// Section 1 is only "recent" while its own marker is the newest one.
		gc.changeSection(1);
		Assert.Equal(2, c.inventoryItemQuantity("Coin"));
		Assert.True(c.visitedSection(2));
		Assert.False(c.visitedSection(3));
		Assert.Equal(2, c.stepNumber());
		gc.changeSection(3);
		Assert.Equal(3, c.stepNumber());
		Assert.Equal(3, c.currentSectionID);
	}

	[Fact]
	public void StatsFollowTheBestEquippedItemsAndBonuses()
	{
		BBCharacter c = Game().character;
		foreach (string id in new[] { "Sword", "Axe", "Mail", "Curse", "Potion", "Fury", "max_Luck" }) c.pickupItemWithID(id, 1);
		// Fury's Attack and max_Luck's Luck are not carried yet: the refresh passes them by.
		c.refreshStats();
		c.pickupItemWithID("fighting", 3);
		c.pickupItemWithID("defence", 2);
		c.pickupItemWithID("Ring", 2);
		c.pickupItemWithID("health", 12);
		c.pickupItemWithID("max_health", 10);
		c.pickupItemWithID("Attack", 1, 3);
		c.refreshStats();
		// Axe sets fighting to 7, two rings add 4, the curse takes 3; the healing potion adds nothing.
		Assert.Equal("8 5 10 6", Q(c, "fighting", "defence", "health", "Attack"));
		Assert.Equal("True False True True False", string.Join(" ", new[] { "Axe", "Sword", "Mail", "Ring", "Curse" }.Select(id => c.inventoryItem(id).equipped)));

		BBConfigManager.instance.addTempConfigEntries(Hash("GAStyleInventory", "YES"));
		c.refreshStats();
		Assert.Equal(3, c.inventoryItemQuantity("Attack"));
		BBConfigManager.instance.resetTempConfig();

		c.dropItemWithID("Axe", 1);
		c.refreshStats();
		Assert.Equal(4, c.inventoryItemQuantity("fighting"));
		// The act 5 restore takes the act 4 save's stats before bonuses, so the rings count once.
		BBGameController.instance.saveGameController.saveCharacterWithName(c, "CloneActSavePointForDeadCharactersact4s21");
		c.resetQuantityWithID(1, "fighting");
		c.cloneSpecialAct5Restore();
		c.refreshStats();
		Assert.Equal(4, c.inventoryItemQuantity("fighting"));

		c.dropItemWithID("health", 6);
		c.useItem(c.inventoryItem("Potion"));
		Assert.Equal("8 0", Q(c, "health", "Potion"));
		c.useItem(new BBInventoryItem("CaveNewtMeal", "item", "Meal"));
		Assert.Equal("13 13", Q(c, "health", "max_health"));
		c.pickupItemWithID("Wits", 4);
		c.useItem(new BBInventoryItem("VpPill", "item", "Pill"));
		Assert.Equal("12 4", Q(c, "Wits", "usedvppill"));
	}

	[Fact]
	public void TheBestWeaponNeedsItsAmmoAndBareHandsStandIn()
	{
		BBCharacter c = Game().character;
		Assert.Equal("Bare hands", c.equippedItemOfType("melee").name);
		foreach (string id in new[] { "Sword", "Axe", "Blaster" }) c.pickupItemWithID(id, 1);
		// Blaster needs its ammo; without it the Axe (2 dice) beats the Sword (1 die + 2).
		Assert.Equal("Axe", c.bestDamage().gameID);
		c.pickupItemWithID("BlasterAmmo", 1);
		Assert.Equal("Blaster", c.bestDamage().gameID);
	}

	[Fact]
	public void TemporaryItemsLastASectionAndStashSetsItemsAside()
	{
		BBGameController gc = Game();
		BBCharacter c = gc.character;
		c.pickupItemWithID("Lantern", 3);
		c.pickupItemWithID("Sword", 1);
		c.pickupItemWithID("health", 5);
		gc.changeSection(3);
		gc.changeSection(3);
		Assert.Equal(1, c.inventoryItemQuantity("Smoke"));

		gc.changeSection(4);
		Assert.Null(c.inventoryItem("Smoke"));
		Assert.Null(c.inventoryItem("Lantern"));
		Assert.Equal("3 1", (c.stashedInventory["Lantern"] as BBInventoryItem).quantity + " " + (c.stashedInventory["Sword"] as BBInventoryItem).quantity);
		Assert.Equal(5, c.inventoryItemQuantity("health"));

		// The stashed Lantern replaces the one picked up meanwhile.
		gc.changeSection(5);
		Assert.Equal("3 1", Q(c, "Lantern", "Sword"));
		Assert.Empty(c.stashedInventory);
	}
}
