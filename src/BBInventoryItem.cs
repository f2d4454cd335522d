/*
 * Holds one inventory entry, with its game ID, display type, name, counts and stat and combat
 * values, and converts it to and from a Hashtable archive. Items are built from an archive or from
 * an ID, type and name with defaults, and updateWithBook later refreshes names and stats from the
 * book. preBonusQuantity keeps the count before bonuses so setNoBonus can restore it, and the
 * description methods produce the label text.
 */
using System.Collections;

public class BBInventoryItem
{
	public string gameID;
	public int quantity;
	public string type;
	public string name;
	public int slots;
	public int pickupOrder;
	public string statID;
	public int statValue;
	public bool equipped;
	public string bonusID;
	public int bonusValue;
	public int attackValue;
	public int defendValue;
	public int preBonusQuantity;
	public int damageModifier;
	public int diceValue;
	public int baseValue;
	public int charges;

	/// <summary>
	/// Restores an item written by archiveRepresentation; statID and bonusID stay null when their
	/// keys are absent, and equipped stays false.
	/// </summary>
	public BBInventoryItem(Hashtable archive)
	{
		quantity = BBSystemHelper.intFromHashObject(archive["quantity"]);
		statValue = BBSystemHelper.intFromHashObject(archive["statValue"]);
		bonusValue = BBSystemHelper.intFromHashObject(archive["bonusValue"]);
		slots = BBSystemHelper.intFromHashObject(archive["slots"]);
		damageModifier = BBSystemHelper.intFromHashObject(archive["damageModifier"]);
		diceValue = BBSystemHelper.intFromHashObject (archive["diceValue"]);
		baseValue = BBSystemHelper.intFromHashObject (archive["baseValue"]);
		charges = BBSystemHelper.intFromHashObject(archive["charges"]);
		attackValue = BBSystemHelper.intFromHashObject(archive["attackValue"]);
		defendValue = BBSystemHelper.intFromHashObject(archive["defendValue"]);
		pickupOrder = BBSystemHelper.intFromHashObject(archive["pickupOrder"]);
		preBonusQuantity = BBSystemHelper.intFromHashObject(archive["preBonusQuantity"]);

		gameID = archive["gameID"] as string;
		type = archive["type"] as string;
		name = archive["name"] as string;
		if(archive["statID"] != null) {
			statID = archive["statID"] as string;
		}
		if(archive["bonusID"] != null) {
			bonusID = archive["bonusID"] as string;
		}
	}

	public BBInventoryItem(string anID, string aType, string aName) : this(anID, aType, aName, 1, 0)
	{
	}

	public BBInventoryItem(string anID, string aType, string aName, int qty, int newSlots)
	{
		gameID = anID;
		type = aType; // This determines if the item is currency, weapon, etc.
		// A null type becomes hidden, which filteredList leaves out of every category.
		if(type == null) type = "hidden";

		name = aName; // This is the name that's displayed.
		if(name == null) name = gameID;

		quantity = qty;
		preBonusQuantity = qty;
		slots = newSlots; // 0 means no display in the inventory screen.
		statID = null; // The name of the character stat that this item affects.
		statValue = 0;
		bonusID = null; // The name of a character stat that gives a bonus (extra, not current) to a character stat.
		bonusValue = 0;
		damageModifier = 0;
		equipped = false;
		// Combat values default to 1; charges of -1 keeps inventoryDescription from adding charge
		// text.
		attackValue = 1;
		defendValue = 1;
		baseValue = 0;
		diceValue = 0;
		pickupOrder = 0;
		charges = -1;
	}
	
	/// <summary>
	/// Writes every field except equipped; null statID and bonusID are omitted, matching the
	/// archive constructor's checks.
	/// </summary>
	public Hashtable archiveRepresentation()
	{
		Hashtable archive = new Hashtable();
		archive["quantity"] = quantity;
		archive["statValue"] = statValue;
		archive["bonusValue"] = bonusValue;
		archive["slots"] = slots;
		archive["diceValue"] = diceValue;
		archive["baseValue"] = baseValue;
		archive["attackValue"] = attackValue;
		archive["defendValue"] = defendValue;
		archive["pickupOrder"] = pickupOrder;
		archive["preBonusQuantity"] = preBonusQuantity;
		archive["damageModifier"] = damageModifier;
		archive["gameID"] = gameID;
		archive["type"] = type;
		archive["name"] = name;
		archive["charges"] = charges;
		if(statID != null) archive["statID"] = statID;
		if(bonusID != null) archive["bonusID"] = bonusID;
		return archive;
	}
	
