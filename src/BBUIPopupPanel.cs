using UnityEngine;

/// <summary>
/// The shared message popup: a contents label and up to four buttons. Callers fill it, then show
/// it; a pressed button closes it and sends its method name to its object ("nop" only closes).
/// </summary>
public class BBUIPopupPanel : MonoBehaviour
{
	public GameObject window;	// the part that shows and hides; the panel's own object stays active
	public UILabel contentLabel;
	public BBPopupButtonAction[] buttons = new BBPopupButtonAction[4];
	public UILabel[] buttonLabels = new UILabel[4];
	
	public int buttonCount = 1;
	public bool isShowing;
	
	private string[] buttonActions = new string[4];
	private GameObject[] buttonTargets = new GameObject[4];
	
	private static BBUIPopupPanel sharedInstance = null;
	
	public static BBUIPopupPanel sharedPopupPanel {
		get {
			if (sharedInstance == null) {
				sharedInstance = FindObjectOfType(typeof(BBUIPopupPanel)) as BBUIPopupPanel;
				
				if (sharedInstance == null) {
					Debug.Log("Could not locate a BBUIPopupPanel object. You have to have exactly one BBUIPopupPanel in the scene.");
				}
			}
			
			return sharedInstance;
		}
	}
	
	public void setPopupContents(string contents)
	{
		contentLabel.text = contents;
	}
	
	public void setButtonLabel(int index, string label)
	{
		buttonLabels[index].text = label;
	}
	
	public void setButtonAction(int index, string methodName, GameObject target)
	{
		buttonActions[index] = methodName;
		buttonTargets[index] = target;
	}
	
	public void showPopup()
	{
		// Each button reports its index back here; buttons past buttonCount are hidden.
		for(int i = 0; i < buttons.Length; i++)
		{
			buttons[i].popupDelegate = gameObject;
			buttons[i].buttonTag = i;
			buttons[i].gameObject.SetActive(i < buttonCount);
		}
		
		isShowing = true;
		window.SetActive(true);
		BBPopupper.lerpPop(window.transform);
	}
	
	void buttonPressed(int buttonTag)
	{
		// Closed first, so an action can open the next popup.
		isShowing = false;
		window.SetActive(false);
		
		if(buttonActions[buttonTag] != "nop")
		{
			buttonTargets[buttonTag].SendMessage(buttonActions[buttonTag]);
		}
	}
}
