using UnityEngine;

/// <summary>
/// Only runs the base skill. immuneTime is not read here.
/// </summary>
public class immuneToAll : SparkleSkill {

    public float immuneTime = 5;

	// Use this for initialization
	void Start () {
	    
	}

    public override void executeSkill()
    {
        base.executeSkill();
    }
}
