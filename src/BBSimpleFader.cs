using UnityEngine;

/// <summary>
/// The screen fader (object "SimpleFader"): fades out, acts while dark, fades back in, and acts
/// again; its camera draws the cover only while it is needed.
/// </summary>
public class BBSimpleFader : BBFader
{
	public Camera fadeCamera;
	
	public void fadeWithActions(System.Action atDark, System.Action atEnd)
	{
		fadeTo(1.0f, delegate() {
			if(atDark != null) {
				atDark();
			}
			fadeTo(0.0f, atEnd);
		});
	}
	
	public void turnOnCamera()
	{
		if(fadeCamera != null) {
			fadeCamera.enabled = true;
		}
	}
	
	public void turnOffCamera()
	{
		if(fadeCamera != null) {
			fadeCamera.enabled = false;
		}
	}
}
