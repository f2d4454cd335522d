using System;
using System.Collections;
using UnityEngine;

// A book is one JSON file, Resources/Books/<name>.json (name as BBGameController builds it, e.g.
// "book", "fr_book", "rules"):
//   "sections":    { "1": [ record, ... ] }   records as BBSection reads them, e.g.
//                  {"type":"text","value":"words"}, {"type":"turnto","value":{"link":"Go","sectionID":"2"}},
//                  {"type":"pickup","value":{"gameID":"Sword","qty":1,"slots":0}} (drop alike),
//                  {"type":"plus","value":{"gameID":"gold","modifierID":"loot"}} (minus alike),
//                  {"type":"stash"}, {"type":"unstash"}, {"type":"gameEngineCommand","value":"forceEquip:Gun"},
//                  {"type":"image","value":"picture"}, {"type":"filter","value":"Key"} ... {"type":"filter","value":"none"}
//   "sectionMap":  { "1": "1", "2": "17" }     display IDs as text, read when "use random display IDs" is on
//   "gameObjects": { "<gameID>": { ... } }     the key is the gameID (copied in as "gameID")
//   "imageMeta":   { "<image>": { "width": 320, "height": 200 } }
// gameObjects keys, as their readers use them:
//   items (BBCharacter.pickupItemWithID, BBInventoryItem.updateWithBook): type, name, and as needed
//     statID + statValue, bonusID + bonusValue, attackValue, defendValue, base, dice, charges,
//     damageModifier. Types the code gives meaning to: damage (weapons: dice, base, charges),
//     attackStat, defendStat, rangedAttackStat, lifeStat, healing, buff, ailment, perk, bookmark,
//     persistent, hidden, and those listed in the settings' equipTypes/stashTypes/tempTypes.
//   enemies (BBCloneBattle, BBCloneBattleOfWits, BBCloneBattleOfWitsAndCharisma): type "enemy",
//     name, attackValue, lifeValue, defendValue, and the keys named by the settings
//     "battle of wits enemy statKey" and "battle of charisma enemy statKey".
//   achievements (BBAchievement): type "achievement" or "imageAchievement", gameID, name,
//     gameCenterID (number), thumbnail, required (list of gameIDs), count; image ones add file
//     (or image), the image that gains them.

/// <summary>
/// A book loaded from the game's resources. Sections are built when first asked for (BBSection
/// reads the character then) and cached.
/// </summary>
public class BBBook
{
	public Hashtable imageMeta;
	
	private Hashtable sections;
	private Hashtable sectionMap;
	private Hashtable gameObjects;
	private Hashtable sectionCache = new Hashtable();
	
	public BBBook(string name)
	{
		TextAsset bookFile = Resources.Load("Books/" + name) as TextAsset;
		Hashtable book = BBJSONParser.JsonDecode(bookFile.text) as Hashtable;
		sections = book["sections"] as Hashtable;
		sectionMap = book["sectionMap"] as Hashtable;
		gameObjects = book["gameObjects"] as Hashtable;
		imageMeta = book["imageMeta"] as Hashtable;
		
		foreach (DictionaryEntry entry in gameObjects) {
			(entry.Value as Hashtable)["gameID"] = entry.Key;
		}
	}
	
	/// <summary>
	/// The cached section while the character is the same one with no new items since it was
	/// built (a new item can change what the section shows, e.g. psychic vision); otherwise a
	/// fresh one.
	/// </summary>
	public BBSection sectionWithID(int sectionID)
	{
		Hashtable cached = sectionCache[sectionID] as Hashtable;
		if (cached != null) {
			BBCharacter character = BBGameController.instance.character;
			if ((cached["character"] as BBCharacter) == character && (int)cached["pickupIndex"] == character.pickupIndex) {
				return cached["section"] as BBSection;
			}
		}
		return cacheSectionWithID(sectionID);
	}
	
	/// <summary>
	/// Builds the section now, for the character as it is, and keeps it for sectionWithID.
	/// </summary>
	public BBSection cacheSectionWithID(int sectionID)
	{
		ArrayList records = sections[string.Empty + sectionID] as ArrayList;
		BBSection section = new BBSection(sectionID, records, sectionMap);
		
		BBCharacter character = BBGameController.instance.character;
		Hashtable cached = new Hashtable();
		cached["section"] = section;
		cached["character"] = character;
		cached["pickupIndex"] = character.pickupIndex;
		sectionCache[sectionID] = cached;
		return section;
	}
	
	/// <summary>
	/// The record of an item, enemy or achievement; null when the book has none.
	/// </summary>
	public Hashtable gameObjectWithID(string gameID)
	{
		return gameObjects[gameID] as Hashtable;
	}
	
	public ArrayList gameObjectsOfType(string type)
	{
		ArrayList result = new ArrayList();
		foreach (DictionaryEntry entry in gameObjects) {
			Hashtable record = entry.Value as Hashtable;
			if (type.Equals(record["type"])) {
				result.Add(record);
			}
		}
		return result;
	}
	
	/// <summary>
	/// Width and height from imageMeta; zero when the image is not listed.
	/// </summary>
	public Vector2 imageSizeForKey(string key)
	{
		Hashtable meta = imageMeta[key] as Hashtable;
		if (meta == null) {
			return Vector2.zero;
		}
		return new Vector2(Convert.ToSingle(meta["width"]), Convert.ToSingle(meta["height"]));
	}
}
