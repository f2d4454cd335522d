/*
 * Writes the character's sorted items for the configured categories, one inventoryDescription per
 * line, into a label. The list is built once, 0.2 seconds after Start, with no observer for later
 * changes; subclasses override updateDisplay. When the list is empty or every item has zero
 * quantity and zero slots, handleEmpty shows a configured reminder or deactivates the object.
 */
using UnityEngine;
using System.Collections;

public class BBInventoryCategory : MonoBehaviour
{
	public string[] categories;
	public bool showsWhenEmpty;
	public UILabel listLabel;
	public bool showHiddenItems;
	
	void Start()
	{
		if(listLabel == null) {
			listLabel = labelInHierarchy(transform);
		}
		Invoke("updateDisplay", 0.2f);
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
		
		// showHiddenItems takes every inventory item regardless of categories, without excluding
		// hidden or roll types.
		if(showHiddenItems) {
			inventory = BBInventorySorter.specialItems(BBGameController.instance.character);
		} else {
			inventory = BBInventorySorter.filteredList(BBGameController.instance.character, categories);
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
			// The key is built from categories[0], so showsWhenEmpty needs at least one category.
			string emptyReminder = "inventory no " + categories[0];
			setLabelContent(BBConfigManager.instance.stringForKey(emptyReminder));
		} else {
			gameObject.SetActive(false);
		}
	}
}
