// Stand-in for the controller of a combat system that is not among these sources: it logs the call.
using UnityEngine;

/// <summary>
/// The combat controller that BBNotifyGACombatAction tells when the combat options have closed.
/// </summary>
public class GACombatController : MonoBehaviour
{
	public void combatOptionsDidClose()
	{
		Debug.Log("combat options closed");
	}
}
