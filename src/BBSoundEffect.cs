/*
 * Mutes this object's audio while BBSoundEffectsOn is 0, which is the default, and otherwise
 * restores the starting volume; this is checked again on each settings notification.
 */
using UnityEngine;

public class BBSoundEffect : MonoBehaviour {
	
	private float startVolume;
	
	private void Start () {
	
	   startVolume = audio.volume;
	
	   BBNotificationServer.instance.addObserver(gameObject, "BBSoundSettingsChanged");
	   BBSoundSettingsChanged();
	}
	
	
	private void  BBSoundSettingsChanged (){
		if (PlayerPrefs.GetInt("BBSoundEffectsOn", 0) == 0){
     		audio.volume = 0;
		} else {
     		audio.volume = startVolume;
		}
	}

}
