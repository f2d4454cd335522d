using UnityEngine;

/// <summary>
/// Marks an object that lends its collider to another; BBInlineImage looks for it on its object.
/// </summary>
public class BBUIRemoteColliderParasite : MonoBehaviour
{
}
