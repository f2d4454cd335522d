using UnityEngine;

/// <summary>
/// Shows "page / pages" on the label of its object; BBPageFlipper sets markerIndex (from 1) and
/// pageCount.
/// </summary>
public class BBPageMarkerController : MonoBehaviour
{
	public int markerIndex = 1;
	public int pageCount = 1;
	
	public void updateMarker()
	{
		GetComponent<UILabel>().text = markerIndex + " / " + pageCount;
	}
}