	/// <summary>
	/// Copies every field except equipped; the constructor first sets preBonusQuantity to quantity,
	/// and the initializer then overwrites it with the source's own value.
	/// </summary>
	public BBInventoryItem deepCopy()
	{
		return new BBInventoryItem(gameID, type, name, quantity, slots) {statValue = this.statValue, charges = this.charges, bonusValue = this.bonusValue, attackValue = this.attackValue,
			defendValue = this.defendValue, diceValue = this.diceValue, baseValue = this.baseValue,
			pickupOrder = this.pickupOrder, preBonusQuantity = this.preBonusQuantity, damageModifier = this.damageModifier,
			statID = this.statID, bonusID = this.bonusID };
	}

	/// <summary>
	/// Restores the count before bonuses, e.g. quantity 12 with preBonusQuantity 10 becomes 10.
	/// </summary>
	public void setNoBonus()
	{
		quantity = preBonusQuantity;
	}

	/// <summary>
	/// Sets both counts so a later setNoBonus keeps this value.
	/// </summary>
	public void resetQuantity(int aQuantity)
	{
		quantity = aQuantity;
		preBonusQuantity = aQuantity;
	}

	public string damageDescription()
	{
		// Items with no dice count fall back to the inventory text.
		if(statValue == 0) return inventoryDescription();
		// Example: statValue 2 and damageModifier -1 give "name 2d6-1"; a modifier of 1 gives "name 2d6+1".
		string desc = name + " " + statValue + "d6";
		if(damageModifier != 0) desc += (damageModifier > 0 ? "+" : "") + damageModifier;
		return desc;
	}

	/// <summary>
	/// Picks the text by type: name and proxy items use fixed or configured templates, damage items
	/// fill a configured template, and other items show the name with slots or a count.
	/// </summary>
	public string inventoryDescription()
	{
		if(type == "name") {
			return "Name:" + name;
		}
		if(type == "proxy") {
			string template = BBConfigManager.instance.stringForKey("inventoryDisplay_" + type);
			// Without a configured template, a proxy reads like name VIT:5.
			if(template == null) return name + " VIT:" + quantity;
		
			return template.Replace("<name>", name).Replace("<quantity>", string.Empty + quantity);
		}
		
		if(type == "damage") {
			 string damageTemplate = BBConfigManager.instance.stringForKey("inventoryDisplay_" + type).Replace("<name>", name);
			// E.g. diceValue 2 and baseValue -1 put 2D6 in place of <dice> and -1 in place of
			// <base>; a zero value leaves its placeholder as configured.
			if(diceValue > 0) {
				string diceReplacement = string.Empty + diceValue + "D6";
				damageTemplate = damageTemplate.Replace("<dice>", diceReplacement);
			}
			if(baseValue > 0) {
				string baseReplacement = "+" + baseValue;
				damageTemplate = damageTemplate.Replace("<base>", baseReplacement);
			}
			if(baseValue < 0) {
				string baseReplacement = string.Empty + baseValue;
				damageTemplate = damageTemplate.Replace("<base>", baseReplacement);
			}
			// Charges of 0 or more append the configured charge text, with the count in place of
			// <insert>.
			if(charges > -1) {
				string chargeTemplate = BBConfigManager.instance.stringForKey("inventory charge template").Replace("<insert>", string.Empty + charges);
				damageTemplate += chargeTemplate;
			}
			return damageTemplate;
		}

		// Any item with slots shows quantity over slots, e.g. 3 and 10 give name:3/10.
		if(slots > 0) {
			return name + ":" + quantity + "/" + slots;
		}
		if(quantity > 1 && slots > 0) {
			return name + ":" + quantity + "/" + slots;
		}
		// Without slots, a count above one reads like name x4; a count of one or zero shows just
		// the name.
		if(quantity > 1 && slots == 0) {
			return name + " x" + quantity;
		}
		return name;
	}

	/// <summary>
	/// Refreshes name, stat, attack, defend and bonus fields from the book object with the same
	/// gameID; section, roll and playerName items, the currentlyequippeditem entry and IDs the book
	/// lacks are left unchanged.
	/// </summary>
	public void updateWithBook(BBBook theBook)
	{
		if(type == "section") return;
		if(type == "roll") return;
		if(type == "playerName") return;
		if(gameID == "currentlyequippeditem") return; // this is a dynamic object.
		Hashtable gameObject = theBook.gameObjectWithID(gameID);
		if (gameObject == null) return;
		if (gameObject["name"] != null)
			name = gameObject["name"] as string;
		if (gameObject["statID"] != null) {
			statID = gameObject["statID"] as string;
			// A stat or bonus value is parsed from its text only when the matching ID is present,
			// so the ID and its value change together.
			statValue = int.Parse("" + gameObject["statValue"]);
		}
		if (gameObject["attackValue"] != null) {
			attackValue = int.Parse("" + gameObject["attackValue"]);
		}
		if (gameObject["defendValue"] != null) {
			defendValue = int.Parse("" + gameObject["defendValue"]);
		}
		if (gameObject["bonusID"] != null) {
			bonusID = gameObject["bonusID"] as string;
			bonusValue = int.Parse("" + gameObject["bonusValue"]);
		}
	}
}
