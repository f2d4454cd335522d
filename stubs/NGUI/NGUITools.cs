// Stand-in for the UI toolkit (NGUI): helper functions.
using UnityEngine;

public static class NGUITools
{
	/// An instance of the prefab under parent, at local position zero and local scale one.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject child = (GameObject)Object.Instantiate(prefab);
		child.transform.parent = parent.transform;
		child.transform.localPosition = Vector3.zero;
		child.transform.localScale = Vector3.one;
		return child;
	}
}
