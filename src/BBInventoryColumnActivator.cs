/*
 * Activates or deactivates this object's children to match the orientation controller's
 * doubleColumn flag and the two show flags; with both flags set, they are always shown.
 */
using UnityEngine;

public class BBInventoryColumnActivator : MonoBehaviour
{
	public bool showsInDoubleColumn;
	public bool showsInSingleColumn = true;

	void updateDisplay()
	{
		if(showsInDoubleColumn && BBOrientationController.instance.doubleColumn) {
			show ();
		} else if(showsInSingleColumn && !BBOrientationController.instance.doubleColumn) {
			show ();
		} else {
			hide();
		}
	}

	public void hide()
	{
		gameObject.setChildrenActive(false);
	}

	public void show()
	{
		gameObject.setChildrenActive(true);
	}
}
