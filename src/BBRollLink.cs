/*
 * Resolves dice links. The dice count comes from the record and a BBDiceThrower throws them.
 * rollDidCompleteWithTotal adds modifier(), compares the total with target() and picks up WIN or
 * LOSE, keeping total and won for the result popup. Subclasses override only target, modifier,
 * rollUnder or isSimpleRoll.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// A link that rolls dice and picks up WIN or LOSE (record keys in BBStoryLink.cs). The kinds
/// differ only in the target, the modifier and whether the total must reach or stay under it.
/// </summary>
public class BBRollLink : BBStoryLink {

	public int dice;
	public int total;
	public bool won;

	public BBRollLink(Hashtable aRecord) : base(aRecord) {
		type = BBLinkType.ROLL;
		// Two dice when the record gives none.
		dice = (record["dice"] == null) ? 2 : BBSystemHelper.intFromHashObject(record["dice"]);
	}

	public virtual bool isSimpleRoll() {
		return true;
	}

	public virtual int target() {
		return BBSystemHelper.intFromHashObject(record["target"]);
	}

	public virtual int modifier() {
		return 0;
	}

	public virtual bool rollUnder() {
		return false;
	}

	public void quickRoll(BBDiceThrower diceThrower) {
		diceThrower.quickThrow(dice);
	}

	public void rollWithDiceThrower(BBDiceThrower diceThrower) {
		diceThrower.throwDice(dice);
	}

	public void rollDidCompleteWithTotal(int diceTotal) {
		total = diceTotal + modifier();
		// A roll of 7 with modifier 2 makes 9, which wins against target 8 when reaching. Rolling
		// under a stat of 10 it also wins, since 9 <= 10. A tie wins either way.
		won = rollUnder() ? (total <= target()) : (total >= target());
		pickupLinkItem(won ? "WIN" : "LOSE");
	}

	public string simpleRollPopupContent() {
		string template = BBConfigManager.instance.stringForKey("roll popup template");
		// target() is evaluated again here, and a missing winText or loseText adds nothing after
		// the space.
		return template.Replace("<total>", string.Empty + total).Replace("<target>", string.Empty + target()) + " " + record[won ? "winText" : "loseText"];
	}

	public string simpleRollPopupOkButton() {
		return BBConfigManager.instance.stringForKey("roll popup ok");
	}
}

public class BBModRollLink : BBRollLink {
	public BBModRollLink(Hashtable aRecord) : base(aRecord) {}

	public override int modifier() {
		// A modifier of 1 plus two carried modifierID items gives +3.
		return BBSystemHelper.intFromHashObject(record["modifier"]) + character().inventoryItemQuantity(record["modifierID"] as string);
	}
}

public class BBStatRollLink : BBRollLink {
	protected string statID;

	public BBStatRollLink(Hashtable aRecord) : this(aRecord, null) {
		// This runs after the protected constructor, so only this public constructor sets STAT;
		// BBLuckRollLink keeps ROLL.
		type = BBLinkType.STAT;
	}

	protected BBStatRollLink(Hashtable aRecord, string defaultStatID) : base(aRecord) {
		statID = record["statID"] as string;
		if (statID == null) {
			// A statID in the record overrides the default stat.
			statID = defaultStatID;
		}
	}

	public override int target() {
		return character().inventoryItemQuantity(statID);
	}

	public override bool rollUnder() {
		return true;
	}
}

public class BBLuckRollLink : BBStatRollLink {
	public BBLuckRollLink(Hashtable aRecord) : base(aRecord, "Luck") {}
}

public class BBSkillLink : BBStatRollLink {
	public BBSkillLink(Hashtable aRecord) : base(aRecord, "Skill") {
		type = BBLinkType.SKILL;
	}
}

public class BBDifficultyLink : BBRollLink {
	public BBDifficultyLink(Hashtable aRecord) : base(aRecord) {}

	public override int target() {
		Hashtable targets = record["targets"] as Hashtable;
		// Returns the target of the first carried level found. Hashtable key order is not fixed,
		// so with two such items either may win.
		foreach (string level in targets.Keys) {
			if (character().carryingItem("DifficultyLevel" + level)) {
				return BBSystemHelper.intFromHashObject(targets[level]);
			}
		}
		return base.target();
	}
}

/// <summary>
/// Not rolled here: the object tagged by combatControllerTag runs the fight and picks up WIN or LOSE.
/// </summary>
public class BBCombatLink : BBRollLink {

	public ArrayList enemies = new ArrayList();

	public BBCombatLink(Hashtable aRecord) : base(aRecord) {
		type = BBLinkType.COMBAT;
		if (record["enemies"] is ArrayList) {
			enemies.AddRange(record["enemies"] as ArrayList);
		} else if (record["enemies"] != null) {
			// A single value becomes one string, so 5 is stored as "5".
			enemies.Add(string.Empty + record["enemies"]);
		}
	}

	public override bool isSimpleRoll() {
		return false;
	}
}
