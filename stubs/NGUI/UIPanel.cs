// Stand-in for the UI toolkit (NGUI): a panel; its clip range is centre x, y and size x, y.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public Vector4 clipRange;
}
