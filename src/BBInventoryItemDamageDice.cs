/*
 * Shows the best damage item's dice as e.g. 2D6+1, 2D6-1 or 2D6, depending on the sign of
 * baseValue.
 */
using UnityEngine;

public class BBInventoryItemDamageDice : BBInventoryItemQuantity
{
	public override void updateDisplay()
	{
		BBInventoryItem bestDamage = BBGameController.instance.character.bestDamage();
		// With the zombat override flag set, the configured weapon replaces the best damage item;
		// if it is not found, the label keeps its old text.
		if(BBConfigManager.instance.boolForKey("zombatDoOverrideWeapon")) {
			string zombatID = BBConfigManager.instance.stringForKey("zombatWeaponGameID");
			bestDamage = BBGameController.instance.character.inventoryItem(zombatID);
		}
			
		if(bestDamage == null) {
			return;
		}
		
		if(bestDamage.baseValue > 0) {
			setLabelContent("" + bestDamage.diceValue + "D6+" + bestDamage.baseValue);
		} else 	if(bestDamage.baseValue < 0) {
			setLabelContent("" + bestDamage.diceValue + "D6" + bestDamage.baseValue);
		} else {
			setLabelContent("" + bestDamage.diceValue + "D6");
		}
	}
}
