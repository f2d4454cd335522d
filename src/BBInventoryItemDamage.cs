/*
 * Shows the inventory text of the character's best damage item, or the configured no-damage text
 * when bestDamage returns null.
 */
using UnityEngine;

public class BBInventoryItemDamage : BBInventoryItemQuantity
{
	public override void updateDisplay()
	{
		BBInventoryItem bestDamage = BBGameController.instance.character.bestDamage();
		if(bestDamage == null) {
			string notFoundString = BBConfigManager.instance.stringForKey("inventory no damage");
			setLabelContent(notFoundString);
			return;
		}

		setLabelContent (bestDamage.inventoryDescription());
	}
}
