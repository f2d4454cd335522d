/*
 * Plays a wits spinner round. startCombat copies the character's Wits quantity into playerWits,
 * clears totalAdjustment and starts the spinner. In didPickNumber, a 1 or 2 adds 2 and a 3
 * subtracts 2, each shown as a floaty number; the spinner is then re-armed for another spin. A 0
 * ends the game: it writes playerWits back to the character's Wits and adds a completion item plus
 * a log item carrying the round's total adjustment. closeDown returns control to the master
 * layout.
 */
using UnityEngine;

public class BBCloneWitsGame : MonoBehaviour
{
    public BBPopupPanelAction popupper;
    public BBCloneRandomNumberAction randomSpinner;
    public GameObject winloseButton;
    public UILabel playAgainLabel;
    public UILabel witsValue;
    public BBFloatyNumber witsHit;

    BBCombatLink storyLink;
    public int playerWits;
    /// <summary>
    /// The sum of this play's adjustments; startCombat sets it back to 0.
    /// </summary>
    int totalAdjustment;

    // Use this for initialization
    public void startCombat(BBCombatLink theLink)
    {
        playAgainLabel.text = BBConfigManager.instance.stringForKey("wits game note");
        storyLink = theLink;
        totalAdjustment = 0;
        BBInventoryItem witsItem = BBGameController.instance.character.inventoryItem("Wits");
        // From here on playerWits is a working copy; the inventory item is left untouched until
        // the game ends.
        playerWits = witsItem.quantity;
        updateWits();
        randomSpinner.reset();
        randomSpinner.startSpinning();
        popupper.popup();
        winloseButton.SetActive(false);
    }

    public void updateWits()
    {
        witsValue.text = "" + playerWits;
    }

    public void adjustWits(int amount)
    {
        playerWits = playerWits + amount;
        // The raw amount is summed before clamping. For example, with wits 1 a -2 leaves
        // playerWits at 0, but totalAdjustment becomes -2.
        totalAdjustment = totalAdjustment + amount;
        if (playerWits < 0)
        {
            playerWits = 0;
        }
        // A zero amount falls to the else branch and shows "+0".
        if (amount < 0)
        {
            witsHit.makeNewFloaty("" + amount);
        }
        else
        {
            witsHit.makeNewFloaty("+" + amount);
        }
        updateWits();
    }

    public void didPickNumber(BBCloneRandomNumberAction pickObject)
    {
        Debug.Log("erm " + pickObject.chosenValue);
        if (pickObject.chosenValue == 0)
        {
            playAgainLabel.text = BBConfigManager.instance.stringForKey("wits game finished");
            winloseButton.SetActive(true);
            BBInventoryItem witsItem = BBGameController.instance.character.inventoryItem("Wits");
            // The character's Wits is changed only here, so closing before a 0 is spun leaves it
            // unchanged. The base moves by the shown change, so a bonus is not counted into it.
            witsItem.resetQuantity(witsItem.preBonusQuantity + playerWits - witsItem.quantity);
            // The completion item is keyed by the link's gameID, and the log item by gameID plus
            // "WITS", with the round total as its quantity.
            BBInventoryItem completeItem = new BBInventoryItem(storyLink.gameID, "roll", storyLink.gameID, 1, 0);
            BBGameController.instance.character.pickupItem(completeItem);
            BBInventoryItem logItem = new BBInventoryItem(storyLink.gameID + "WITS", "roll", storyLink.gameID + "WITS",  totalAdjustment, 0);
            BBGameController.instance.character.pickupItem(logItem);
            Debug.Log("FUUUU " + totalAdjustment);
        }
        else
        {
            // Values other than 0 to 3 change nothing but still offer another spin.
            if (pickObject.chosenValue == 1)
            {
                adjustWits(2);
            }
            if (pickObject.chosenValue == 2)
            {
                adjustWits(2);
            }
            if (pickObject.chosenValue == 3)
            {
                adjustWits(-2);
            }
            playAgainLabel.text = BBConfigManager.instance.stringForKey("wits game play again");
            // Spinning is allowed again only after shallowReset, the indicator being re-shown when
            // present, and canSpin being set.
            randomSpinner.shallowReset();
            if (randomSpinner.indicator != null)
            { 
                randomSpinner.indicator.SetActive(true); 
            }
            randomSpinner.canSpin = true;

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
