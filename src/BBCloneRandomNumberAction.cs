/*
 * One number picker in a battle. startSpinning arms it and shows the indicator. A click spins the
 * linked wheel once, and when the wheel stops, didPick stores the wheel's value and sends it to
 * battleObject. hasPicked and canSpin together stop a second spin until shallowReset or reset is
 * called.
 */
using UnityEngine;
using System;

public class BBCloneRandomNumberAction : MonoBehaviour
{
	// --------------------------------------------------------------------------------
	public int chosenValue = -1;
	
	public BBCloneSpinningWheel wheel;
    public GameObject battleObject;
    public bool charisma;
    public GameObject indicator;
    
    /// <summary>
    /// hasPicked is set when a spin finishes. canSpin is set by startSpinning and cleared by
    /// disable or when a spin starts.
    /// </summary>
    public bool hasPicked = false;
    public bool canSpin = false;
    
	// --------------------------------------------------------------------------------
	public void shallowReset()
	{
		hasPicked = false;
		chosenValue = -1;
        
        if(indicator != null) { indicator.SetActive(false); }
	}
	
	public void reset()
	{
		shallowReset();
		
		// Unlike shallowReset, reset also returns the wheel to angle zero and value 0.
		wheel.reset();
	}
    
    public void disable()
    {
        canSpin = false;
        if(indicator != null) { indicator.SetActive(false); }
    }
	
	public void startSpinning()
	{
		wheel.reset();
		
        if(indicator != null) { indicator.SetActive(true); }
		canSpin = true;
	}
	
	public void spinWheel()
	{
		// canSpin is cleared before the animation starts, so clicks during the spin are ignored.
		canSpin = false;
        wheel.pickANumber(delegate() {
		    didPick();
        });
	}
	
	public int randomValue()
	{
		// The integer Range excludes the upper bound, so this returns 0 to 3.
		int theValue = UnityEngine.Random.Range(0, 4);
		return theValue;
	}
	
	// --------------------------------------------------------------------------------
	private void OnClick()
	{
		if(hasPicked) { return; }
        if(!canSpin){return; }
		
		spinWheel();
	}
    
    private void OnDrag()
    {
        Debug.Log("DRAG!");
    }

	
	public void didPick()
	{
		hasPicked = true;
		// The result is read from the wheel, which chose it when the spin began.
		chosenValue = wheel.myValue;
		
        if(indicator != null) { indicator.SetActive(false); }
        
        notifyBattleObject();
	}
    
    private void notifyBattleObject()
    {
        if(charisma)
        {
            // The charisma flag picks which message the battle object gets. This component is
            // passed so the receiver can read chosenValue. No receiver is required.
            battleObject.SendMessage("didPickCharismaNumber", this, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            battleObject.SendMessage("didPickNumber", this, SendMessageOptions.DontRequireReceiver);
        }
    }
}
