/*
 * Shows current/max, where current is the itemID quantity plus the best damage item's baseValue
 * and max is the maxGameID quantity; e.g. 9, 1 and 11 give 10/11.
 */
using UnityEngine;

public class BBInventoryFFSkill : BBInventoryStatWithMax
{
	public override void updateDisplay()
	{
		BBInventoryItem bestDamage = BBGameController.instance.character.bestDamage();
		int quantity = BBGameController.instance.character.inventoryItemQuantity (itemID);
		if(bestDamage != null) {
			quantity += bestDamage.baseValue;
		}
		int maxQuantity = BBGameController.instance.character.inventoryItemQuantity (maxGameID);
		setLabelContent("" + quantity + "/" + maxQuantity);
	}
}
