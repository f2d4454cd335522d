using UnityEngine;
using System.Collections;

/// <summary>
/// The text fonts of the current font set. The sets come from the config: "font sets" lists the
/// set keys, and each set key K names its fonts with "K regular font", "K bold font" and
/// "K italic font" and its shown name with "K font name". The chosen set is kept in PlayerPrefs.
/// </summary>
public class BBFontController : MonoBehaviour
{
	public string fontSetIndexPrefsKey = "BBFontSetIndex";
	
	private Hashtable fonts = new Hashtable();
	
	private static BBFontController sharedInstance = null;
	
	public static BBFontController instance {
		get {
			if (sharedInstance == null) {
				sharedInstance = FindObjectOfType(typeof(BBFontController)) as BBFontController;
				
				// Nothing needs wiring, so a scene without one gets one.
				if (sharedInstance == null) {
					sharedInstance = new GameObject("BBFontController").AddComponent<BBFontController>();
				}
			}
			
			return sharedInstance;
		}
	}
	
	/// <summary>
	/// A config without "font sets" has the one set "default".
	/// </summary>
	private string[] fontSets()
	{
		string[] sets = BBConfigManager.instance.stringArrayForKey("font sets");
		
		if (sets == null || sets.Length == 0)
		{
			sets = new string[] { "default" };
		}
		
		return sets;
	}
	
	/// <summary>
	/// Wraps both ways, e.g. index -1 of 3 sets is set 2.
	/// </summary>
	private int wrappedIndex(int index)
	{
		int count = fontSets().Length;
		return ((index % count) + count) % count;
	}
	
	private int fontSetIndex()
	{
		return wrappedIndex(PlayerPrefs.GetInt(fontSetIndexPrefsKey, 0));
	}
	
	public void incrementFontSetIndex(int step)
	{
		PlayerPrefs.SetInt(fontSetIndexPrefsKey, wrappedIndex(fontSetIndex() + step));
	}
	
	public string keyForTextFont()
	{
		return fontSets()[fontSetIndex()];
	}
	
	public Font regularTextFont()
	{
		return fontForStyle("regular");
	}
	
	public Font boldTextFont()
	{
		return fontForStyle("bold");
	}
	
	public Font italicTextFont()
	{
		return fontForStyle("italic");
	}
	
	/// <summary>
	/// A font missing from the config is named after its set and style, e.g. "default bold".
	/// </summary>
	private Font fontForStyle(string style)
	{
		string setKey = keyForTextFont();
		string fontName = BBConfigManager.instance.stringForKey(setKey + " " + style + " font");
		
		if (fontName == null)
		{
			fontName = setKey + " " + style;
		}
		
		Font font = fonts[fontName] as Font;
		
		if (font == null)
		{
			font = new Font(fontName);
			fonts[fontName] = font;
		}
		
		return font;
	}
	
	public static void setLabelFont(TextMesh label)
	{
		label.font = instance.regularTextFont();
	}
}
