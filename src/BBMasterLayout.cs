/*
 * Runs the reading view for the current story section: it decides what happens when the reader
 * moves to a section and rebuilds the page layout whenever the section or the font changes. Start
 * links the link manager back to this object, makes sure a book and a section are loaded, stores a
 * default font size if none is saved, subscribes to "BBUpdateFont" and asks for a first reflow.
 * turnto sends each target section one of three ways: an ID below -1 runs a one-off action, -1
 * ends the game, and any other ID reflows and flips the page. Requests for a reflow made in the
 * same frame are merged by the needsReflow flag. The work runs one frame later in reflowNextFrame,
 * which lays out the section, works out pageCount, keeps the page flipper's index in range, posts
 * "BBSectionDidReflow", then runs and empties the queued completion actions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BBMasterLayout : MonoBehaviour
{
	public BBGameController gameController;
	public GameObject gameControllerPrefab;
	public GameObject configControllerPrefab;
	public BBPageFlipper pageFlipper;
	public Color fontColor;
	public Color headerFontColor;
	public BBMultiPassLayoutSection layoutSection;
	
	public int sectionID;
	public int pageCount;
	
	/// <summary>
	/// Font size after scaling by the screen aspect; updateFont sets it.
	/// </summary>
	private float fontSize;
	
	public float startXOffset;
	
	public BBLayoutLinkManager linkManager;
	public BBLayoutImageManager imageManager;
	public string bookName;
	
	public float pageLayoutDistance;
	public float columnLayoutDistance;
	public float portraitFontScaleFactor;
	
	private bool isForceUpdate = true;
	
	/// <summary>
	/// No code in this class changes it from 1; it only scales the line height in
	/// updateLayoutValues.
	/// </summary>
	private float fontScaleFactor = 1;
	
	public bool modifyCharacter = true;
	
	/// <summary>
	/// True from the moment a reflow is scheduled until reflowNextFrame finishes, so further
	/// requests in that gap add nothing.
	/// </summary>
	public bool needsReflow = false;
	public bool reflowingNow = false;
	
	public BBGoBackButton goBackButton;
	
	/// <summary>
	/// Callbacks run once at the end of the next reflowNextFrame and then cleared, so each one
	/// fires for exactly one layout.
	/// </summary>
	private List<System.Action> reflowCompletionActions = new List<System.Action>();
	
	void Start ()
	{
		gameController = BBGameController.instance;
		linkManager.linkDelegate = this;
	
		if (BBGameController.instance.book == null)
		{
			BBGameController.loadMainBook();
		}
	
		imageManager.imageMeta = gameController.book.imageMeta;
		// A stored value of 0 counts as "never set", so the configured default is saved once and
		// updateFont below reads it.
		if (PlayerPrefs.GetFloat("BBFontSize",0) == 0)
		{
			fontSize = BBConfigManager.instance.floatForKey("unityDefaultFontScale");
			PlayerPrefs.SetFloat("BBFontSize", fontSize);
		}
		
		// The notification name is the same as the BBUpdateFont method below.
		BBNotificationServer.instance.addObserver(gameObject, "BBUpdateFont");
		
		if (gameController.section == null)
		{
			gameController.loadCurrentCharacterSection();
		}
		
		updateFont();
		setSectionNeedsReflow();
	}
	
	public void forceUpdate()
	{
		if (!isForceUpdate)
		{
			isForceUpdate = true;
		}
	}
	
	/// <summary>
	/// Handles IDs below -1, which point to actions rather than pages: -1234 ends the psychic
	/// vision and goes back, -100 to -102 store a difficulty choice, -900 opens the problem-report
	/// link if one is configured, -300 opens the review link, and -299 through -200 open the
	/// more-books link. Any other value does nothing.
	/// </summary>
	public void handleSpecialSection(int sectionID)
	{
		if (sectionID == -1234)
		{
			Debug.Log("END PSYCHIC");
			BBGameController.instance.character.dropItemWithID("inPsychicVision",1);
			BBNotificationServer.instance.postNotification("BBStopPsychicCamera");
			goBackButton.doGoBackToPrePsychic();
		}
		else if (sectionID == -100)
		{
			PlayerPrefs.SetString("BBCharacterCreateDifficulty","DifficultyLevelClassic");
		}
		else if (sectionID == -101)
		{
			PlayerPrefs.SetString("BBCharacterCreateDifficulty","DifficultyLevelBookworm");
		}
		else if (sectionID == -102)
		{
			PlayerPrefs.SetString("BBCharacterCreateDifficulty","DifficultyLevelNovice");
		}
		else if (sectionID == -900)
		{
			string link = BBConfigManager.instance.stringForKey("problemReportLink");
			if(link != null)
			{
				Application.OpenURL(link);
			}
		}
		else if (sectionID == -300)
		{
			BBConfigManager.openReviewLink();
		}
		else if (sectionID <= -200 && sectionID > -300)
		{
			BBConfigManager.openMoreBooksLink();
		}
	}
	
	/// <summary>
	/// Clears the image cache before turning, so the new section loads its images again.
	/// </summary>
	public void jumpToSection(int sectionID)
	{
		imageManager.clearCache();
		turnto(sectionID);
	}
	
	public void linkActionTo(int sectionID)
	{
		imageManager.clearCache();
		turnto(sectionID);
	}
	
	/*** roll and section change stuff ***/
	
	public void rollDidComplete()
	{
		gameController.autoSave();
		reflowWithSection(gameController.section);
		linkManager.refreshLinks();
	}

	/// <summary>
	/// Read before changeSection so the flip direction can compare the old ID with the new one; a
	/// higher ID flips forward.
	/// </summary>
	public void turnto(int sectionID)
	{
		int oldSectionID = gameController.section.sectionID;

		if (sectionID < -1)
		{
			handleSpecialSection(sectionID);
		}
		else
		{
			gameController.changeSection(sectionID);
		
			if (sectionID == -1)
			{
				if (!gameController.nonGameBook)
				{
					BBNotificationServer.instance.postNotification("BBPlayTheEnd");
				}
				else
				{
					BBNotificationServer.instance.postNotification("BBPlayBoxCheck");
				}
				
				// At -1 nothing is laid out; handleDeath picks the main menu or the clone-death
				// popup.
				handleDeath();
			}
			else
			{
				// prepareFlip runs before the reflow is scheduled, so the flip animation starts
				// from the old page while the new layout is built on the next frame.
				pageFlipper.prepareFlip();
				reflowWithSection(gameController.section);
				
				if (sectionID > oldSectionID)
				{
					pageFlipper.doSectionChangeFlip(true);
				}
				else
				{
					pageFlipper.doSectionChangeFlip(false);
				}
				
				// Saving and preloading linked sections wait half a second so they run after the
				// flip has started.
				Invoke("preloadNextSections",.5f);
			}
		}
	}
	
	/// <summary>
	/// A character without "MadeItToAct2", or a config with "winning section" set, goes straight to
	/// the main menu. Otherwise a two-button popup offers loadLastAct or goToMainMenu, which are
	/// called on this object by name.
	/// </summary>
	public void handleDeath()
	{
		if (BBGameController.instance.character.inventoryItemQuantity("MadeItToAct2") == 0)
		{
			goToMainMenu();
		}
		else
		{
			if (BBConfigManager.instance.boolForKey("winning section")) 
			{
				goToMainMenu();
			}
			else
			{
				BBUIPopupPanel.sharedPopupPanel.setPopupContents(BBConfigManager.instance.stringForKey("clone death popup"));
				
				BBUIPopupPanel.sharedPopupPanel.buttonCount = 2;
				BBUIPopupPanel.sharedPopupPanel.setButtonLabel(0,BBConfigManager.instance.stringForKey("clone death beginning of act"));
				BBUIPopupPanel.sharedPopupPanel.setButtonAction(0,"loadLastAct",gameObject);
				BBUIPopupPanel.sharedPopupPanel.setButtonLabel(1,BBConfigManager.instance.stringForKey("clone death main menu"));
				BBUIPopupPanel.sharedPopupPanel.setButtonAction(1,"goToMainMenu",gameObject);
				
				BBUIPopupPanel.sharedPopupPanel.showPopup();
			}
		}
	}
	
	public void goToMainMenu()
	{
		BBSceneLoadController bsLoadController = FindObjectOfType(typeof(BBSceneLoadController)) as BBSceneLoadController;
		bsLoadController.loadLevelInBackground("mainMenu");
	}
	
	public void loadLastAct()
	{
		goBackButton.doGoBackToLastAct();
	}

	public void preloadNextSections()
	{
		gameController.autoSave();
		linkManager.preloadLinkSections();
	}
	
	/*** font stuff ***/
	
	
	public void updateFont()
	{
		linkManager.linkScaleFactor = BBOrientationController.instance.aspectScale;
		fontSize = PlayerPrefs.GetFloat("BBFontSize", 10) * BBOrientationController.instance.aspectScale;
		
		BBWordPool.instance.fontSize = (int)fontSize;
	}
	
	public void BBUpdateFont()
	{
		updateFont();
		
		if (gameController == null || gameController.section == null)
		{
			return;
		}
		
		// Taken before the reflow so the reader stays on the same page; the completion keeps it in
		// range, so page 7 of a layout that shrinks to 5 pages becomes index 4.
		int pageIndex = pageFlipper.pageIndex;
		
		reflowCompletionActions.Add(delegate {
			if (pageIndex < pageCount)
			{
				pageFlipper.pageIndex = pageIndex;
			}
			else
			{
				pageFlipper.pageIndex = pageCount - 1;
			}
			
			pageFlipper.resetCameraToIndex();
			linkManager.notifyLinks();
		});
		
		// Starts the coroutine directly instead of through setSectionNeedsReflow, so needsReflow
		// is not checked and section configs are not applied again.
		StartCoroutine(reflowNextFrame(false));
		pageFlipper.updatePageMarker();
	}
	
	/// <summary>
	/// Lowers the saved font size by 1, broadcasts the change and schedules itself again in 10
	/// seconds, so it keeps shrinking the font until the Invoke is cancelled.
	/// </summary>
	public void testFont()
	{
		fontSize = PlayerPrefs.GetFloat("BBFontSize", 10);
		fontSize -= 1;
		PlayerPrefs.SetFloat("BBFontSize", fontSize);
		BBNotificationServer.instance.postNotification("BBUpdateFont");
		Invoke("testFont",10);
	}

	/* positioning stuff */
	
	public float fullWidth()
	{
		return BBOrientationController.screenWidth;
	}

	public void setSectionNeedsReflow(System.Action completion)
	{
		// The callback is queued even when a reflow is already pending; that pending reflow will
		// run it.
		reflowCompletionActions.Add(completion);
		setSectionNeedsReflow();
	}
	
	public void setSectionNeedsReflow()
	{
		setSectionNeedsReflow(true);
	}
	
	public void setSectionNeedsReflow(bool applyConfigs)
	{
		// Only the first request in a frame starts the coroutine, so its applyConfigs value is the
		// one used.
		if (needsReflow) return;
		
		needsReflow = true;
		StartCoroutine(reflowNextFrame(applyConfigs));
	}
	
	IEnumerator reflowNextFrame(bool applyConfigs)
	{
		// Waiting one frame lets every change made in the current frame land in a single layout.
		yield return null;
		
		if (applyConfigs)
		{
			// Configs are applied before updateLayoutValues and layout, so the layout reads the
			// section as the configs leave it.
			gameController.section.applyConfigs();
		}
		
		updateLayoutValues();
		sectionID = gameController.section.sectionID;
		
		layoutSection.layout(gameController.section);
		Vector3 startPosition = Vector3.zero;
		startPosition.x += startXOffset;
		// placeLines runs after layout because it positions the lines that layout filled;
		// startXOffset moves the whole section sideways.
		layoutSection.placeLines(startPosition);
		
		pageCount = layoutSection.pageCount;
		
		if (BBOrientationController.instance.isLandscape == true)
		{
			// In landscape two pages show at once, so the count becomes spreads, rounded up: 5
			// pages give 2.5 + 0.5 = 3 and 4 pages give 2.5, which truncates to 2.
			float pages = pageCount / 2f + .5f;
			pageCount = (int)pages;
		}
		
		pageFlipper.updatePageMarker();
		
		// An index above pageCount, such as 6 with 4 pages, is pulled back to 3 before the camera
		// is reset.
		if (pageCount >= pageFlipper.pageIndex)
		{
			pageFlipper.resetCameraToIndex();
		}
		else
		{
			pageFlipper.pageIndex = pageCount - 1;
			pageFlipper.resetCameraToIndex();
		}
		
		linkManager.notifyLinks();
		BBNotificationServer.instance.postNotification("BBSectionDidReflow");
		
		foreach (System.Action thingWhatToDo in reflowCompletionActions)
		{
			thingWhatToDo();
		}
		
		reflowCompletionActions.Clear();
		
		// Cleared only after the completion actions, so a request made while they run does not
		// start another reflow.
		needsReflow = false;
	}
	
	/// <summary>
	/// The argument is not read; the reflow always uses gameController.section and applies its
	/// configs.
	/// </summary>
	public void reflowWithSection(BBSection section)
	{
		StartCoroutine(reflowNextFrame(true));
	}
	
	IEnumerator doReflowWithSection(BBSection section, bool applyConfigs)
	{
		Debug.Log("OLD SCHOOL REFLOW. THIS SHOULD NEVER GET CALLED -----------------------------------------");
		
		if (reflowingNow)
		{
			yield break;
		}
		
		reflowingNow = true;
		
		if (applyConfigs)
		{
			section.applyConfigs();
		}
		
		updateLayoutValues();
		
		if (sectionID != section.sectionID)
		{
			isForceUpdate = true;
		}
		
		sectionID = section.sectionID;
		pageFlipper.parkCamera();
		
		layoutSection.prepareLayout(section);
		
		bool morePages = true;
		while (morePages)
		{
			morePages = layoutSection.layoutNextPage();
			
			//add a placeholder if we have only one page in landscape mode
			if (BBOrientationController.instance.isLandscape == true)
			{
				if (morePages == true)
				{
					morePages = layoutSection.layoutNextPage();
				}
				else
				{
					layoutSection.addPlaceholderToEnd();
					layoutSection.flipPages();
				}
			}
			
			if (pageCount == pageFlipper.pageIndex)
			{
				pageFlipper.resetCameraToIndex();
			}
			
			pageCount++;
			yield return null;
		}
		
		layoutSection.parkUnused();
		
		isForceUpdate = false;
		linkManager.notifyLinks();
		BBNotificationServer.instance.postNotification("BBSectionDidReflow");
		pageFlipper.updatePageMarker();
		
		foreach (System.Action thingWhatToDo in reflowCompletionActions)
		{
			thingWhatToDo();
		}
		
		reflowCompletionActions.Clear();
		reflowingNow = false;
	}

	private void updateLayoutValues()
	{
		// BBMultiPassLayoutSection is a plain class, so one can be created with new when the
		// inspector leaves it empty.
		if (layoutSection == null)
		{
			isForceUpdate = true;
			layoutSection = new BBMultiPassLayoutSection();
		}
		
		// The pool's line height must be set before layoutSection.updateLayoutValues, which copies
		// it; for example font 18 × spacing 1.2 × 1 gives 21.6.
		BBLinePool.instance.lineHeight = BBWordPool.instance.fontSize * BBLinePool.instance.lineSpacing * fontScaleFactor;
		layoutSection.linkManager = linkManager;
		layoutSection.imageManager = imageManager;
		
		layoutSection.updateLayoutValues();
		
		// Copied after the section has recomputed pageDistance for the current orientation, so the
		// camera moves exactly one page at a time.
		pageFlipper.cameraPageDistance = layoutSection.pageDistance;
	}
}
