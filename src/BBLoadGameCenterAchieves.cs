/*
 * A click asks the achievement controller to load Game Center progress.
 */
using UnityEngine;
public class BBLoadGameCenterAchieves : MonoBehaviour
{
	private void OnClick()
	{
		BBAchievementController.instance.loadGameCenterProgress();
	}
}
