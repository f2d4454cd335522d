/*
 * Animates a wheel to one of four random results. pickANumber picks myValue from 0 to 3 and spins
 * around the local x axis through loopMinimum full turns plus that value's angle. It lerps past
 * the target by overshootDegrees, then settles back over 0.1 s and calls the completion callback.
 * reset puts it back to angle zero and value 0.
 */
using UnityEngine;
using System;

public class BBCloneSpinningWheel : MonoBehaviour
{	
	// --------------------------------------------------------------------------------
	public int myValue = 0;
	
	public float loopTime = 0.6f;
	
	/// <summary>
	/// Indexed by myValue, which runs from 0 to 3, so at least four angles are needed.
	/// </summary>
	public float[] valueAngles;
    
    public float overshootDegrees = 2.0f;
    public int loopMinimum = 5;

	public int countdown;
    
    public AudioSource spinnySound;
    public AudioSource clickSound;
    
    
	// --------------------------------------------------------------------------------
	private void Start()
	{
		reset();
	}
	
	public void reset()
	{
		this.transform.localEulerAngles = Vector3.zero;
		myValue = 0;
		this.countdown = loopMinimum;
	}
	
	public void pickANumber(Action completion)
	{	
		// This copy is captured and written by both lerp callbacks. Only x changes, and the first
		// lerp always starts at 0 rather than at the current angle.
		Vector3 eulerAngles = this.transform.localEulerAngles;
		
		myValue = UnityEngine.Random.Range(0, 4);
		// Example: if valueAngles[2] is 90, endingAngle is 270.
		float endingAngle = 360.0f - valueAngles[myValue];
		
		// add the time for the minimum number of full loops
		float secondsForLoops = loopTime * endingAngle / 360.0f;
		secondsForLoops += loopMinimum * loopTime;
		
		// The rotation is negative. Example: 5 loops and endingAngle 270 give -1800 - 270 = -2070.
		float finalAngleValue = (loopMinimum * -360.0f) - endingAngle;		
		                                      
        spinnySound.Play();
        
        BBAnimationHelper.lerpMe(this, secondsForLoops, delegate(float lerpValue)
            {
		        eulerAngles.x = Mathf.Lerp(0.0f, finalAngleValue - overshootDegrees, lerpValue);
                eulerAngles.y = 0.0f;
                eulerAngles.z = 0.0f;
                transform.localEulerAngles = eulerAngles;
            }, 
                delegate
            {
                spinnySound.Stop();
                clickSound.Play();
		        // The second lerp moves from the overshoot back to the exact final angle. The
		        // completion callback runs only after that.
		        BBAnimationHelper.lerpMe(this, 0.1f, delegate(float lerpValue)
                {
                    eulerAngles.x = Mathf.Lerp(finalAngleValue-overshootDegrees, finalAngleValue, lerpValue);
                    eulerAngles.y = 0.0f;
                    eulerAngles.z = 0.0f;
                    transform.localEulerAngles = eulerAngles;
                }, delegate
                {
                    completion();
                });
            }
        );        
    }
	
	// --------------------------------------------------------------------------------
	private void notifyDelegate()
	{
	}
}
