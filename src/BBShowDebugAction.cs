/*
 * Toggles a debug panel. A click animates the NGUI panel's clip range between its starting value
 * and openRange over 0.4 seconds and shows or hides the listed objects. isAnimating blocks further
 * clicks until the lerp's second delegate clears it.
 */
using UnityEngine;

public class BBShowDebugAction : MonoBehaviour {
	
	/// <summary>
	/// Captured in Start, so the panel's clip range at that moment is the closed state.
	/// </summary>
	Vector4 startRange;
	public Vector4 openRange;
	
	public GameObject[] objectsToActivate;
	
	public UIPanel clippingPanel;
	
	bool isShowing;
	bool isAnimating;

	// Use this for initialization
	void Start () {
	
		// clippingPanel must be assigned before Start, or this read fails.
		startRange = clippingPanel.clipRange;
		
		foreach(GameObject anObject in objectsToActivate)
		{
			anObject.SetActive(false);
		}
	}

	void OnClick () {
	
		// Clicks during an animation are dropped rather than queued.
		if(isAnimating){return;}
		
		if(isShowing)
		{
			close();
		}
		else
		{
			open();
		}
	}
	
	public void close()
	{
		isAnimating = true;
		
		BBAnimationHelper.lerpMe(this, 0.4f,
		                         delegate(float lerpValue) {
			
			clippingPanel.clipRange = Vector4.Lerp(openRange, startRange, lerpValue);
		}, 
			delegate() {
				
				
				isAnimating = false;
				isShowing = false;
			});
		
		// On close the objects are hidden at once while the clip range is still shrinking. On open
		// they are shown before it grows.
		foreach(GameObject anObject in objectsToActivate)
		{
			anObject.SetActive(false);
		}
		
	}
	public void open()
	{
		foreach(GameObject anObject in objectsToActivate)
		{
			anObject.SetActive(true);
		}
		
		isAnimating = true;
		
		BBAnimationHelper.lerpMe(this, 0.4f,
		                         delegate(float lerpValue) {
			
			clippingPanel.clipRange = Vector4.Lerp(startRange, openRange, lerpValue);
		}, 
			delegate() {
				
				
				isAnimating = false;
				isShowing = true;
			});
	}
}
