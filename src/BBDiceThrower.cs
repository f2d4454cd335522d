using UnityEngine;
using System.Collections;

/// <summary>
/// Six-sided dice (object "DiceThrower"). A throw tumbles the dice for throwTime of game time and
/// they settle face up; a quick throw settles at once. The rolled values (an ArrayList of ints) go
/// to rollDelegate as delegateMessage. The dice test throws again and again until stopped.
/// </summary>
public class BBDiceThrower : MonoBehaviour
{
	public GameObject rollDelegate;
	public string delegateMessage = "rollDidFinishWithValues";
	
	public GameObject[] dice = new GameObject[0];	// the first ones thrown are shown; more values than dice still roll
	public float throwTime = 1.2f;
	public Vector3 throwOffset = new Vector3(-200.0f, 120.0f, 0.0f);	// where the dice fly in from
	
	public bool continueDiceTesting;
	public int testDiceCount = 2;
	public float testPause = 1.0f;
	
	public bool isRolling;
	public ArrayList rolledValues = new ArrayList();
	
	private Vector3[] restPositions;
	private int throwNumber = 0;	// a throw stops once a newer throw or a reset happened
	
	// The local rotation that turns each face (1 to 6) up.
	private static Vector3[] faceAngles = {
		new Vector3(0, 0, 0), new Vector3(90, 0, 0), new Vector3(0, 0, 270),
		new Vector3(0, 0, 90), new Vector3(270, 0, 0), new Vector3(180, 0, 0)
	};
	
	/// <summary>
	/// Stops any throw and puts the dice away.
	/// </summary>
	public void reset()
	{
		throwNumber++;
		isRolling = false;
		rolledValues.Clear();
		
		cacheRestPositions();
		for(int i = 0; i < dice.Length; i++)
		{
			dice[i].transform.localPosition = restPositions[i];
			dice[i].SetActive(false);
		}
	}
	
	/// <summary>
	/// The animated throw: the values are sent once the dice settle.
	/// </summary>
	public void throwDice(int numberOfDice)
	{
		rollValues(numberOfDice);
		StartCoroutine(tumble(throwNumber, false));
	}
	
	/// <summary>
	/// The quick throw: the dice show their faces and the values are sent straight away.
	/// </summary>
	public void quickThrow(int numberOfDice)
	{
		rollValues(numberOfDice);
		settle();
		isRolling = false;
		sendValues();
	}
	
	public void runDiceTest()
	{
		continueDiceTesting = true;
		rollValues(testDiceCount);
		StartCoroutine(tumble(throwNumber, true));
	}
	
	private void rollValues(int numberOfDice)
	{
		reset();
		isRolling = true;
		
		for(int i = 0; i < numberOfDice; i++)
		{
			rolledValues.Add(Random.Range(1, 7));
		}
		
		for(int i = 0; i < dice.Length; i++)
		{
			dice[i].SetActive(i < numberOfDice);
		}
	}
	
	private IEnumerator tumble(int thisThrow, bool testing)
	{
		float elapsed = 0.0f;
		
		// The dice fly in from throwOffset, spinning less and less as they land.
		while(elapsed < throwTime)
		{
			float lerpValue = elapsed / throwTime;
			for(int i = 0; i < shownDice(); i++)
			{
				int value = (int)rolledValues[i];
				dice[i].transform.localPosition = Vector3.Lerp(restPositions[i] + throwOffset, restPositions[i], lerpValue);
				dice[i].transform.localEulerAngles = faceAngles[value - 1] + new Vector3(720.0f, 360.0f * (i + 1), 540.0f) * (1.0f - lerpValue);
			}
			yield return null;
			
			if(thisThrow != throwNumber) {
				yield break;
			}
			elapsed += Time.deltaTime;
		}
		
		settle();
		isRolling = false;
		
		if(!testing)
		{
			sendValues();
			yield break;
		}
		
		Debug.Log("dice test: " + string.Join(", ", rolledValues.ToArray()));
		yield return new WaitForSeconds(testPause);
		
		if(continueDiceTesting && thisThrow == throwNumber)
		{
			runDiceTest();
		}
	}
	
	private void settle()
	{
		for(int i = 0; i < shownDice(); i++)
		{
			dice[i].transform.localPosition = restPositions[i];
			dice[i].transform.localEulerAngles = faceAngles[(int)rolledValues[i] - 1];
		}
	}
	
	private void sendValues()
	{
		rollDelegate.SendMessage(delegateMessage, rolledValues, SendMessageOptions.DontRequireReceiver);
	}
	
	private int shownDice()
	{
		return (dice.Length < rolledValues.Count) ? dice.Length : rolledValues.Count;
	}
	
	/// <summary>
	/// The dice's places in the scene are where they come to rest.
	/// </summary>
	private void cacheRestPositions()
	{
		if(restPositions != null) {
			return;
		}
		
		restPositions = new Vector3[dice.Length];
		for(int i = 0; i < dice.Length; i++)
		{
			restPositions[i] = dice[i].transform.localPosition;
		}
	}
}
