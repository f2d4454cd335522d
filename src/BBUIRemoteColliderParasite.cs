using UnityEngine;

/// <summary>
/// Lends this object's collider to another object: touches on it are passed to the host.
/// </summary>
public class BBUIRemoteColliderParasite : MonoBehaviour
{
	public GameObject host;
	
	void doTouchUp()
	{
		if(host != null) {
			host.SendMessage("doTouchUp", SendMessageOptions.DontRequireReceiver);
		}
	}
}
