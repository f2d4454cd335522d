using UnityEngine;

public class BBInventoryHoHFear : BBInventoryItemQuantity
{
	public override void updateDisplay()
	{
		// The second number is Fear plus its countdown, so it shows the threshold, for example 2
		// and 4 give "2/6".
		int quantity = BBGameController.instance.character.inventoryItemQuantity ("Fear");
		int quantity2 = BBGameController.instance.character.inventoryItemQuantity("Fearcountdown") + quantity;
		setLabelContent("" + quantity + "/" + quantity2);
	}
}
