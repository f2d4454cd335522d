/*
 * Shows the character's name, ignoring itemID.
 */
using UnityEngine;

public class BBInventoryName : BBInventoryItemQuantity
{
	public override void updateDisplay()
	{
		setLabelContent(BBGameController.instance.character.name());
	}
}
