/*
 * On click, finds the "DiceThrower" object and runs its dice test, after delay seconds when delay
 * is positive or at once otherwise.
 */
using UnityEngine;

public class BBRunDiceTestAction : MonoBehaviour {

	public BBDiceThrower diceThrower;
	public float delay = 1.0f;

	void OnClick()
	{
		GameObject theThrower = GameObject.Find("DiceThrower");
		// This lookup replaces any diceThrower assigned in the inspector on every click.
		diceThrower = theThrower.GetComponent<BBDiceThrower>();
		
		if(delay > 0)
		{
			Invoke("delayedRun",delay);
		}
		else
		{
			diceThrower.runDiceTest();
		}
		
	}
	
	public void delayedRun()
	{
		diceThrower.runDiceTest();
	}
}
