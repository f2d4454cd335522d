/*
 * Shows one image full screen over a backdrop: the imageCanvas quad gets a texture and a scale,
 * then it and blackFlag are turned on together, and doCloseImage turns both off again. Every show
 * path checks orientation first. A screen taller than it is wide counts as portrait and the image
 * fills the screen width; otherwise it fills the screen height, with the other side scaled to keep
 * the aspect ratio. Start calls doCloseImage so both objects begin hidden.
 */
using UnityEngine;

public class BBBigImage : MonoBehaviour
{
	public GameObject blackFlag;
	public GameObject imageCanvas;
	
	public float defaultImageWidth = 768.0f;
	public float defaultImageHeight = 1024.0f;
	
	
	// --------------------------------------------------------------------------------
	void Start()
	{	
		doCloseImage();
	}
	
	public void setFlagColor(Color theColor)
	{
		blackFlag.renderer.material.color = theColor;
	}


	// --------------------------------------------------------------------------------
	public void formatPortrait(GameObject originalImage)
	{
		float desiredWidth = Screen.width;
		// The multiplier maps the original's x scale onto the screen width and is applied to all
		// three axes. For example, an original 384 wide on a 768-pixel screen gives 2.
		float scaleMultiplier = desiredWidth / originalImage.transform.localScale.x;
		
		imageCanvas.transform.localScale = originalImage.transform.localScale * scaleMultiplier;
	}

	public void formatLandscape(GameObject originalImage)
	{
		float desiredHeight = Screen.height;
		float originalHeight = originalImage.transform.localScale.y;
		
		// The multiplier maps the original's y scale onto the screen height and is applied
		// uniformly. For example, 512 tall on a 1024-pixel screen gives 2.
		float scaleMultiplier = desiredHeight / originalHeight;
		imageCanvas.transform.localScale = originalImage.transform.localScale * scaleMultiplier;
	}
    
    public void showTexture(Texture texture, float useWidth, float useHeight)
	{		
		if(Screen.height > Screen.width)
		{
			// portrait
			float fixedScale = ((float)Screen.width) / useWidth;
			// Example: on a 768x1024 screen with a 384x512 image, fixedScale is 2 and newHeight is
			// 1024.
			float newHeight = useHeight * fixedScale;			
			imageCanvas.transform.localScale = new Vector3(Screen.width, newHeight, 1.0f);
		}
		else
		{
			// landscape
			float fixedScale = ((float)Screen.height) / useHeight;
			// Example: on a 1024x768 screen with a 400x300 image, fixedScale is 2.56 and newWidth
			// is 1024.
			float newWidth = useWidth * fixedScale;			
			imageCanvas.transform.localScale = new Vector3(newWidth, Screen.height, 1.0f);
		}
	
		imageCanvas.renderer.material.mainTexture = texture;
	
		// The backdrop and the canvas are shown only after the scale and texture are set.
		blackFlag.SetActive(true);
		imageCanvas.SetActive(true);
	}
    
    public void showImage(string imageName, float aspectRatio)
    {
        // The load is started before the scale is set. The scale comes only from aspectRatio
        // (width over height). In portrait at 768 wide, 0.75 gives a height of 1024.
        BBResourceLoader.findFullRezImage(this, imageName, imageCanvas.renderer.material, 0.0f);
        
        if(Screen.height > Screen.width)
		{
            float width = Screen.width;
            imageCanvas.transform.localScale = new Vector3(width, width/aspectRatio, 1.0f);
		}
		else
		{
			float height = Screen.height;
            imageCanvas.transform.localScale = new Vector3(height*aspectRatio, height, 1.0f);
		}
    
        blackFlag.SetActive(true);
        imageCanvas.SetActive(true);
    }
	
	public void showImageWithName(string imageName)
	{	
        Debug.Log("start image " + Time.realtimeSinceStartup);
		BBResourceLoader.findFullRezImage(this, imageName, imageCanvas.renderer.material, 0.0f);
		
		if(Screen.height > Screen.width)
		{
			// These overloads size from defaultImageWidth/defaultImageHeight, not from the loaded
			// image.
			formatPortrait();
		}
		else
		{
			formatLandscape();
		}
	
		blackFlag.SetActive(true);
		imageCanvas.SetActive(true);
        Debug.Log("end image " + Time.realtimeSinceStartup);
	}


	public void formatPortrait()
	{
		float useWidth = Screen.width;
		float useHeight = defaultImageHeight;	// the default height of the image
		
		// Example: with the 768x1024 defaults on a 1536-wide screen, fixedScale is 2 and newHeight
		// is 2048.
		float fixedScale = useWidth / defaultImageWidth;
		
		float newHeight = useHeight * fixedScale;
		
		imageCanvas.transform.localScale = new Vector3(Screen.width, newHeight, 1.0f);
	}


	public void formatLandscape()
	{
		float screenHeight = Screen.height;
		float imageHeight = defaultImageHeight;	// the default height of the image
		
		// Example: with the 768x1024 defaults on a 768-tall screen, fixedScale is 0.75 and
		// newWidth is 576.
		float fixedScale = screenHeight / imageHeight;
		
		float newWidth = defaultImageWidth * fixedScale;
		
		imageCanvas.transform.localScale = new Vector3(newWidth, Screen.height, 1.0f);
	}


	public void doCloseImage()
	{
		blackFlag.SetActive(false);
		imageCanvas.SetActive(false);
        // This runs after both objects are hidden, so assets no longer referenced can be unloaded
        // and the managed heap collected.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
	}
}
