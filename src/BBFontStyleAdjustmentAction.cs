/*
 * Cycles through font sets and shows the current set's name. doTouchUp moves the BBFontController
 * index by fontAdjustmentStep, updates the label from the config key "<font key> font name", and
 * posts BBUpdateFont. The first label text is set in lateLoad after registering for late load, not
 * in Start.
 */
using UnityEngine;

public class BBFontStyleAdjustmentAction : MonoBehaviour
{	
	// --------------------------------------------------------------------------------	
	public UILabel fontStyleLabel;
    public int fontAdjustmentStep = 1;
    
    
    // --------------------------------------------------------------------------------
    public void Start()
    {
        BBNotificationServer.instance.registerForLateLoad(gameObject);
    }
    
    public void lateLoad()
    {
        // The label text is a config lookup keyed by the current text font key plus " font name".
        string key = BBFontController.instance.keyForTextFont() + " font name";
        fontStyleLabel.SendMessage("setLabelContent", BBConfigManager.instance.stringForKey(key), SendMessageOptions.DontRequireReceiver);
    }
	
	// --------------------------------------------------------------------------------
	private void doTouchUp()
	{
		// The index changes first so the label and the BBUpdateFont listeners see the new font
		// set.
		BBFontController.instance.incrementFontSetIndex(fontAdjustmentStep);
		
        string key = BBFontController.instance.keyForTextFont() + " font name";
        fontStyleLabel.SendMessage("setLabelContent", BBConfigManager.instance.stringForKey(key), SendMessageOptions.DontRequireReceiver);
	
        BBNotificationServer.instance.postNotification("BBUpdateFont");
	}
}
