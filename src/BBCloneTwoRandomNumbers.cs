/*
 * Two spinners start together and each call to didPickNumber counts one pick. On the second pick,
 * both spinners' chosen values are stored on the character as randomNumberA and randomNumberB. The
 * link then receives item 1 and the result button appears. closeDown returns control to the master
 * layout.
 */
using UnityEngine;

public class BBCloneTwoRandomNumbers : MonoBehaviour
{
    public BBPopupPanelAction popupper;
    public BBCloneRandomNumberAction randomSpinner1;
    public BBCloneRandomNumberAction randomSpinner2;
    public GameObject winloseButton;
    BBCombatLink storyLink;
    int pickCount;

    // Use this for initialization
    public void startCombat(BBCombatLink theLink)
    {
        storyLink = theLink;
        pickCount = 0;
        randomSpinner1.reset();
        randomSpinner1.startSpinning();
        randomSpinner2.reset();
        randomSpinner2.startSpinning();
        popupper.popup();
        winloseButton.SetActive(false);
    }

    public void didPickNumber(BBCloneRandomNumberAction pickObject)
    {
        Debug.Log("erm " + pickObject.chosenValue);
        pickCount++;
        // Testing equality rather than at least two means a third or later call records nothing
        // again.
        if (pickCount == 2)
        {
            BBGameController.instance.character.pickupItemWithID("randomNumberA", randomSpinner1.chosenValue);
            BBGameController.instance.character.pickupItemWithID("randomNumberB", randomSpinner2.chosenValue);
            (storyLink as BBRollLink).pickupLinkItem(1);
            winloseButton.SetActive(true);
        }
    }

    public void closeDown()
    {
        popupper.unpop();
        BBMasterLayout masterLayout = GameObject.FindGameObjectWithTag("masterLayout").GetComponent<BBMasterLayout>();
        masterLayout.rollDidComplete();
        BBNotificationServer.instance.postNotification("BBCrossfadeToBackground");
        BBGameController.instance.character.refreshStats();
    }  
}
