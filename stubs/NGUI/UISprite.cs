// Stand-in for the UI toolkit (NGUI): a sprite from an atlas. With no art here, every sprite has
// one placeholder pixel size, 100 x 40.
using UnityEngine;

public class UISprite : MonoBehaviour
{
	public string spriteName = "";
	public Color color = Color.white;

	/// Sets the scale to the sprite's size in pixels, as the toolkit does.
	public void MakePixelPerfect()
	{
		transform.localScale = new Vector3(100, 40, 1);
	}
}
