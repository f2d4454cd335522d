/*
 * Holds only a reference to the layout page.
 */
using UnityEngine;
public class BBLayoutColumn : MonoBehaviour
{
	public BBLayoutPage page;
}
