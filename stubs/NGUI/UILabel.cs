// Stand-in for the UI toolkit (NGUI): a text label. It draws nothing; it keeps its text and colour.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;
	/// Times the label was told to rebuild its geometry (the toolkit redraws it on the next frame).
	public int changeCount;

	public void MarkAsChanged()
	{
		changeCount++;
	}
}
