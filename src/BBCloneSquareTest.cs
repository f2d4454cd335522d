/*
 * Runs a timed square game. startCombat loads its texts from BBConfigManager, shows the popup,
 * hides the result button and broadcasts reset to every square under squareParent. startTest
 * starts a clockTick loop that re-invokes itself once a second; testDidStart stops a second call
 * from starting a parallel loop. Even seconds show the next comma-separated instruction. When the
 * count drops below zero, gameOver locks all squares and reports WIN or LOSE depending on whether
 * winningSquare is lit at that moment. closeDown hides the popup and hands control back to the
 * master layout.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BBCloneSquareTest : MonoBehaviour
{
    public BBPopupPanelAction popupper;
    public GameObject squareParent;
    public GameObject winloseButton;
    public BBCloneSquare winningSquare;
    public UILabel timeRemainingLabel;
    public UILabel instructionLabel;
    public int instructionIndex;
    public bool testDidStart;
    BBCombatLink storyLink;
    public int seconds = 30;
    ArrayList instructions = new ArrayList();

    // Use this for initialization
    public void startCombat(BBCombatLink theLink)
    {
        storyLink = theLink;
        Debug.Log("FUUUU");
        timeRemainingLabel.text = BBConfigManager.instance.stringForKey("battle square game time remaining").Replace("<insert>", "30");
        instructionLabel.text = BBConfigManager.instance.stringForKey("battle square game first instruction");

        string instructionsString = BBConfigManager.instance.stringForKey("battle square game instructions");
        // Indexing the one-character string yields the comma as a char, which is the separator
        // Split is given.
        string[] tempInstructions = instructionsString.Split(","[0]);
        instructions.AddRange(tempInstructions);

        instructionIndex = 0;
        seconds = 30;
        popupper.popup();
        winloseButton.SetActive(false);
        testDidStart = false;
        // DontRequireReceiver lets children without a reset method ignore the broadcast instead of
        // logging an error.
        squareParent.BroadcastMessage("reset", SendMessageOptions.DontRequireReceiver);
    }

    public void startTest()
    {
        if (testDidStart)
        {
            return;
        }
        testDidStart = true;
        clockTick();
    }

    public void clockTick()
    {
        // Starting from 30, ticks show 30 down to 0, and the next tick, with seconds at -1, ends
        // the game. That is about 31 seconds after startTest.
        if (seconds < 0)
        {
            gameOver();
            return;
        }

        timeRemainingLabel.text = BBConfigManager.instance.stringForKey("battle square game time remaining").Replace("<insert>", "" + seconds);

        // Instructions change at 30, 28 … 0, giving 16 slots. The index still advances past the
        // list's end, and the label then keeps the last instruction.
        if (seconds % 2 == 0)
        {
            if (instructions.Count > instructionIndex)
            {
                instructionLabel.text = instructions[instructionIndex] as String;
            }
            instructionIndex++;            
        }
             
        
        seconds--;
        Invoke("clockTick", 1);
    }

    public void gameOver()
    {
        timeRemainingLabel.text = BBConfigManager.instance.stringForKey("battle square game final").Replace("<insert>", "" + seconds);
        squareParent.BroadcastMessage("lockSquare", SendMessageOptions.DontRequireReceiver);
        winloseButton.SetActive(true);
        // The result depends only on whether this square is being pressed at the exact tick the
        // game ends.
        if (winningSquare.isOn)
        {
            storyLink.pickupLinkItem("WIN");
            BBGameController.instance.character.pickupItemWithID("passedthesquarestest", 1);
        }
        else
        {
            storyLink.pickupLinkItem("LOSE");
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
