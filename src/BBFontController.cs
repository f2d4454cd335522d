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
			}
			
			return sharedInstance;
		}
	}
	
	private string[] fontSets()
	{
		return BBConfigManager.instance.stringArrayForKey("font sets");
	}
	
	/// <summary>
	/// Wraps both ways, e.g. index -1 of 3 sets is set 2.
	/// </summary>
	public void incrementFontSetIndex(int step)
	{
		int count = fontSets().Length;
		int index = PlayerPrefs.GetInt(fontSetIndexPrefsKey, 0) + step;
		PlayerPrefs.SetInt(fontSetIndexPrefsKey, ((index % count) + count) % count);
	}
	
	public string keyForTextFont()
	{
		return fontSets()[PlayerPrefs.GetInt(fontSetIndexPrefsKey, 0)];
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
	/// One Font object a name, as the engine loads a font asset once.
	/// </summary>
	private Font fontForStyle(string style)
	{
		string fontName = BBConfigManager.instance.stringForKey(keyForTextFont() + " " + style + " font");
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
