/*
 * Shows Fear over a threshold of Fearcountdown plus Fear; e.g. Fear 3 and Fearcountdown 4 show
 * 3/7.
 */
using UnityEngine;

public class BBInventoryHoHFear : BBInventoryItemQuantity
{
	public override void updateDisplay()
	{
		int fear = BBGameController.instance.character.inventoryItemQuantity ("Fear");
		int fearThreshold = BBGameController.instance.character.inventoryItemQuantity("Fearcountdown") + fear;
		setLabelContent("" + fear + "/" + fearThreshold);
	}
}
