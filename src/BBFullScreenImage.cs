/*
 * Shows one image full screen. showImage, run at Start when showOnStart is set, passes the
 * directory and name to the inline image, loads it and starts both faders. doTouchUp reverses both
 * fades and destroys the object one second later.
 */
using UnityEngine;
public class BBFullScreenImage : MonoBehaviour
{
	public BBFader blackBackdrop;
	public BBFader imageFader;
	
	public BBInlineImage image;
	
	public string resourceDirectory = string.Empty;
	public string imageName = string.Empty;
	
	
	public Camera popupCamera;
	
	public bool showOnStart;
	
	void Start()
	{
		if(showOnStart == true)
		{
			showImage();
		}
	}
	
	public void showImage()
	{
	
		image.resourceDirectory = resourceDirectory;
		image.imageName = imageName;
		
		image.loadTexture();
		
		blackBackdrop.startFade();
		imageFader.startFade();
	}
	
	private void doTouchUp()
	{
		blackBackdrop.startFadeIn(false);
		imageFader.startFadeIn(false);
		Invoke("delayedDestroy",1);
	}
	
	private void delayedDestroy()
	{
		Destroy(gameObject);
	}

}
