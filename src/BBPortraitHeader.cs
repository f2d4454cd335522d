/*
 * Used only in portrait: on a screen wider than it is tall, the object destroys itself. Otherwise
 * the section header takes the title's position, and each BBToggleHeader notification swaps which
 * of the two is active after invokeDelay seconds.
 */
using UnityEngine;

public class BBPortraitHeader : MonoBehaviour
{
	public BBConfigTextMesh titleHeader;
	public TextMesh sectionHeader;
	public float invokeDelay = 0.17f;

	void Start ()
	{
		if(BBGameScreen.Height() < BBGameScreen.Width()) {
			Destroy (gameObject);
			return;
		}
		sectionHeader.transform.position = titleHeader.transform.position;
		titleHeader.gameObject.SetActive(false);
		BBNotificationServer.instance.addObserver(gameObject, "BBToggleHeader");
	}

	void toggle()
	{
		if(titleHeader.gameObject.activeSelf) {
			titleHeader.gameObject.SetActive(false);
			sectionHeader.gameObject.SetActive(true);
		} else {
			titleHeader.gameObject.SetActive(true);
			sectionHeader.gameObject.SetActive(false);
		}
	}
	
	void BBToggleHeader()
	{
		Invoke("toggle", invokeDelay);
	}
}
