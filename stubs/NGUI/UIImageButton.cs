// Stand-in for the UI toolkit (NGUI): a button's sprite names; its target sprite is what shows.
using UnityEngine;

public class UIImageButton : MonoBehaviour
{
	public UISprite target;
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;
}
