using UnityEngine;

/// <summary>
/// Shows a stat over its maximum, e.g. "7/10" for stamina and max_stamina.
/// </summary>
public class BBInventoryStatWithMax : BBInventoryItemQuantity
{
	public string maxGameID = "max_stamina";
	
	public override void updateDisplay()
	{
		int quantity = BBGameController.instance.character.inventoryItemQuantity(itemID);
		int maxQuantity = BBGameController.instance.character.inventoryItemQuantity(maxGameID);
		setLabelContent("" + quantity + "/" + maxQuantity);
	}
}
