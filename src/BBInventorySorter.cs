/*
 * Supplies the inventory views with their lists: filteredList picks items whose type matches a
 * category, or any equipped item for the category equipped, and specialItems returns all items.
 * Both sort by pickupOrder through InventoryItemComparer.
 */
using System.Collections;
using System.Collections.Generic;

public class BBInventorySorter
{
	private Hashtable sortedItems = new Hashtable();
	protected InventoryItemComparer itemComparer = new InventoryItemComparer();
	
	public static ArrayList filteredList(BBCharacter character, string[] categoryTypes)
	{
		ArrayList inventory = new ArrayList();
		inventory.AddRange(character.inventory.Values);

		ArrayList filteredItems = new ArrayList();

		foreach(BBInventoryItem invItem in inventory)
		{
			foreach(string type in categoryTypes) {
				// Hidden and roll items never appear in a filtered list, and an item matching two
				// of the given categories is added twice.
				if(invItem.type == "hidden" || invItem.type == "roll") continue;
				if(invItem.equipped && type == "equipped") {
					filteredItems.Add(invItem);
				} else if(invItem.type == type) {
					filteredItems.Add (invItem);
				}
			}
		}

		InventoryItemComparer comparer = new InventoryItemComparer();
		filteredItems.Sort(comparer);
		
		return filteredItems;
	}

	public static ArrayList specialItems(BBCharacter character)
	{
		ArrayList inventory = new ArrayList();
		inventory.AddRange(character.inventory.Values);
		
		InventoryItemComparer comparer = new InventoryItemComparer();
		inventory.Sort(comparer);
		
		return inventory;
	}

	public ArrayList itemsInCategory(string category)
	{
		return sortedItems[category] as ArrayList;
	}
}

public class InventoryItemComparer : IComparer 
{

	private static BBInventoryItem i1;
	private static BBInventoryItem i2;
	
	/// <summary>
	/// Orders items by ascending pickupOrder, e.g. 2 before 5; ties return 0.
	/// </summary>
	int IComparer.Compare(object a, object b) 
	{
		i1 = (BBInventoryItem)a;
		i2 = (BBInventoryItem)b;
		if(i1.pickupOrder > i2.pickupOrder) return 1;
		if(i1.pickupOrder < i2.pickupOrder) return -1;
		return 0;
	}
}
