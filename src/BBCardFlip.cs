/*
 * Moves this camera back along z from panelToFlip, keeping the panel's x and y, so its vertical
 * field of view spans exactly screenHeight; e.g. 60° FOV and height 768 give theta 30, opposite
 * 384, adjacent ≈ 665.
 */
using UnityEngine;

public class BBCardFlip : MonoBehaviour {

	public GameObject panelToFlip;
	public bool rotateChildren;
	
	// Use this for initialization
	void Start ()
	{
		Vector3 temp = panelToFlip.transform.localPosition;
		float theta = camera.fieldOfView / 2;
		float opposite = BBOrientationController.screenHeight / 2;
		float adjacent = opposite / Mathf.Tan(theta * Mathf.Deg2Rad);
		Debug.Log("theta " + theta);
		Debug.Log("opposite " + opposite);
		Debug.Log("adjacent " + adjacent);
		
		temp.z-= adjacent;
		
		transform.localPosition = temp;
		
	}
	
}
