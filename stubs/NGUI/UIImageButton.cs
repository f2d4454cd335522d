// Stand-in for the UI toolkit (NGUI): a button that shows one of its sprites on its target sprite.
using UnityEngine;

public class UIImageButton : MonoBehaviour
{
	public UISprite target;
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;

	void OnPress(bool pressed)
	{
		if(target != null)
		{
			target.spriteName = pressed ? pressedSprite : normalSprite;
		}
	}
}
