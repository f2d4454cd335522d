/*
 * Shows a link's choices in the shared popup panel and turns a tapped button into a story outcome.
 * doPopup either fills a one-button notice when isAvailable fails, or labels one button per choice
 * plus an optional cancel, each sending a message to popupDelegate. The BBPopupLinkChoice
 * component there routes popupChoiceN to didChoose, which runs the overridable choose, refreshes
 * stats and reports popupRollDidComplete. Subclasses change availability and what a choice picks
 * up.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// A link that offers its choices in the shared popup (record keys in BBStoryLink.cs). A choice
/// picks up the link's result and sends popupRollDidComplete to the link's button object; the
/// cancel and OK buttons send it popupDismissed.
/// </summary>
public class BBPopupLink : BBStoryLink {

	public GameObject popupDelegate;

	public BBPopupLink(Hashtable aRecord) : base(aRecord) {}

	public virtual bool isAvailable() {
		return true;
	}

	public void doPopup() {
		BBUIPopupPanel panel = BBUIPopupPanel.sharedPopupPanel;
		ArrayList choices = record["choices"] as ArrayList;
		string cancel = record["cancel"] as string;

		if (!isAvailable()) {
			panel.setPopupContents(record["unavailableText"] as string);
			panel.buttonCount = 1;
			panel.setButtonLabel(0, record["okButton"] as string);
			panel.setButtonAction(0, "popupDismissed", popupDelegate);
			panel.showPopup();
			return;
		}

		BBPopupLinkChoice receiver = popupDelegate.GetComponent<BBPopupLinkChoice>();
		if (receiver == null) {
			receiver = popupDelegate.AddComponent<BBPopupLinkChoice>();
		}
		// This is set on every doPopup, so a receiver shared by several links answers the link
		// opened last.
		receiver.link = this;

		panel.setPopupContents(record["text"] as string);
		// Three choices and a cancel make four buttons, with cancel at index 3.
		panel.buttonCount = choices.Count + ((cancel == null) ? 0 : 1);
		for (int i = 0; i < choices.Count; i++) {
			panel.setButtonLabel(i, choices[i] as string);
			panel.setButtonAction(i, "popupChoice" + i, popupDelegate);
		}
		if (cancel != null) {
			panel.setButtonLabel(choices.Count, cancel);
			panel.setButtonAction(choices.Count, "popupDismissed", popupDelegate);
		}
		panel.showPopup();
	}

	public void didChoose(int index) {
		choose(index);
		character().refreshStats();
		popupDelegate.SendMessage("popupRollDidComplete");
	}

	protected virtual void choose(int index) {
		// Choice 0 passes 1, and choice 2 passes 3.
		pickupLinkItem(index + 1);
	}

	protected string choiceText(int index) {
		return (record["choices"] as ArrayList)[index] as string;
	}
}

/// <summary>
/// Put on the link's button object by BBPopupLink; the popup's choice buttons call it by name.
/// </summary>
public class BBPopupLinkChoice : MonoBehaviour {
	public BBPopupLink link;

	/// <summary>
	/// Only indexes 0 to 3 have a method here.
	/// </summary>
	void popupChoice0() { link.didChoose(0); }
	void popupChoice1() { link.didChoose(1); }
	void popupChoice2() { link.didChoose(2); }
	void popupChoice3() { link.didChoose(3); }
}

public class BBInputLink : BBPopupLink {
	public BBInputLink(Hashtable aRecord) : base(aRecord) {}

	protected override void choose(int index) {
		string inputID = record["inputID"] as string;
		if (inputID != null) {
			// Replaces any held inputID item with one named after the chosen text, quantity 1,
			// before the base pickup.
			character().inventory.Remove(inputID);
			character().pickupItem(new BBInventoryItem(inputID, inputID, choiceText(index), 1, 0));
		}
		base.choose(index);
	}
}

public class BBRiddleLink : BBPopupLink {
	public BBRiddleLink(Hashtable aRecord) : base(aRecord) {}

	protected override void choose(int index) {
		// The chosen text must match answer exactly, case included.
		pickupLinkItem(choiceText(index) == record["answer"] as string ? "WIN" : "LOSE");
	}
}

public class BBItemLink : BBPopupLink {
	protected string itemID;
	protected int quantity;

	public BBItemLink(Hashtable aRecord) : base(aRecord) {
		itemID = record["itemID"] as string;
		quantity = (record["qty"] == null) ? 1 : BBSystemHelper.intFromHashObject(record["qty"]);
	}

	public override bool isAvailable() {
		// With qty 2 and one carried, doPopup shows the unavailable text instead.
		return character().inventoryItemQuantity(itemID) >= quantity;
	}

	protected virtual bool consumes() {
		// Only a boolean true counts; the string "true" or the number 1 does not.
		return Equals(record["consume"], true);
	}

	protected override void choose(int index) {
		if (consumes()) {
			character().dropItem(new BBInventoryItem(itemID, null, itemID, quantity, 0));
		}
		pickupLinkItem("WIN");
	}
}

public class BBTradeLink : BBItemLink {
	public BBTradeLink(Hashtable aRecord) : base(aRecord) {
		type = BBLinkType.TRADE;
	}

	protected override bool consumes() {
		return true;
	}

	protected override void choose(int index) {
		// Gives getQty of getID first. The base then always drops qty of itemID, since consumes is
		// forced true, and picks up WIN.
		character().pickupItemWithID(record["getID"] as string, BBSystemHelper.intFromHashObject(record["getQty"]));
		base.choose(index);
	}
}
