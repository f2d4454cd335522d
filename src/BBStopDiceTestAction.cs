/*
 * On click, finds "DiceThrower", stops its repeated testing, resets it, and destroys parentHolder
 * 0.25 seconds later.
 */
using UnityEngine;

public class BBStopDiceTestAction : MonoBehaviour {

	public BBDiceThrower diceThrower;
	public GameObject parentHolder;
	
	float delay = 0.25f;

	void OnClick()
	{
		GameObject theThrower = GameObject.Find("DiceThrower");
		diceThrower = theThrower.GetComponent<BBDiceThrower>();
		
		diceThrower.continueDiceTesting = false;
		diceThrower.reset();
		Invoke("demolish",delay);
	}
	
	void demolish()
	{
		Destroy(parentHolder);
	}
}
