using System.Collections;
using UnityEngine;

/// <summary>
/// Notifications by name: posting a name runs the method of that name on every object observing
/// it. Kept across scene loads, so objects that outlive a scene (the game controller) stay
/// registered; observers that were destroyed are skipped and forgotten.
/// </summary>
public class BBNotificationServer : MonoBehaviour
{
	private Hashtable observers = new Hashtable();
	private ArrayList lateLoaders = new ArrayList();
	
	private static BBNotificationServer sharedInstance = null;
	
	public static BBNotificationServer instance {
		get {
			if (sharedInstance == null) {
				sharedInstance = FindObjectOfType(typeof(BBNotificationServer)) as BBNotificationServer;
			}
			return sharedInstance;
		}
	}
	
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}
	
	/// <summary>
	/// Adding the same object for the same name twice keeps one entry.
	/// </summary>
	public void addObserver(GameObject observer, string notificationName)
	{
		ArrayList list = observers[notificationName] as ArrayList;
		if (list == null) {
			list = new ArrayList();
			observers[notificationName] = list;
		}
		if (list.Contains(observer)) {
			return;
		}
		list.Add(observer);
	}
	
	public void postNotification(string notificationName)
	{
		ArrayList list = observers[notificationName] as ArrayList;
		if (list == null) {
			return;
		}
		// A copy, because an observer may add or remove observers while it runs.
		foreach (GameObject observer in new ArrayList(list)) {
			if (observer == null) {
				list.Remove(observer);
				continue;
			}
			observer.SendMessage(notificationName, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// The object's lateLoad runs on the server's next frame, once the scene's objects have started
	/// and the game controller holds a character.
	/// </summary>
	public void registerForLateLoad(GameObject lateLoader)
	{
		lateLoaders.Add(lateLoader);
	}
	
	void Update()
	{
		if (lateLoaders.Count == 0) {
			return;
		}
		
		BBGameController controller = BBGameController.instance;
		if (controller.character == null) {
			controller.loadCharacter();
		}
		
		ArrayList toLoad = new ArrayList(lateLoaders);
		lateLoaders.Clear();
		foreach (GameObject lateLoader in toLoad) {
			if (lateLoader == null) {
				continue;
			}
			lateLoader.SendMessage("lateLoad", SendMessageOptions.DontRequireReceiver);
		}
	}
}
