/*
 * Pages within a section by sliding the page camera along x by cameraPageDistance per page, with a
 * flip animation over the change. Start subscribes to the BBFlipForward and BBFlipBackward
 * notifications. Each flip renders renderCamera once, turns the overlay camera on, moves the page
 * camera and then starts the animator. pageIndex is zero-based, the marker shows it one-based
 * against masterLayout.pageCount, and reaching the last page posts BBLastPageInSectionReached.
 */
using UnityEngine;

public class BBPageFlipper : MonoBehaviour
{
	public float cameraPageDistance;
	public Camera overlayCamera;
	public Camera pageCamera;
	public Camera renderCamera;
	public BBCameraPageFlipper flipAnimator;
	public BBMasterLayout masterLayout;
	public BBPageMarkerController markerController;
	public bool portraitMode = false;	
	public int pageIndex = 0;
	public float pageFlipRepeatDelay = 0.35f;
	private Vector3 pageZeroPosition;
	private float flipTime = 0;
	private float fullPageWidth;

	public GameObject[] pageBackgrounds;

	void Start ()
	{
		setupPageFlip();

		BBNotificationServer.instance.addObserver(gameObject, "BBFlipForward");
		BBNotificationServer.instance.addObserver(gameObject, "BBFlipBackward");

		pageZeroPosition = pageCamera.transform.localPosition;
		overlayCamera.enabled = false;
		flipAnimator.setup();
		updatePageMarker();
	}
	
	public void setupPageFlip()
	{
		// Scales the screen width into content units where half the screen height is 384; e.g. a
		// 2048 by 1536 screen gives 384/768 = 0.5 and a page width of 1024.
		float contentNominalHeight = 384;
		float actualHalfScreenHeight = BBOrientationController.screenHeight;
		actualHalfScreenHeight /= 2;
		float nominalToReal = contentNominalHeight / actualHalfScreenHeight;
		float actualScreenWidth = BBOrientationController.screenWidth;
		actualScreenWidth *= nominalToReal;
		fullPageWidth = actualScreenWidth;

		flipAnimator.pageWidth = fullPageWidth;

		// In landscape, the overlay size grows by 1024 over the page width; the render camera size
		// is 512 divided by the overlay size, e.g. about 1.33 for 384.
		float horizontalRatio = 1024 / fullPageWidth;

		if (BBOrientationController.instance.isLandscape) {
			overlayCamera.orthographicSize = contentNominalHeight * horizontalRatio;
		} else {
			overlayCamera.orthographicSize = contentNominalHeight;
		}

		renderCamera.orthographicSize = 512 / overlayCamera.orthographicSize;
	}
	
	public void BBFlipForward()
	{
		setupPageFlip();

		// A flip within pageFlipRepeatDelay of the last accepted one is dropped, though the layout
		// has already been recalculated.
		if (Time.timeSinceLevelLoad - flipTime < pageFlipRepeatDelay) return;
		flipTime = Time.timeSinceLevelLoad;

		// On the last page nothing moves, but the marker is still refreshed.
		if(pageIndex < masterLayout.pageCount - 1) {
			doPageFlip(true);
			pageIndex++;
			BBNotificationServer.instance.postNotification("BBToggleHeader");
		}
		updatePageMarker();
	}
	
	public void BBFlipBackward()
	{
		setupPageFlip();

		if (Time.timeSinceLevelLoad - flipTime < pageFlipRepeatDelay) return;	
		flipTime = Time.timeSinceLevelLoad;

		if(pageIndex > 0) {
			doPageFlip(false);
			pageIndex--;
			BBNotificationServer.instance.postNotification("BBToggleHeader");
		}
		updatePageMarker();
	}

	public void updatePageMarker()
	{
		if(markerController == null) return;
		// With no markerController the method returns before this clamp; e.g. index 4 with 3 pages
		// becomes 2, and the camera moves there.
		if(pageIndex >= masterLayout.pageCount && masterLayout.pageCount > 0) {
			pageIndex = masterLayout.pageCount - 1;
			resetCameraToIndex();
		}
		markerController.markerIndex = pageIndex + 1;
		markerController.pageCount = masterLayout.pageCount;
		markerController.updateMarker();
	}
	
	public void prepareFlip()
	{
		BBNotificationServer.instance.postNotification("BBHidePageButtons");
		reset();
		activateOverlay();
	}

	public void parkCamera()
	{
		Vector3 cameraPosition = Vector3.zero;
		cameraPosition.y += 5000.0f;
		pageCamera.transform.localPosition = cameraPosition;
	}

	public void resetCameraToIndex()
	{
		// Places the camera at pageZeroPosition plus one cameraPageDistance per page along x, e.g.
		// index 2 sits two distances away.
		if(pageIndex >= masterLayout.pageCount) pageIndex = masterLayout.pageCount - 1;
		if(pageIndex < 0) pageIndex = 0;
		Vector3 cameraPosition = pageZeroPosition;
		cameraPosition.x += cameraPageDistance * pageIndex;
		pageCamera.transform.localPosition = cameraPosition;

		markerController.markerIndex = pageIndex + 1;
		markerController.pageCount = masterLayout.pageCount;
		markerController.updateMarker();
	}

	/// <summary>
	/// Returns the camera to the first page and animates without the prepareFlip step used for
	/// flips within a section.
	/// </summary>
	public void doSectionChangeFlip(bool flipForward)
	{
		pageCamera.transform.localPosition = pageZeroPosition;
		doAnimation(flipForward);
		pageIndex = 0;
		updatePageMarker();
		if(markerController.markerIndex == markerController.pageCount) {
			BBNotificationServer.instance.postNotification("BBLastPageInSectionReached");
		}
	}
	
	void doPageFlip(bool flipForward)
	{
		// The overlay is switched on and renderCamera rendered before the page camera moves, and
		// the animation starts only after the move.
		prepareFlip();
		updatePage(flipForward);
		doAnimation(flipForward);
	}
	
	void activateOverlay()
	{
		overlayCamera.enabled = true;
	}
	
	void updatePage(bool flipForward)
	{
		Vector3 cameraPosition = pageCamera.transform.localPosition;
		if (flipForward) {
			cameraPosition.x += cameraPageDistance;
		} else {
			cameraPosition.x -= cameraPageDistance;
		}
		pageCamera.transform.localPosition = cameraPosition;
	}
	
	void doAnimation(bool forward)
	{
		if (forward) {
			flipAnimator.doFlipForward();
		} else {
			flipAnimator.doFlipBackward();
		}

		BBNotificationServer.instance.postNotification("BBPlayPageFlip");
		// Link notification and the last-page check run 0.5 seconds after the animation starts.
		Invoke ("notifyAnimationDidEnd", 0.5f);
	}

	void notifyAnimationDidEnd()
	{
		masterLayout.linkManager.notifyLinks();
		if(markerController.markerIndex == markerController.pageCount) {
			BBNotificationServer.instance.postNotification("BBLastPageInSectionReached");
		}
	}

	void reset()
	{
		renderCamera.Render ();
		overlayCamera.enabled = false;
		flipAnimator.reset();
		updatePageMarker();
	}
}
