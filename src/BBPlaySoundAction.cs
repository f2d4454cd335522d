/*
 * On click, plays the assigned clip through the SoundFX object, or posts soundNotification when no
 * clip is set; nothing plays if SoundFX is absent.
 */
using UnityEngine;

public class BBPlaySoundAction : MonoBehaviour
{
	public AudioClip clip;
	public string soundNotification = "BBPlayBoxCheck";
	
	void OnClick()
	{
		if(clip == null)
		{
			BBNotificationServer.instance.postNotification(soundNotification);
			return ;
		}
		
		GameObject sfx = GameObject.Find("SoundFX");
		if(sfx != null)
		{
			sfx.SendMessage("playClip", clip, SendMessageOptions.DontRequireReceiver);
		}
	}
}
