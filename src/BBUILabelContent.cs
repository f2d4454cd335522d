using UnityEngine;

/// <summary>
/// Sets the text of the UILabel on its object; inventory displays and settings labels use it.
/// </summary>
public class BBUILabelContent : MonoBehaviour
{
	public UILabel label;	// the label on this object when unset
	
	public void setLabelContent(string content)
	{
		if(label == null) {
			label = GetComponent<UILabel>();
		}
		
		label.text = content;
		label.MarkAsChanged();
	}
}
