using UnityEngine;

/// <summary>
/// Shows "page / pages" on its label; BBPageFlipper sets markerIndex (from 1) and pageCount.
/// </summary>
public class BBPageMarkerController : MonoBehaviour
{
	public UILabel markerLabel;
	public int markerIndex = 1;
	public int pageCount = 1;
	
	public void updateMarker()
	{
		if (markerLabel == null)
		{
			markerLabel = GetComponent<UILabel>();
		}
		
		markerLabel.text = markerIndex + " / " + pageCount;
	}
}
