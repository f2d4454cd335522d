using UnityEngine;

/// <summary>
/// Sets the text of the UILabel on its object; inventory displays and settings labels use it.
/// </summary>
public class BBUILabelContent : MonoBehaviour
{
	public void setLabelContent(string content)
	{
		UILabel label = GetComponent<UILabel>();
		label.text = content;
		label.MarkAsChanged();
	}
}
