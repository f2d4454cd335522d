using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine;

/*
 * Story links, parsed from the "value" Hashtable of a section record (BBSection makes them).
 *
 * Every link:
 *   "link"       words shown in the text; the last word carries the button.
 *   "sectionID"  target section, string or number (plain links go there; 0 or absent for rolls).
 *   "gameID"     ID of the link's result items (roll, combat and popup kinds).
 *
 * Done links: a link that picked up its result carries the item <gameID> (type "roll") and is
 * blocked from then on. Its result item is <gameID><result> (type "roll"), e.g. "trollWIN",
 * "trollLOSE", "door2"; filter records on these item IDs show the outcome in the section.
 *
 * Roll kinds (BBRollLink.cs), all rolled through BBDiceThrower, result WIN or LOSE:
 *   roll             "dice" (default 2), "target": WIN when total >= target.
 *   modRoll          as roll, total plus "modifier" (number) plus the quantity of item "modifierID".
 *   statRoll         "dice", "statID": WIN when total <= the character's quantity of that stat.
 *   luck             statRoll with "statID" default "Luck".
 *   skill            statRoll with "statID" default "Skill".
 *   difficultyCheck  as roll, "target" replaced by "targets": {"Novice": 5, "Bookworm": 7,
 *                    "Classic": 9} for the difficulty item the character carries
 *                    (DifficultyLevelNovice, ...).
 *   every roll kind: "winText", "loseText" (result popup), config "roll popup template"
 *                    (<total>, <target>) and "roll popup ok" for the popup's other words.
 *   combat, ffcombat, zombat: "enemies" (list of enemy IDs, or one ID as a string),
 *                    "combatControllerTag" (tag of the object that runs it); that controller picks
 *                    up WIN or LOSE (or 1 for the mini-games).
 *
 * Popup kinds (BBPopupLink.cs): "text" (popup message), "choices" (button labels, at most 4),
 * "cancel" (optional extra button that just closes), "unavailableText" and "okButton" (the
 * popup of an itemLink or trade that is not available).
 *   inputLink   picking choice n (from 1) picks up <gameID>n; with "inputID" the chosen words are also
 *               kept as the name of item inputID (type inputID; "playerName" is the player's name).
 *   riddle      "answer" (the right choice's words): WIN or LOSE.
 *   itemLink    "itemID", "qty" (default 1), "consume" (bool): offered when carried, WIN.
 *   trade       as itemLink (always consumed) plus "getID", "getQty", WIN.
 */

public enum BBLinkType { LINK, ROLL, STAT, SKILL, COMBAT, TRADE }

public class BBStoryLink {

	public Hashtable record;
	public ArrayList linkWords = new ArrayList();
	public int sectionID;
	public string gameID;
	public BBLinkType type = BBLinkType.LINK;
	public string delegateAction;
	public bool psychicLink;

	public BBStoryLink(Hashtable aRecord) {
		record = aRecord;
		sectionID = BBSystemHelper.intFromHashObject(record["sectionID"]);
		gameID = record["gameID"] as string;
		setLinkText(string.Empty + record["link"]);
	}

	protected void setLinkText(string text) {
		linkWords.Clear();
		foreach (string word in text.Split(new char[]{' '})) {
			if (word.Length > 0) {
				linkWords.Add(word);
			}
		}
	}

	public string linkText() {
		return string.Join(" ", (string[]) linkWords.ToArray(typeof(string)));
	}

	/// <summary>
	/// Shows the display ID in place of the section number in the link's words ("Turn to 2" with
	/// 2 mapped to 17 reads "Turn to 17").
	/// </summary>
	public void setDisplaySectionWithMap(Hashtable sectionMap) {
		string displayID = sectionMap[string.Empty + sectionID] as string;
		if (displayID == null) {
			return;
		}
		setLinkText(Regex.Replace(string.Empty + record["link"], "\\b" + sectionID + "\\b", displayID));
	}

	protected BBCharacter character() {
		return BBGameController.instance.character;
	}

	public virtual bool isBlock() {
		return character().carryingItem(gameID);
	}

	public void pickupLinkItem(int result) {
		pickupLinkItem(string.Empty + result);
	}

	/// <summary>
	/// Marks the link done (item gameID) and keeps its result (item gameID + result).
	/// </summary>
	public void pickupLinkItem(string result) {
		character().pickupItem(new BBInventoryItem(gameID, "roll", gameID, 1, 0));
		character().pickupItem(new BBInventoryItem(gameID + result, "roll", gameID + result, 1, 0));
	}
}
