/*
 * Logs a metrics event on touch, using eventKey and the optional param.
 */
using System;
using UnityEngine;

public class BBLogEventAction : MonoBehaviour
{	
	// --------------------------------------------------------------------------------
	public String param;
	
	public String eventKey = "button_metric";
	
	
	// --------------------------------------------------------------------------------
	private void doTouchUp()
	{	
		// log the click event
		if(param == null)
		{
            // Only a null param uses the one-argument call. An empty string is still sent as a
            // parameter.
            BBMetricsController.logEvent(eventKey);
		}
		else
		{
            BBMetricsController.logEvent(eventKey, param);
		}
	}
}
