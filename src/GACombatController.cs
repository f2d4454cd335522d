using UnityEngine;

/// <summary>
/// The combat controller that BBNotifyGACombatAction tells when the combat options have closed.
/// </summary>
public class GACombatController : MonoBehaviour
{
	public bool optionsShowing;
	
	public void combatOptionsDidClose()
	{
		optionsShowing = false;
		Debug.Log("combat options closed");
	}
}
