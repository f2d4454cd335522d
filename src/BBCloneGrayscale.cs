/*
 * Turns the psychic-vision image effect on and off with the start and stop notifications, whose
 * names match the methods below, and restores it after loading when the character still holds an
 * inPsychicVision item.
 */
using UnityEngine;

public class BBCloneGrayscale : MonoBehaviour {
    
	public ImageEffectBase imageEffect;
	public float magnitude = 0.1f;
	
	
	void Start()
	{
		BBNotificationServer.instance.addObserver(gameObject, "BBStartPsychicCamera");
		BBNotificationServer.instance.addObserver(gameObject, "BBStopPsychicCamera");
		BBNotificationServer.instance.registerForLateLoad(gameObject);
	}
	
	public void lateLoad()
	{
		// Any quantity above zero turns the effect on; zero or less leaves it as it is.
		if(BBGameController.instance.character.inventoryItemQuantity("inPsychicVision") > 0)
		{
			BBStartPsychicCamera();
		}
	}
	
	public void BBStartPsychicCamera()
	{
		imageEffect.enabled = true;
	}
	
	public void BBStopPsychicCamera()
	{
		imageEffect.enabled = false;
	}
}
