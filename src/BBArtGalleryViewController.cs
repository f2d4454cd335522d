/*
 * Asks every child to refresh its display once late loading runs and again each time the object is
 * enabled.
 */
using UnityEngine;

public class BBArtGalleryViewController : MonoBehaviour
{
	public BBArtGalleryViewController ()
	{
	}
		
	
	public void Start()
	{
	
		BBNotificationServer.instance.registerForLateLoad(gameObject);
		
	}
	
	public void lateLoad()
	{
		
		gameObject.BroadcastMessage("updateDisplay",SendMessageOptions.DontRequireReceiver);
		
	}
	
	
	
	public void OnEnable()
	{
		gameObject.BroadcastMessage("updateDisplay",SendMessageOptions.DontRequireReceiver);
	}
	
}
