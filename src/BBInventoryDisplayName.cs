/*
 * Shows the item's name plus the delimiter, e.g. the name Gold gives Gold:.
 */
using UnityEngine;

public class BBInventoryDisplayName : BBInventoryItemQuantity
{
	public string delimiter = ":";

	public override void updateDisplay()
	{
		BBInventoryItem inv = BBGameController.instance.character.inventoryItem (itemID);
		setLabelContent(inv.name + delimiter);
	}
}
