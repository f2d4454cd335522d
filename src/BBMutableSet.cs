using System.Collections;

/// <summary>
/// A set that keeps the order items were first added in; adding an item again does nothing.
/// </summary>
public class BBMutableSet
{
	private ArrayList items = new ArrayList();
	
	public void Add(object item)
	{
		if (items.Contains(item)) {
			return;
		}
		items.Add(item);
	}
	
	public void AddItemsFromArrayList(ArrayList newItems)
	{
		foreach (object item in newItems) {
			Add(item);
		}
	}
	
	public ArrayList AllItems()
	{
		return items;
	}
}
