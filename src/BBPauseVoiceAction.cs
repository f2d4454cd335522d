/*
 * Shows a play or pause state for voice-over on a button and toggles playback on click, re-reading
 * the controller's state at start, on each settings notification and after each click.
 */
using UnityEngine;

public class BBPauseVoiceAction : MonoBehaviour
{
	public UISprite voiceIsOnSprite;
	public UISprite voiceIsOffSprite;
	
	void Start()
	{
		BBNotificationServer.instance.addObserver(gameObject,"BBVoiceOverSettingsDidChange");
		BBVoiceOverSettingsDidChange();
	}
	
	void BBVoiceOverSettingsDidChange()
	{
		// With voice-over off, both sprites hide and the collider is disabled, so the button can't
		// be clicked.
		if(!BBVoiceOverController.voiceOverIsEnabled())
		{
			voiceIsOnSprite.gameObject.SetActive(false);
			voiceIsOffSprite.gameObject.SetActive(false);
			collider.enabled = false;
			return ;
		}
		
		collider.enabled = true;
		
		if(BBVoiceOverController.voiceOverIsPlaying())
		{
			voiceIsOffSprite.gameObject.SetActive(false);
			voiceIsOnSprite.gameObject.SetActive(true);
		}
		else
		{
			voiceIsOnSprite.gameObject.SetActive(false);
			voiceIsOffSprite.gameObject.SetActive(true);
		}
	}
	
	void OnClick()
	{
		BBVoiceOverController.togglePlayPause();
		BBVoiceOverSettingsDidChange();
	}
}
