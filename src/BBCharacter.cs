/*
 * Holds a gamebook character whose whole state lives as items in a hashtable keyed by game ID:
 * stats, equipment, flags, the player name, difficulty and visited sections are all inventory
 * items. modifyWithSection runs a section's command list (pickups, drops, stat changes, stash and
 * engine commands), records the visit, then calls refreshStats. refreshStats rebuilds the typeMap
 * and bonusItems caches, picks the best item of each equip type, and applies stat and bonus
 * values. The character converts to and from a Hashtable archive, and items of type "persistent"
 * are mirrored to a comma list in PlayerPrefs and restored by every constructor. book must be set
 * before sections are applied, or pickups turn into ad hoc "hidden" items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BBCharacter {
    /// <summary>
    /// Starts at 1 in the bool constructor. recentlyVisitedSection compares against it, so it must
    /// be updated only after a section's commands have run.
    /// </summary>
    public int currentSectionID;
    /// <summary>
    /// Counter that hands each newly added inventory entry a rising pickupOrder. It is archived so
    /// the ordering survives a reload.
    /// </summary>
    public int pickupIndex;

    /// <summary>
    /// Set by the first updateItems call. It is not archived or copied, so each new or copied
    /// character passes its items through updateWithBook once more.
    /// </summary>
    private bool didUpdateItems;
    /// <summary>
    /// Never set by the constructors. The caller assigns it, and modifyWithSection does nothing
    /// while it is null.
    /// </summary>
    public BBBook book;

    public BBCharacter() : this(true) {}

    /// <summary>
    /// Maps gameID to BBInventoryItem. An entry can stay in the table at zero quantity, which
    /// carryingItem treats as not carried.
    /// </summary>
    public Hashtable inventory = new Hashtable();
    /// <summary>
    /// Items moved out by stash(). Entries with a matching key overwrite inventory entries when
    /// unstash() runs.
    /// </summary>
    public Hashtable stashedInventory = new Hashtable();

    /// <summary>
    /// Cache of type to ArrayList of items that had nonzero quantity at the last refreshStats.
    /// While it is empty, the type lookups scan inventory instead.
    /// </summary>
    Hashtable typeMap = new Hashtable();
    /// <summary>
    /// Non-equippable items with a bonusValue, collected by buildTypeMap and added to the equipped
    /// set.
    /// </summary>
    ArrayList bonusItems = new ArrayList();
    /// <summary>
    /// Filled from comma lists in the config, or copied from another character by deepCopy.
    /// </summary>
    public ArrayList equipTypes = new ArrayList();
    public ArrayList stashTypes = new ArrayList();
    public ArrayList tempTypes =  new ArrayList();

    /// <summary>
    /// Passing false skips reading the config lists, so deepCopy can copy the source's lists
    /// without getting each type twice.
    /// </summary>
    public BBCharacter(bool loadArrays) {
        currentSectionID = 1;
        if (loadArrays) {
            loadTypeArrays();
        }
        // book is still null here, so any persistent item not already held is picked up as an ad
        // hoc "hidden" item.
        loadPersistentItems();
    }

    /// <summary>
    /// Reverses archiveRepresentation. Both inventory tables must be present, because reading .Keys
    /// on a missing one throws NullReferenceException.
    /// </summary>
    public BBCharacter(Hashtable archive) {
        Hashtable invHash = archive["inventory"] as Hashtable;
        foreach (string key in invHash.Keys) {
            inventory[key] = new BBInventoryItem(invHash[key] as Hashtable);
        }

        Hashtable stashHash = archive["stashedInventory"] as Hashtable;
        foreach (string key in stashHash.Keys) {
            stashedInventory[key] = new BBInventoryItem(stashHash[key] as Hashtable);
        }

        currentSectionID = BBSystemHelper.intFromHashObject(archive["sectionID"]);
        pickupIndex = BBSystemHelper.intFromHashObject(archive["pickupIndex"]);

        loadTypeArrays();
        loadPersistentItems();
    }

    /// <summary>
    /// The copy shares book by reference, gets its own type lists, and gets deep copies of every
    /// item. typeMap and bonusItems start empty until refreshStats runs on the copy.
    /// </summary>
    public BBCharacter deepCopy() {
        // This constructor still runs loadPersistentItems. The loops below then overwrite those
        // entries key by key, while persistent items this character lacks stay in the copy.
        BBCharacter newChar = new BBCharacter(false);

        newChar.book = book;

        newChar.equipTypes.AddRange(equipTypes);
        newChar.stashTypes.AddRange(stashTypes);
        newChar.tempTypes.AddRange(tempTypes);

        newChar.currentSectionID = currentSectionID;
        newChar.pickupIndex = pickupIndex;

        foreach (string key in inventory.Keys) {
            BBInventoryItem theItem = (inventory[key] as BBInventoryItem).deepCopy();
            newChar.inventory[key] = theItem;
        }

        foreach (string key in stashedInventory.Keys) {
            BBInventoryItem theItem = (stashedInventory[key] as BBInventoryItem).deepCopy();
            newChar.stashedInventory[key] = theItem;
        }

        return newChar;
    }

    /// <summary>
    /// Stores only section, pickup counter and both inventories. The type lists come back from the
    /// config when loading, and the caches are rebuilt by refreshStats.
    /// </summary>
    public Hashtable archiveRepresentation() {
        Hashtable archive = new Hashtable();
        archive["sectionID"] = currentSectionID;
        archive["inventory"] = archiveFromInventoryHash(inventory);
        archive["stashedInventory"] = archiveFromInventoryHash(stashedInventory);
        archive["pickupIndex"] = pickupIndex;
        return archive;
    }

    /// <summary>
    /// Turns each item into its own archive Hashtable under the same key, giving the nested form
    /// the archive constructor reads back.
    /// </summary>
    public Hashtable archiveFromInventoryHash(Hashtable hash) {
        Hashtable newHash = new Hashtable();
        foreach (string key in hash.Keys) {
            BBInventoryItem item = hash[key] as BBInventoryItem;
            newHash[key] = item.archiveRepresentation();
        }
        return newHash;
    }

    /// <summary>
    /// Reads the comma list that pickupItem appends to. An ID already held with positive quantity
    /// is skipped, so reloading does not raise its quantity.
    /// </summary>
    public void loadPersistentItems() {
        string persistentString = PlayerPrefs.GetString("BBPERSISTENT_DEFAULT_KEY", string.Empty);
        if (persistentString.Length == 0) {
            return;
        }

        string[] items = persistentString.Split(new char[] {','});
        foreach (string itemString in items) {
            if (inventoryItemQuantity(itemString) > 0) {
                continue;
            }

            pickupItemWithID(itemString, 1);
        }
    }

    /// <summary>
    /// Each config value is split on commas as it stands, with no trimming, so "a, b" yields the
    /// type " b".
    /// </summary>
    public void loadTypeArrays() {
        string equipString = BBConfigManager.instance.stringForKey("equipTypes");
        equipTypes.AddRange(equipString.Split(new char[] {','}));

        string stashString = BBConfigManager.instance.stringForKey("stashTypes");
        stashTypes.AddRange(stashString.Split(new char[] {','}));

        string tempString = BBConfigManager.instance.stringForKey("tempTypes");
        tempTypes.AddRange(tempString.Split(new char[] {','}));

    }

    /// <summary>
    /// Difficulty is recorded as an ordinary item rather than a field, so it is archived with the
    /// inventory.
    /// </summary>
    public void setNovice() {
        pickupItemWithID("DifficultyLevelNovice", 1);
    }

    public void setBookworm() {
        pickupItemWithID("DifficultyLevelBookworm", 1);
    }


    public void setClassic() {
        pickupItemWithID("DifficultyLevelClassic", 1);
    }

    /// <summary>
    /// A character counts as new until a CharacterFullyCreated item is carried with positive
    /// quantity.
    /// </summary>
    public bool isNewPlayer() {
        if (carryingItem("CharacterFullyCreated")) {
            return false;
        }

        return true;
    }

    public bool hasBookmarks() {
        // Holding this item makes bookmarks unlimited, so no count is checked.
        if (inventoryItemQuantity("canHaveUnlimitedBookmarks") > 0) {
            return true;
        }

        // Without the unlimited item, bookmarks depend on a device-wide count stored in
        // PlayerPrefs, and on those the character holds until the next save adds them to it.
        if (PlayerPrefs.GetInt("BBUnusedBookmarkCount", 0) > 0 || bookmarks().Count > 0) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Death is a flag item, so it is archived and deep-copied like any other item.
    /// </summary>
    public void die() {
        pickupItemWithID("BBCharacterIsDead", 1);
    }

    public bool isDead() {
        return carryingItem("BBCharacterIsDead");
    }

    /// <summary>
    /// The order matters here. Temporary items are purged and recentlyVisitedSection is checked
    /// while currentSectionID still holds the previous section, and refreshStats comes last so it
    /// sees every change made by the section.
    /// </summary>
    public void modifyWithSection(BBSection section) {
        if (book == null) {
            Debug.Log("BOOK IS NULL IN MODIFY SECTION! please set the book to something thanks!");
            return;
        }

        purgeTemporaryItems(section.sectionID);

        if (!didUpdateItems) {
            updateItems();
        }

        applySection(section);
        visitSection(section.sectionID);
        currentSectionID = section.sectionID;
        refreshStats();
    }

    /// <summary>
    /// The flag makes this run once per character object, on the first section applied after book
    /// is set.
    /// </summary>
    private void updateItems() {
        if (didUpdateItems) {
            return;
        }

        didUpdateItems = true;

        foreach (string key in inventory.Keys) {
            BBInventoryItem item = inventory[key] as BBInventoryItem;
            item.updateWithBook(book);
        }
    }

    /// <summary>
    /// When the same section is entered again, only another visit is recorded and its commands are
    /// not run a second time. Otherwise the commands run in list order.
    /// </summary>
    private void applySection(BBSection theSection) {
        if (recentlyVisitedSection(theSection.sectionID)) {
            visitSection(theSection.sectionID);
            return;
        }

        bool skipRest = false;

        foreach (Hashtable command in theSection.metaList) {
            string type = command["type"] as string;
            if (type == "filter") {
                // Each filter replaces skipRest, so a filter result applies only to the commands
                // up to the next filter. Command types not listed below are ignored.
                skipRest = BBConfigManager.checkFilter(command);
            }
            else if (skipRest) {
                continue;
            }
            else if (type == "pickup") {
                Hashtable itemHash = command["value"] as Hashtable;
                handleRaw(itemHash, true);
            }
            else if (type == "drop") {
                Hashtable itemHash = command["value"] as Hashtable;
                handleRaw(itemHash, false);
            }
            else if (type == "plus") {
                Hashtable itemHash = command["value"] as Hashtable;
                modItem(itemHash, 1);
            }
            else if (type == "minus") {
                Hashtable itemHash = command["value"] as Hashtable;
                modItem(itemHash, -1);
            }
            else if (type == "gameEngineCommand") {
                handleCommand(command["value"] as string);
            }
            else if (type == "stash") {
                stash();
            }
            else if (type == "unstash") {
                unstash();
            }
        }

        // This item is dropped by 1 after every section whose commands run, so it lasts a single
        // applied section per unit.
        if (inventoryItemQuantity("BenzadrineFueledWits") > 0) {
            dropItemWithID("BenzadrineFueledWits", 1);
        }
    }

    /// <summary>
    /// Moves the gameID item by the current quantity of the modifier item. With modifier quantity
    /// 4, "plus" picks up 4 and "minus" drops 4. Nothing happens if the modifier item has no entry.
    /// </summary>
    public void modItem(Hashtable raw, int modifier) {
        string gameID = raw["gameID"] as string;
        string modItemID = raw["modifierID"] as string;

        BBInventoryItem modItem = inventoryItem(modItemID);
        if (modItem == null) {
            return;
        }

        if (modifier < 0) {
            dropItemWithID(gameID, modItem.quantity, 0);
        }
        else {
            pickupItemWithID(gameID, modItem.quantity, 0);
        }
    }

    public void handleRaw(Hashtable raw, bool pickup) {
        string gameID = raw["gameID"] as string;
        // A missing qty becomes an empty string, and int.Parse then throws FormatException.
        // Missing slots are left to intFromHashObject.
        int qty = int.Parse(string.Empty + raw["qty"]);
        int slots = BBSystemHelper.intFromHashObject(raw["slots"]);

        if (pickup) {
            pickupItemWithID(gameID, qty, slots);
        }
        else {
            dropItemWithID(gameID, qty, slots);
        }
    }

    /// <summary>
    /// The achievement controller hears about the pickup before the inventory changes. An item
    /// already carried is merged through incrementItem, which keeps the original pickupOrder. An
    /// absent or zero-quantity entry is replaced by this object with a new order.
    /// </summary>
    public void pickupItem(BBInventoryItem item) {
        if (BBAchievementController.instance != null) {
            BBAchievementController.instance.didPickup(item, this);
        }
        if (carryingItem(item.gameID)) {
            incrementItem(item);
        }
        else {
            item.pickupOrder = pickupIndex++;
            inventory[item.gameID] = item;

            // Store persistent items in PlayerPrefs
            if (item.type == "persistent") {
                // Appends the ID on each new pickup of a persistent item, building the comma list
                // that loadPersistentItems reads.
                string persistentString = PlayerPrefs.GetString("BBPERSISTENT_DEFAULT_KEY", string.Empty);
                if (persistentString.Length > 0) {
                    persistentString = persistentString + "," + item.gameID;
                }
                else {
                    persistentString = item.gameID;
                }
                PlayerPrefs.SetString("BBPERSISTENT_DEFAULT_KEY", persistentString);
            }
        }
    }

    /// <summary>
    /// The passed item only carries the amount and slots to remove. The stored entry is changed by
    /// decrementItem.
    /// </summary>
    public void dropItem(BBInventoryItem item) {
        if (!carryingItem(item.gameID)) {
            return;
        }

        decrementItem(item);
    }

    /// <summary>
    /// Sets each matching item to zero but keeps its entry. When typeMap is built, only the items
    /// listed in it at the last refresh are affected.
    /// </summary>
    public void dropItemType(string type) {
        Debug.Log("drop item type " + type);
        List<BBInventoryItem> items = allItemsOfType(type);
        foreach (BBInventoryItem item in items) {
            item.resetQuantity(0);
        }
    }

    public void pickupItemWithID(string itemID, int quantity) {
        pickupItemWithID(itemID, quantity, 0);
    }

    /// <summary>
    /// Stands in for items the book does not define. The gameID doubles as the display name.
    /// </summary>
    public void pickupAdHocItemWithID(string gameID, int quantity, int slots) {
        BBInventoryItem item = new BBInventoryItem(gameID, "hidden", gameID, quantity, slots);
        pickupItem(item);
    }

    /// <summary>
    /// Builds a fresh item from the book's definition and hands it to pickupItem, which merges it
    /// into any existing entry.
    /// </summary>
    public void pickupItemWithID(string gameID, int quantity, int slots) {
        if (book == null) {
            Debug.Log("NO BOOK ASSIGNED TO CHARACTER");
            pickupAdHocItemWithID(gameID, quantity, slots);
            return;
        }

        if (gameID == null) {
            Debug.Log("NO GAMEID TO PICKUP");
            return;
        }

        Hashtable phash = book.gameObjectWithID(gameID);
        if (phash == null) {
            Debug.Log("CANNOT FIND GAME ID: " + gameID + ", creating AdHoc Item");
            pickupAdHocItemWithID(gameID, quantity, slots);
            return;
        }

        string type = phash["type"] as string;
        string name = phash["name"] as string;
        BBInventoryItem newItem = new BBInventoryItem(gameID, type, name, quantity, slots);

        newItem.damageModifier = BBSystemHelper.intFromHashObject(phash["damageModifier"]);

        // statValue and bonusValue are parsed only when their ID key exists, and then they must be
        // present, or int.Parse throws FormatException.
        if (phash["statID"] != null) {
            newItem.statID = phash["statID"] as String;
            newItem.statValue = int.Parse(string.Empty + phash["statValue"]);
        }

        if (phash["attackValue"] != null) {
            newItem.attackValue = int.Parse(string.Empty + phash["attackValue"]);
        }

        if (phash["defendValue"] != null) {
            newItem.defendValue = int.Parse(string.Empty + phash["defendValue"]);
        }

        if (phash["base"] != null) {
            newItem.baseValue = int.Parse(string.Empty + phash["base"]);
        }

        if (phash["dice"] != null) {
            newItem.diceValue = int.Parse(string.Empty + phash["dice"]);
        }

        if (phash["charges"] != null) {
            newItem.charges = int.Parse(string.Empty + phash["charges"]);
        }

        if (phash["bonusID"] != null) {
            newItem.bonusID = phash["bonusID"] as string;
            newItem.bonusValue = int.Parse(string.Empty + phash["bonusValue"]);
        }

        pickupItem(newItem);
    }

    public void dropItemWithID(string itemID, int quantity) {
        dropItemWithID(itemID, quantity, 0);
    }

    /// <summary>
    /// An ID of the form "type:weapon" zeroes every item of type weapon. The length test keeps a
    /// bare "type:" out of this path.
    /// </summary>
    public void dropItemWithID(string gameID, int quantity, int slots) {
        if (gameID.Length > 5) {
            string testSubstring = gameID.Substring(0,5);
            if (testSubstring == "type:") {
                dropItemType(gameID.Substring(5));
                return;
            }
        }

        Hashtable phash = book.gameObjectWithID(gameID);
        if (phash == null) {
            return;
        }

        string type = phash["type"] as string;
        string name = phash["name"] as string;
        // A transient item that only carries the book's type and name with the amount to remove.
        // dropItem ignores it if nothing is carried.
        BBInventoryItem theItem = new BBInventoryItem(gameID, type, name, quantity, slots);

        dropItem(theItem);
    }

    /// <summary>
    /// Special effects run before the carrying check, so they take effect even when no such item is
    /// held. A carried item then grants its bonus item and loses one unit. For example, a bonusID
    /// of health with bonusValue 2 picks up 2 health.
    /// </summary>
    public void useItem(BBInventoryItem item) {
        useItemSpecialCases(item);

        if (!carryingItem(item.gameID)) {
            return;
        }

        pickupItemWithID(item.bonusID, item.bonusValue);
        item.resetQuantity(item.quantity - 1);

        refreshStats();
    }


    public void useItemSpecialCases(BBInventoryItem item) {
        const string kCaveNewtMealGameID = "CaveNewtMeal";

        if (kCaveNewtMealGameID == item.gameID) {
            // For example, max_health 10 becomes 13, and health is then set to 13.
            pickupItemWithID("max_health", 3);
            // The meal raises the health cap and fills health up to the new cap.
            int newMaxHealth = inventoryItem("max_health").quantity;
            BBInventoryItem health = inventoryItem("health");
            health.resetQuantity(newMaxHealth);
        }

        if (item.gameID == "VpPill") {
            // Wits 4 picks up 4 usedvppill and sets Wits to 12. The first line assumes a Wits
            // entry exists.
            BBInventoryItem wits = inventoryItem("Wits");
            // remember the wits score from before the pill was used.
            pickupItemWithID("usedvppill", wits.quantity);

            //increase the wits score.
            wits.resetQuantity(wits.quantity * 3);
        }

    }

    /// <summary>
    /// Skipped when the section is re-entered, so temporary items survive that case. Keys are
    /// collected first because removing entries while enumerating a Hashtable throws
    /// InvalidOperationException.
    /// </summary>
    public void purgeTemporaryItems(int sectionID) {
        if (recentlyVisitedSection(sectionID)) {
            return;
        }

        ArrayList toDelete = new ArrayList();
        foreach (string key in inventory.Keys) {
            BBInventoryItem item = inventory[key] as BBInventoryItem;
            if (tempTypes.Contains(item.type)) {
                toDelete.Add(key);
            }
        }

        foreach (string key in toDelete) {
            inventory.Remove(key);
        }
    }


    /// <summary>
    /// Keys are collected before moving for the same reason as in purgeTemporaryItems. An entry
    /// already stashed under the same key is overwritten.
    /// </summary>
    public void stash() {
        ArrayList toDelete = new ArrayList();
        foreach (string key in inventory.Keys) {
            BBInventoryItem item = inventory[key] as BBInventoryItem;
            if (stashTypes.Contains(item.type)) {
                toDelete.Add(key);
            }
        }

        foreach (string key in toDelete) {
            BBInventoryItem item = inventory[key] as BBInventoryItem;
            stashedInventory[key] = item;
            inventory.Remove(key);
        }
    }

    /// <summary>
    /// Reads stashedInventory while writing to inventory, so enumerating one table while writing
    /// the other does not throw. Clearing afterwards leaves the stash empty.
    /// </summary>
    public void unstash() {
        foreach(string key in stashedInventory.Keys) {
            inventory[key] = stashedInventory[key];
        }

        stashedInventory.Clear();
    }

    /// <summary>
    /// Returns bookmark entries whatever their quantity, because it scans the raw inventory.
    /// </summary>
    public ArrayList bookmarks() {
        ArrayList marks = new ArrayList();

        foreach (BBInventoryItem item in inventory.Values) {
            if (item.type == "bookmark") {
                marks.Add(item);
            }
        }
        return marks;
    }

    /// <summary>
    /// Removes the entries outright instead of zeroing them. The list is gathered first so the
    /// table is not changed while it is being enumerated.
    /// </summary>
    public void clearBookmarks() {
        ArrayList marks = bookmarks();
        foreach (BBInventoryItem item in marks) {
            inventory.Remove(item.gameID);
        }
    }

    /// <summary>
    /// Every equipped flag is cleared first, then set on the best item of each equip type plus the
    /// bonus items. Ailments and perks are returned in the list but never flagged as equipped. The
    /// result depends on typeMap and bonusItems from the last buildTypeMap.
    /// </summary>
    public ArrayList equippedItems() {
        foreach (BBInventoryItem item in inventory.Values) {
            item.equipped = false;
        }

        BBMutableSet itemSet = new BBMutableSet();
        foreach (string type in equipTypes) {
            BBInventoryItem item = bestStatOfType(type);
            if (item != null) {
                itemSet.Add(item);
            }
        }
        
        itemSet.AddItemsFromArrayList(bonusItems);

        foreach (BBInventoryItem item in itemSet.AllItems()) {
            if (item.type == "ailment") {
                continue;
            }

            if (item.type == "perk") {
                continue;
            }

            item.equipped = true;
        }

        return itemSet.AllItems();
    }

    public ArrayList __bonusItems() {
        return bonusItems;
    }

    /// <summary>
    /// Sets the target stat to statValue, with a floor of 1. A statValue of -2 therefore leaves the
    /// stat at 1.
    /// </summary>
    public void applyStatForItem(BBInventoryItem item) {
        if (item.statID != null && item.quantity > 0) {
            BBInventoryItem inventoryItem = this.inventoryItem(item.statID);

            if (inventoryItem == null) {
                Debug.Log("CANNOT FIND STAT: " + item.statID);
                return;
            }
            
            inventoryItem.quantity = item.statValue;  
            if (inventoryItem.quantity <= 0) {
                inventoryItem.quantity = 1;
            }
        }
    }

    /// <summary>
    /// Adds bonusValue times the source quantity, floored at 0. For example, target 4 with bonus -2
    /// on 3 units gives -2, which becomes 0. In GA style, the floor of 1 depends on the type of the
    /// item granting the bonus.
    /// </summary>
    public void applyBonusForItem(BBInventoryItem item) {
        //apply bonus because it might effect stats.
        if (item.bonusID != null && item.quantity > 0) {
            BBInventoryItem invItem = inventoryItem(item.bonusID);
            if (invItem == null) {
                return;
            }
            invItem.quantity += item.bonusValue * item.quantity;
            if (invItem.quantity <= 0) {
                invItem.quantity = 0;
            }

            if (BBConfigManager.instance.boolForKey("GAStyleInventory")) {
                if (invItem.quantity == 0 && item.type == "attackStat") {
                    invItem.quantity = 1;
                }
                if (invItem.quantity == 0 && item.type == "rangedAttackStat") {
                    invItem.quantity = 1;
                }
                if (invItem.quantity == 0 && item.type == "defendStat") {
                    invItem.quantity = 1;
                }
            }
        }
    }

    // Only do something to the item if it is a "max_" stat, in which case we'll 
    // update the matching stat
    public void checkMax(BBInventoryItem item) {
        // Example: max_health at 10 with health at 12 resets health to 10. A lower stat is left
        // alone apart from setNoBonus.
        string gameID = item.gameID;
        if (gameID.Length < 4) {
            return;
        }
        string prefix = gameID.Substring(0, 4);
        if (prefix != "max_") {
            return;
        }

        string toChange = gameID.Substring(4, gameID.Length - 4);
        BBInventoryItem changeItem = inventoryItem(toChange);
        if (changeItem == null) {
            return;
        }
        changeItem.setNoBonus();
        if (changeItem.quantity > item.quantity) {
            changeItem.resetQuantity(item.quantity);
        }
    }

    /// <summary>
    /// Every item goes through setNoBonus and its max cap before the type map is rebuilt. Stat
    /// values are applied before bonuses, so a stat item sets the base that bonuses then add to.
    /// </summary>
    public void refreshStats() {
    
        foreach (BBInventoryItem item in inventory.Values) {
            item.setNoBonus();
            checkMax(item);
        }
    
        buildTypeMap();
    
        BBInventoryItem attackItem = null;
        BBInventoryItem defendItem = null;
    
        BBInventoryItem rangedAttackItem = null;
        // In GA style, the best attack, defend and ranged items start from 1 before bonuses.
        // Attack and defend are then capped by their slots below.
        if (BBConfigManager.instance.boolForKey("GAStyleInventory")) {
            attackItem = bestStatOfType("attackStat");
            if (attackItem != null) {
                attackItem.quantity = 1;
            }
            defendItem = bestStatOfType("defendStat");
            if (defendItem != null) {
                defendItem.quantity = 1;
            }
            rangedAttackItem = bestStatOfType("rangedAttackStat");
            if (rangedAttackItem != null) {
                rangedAttackItem.quantity = 1;
            }
        }
    
        ArrayList equipped = equippedItems();
        if (equipped.Count == 0) {
            Debug.Log("NOTHING EQUIPPED");
        }
    
        foreach (BBInventoryItem item in equipped) {
            if (item.statValue != 0) {
                applyStatForItem(item);
            }
        }
    
        foreach (BBInventoryItem item in equipped) {
            //apply bonus because it might effect stats.
            if (item.bonusValue != 0) {
                applyBonusForItem(item);
            }
        }
    
        if (attackItem != null) {
            // Example: quantity 1 plus a bonus of 3 gives 4, and with 2 slots it ends at 2.
            if (attackItem.quantity > attackItem.slots) {
                attackItem.quantity = attackItem.slots;
            }
        }
    
        if (defendItem != null) {
            if (defendItem.quantity > defendItem.slots) {
                defendItem.quantity = defendItem.slots;
            }
        }
    }

    /// <summary>
    /// Recomputes the equipped set on every call, which also rewrites the equipped flags. For the
    /// three types below, when nothing fitting is equipped, a new unstored item named by a config
    /// key is returned.
    /// </summary>
    public BBInventoryItem equippedItemOfType(string itemType) {
        ArrayList items = equippedItems();

        foreach (BBInventoryItem item in items) {
            if (item.type == itemType) {
                return item;
            }
        }

        if (itemType == "melee") {
            string gameID = BBConfigManager.instance.stringForKey("default no weapon");
            BBInventoryItem newItem = new BBInventoryItem(gameID, "melee", gameID, 1, 0);
            return newItem;
        }

        if (itemType == "armour") {
            string gameID = BBConfigManager.instance.stringForKey("default no armour");
            BBInventoryItem newItem = new BBInventoryItem(gameID, "melee", gameID, 1, 0);
            return newItem;
        }

        if (itemType == "rangedAttackStat") {
            string gameID = BBConfigManager.instance.stringForKey("default no ranged");
            BBInventoryItem newItem = new BBInventoryItem(gameID, "rangedAttackStat", gameID, 1, 0);
            return newItem;
        }

        // Just silently return nil for a type that is not in Inventory, such as Section
        return null;

    }

    /// <summary>
    /// Results follow the order of types, so a type listed twice adds its items twice.
    /// </summary>
    public List<BBInventoryItem> allItemsWithTypes(List<string> types) {
        List<BBInventoryItem> items = new List<BBInventoryItem>();
        foreach (string type in types) {
            List<BBInventoryItem> itemsOfType = allItemsOfType(type);
            if (itemsOfType != null && itemsOfType.Count > 0) {
                items.AddRange(itemsOfType);
            }
        }
        return items;
    }

    /// <summary>
    /// The map path drops zero-quantity items, while the fallback scan keeps them.
    /// </summary>
    public List<BBInventoryItem> allItemsOfType(string itemType) {
        List<BBInventoryItem> items = new List<BBInventoryItem>();
        if (typeMap.Count > 0) {
            if (typeMap[itemType] as ArrayList == null) {
                return items;
            }

            foreach (BBInventoryItem item in typeMap[itemType] as ArrayList) {
                if (item == null) {
                    continue;
                }

                if (item.quantity == 0) {
                    continue;
                }

                items.Add(item);
            }
            return items;
        }

        // no mod map
        foreach (string key in inventory.Keys) {
            BBInventoryItem item = inventory[key] as BBInventoryItem;
            if (item == null) {
                continue;
            }

            if (item.type == itemType) {
                items.Add(item);
            }
        }

        return items;
    }

    /// <summary>
    /// Sorts ascending by pickupOrder and takes the last item. A re-picked item keeps its first
    /// order, so this is the most recent first pickup.
    /// </summary>
    public BBInventoryItem mostRecentItemOfType(string itemType) {
        List<BBInventoryItem> items = allItemsOfType(itemType);
        if (items.Count == 0) {
            return null;
        }
        items.Sort(compareItemsByPickupOrder);

        return items[(items.Count - 1)];
    }

    /// <summary>
    /// Null items sort before all others, and equal orders compare as 0.
    /// </summary>
    static int compareItemsByPickupOrder(BBInventoryItem a, BBInventoryItem b) {
        if (a == null) {
            if (b == null) {
                return 0;
            }
            return -1;
        }

        if (b == null) {
            return 1;
        }

        if (a.pickupOrder > b.pickupOrder) {
            return 1;
        }

        if (a.pickupOrder == b.pickupOrder) {
            return 0;
        }

        return -1;
    }

    /// <summary>
    /// A lifeStat item is returned as soon as it is met, whatever itemType was asked for, even at
    /// zero quantity. If the map holds no usable item, the search falls through to scanning
    /// inventory.
    /// </summary>
    public BBInventoryItem firstItemOfType(string itemType) {
        if (typeMap.Count > 0 && typeMap[itemType] != null) {
            foreach (BBInventoryItem item  in typeMap[itemType] as ArrayList) {
                if (item == null) {
                    continue;
                }

                if (item.type == "lifeStat") {
                    return item;
                }

                if (item.quantity == 0) {
                    continue;
                }

                return item;
            }
        }

        // no mod map
        foreach(string key in inventory.Keys) {
            BBInventoryItem item = inventory[key] as BBInventoryItem;
            if (item == null) {
                continue;
            }

            if (item.type == "lifeStat") {
                return item;
            }

            if (item.type == itemType) {
                return item;
            }
        }

        return null;
    }

    /// <summary>
    /// Only items with nonzero quantity are mapped. Bonus items exclude equippable, healing and
    /// buff types.
    /// </summary>
    void buildTypeMap() {
        typeMap.Clear();
        bonusItems.Clear();

        foreach (string key in inventory.Keys) {
            BBInventoryItem item = inventory[key] as BBInventoryItem;
            if (item == null) {
                continue;
            }
            if (item.quantity == 0) {
                continue;
            }

            if (!typeMap.ContainsKey(item.type)) {
                typeMap[item.type] = new ArrayList();
            }
            (typeMap[item.type] as ArrayList).Add(item);
            if (item.bonusValue == 0) {
                continue;
            }

            if (equipTypes.Contains(item.type)) {
                // Do Not Add things that can be equipped to the bonus item list, they will affect
                // the stat values in an unpredictable way
                continue;
            }

            if (item.type == "healing" || item.type == "buff") {
                // healing effect the health, and we don't want healing/buff items to affect inventory.
                continue;
            }

            if (item.bonusValue != 0) {
                bonusItems.Add(item);
            }
        }
    }


    /// <summary>
    /// maxStat starts at -1, so items with statValue -1 or lower are never chosen. Ties keep the
    /// first item met, so values 2, 5, 5 return the first 5.
    /// </summary>
    public BBInventoryItem bestStatOfType(string itemType) {      
        int maxStat = -1;
        BBInventoryItem maxItem = null;

        if (typeMap.Count > 0) {
            ArrayList typeArray = typeMap[itemType] as ArrayList;
            if (typeArray == null) {
                return maxItem;
            }

            foreach (BBInventoryItem item in typeArray) {
                if (item == null) {
                    continue;
                }

                if (item.quantity == 0) {
                    continue;
                }

                if (maxStat < item.statValue) {
                    maxStat = item.statValue;
                    maxItem = item;
                } 
            }

            return maxItem;
        }

        // no mod map
        foreach(string key in inventory.Keys) {
            BBInventoryItem item = inventory[key] as BBInventoryItem;
            if (item == null) {
                continue;
            }

            if (item.quantity == 0) {
                continue;
            }

            if (item.type == itemType && maxStat < item.statValue) {
                maxStat = item.statValue;
                maxItem = item;
            }
        }
        return maxItem;
    }

    /// <summary>
    /// Section 42 becomes "_sv42". Its quantity counts the visits, because each repeat pickup
    /// increments it.
    /// </summary>
    public string visitedSectionKey(int sectionID) {
        return "_sv" + sectionID;
    }

    public bool visitedSection(int sectionID) {
        return carryingItem(visitedSectionKey(sectionID));
    }

    public bool recentlyVisitedSection(int sectionID) {
        // currentSectionID starts at 1 for a new character, so for section 1 the check uses the
        // most recently added section item instead.
        if (sectionID == 1) {
            BBInventoryItem recentSection = mostRecentItemOfType("section");
            if (recentSection == null) {
                return false;
            }

            if (recentSection.name == visitedSectionKey(sectionID)) {
                return true;
            }
            return false;
        }
        if (currentSectionID == sectionID) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Stored under the fixed gameID playerName, with the chosen text in the item's name.
    /// </summary>
    public void setName(string newName) {
        BBInventoryItem nameItem = new BBInventoryItem("playerName", "playerName", newName, 1, 0);
        pickupItem(nameItem);
    }
    

    /// <summary>
    /// Falls back to the config's default name when no playerName item exists.
    /// </summary>
    public string name() {
        BBInventoryItem nameItem = mostRecentItemOfType("playerName");
        
        if (nameItem == null) {
            return BBConfigManager.instance.stringForKey("default name");
        }
        
        return nameItem.name;
    }

    public void visitSection(int sectionID) {
        string visitedKey = visitedSectionKey(sectionID);
        BBInventoryItem visitedItem = new BBInventoryItem(visitedKey, "section", visitedKey, 1, 0);
        pickupItem(visitedItem);
    }

    /// <summary>
    /// The guard is needed because the Hashtable indexer throws ArgumentNullException on a null
    /// key.
    /// </summary>
    public BBInventoryItem inventoryItem(string gameID) {
        if (gameID == null) {
            return null;
        }
        return inventory[gameID] as BBInventoryItem;
    }

    public bool carryingItem(string gameID) {
        BBInventoryItem item = inventoryItem(gameID);
        if (item == null) {
            return false;
        }

        if (item.quantity <= 0) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns 0 for an absent entry, and otherwise the stored quantity as it is.
    /// </summary>
    public int inventoryItemQuantity(string gameID) {
        BBInventoryItem item = inventoryItem(gameID);
        if (item == null) {
            return 0;
        }
        return item.quantity;
    }

    /// <summary>
    /// Starts from the pre-bonus quantity. Example: 3 plus 4 is 7, cut to the slot total if that is
    /// positive, then to the max_ item if that is positive. With max_health at 5, health ends at 5.
    /// </summary>
    public void incrementItem(BBInventoryItem newItem) {
        BBInventoryItem theItem = inventory[newItem.gameID] as BBInventoryItem;
        
        int oldQuantity = theItem.preBonusQuantity;
        int newQuantity = oldQuantity + newItem.quantity;
        theItem.slots += newItem.slots;

        if (theItem.slots > 0 && newQuantity > theItem.slots) {
            newQuantity = theItem.slots;
        }
        
        string maxItemGameID = maxItemGameIDforGameID(newItem.gameID);
        int quantityOfMaxItem = inventoryItemQuantity(maxItemGameID);
        if (quantityOfMaxItem > 0 && newQuantity > quantityOfMaxItem) {
            newQuantity = quantityOfMaxItem;
        }

        theItem.resetQuantity(newQuantity);
    }

    /// <summary>
    /// "health" maps to "max_health", the naming that checkMax also relies on.
    /// </summary>
    public string maxItemGameIDforGameID(string gameID) {
        string maxId = "max_" + gameID;
        return maxId;
    }

    /// <summary>
    /// Example: pre-bonus 3 minus 5 is -2, which is clamped to 0. Slots shrink by the dropped
    /// slots.
    /// </summary>
    public void decrementItem(BBInventoryItem newItem) {
        BBInventoryItem theItem = inventory[newItem.gameID] as BBInventoryItem;
        int oldQuantity = theItem.preBonusQuantity;      
        int newQuantity = oldQuantity - newItem.quantity;

        theItem.slots -= newItem.slots;
        if (theItem.slots > 0 && newQuantity > theItem.slots) {
            newQuantity = theItem.slots;
        }

        if (newQuantity < 0) {
            newQuantity = 0;
        }

        theItem.resetQuantity(newQuantity);
    }

    /// <summary>
    /// Logs each item with its equipped marker and pickupOrder.
    /// </summary>
    public void dumpInventory() {
        string equipped = string.Empty;
        foreach(string key in inventory.Keys) {
            BBInventoryItem item = inventory[key] as BBInventoryItem;
            if (item == null) {
                continue;
            }
            if (item.equipped) {
                equipped = "(EQUIPPED)";
            }
            else {
                equipped = string.Empty;
            }

            Debug.Log ("-->[" + item.gameID + "] " + item.inventoryDescription() + equipped + " (" +item.pickupOrder + ")");
        }
    }

    /// <summary>
    /// Linear search that returns -1 for a null list or no match.
    /// </summary>
    public int indexOfItem(string item, string[] itemList) {
        int index = 0;

        if (itemList == null) {
            return -1;
        }

        foreach (string str in itemList) {
            if (str == item) {
                return index;
            }
            ++index;
        }

        return -1;

    }
    /// <summary>
    /// The two config arrays are parallel: the ammo at the same index must be carried with quantity
    /// of at least 1, or that damage item is skipped.
    /// </summary>
    public BBInventoryItem bestDamage() {
        string[] specialDamage = BBConfigManager.instance.stringArrayForKey("damageIDsThatRequireAmmo");
        string[] specialAmmo = BBConfigManager.instance.stringArrayForKey("damageAmmo");
        
        int maxDamage = -1;
        BBInventoryItem maxItem = null;

        foreach (string key in inventory.Keys) {
            BBInventoryItem item = inventory[key] as BBInventoryItem;
            if (item == null) {
                continue;
            }

            if (item.quantity == 0) {
                continue;
            }

            if (item.type == "damage") {
                // 6 is the "magic" number here that says a d6 is worth the value of 1 stat point.
                int thisDamage = (item.diceValue * 6) + item.baseValue;
                if (thisDamage > maxDamage) {
                    
                    int specialIndex = indexOfItem(item.gameID, specialDamage);
                    if (specialIndex >= 0) {
                        string ammoString = specialAmmo[specialIndex];
                        if (inventoryItemQuantity(ammoString) < 1) {
                            continue;
                        }
                    }
                    maxItem = item;
                    maxDamage = thisDamage;
                }
            }
        }
        return maxItem;
    }

    public void handleCommand(string raw) {
        // Only forceEquip takes an argument after the colon. The other commands must match the
        // whole first part exactly, and unknown commands are ignored.
        string[] comp = raw.Split(new char[] {':'});
        if (comp.Length > 1 && comp[0] == "forceEquip") {
            forceEquip(comp[1]);
            return;
        }

        if (comp[0] == "cloneSpecialAct4Scene21SavePoint") {
            cloneSpecialActSavePoint("act4s21");
            return;
        }

        if (comp[0] == "cloneSpecialAct2SavePoint") {
            cloneSpecialActSavePoint("act2");
            return;
        }

        if (comp[0] == "cloneSpecialAct3SavePoint") {
            cloneSpecialActSavePoint("act3");
            return;
        }

        if (comp[0] == "cloneSpecialAct4SavePoint") {
            cloneSpecialActSavePoint("act4");
            return;
        }

        if (comp[0] == "cloneSpecialAct5SavePoint") {
            cloneSpecialActSavePoint("act5");
            return;
        }

        if (comp[0] == "cloneSpecialAct5Restore") {
            cloneSpecialAct5Restore();
            return;
        }
    }

    /// <summary>
    /// The save is passed as a callback to playOnNextFrame and the lambda captures this, so it
    /// stores the character as it is when the callback runs.
    /// </summary>
    public void cloneSpecialActSavePoint(string actID) {
        Debug.Log("SAVE POINT!!! " + actID);

        BBAnimationHelper.playOnNextFrame(BBAnimationHelper.instance, () => { 
            BBGameController.instance.saveGameController.saveCharacterWithName(this, "CloneActSavePointForDeadCharacters" + actID);
        });
    }

    /// <summary>
    /// Reads stats from the save written by the act 4 scene 21 command, calling setNoBonus on its
    /// items first. The aspects listed below are set to 1 only where entries already exist.
    /// </summary>
    public void cloneSpecialAct5Restore() {
        BBCharacter act4Start = BBGameController.instance.saveGameController.loadSavedCharacter("CloneActSavePointForDeadCharactersact4s21");
        foreach (BBInventoryItem item in act4Start.inventory.Values) {
            item.setNoBonus();
        }
        resetQuantityWithID(act4Start.inventoryItemQuantity("Wits"), "Wits");
        resetQuantityWithID(act4Start.inventoryItemQuantity("fighting"), "fighting");
        resetQuantityWithID(act4Start.inventoryItemQuantity("Charisma"), "Charisma");
        resetQuantityWithID(act4Start.inventoryItemQuantity("health"), "health");
        resetQuantityWithID(act4Start.inventoryItemQuantity("max_health"), "max_health");
        resetQuantityWithID(1, "Engineer");
        resetQuantityWithID(1, "MonkeyStyleAspect");
        resetQuantityWithID(1, "PhysicAspect");
        resetQuantityWithID(1, "PilotAspect");
        resetQuantityWithID(1, "SlayerAspect");
    }


    /// <summary>
    /// Does nothing for an absent entry, so it never creates items.
    /// </summary>
    public void resetQuantityWithID(int quantity, string gameID) {
        BBInventoryItem item = inventoryItem(gameID);
        if (item == null) {
            return;
        }

        item.resetQuantity(quantity);
    }

    public void cloneSpecialActLoadPoint(string actID) {
    }

    /// <summary>
    /// Equipping is delegated to BBEquipItemAction.
    /// </summary>
    public void forceEquip(string gameID) {
        Debug.Log("FORCE EQUIP!!!!  " + gameID);
        BBEquipItemAction.equipItemWithID(gameID);
    }

    /// <summary>
    /// Swaps the pre-bonus values of Skill and Luck, then of their max items. Skill 9 and Luck 7
    /// become Skill 7 and Luck 9. refreshStats then applies bonuses again.
    /// </summary>
    public void HoHSkillLuckSwap() {
        BBInventoryItem luck = inventoryItem("Luck");
        BBInventoryItem skill = inventoryItem("Skill");
        
        int tmp = skill.preBonusQuantity;
        skill.resetQuantity(luck.preBonusQuantity);
        luck.resetQuantity(tmp);

        BBInventoryItem maxLuck = inventoryItem("max_Luck");
        BBInventoryItem maxSkill = inventoryItem("max_Skill");

        tmp = maxSkill.preBonusQuantity;
        maxSkill.resetQuantity(maxLuck.preBonusQuantity);
        maxLuck.resetQuantity(tmp);

        refreshStats();
    }

    /// <summary>
    /// Counts distinct section entries, not visits. Visiting section 3 twice and section 5 once
    /// gives 2.
    /// </summary>
    public int stepNumber() {
        int sections = 0;
        foreach (BBInventoryItem item in inventory.Values) {
            if (item.type == "section") {
                ++sections;
            }
        }
        return sections;
    }
}
