using UnityEngine;

/// <summary>
/// The settings window: it starts open, open() shows it again, and BBCloseSettingsNotification
/// (BBCloseSettingsWindowAction, special items) folds it away.
/// </summary>
public class BBSettingsWindow : MonoBehaviour
{
	void Start()
	{
		BBNotificationServer.instance.addObserver(gameObject, "BBCloseSettingsNotification");
	}
	
	void open()
	{
		transform.localScale = Vector3.one;
	}
	
	void BBCloseSettingsNotification()
	{
		transform.localScale = Vector3.zero;
	}
}
