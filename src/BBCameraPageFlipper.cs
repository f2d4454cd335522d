using UnityEngine;

/// <summary>
/// The page-turn animation: the overlay page (this object) showing the page being left slides one
/// pageWidth away over flipDuration seconds of game time, to the left going forward and to the
/// right going back. reset puts it back in front of the camera.
/// </summary>
public class BBCameraPageFlipper : MonoBehaviour
{
	public float pageWidth = 1024;
	public float flipDuration = 0.4f;
	
	private Vector3 restPosition;
	private Vector3 targetPosition;
	private float flipProgress = 1;
	
	public void setup()
	{
		restPosition = transform.localPosition;
	}
	
	public void reset()
	{
		flipProgress = 1;
		transform.localPosition = restPosition;
	}
	
	public void doFlipForward()
	{
		startFlip(-1);
	}
	
	public void doFlipBackward()
	{
		startFlip(1);
	}
	
	private void startFlip(float direction)
	{
		reset();
		targetPosition = restPosition;
		targetPosition.x += direction * pageWidth;
		flipProgress = 0;
	}
	
	void Update()
	{
		if (flipProgress >= 1)
		{
			return;
		}
		
		flipProgress = Mathf.Min(1, flipProgress + Time.deltaTime / flipDuration);
		// Eases out: fast at first, slowing as the page leaves.
		float eased = 1 - (1 - flipProgress) * (1 - flipProgress);
		transform.localPosition = Vector3.Lerp(restPosition, targetPosition, eased);
	}
}
