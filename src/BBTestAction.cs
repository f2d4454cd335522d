/*
 * Prints a console line for each doTouchUp and doTouchDown message, showing that touches are
 * relayed to this object.
 */
using UnityEngine;

public class BBTestAction : MonoBehaviour
{
	void doTouchUp()
	{
		print ("touch UP!!");
	}
	
	void doTouchDown()
	{
		print ("touch Down!!");
	}
}
