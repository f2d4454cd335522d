using UnityEngine;

/// <summary>
/// Marks a page object of the layout; columns point at the page they belong to (BBLayoutColumn).
/// The page itself is only shown, hidden and moved through its game object and transform.
/// </summary>
public class BBLayoutPage : MonoBehaviour
{
}
