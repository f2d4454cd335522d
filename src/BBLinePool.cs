using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Reuses inactive layout lines, like BBWordPool does for words, and holds the sizes the layout
/// shares: line height and spacing, line width and page height. Lines are children of the pool,
/// so they are placed in its space.
/// </summary>
public class BBLinePool : MonoBehaviour
{
	public float lineHeight = 20;
	public float lineSpacing = 1;
	public float lineWidth = 400;
	public float pageHeight = 400;
	// The blank page that fills the empty column of a landscape spread.
	public GameObject placeholderPage;
	
	private List<BBMultiPassLayoutLine> pool = new List<BBMultiPassLayoutLine>();
	private static BBLinePool sharedInstance = null;
	
	public static BBLinePool instance {
		get {
			if (sharedInstance == null) {
				sharedInstance = FindObjectOfType(typeof(BBLinePool)) as BBLinePool;
				
				if (sharedInstance == null) {
					Debug.Log("Could not locate a BBLinePool object. You have to have exactly one BBLinePool in the scene.");
				}
			}
			
			return sharedInstance;
		}
	}
	
	/// <summary>
	/// The line gets the current lineWidth, since resetLine takes its open space from width.
	/// </summary>
	public BBMultiPassLayoutLine nextAvailableLine()
	{
		BBMultiPassLayoutLine line;
		
		if (pool.Count > 0)
		{
			line = pool[0];
			pool.RemoveAt(0);
		}
		else
		{
			GameObject lineObject = new GameObject("Line");
			lineObject.transform.parent = transform;
			lineObject.transform.localPosition = Vector3.zero;
			line = lineObject.AddComponent<BBMultiPassLayoutLine>();
		}
		
		line.width = lineWidth;
		return line;
	}
	
	public void returnItemsToPool(List<BBMultiPassLayoutLine> lines)
	{
		foreach (BBMultiPassLayoutLine line in lines)
		{
			line.clearLine();
			line.gameObject.SetActive(false);
			pool.Add(line);
		}
	}
}
