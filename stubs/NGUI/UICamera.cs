// Stand-in for the UI toolkit (NGUI): the camera that turns touches into messages to the touched
// object. The host reports touches with the static calls below, in screen pixels (y from bottom).
using UnityEngine;

public class UICamera : MonoBehaviour
{
	/// Where the last touch was, in screen pixels with y counted from the bottom.
	public static Vector2 lastTouchPosition;
	static bool touchMoved;

	/// The touch goes down on target at position: OnPress(true).
	public static void Press(GameObject target, Vector2 position)
	{
		lastTouchPosition = position;
		touchMoved = false;
		target.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
	}

	/// The touch moves to position: OnDrag(delta since the last position), when it moved.
	public static void Move(GameObject target, Vector2 position)
	{
		Vector2 delta = position - lastTouchPosition;
		lastTouchPosition = position;
		if(delta != Vector2.zero)
		{
			touchMoved = true;
			target.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// The touch lifts at position: OnPress(false), then OnClick() when it did not move.
	public static void Release(GameObject target, Vector2 position)
	{
		Move(target, position);
		target.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		if(!touchMoved)
		{
			target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
	}
}
