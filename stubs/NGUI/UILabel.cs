// Stand-in for the UI toolkit (NGUI): a text label. It draws nothing; it keeps its text and colour.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;

	/// Nothing is drawn, so there is no geometry to rebuild.
	public void MarkAsChanged() { }
}
