using UnityEngine;
using System.Collections;

/// <summary>
/// Runs the base skill, then keeps the owner immune to damage (isUnderImmuneSkill) for immuneTime
/// seconds.
/// </summary>
public class immuneToAll : SparkleSkill {

    public float immuneTime = 5;

	// Use this for initialization
	void Start () {
	    
	}

    public override void executeSkill()
    {
        base.executeSkill();
        // Restarting the coroutine gives a fresh immuneTime, so an earlier run cannot end the new
        // one early.
        StopCoroutine("immune");
        StartCoroutine("immune");
    }

    IEnumerator immune()
    {
        owner.isUnderImmuneSkill = true;
        yield return new WaitForSeconds(immuneTime);
        owner.isUnderImmuneSkill = false;
    }
}
