using UnityEngine;

/// <summary>
/// The weapon in hand. The choice is kept in the character's hidden item "currentlyequippeditem",
/// whose name is the gameID of the chosen item, so it is saved with the character. On a weapon
/// button it shows its item and equips it when touched.
/// </summary>
public class BBEquipItemAction : MonoBehaviour
{
	public const string equippedItemID = "currentlyequippeditem";
	
	public UILabel valueLabel;
	public UISprite inHandMarker;
	
	BBInventoryItem itemToEquip;
	
	/// <summary>
	/// The chosen item while the character carries it; otherwise the best carried item of the
	/// first equip type that has one.
	/// </summary>
	public static BBInventoryItem equippedItem()
	{
		BBCharacter character = BBGameController.instance.character;
		
		BBInventoryItem choice = character.inventoryItem(equippedItemID);
		if (choice != null && character.carryingItem(choice.name)) {
			return character.inventoryItem(choice.name);
		}
		
		foreach (string type in character.equipTypes) {
			BBInventoryItem best = character.bestStatOfType(type);
			if (best != null && best.quantity > 0) {
				return best;
			}
		}
		return null;
	}
	
	public static void equipItemWithID(string gameID)
	{
		BBCharacter character = BBGameController.instance.character;
		BBInventoryItem choice = character.inventoryItem(equippedItemID);
		if (choice == null) {
			character.pickupItem(new BBInventoryItem(equippedItemID, "hidden", gameID, 1, 0));
			return;
		}
		choice.name = gameID;
		choice.resetQuantity(1);
	}
	
	public void setInventoryItem(BBInventoryItem newItem)
	{
		itemToEquip = newItem;
		valueLabel.text = newItem.inventoryDescription();
		inHandMarker.gameObject.SetActive(false);
	}
	
	public void alreadyInHand()
	{
		inHandMarker.gameObject.SetActive(true);
	}
	
	public void OnClick()
	{
		equipItemWithID(itemToEquip.gameID);
		// The weapon list observes this and redraws, marking the new weapon as in hand.
		BBNotificationServer.instance.postNotification("BBItemWasUsedNotification");
	}
}
