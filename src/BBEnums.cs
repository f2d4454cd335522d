/// <summary>
/// Line alignments the layout reads from "align" records ("left", "center", "justify").
/// </summary>
public enum BBTextAlignment
{
	LEFT,
	CENTER,
	JUSTIFY
}

/// <summary>
/// Font styles the layout reads from "font" records ("normal", "bold", "italic").
/// </summary>
public enum BBTextStyle
{
	NORMAL,
	BOLD,
	ITALIC
}

/// <summary>
/// Languages BBChangeLanguageAction offers; they map to the codes "en" and "fr".
/// </summary>
public enum BBLanguage
{
	ENGLISH,
	FRENCH
}

public enum SwipeDirection
{
	SwipeUp,
	SwipeDown,
	SwipeLeft,
	SwipeRight
}

/// <summary>
/// Names of the methods that story links ask their delegate to run.
/// </summary>
public class BBDelegateActionNames
{
	// A plain link's delegate is the master layout: BBMasterLayout.linkActionTo(int sectionID).
	public const string kSectionLoadActionName = "linkActionTo";
}
