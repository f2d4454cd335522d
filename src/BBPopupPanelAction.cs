using UnityEngine;

/// <summary>
/// Shows a battle's panel with a pop, and pops it away again, leaving it inactive.
/// </summary>
public class BBPopupPanelAction : MonoBehaviour
{
	public GameObject panel;	// this object when unset
	public bool isShowing;
	
	GameObject thePanel()
	{
		return (panel != null) ? panel : gameObject;
	}
	
	public void popup()
	{
		isShowing = true;
		thePanel().SetActive(true);
		BBPopupper.lerpPop(thePanel().transform);
	}
	
	public void unpop()
	{
		isShowing = false;
		
		BBPopupper.lerpUnpop(thePanel().transform, delegate() {
			// A popup during the shrink keeps the panel.
			if(!isShowing) {
				thePanel().SetActive(false);
			}
		});
	}
}
