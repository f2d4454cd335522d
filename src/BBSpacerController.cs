using UnityEngine;

/// <summary>
/// Holds the spacer objects (BBUISpacer) placed under it for a laid-out section; a new layout
/// clears them before it starts.
/// </summary>
public class BBSpacerController : MonoBehaviour
{
	private static BBSpacerController sharedInstance = null;
	
	public static BBSpacerController instance {
		get {
			if (sharedInstance == null) {
				sharedInstance = FindObjectOfType(typeof(BBSpacerController)) as BBSpacerController;
				
				if (sharedInstance == null) {
					Debug.Log("Could not locate a BBSpacerController object. You have to have exactly one BBSpacerController in the scene.");
				}
			}
			
			return sharedInstance;
		}
	}
	
	/// <summary>
	/// Hides every spacer under the controller, whatever section the layout starts on.
	/// </summary>
	public void clearSpacers(int sectionID)
	{
		foreach (BBUISpacer spacer in GetComponentsInChildren<BBUISpacer>(true))
		{
			spacer.gameObject.SetActive(false);
		}
	}
}
