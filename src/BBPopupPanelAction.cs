using UnityEngine;

/// <summary>
/// Shows a battle's panel with a pop, and pops it away again, leaving it inactive. A popup during
/// the shrink takes over from it, so the panel stays.
/// </summary>
public class BBPopupPanelAction : MonoBehaviour
{
	public GameObject panel;
	
	public void popup()
	{
		panel.SetActive(true);
		BBPopupper.lerpPop(panel.transform);
	}
	
	public void unpop()
	{
		BBPopupper.lerpUnpop(panel.transform, delegate() {
			panel.SetActive(false);
		});
	}
}
