/*
 * Tells the combat controller that the combat options closed, after a delay of delay seconds
 * following the click.
 */
using UnityEngine;

public class BBNotifyGACombatAction : MonoBehaviour
{
	// --------------------------------------------------------------------------------
	public GACombatController combatController;
	
	public float delay = 0.35f;
	
	// --------------------------------------------------------------------------------
	private void OnClick()
	{
		// notifyController is invoked by name, so renaming it stops the call.
		this.Invoke("notifyController", delay);
	}
	
	
	public void notifyController()
	{		
		if(combatController == null)
		{
			return;
		}
		
		combatController.combatOptionsDidClose();
	}
}
