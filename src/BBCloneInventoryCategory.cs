/*
 * Lists the character's items for the configured categories as newline-separated lines in one
 * label, or with showInHand only the equipped item. Items come sorted from BBInventorySorter, and
 * those with zero quantity and zero slots are skipped. When nothing remains, handleEmpty shows a
 * configured reminder or deactivates the object. Refreshes follow a late load and each item-used
 * notification.
 */
using UnityEngine;
using System.Collections;

public class BBCloneInventoryCategory : MonoBehaviour
{
	public string[] categories;
	public bool showsWhenEmpty;
	public bool showInHand;
	public UILabel listLabel;
	public bool showHiddenItems;
	
	void Start()
	{
		if(listLabel == null) {
			// Falls back to the first direct child carrying a UILabel; deeper descendants are not
			// searched, and the result stays null if none has one.
			listLabel = labelInHierarchy(transform);
		}		
		BBNotificationServer.instance.registerForLateLoad(gameObject);
	}

	public void lateLoad()
	{
		Invoke("updateDisplay", 0.2f);
		BBNotificationServer.instance.addObserver(gameObject, "BBItemWasUsedNotification");
	}

	public void BBItemWasUsedNotification()
	{
		Invoke ("updateDisplay", 0.1f);
	}
	
	public UILabel labelInHierarchy(Transform parentTransform)
	{
		foreach(Transform child in parentTransform) {
			UILabel childLabel = child.gameObject.GetComponent<UILabel>();
			if(childLabel != null) {
				return childLabel;
			}
		}
		return null;
	}
	
	public virtual void updateDisplay()
	{
		ArrayList inventory;
		
		if(showHiddenItems) {
			inventory = BBInventorySorter.specialItems(BBGameController.instance.character);
		} else {
			inventory = BBInventorySorter.filteredList(BBGameController.instance.character, categories);
		}
		
		if(showInHand) {
			// In-hand mode discards the category list, so an empty hand leads straight to
			// handleEmpty.
			inventory.Clear();
			BBInventoryItem equippedItem = BBEquipItemAction.equippedItem();
			if(equippedItem != null) {
				inventory.Add (equippedItem);
			}
		}
		
		if(inventory.Count == 0) {
			handleEmpty();
			return;
		}
		
		gameObject.SetActive(true);
		
		string labelString = string.Empty;
		
		bool firstLine = true;
		foreach(BBInventoryItem invItem in inventory) {
			if(invItem.quantity == 0 && invItem.slots == 0) {
				continue;
			}
			if(!firstLine) labelString += "\n";
			if(firstLine) firstLine = false;
			labelString += invItem.inventoryDescription();
        }
		
		if(labelString.Length == 0) {
			handleEmpty();
			return;
		}
		
		if(showInHand) {
			labelString += "\n";
		}
		
		setLabelContent(labelString);
	}
	
	public void setLabelContent(string content)
	{
		listLabel.text = content;
		listLabel.MarkAsChanged();
	}

	public void handleEmpty()
	{
		if(showsWhenEmpty) {
			// The config key uses only the first category, so showsWhenEmpty needs at least one
			// entry in categories.
			string emptyReminder = "inventory no " + categories[0];
			setLabelContent(BBConfigManager.instance.stringForKey(emptyReminder));
		} else {
			gameObject.SetActive(false);
		}
	}
}
