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
			atDark();
			fadeTo(0.0f, atEnd);
		});
	}
	
	public void turnOnCamera()
	{
		fadeCamera.enabled = true;
	}
	
	public void turnOffCamera()
	{
		fadeCamera.enabled = false;
	}
}
