/*
 * Steps the stored reading font size by fontAdjustmentStep on each touch and keeps it between the
 * configured minFontSize and maxFontSize. It saves the size in PlayerPrefs under BBFontSize, with
 * a default of 10, shows it in fontSizeLabel, and posts BBUpdateFont.
 */
using UnityEngine;

public class BBFontSizeAdjustmentAction : MonoBehaviour
{
	// --------------------------------------------------------------------------------
	public UILabel fontSizeLabel;
    /// <summary>
    /// A negative step makes this a decrease button.
    /// </summary>
    public int fontAdjustmentStep = 1;
	
	// --------------------------------------------------------------------------------
	private void Start()
	{		
		// update the UI label
		float fontSize = PlayerPrefs.GetFloat("BBFontSize", 10);
		fontSizeLabel.text = "" + fontSize;
	}
	
	private void doTouchUp()
	{
		float fontSize = PlayerPrefs.GetFloat("BBFontSize", 10);
		int maxFontSize = BBConfigManager.instance.intForKey("maxFontSize");
		int minFontSize = BBConfigManager.instance.intForKey("minFontSize");
		
		// Example: stored 10, step 1, and max 12 give 11. At 12, the next press stays at 12.
		fontSize += fontAdjustmentStep;
		
		// Max is checked before min, so if the config has min above max, the min value wins.
		if(fontSize > maxFontSize) { fontSize = maxFontSize; }
		if(fontSize < minFontSize) { fontSize = minFontSize; }
				
		// update the PlayerPref value
		PlayerPrefs.SetFloat("BBFontSize", fontSize);
		
		// update the UI label
		fontSizeLabel.text = "" + fontSize;
		
        BBNotificationServer.instance.postNotification("BBUpdateFont");
	}
}
