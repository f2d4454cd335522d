using UnityEngine;
using System.Collections;

/// <summary>
/// Orientation and scale of the current screen: landscape when wider than high, two columns in
/// landscape, sizes scaled from a 768-pixel short side. Everything is read from Screen on use,
/// so a resolution change is followed at once.
/// </summary>
public class BBOrientationController : MonoBehaviour
{
	/// <summary>
	/// The short side of the screen the layout was designed for; aspectScale is 1 there.
	/// </summary>
	public float referenceShortSide = 768;
	
	private static BBOrientationController sharedInstance = null;
	
	public static BBOrientationController instance {
		get {
			if (sharedInstance == null) {
				sharedInstance = FindObjectOfType(typeof(BBOrientationController)) as BBOrientationController;
			}
			
			return sharedInstance;
		}
	}
	
	public static float screenWidth {
		get { return Screen.width; }
	}
	
	public static float screenHeight {
		get { return Screen.height; }
	}
	
	public bool isLandscape {
		get { return Screen.width > Screen.height; }
	}
	
	public bool doubleColumn {
		get { return isLandscape; }
	}
	
	/// <summary>
	/// Font and link sizes scale with the short side, e.g. 384 pixels gives 0.5.
	/// </summary>
	public float aspectScale {
		get { return Mathf.Min(Screen.width, Screen.height) / referenceShortSide; }
	}
	
	public Hashtable currentRezSet {
		get {
			Hashtable rezSet = new Hashtable();
			rezSet["x"] = Screen.width;
			rezSet["y"] = Screen.height;
			return rezSet;
		}
	}
	
	/// <summary>
	/// An inline image fits a column (the half screen in landscape) with a margin, and at most half
	/// the screen height; the config's unityInlineImageMax sizes, scaled, lower these when set.
	/// </summary>
	public float maxInlineImageWidth {
		get {
			float columnWidth = doubleColumn ? screenWidth / 2 : screenWidth;
			return limitWithConfig(columnWidth * 0.8f, "unityInlineImageMaxWidth");
		}
	}
	
	public float maxInlineImageHeight {
		get { return limitWithConfig(screenHeight * 0.5f, "unityInlineImageMaxHeight"); }
	}
	
	private float limitWithConfig(float size, string key)
	{
		float configSize = BBConfigManager.instance.floatForKey(key) * aspectScale;
		
		if (configSize > 0 && configSize < size)
		{
			return configSize;
		}
		
		return size;
	}
}
