/*
 * Opens a tapped image in the full-screen viewer when the config allows zooming. It hides the page
 * buttons. For a BBInlineImage on this object, it sets the viewer backdrop colour from the skin
 * mode and shows imageToBigify's texture at the inline image's final size. A BBGalleryItem on the
 * parent is checked only when no inline image is found.
 */
using UnityEngine;


// --------------------------------------------------------------------------------
// --------------------------------------------------------------------------------
public class BBImageBigifier : MonoBehaviour
{
	// --------------------------------------------------------------------------------
	public GameObject imageToBigify;
	
	// --------------------------------------------------------------------------------
	// --------------------------------------------------------------------------------
	private void doTouchUp()
	{	
        if(BBConfigManager.instance.boolForKey("allow image zooming") == false)
        {
            Debug.Log("image zooming is dissallowed");
            return;
        }
        
        // The page buttons are hidden before the viewer opens.
        BBNotificationServer.instance.postNotification("BBHidePageButtons");
       
        BBInlineImage imageToShow = this.GetComponent<BBInlineImage>();
        if(imageToShow != null)
        {
            handleInline(imageToShow);
            return;
        }
                
        BBGalleryItem galleryItem = (BBGalleryItem) this.transform.parent.GetComponent(typeof(BBGalleryItem));
        if(galleryItem != null)
        {
            handleGalleryItem(galleryItem);
            return;
        }
	}
    
    private void handleInline(BBInlineImage inlineImage)
    {
        GameObject bigImageObject = GameObject.Find("bigImage");
        
        // Skin mode 0 gives a black backdrop. Any other value gives white.
        if(PlayerPrefs.GetInt("BBSkinMode", 0) == 0)
        {
            bigImageObject.SendMessage("setFlagColor", Color.black, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            bigImageObject.SendMessage("setFlagColor", Color.white, SendMessageOptions.DontRequireReceiver);
        }

        BBBigImage bigImage = bigImageObject.GetComponent<BBBigImage>();
        
        // The texture comes from imageToBigify, while the width and height come from the inline
        // image, which set the displayed proportions.
        bigImage.showTexture(imageToBigify.renderer.material.mainTexture, inlineImage.finalWidth, inlineImage.finalHeight);
    }
    
    private void handleGalleryItem(BBGalleryItem galleryItem)
    {
    }
}
