using UnityEngine;

/// <summary>
/// Marks an entry of the art gallery; BBImageBigifier looks for it on an image's parent.
/// </summary>
public class BBGalleryItem : MonoBehaviour
{
	public string imageName;
}
