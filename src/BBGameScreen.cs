using UnityEngine;

/// <summary>
/// The screen's size in pixels, as the layout and the screen-dependent views read it.
/// </summary>
public class BBGameScreen
{
	public static int Width()
	{
		return Screen.width;
	}
	
	public static int Height()
	{
		return Screen.height;
	}
}
