/*
 * Counts calls to sub and, on the call that brings the count exactly to HPOtargetValue, sends the
 * message "call" to callObject with the string in call.
 */
using UnityEngine;

public class SparkleHPOCounter : MonoBehaviour
{
    private int HPOstate = 0;

    public GameObject callObject;
	public string call = string.Empty;
	 
	public int HPOtargetValue = 5;

    public void sub()
	{
		// Fires once: later calls push the count past the target, and a target of 0 or less is
		// never reached.
		HPOstate ++;
		if(HPOstate == HPOtargetValue)
		{
			callObject.SendMessage("call", call, SendMessageOptions.DontRequireReceiver);
		}
	}
}
