/*
 * Skill that flashes an orange tint and pushes the owner's rigidbody along this object's forward
 * axis, with the force ramping up over about one second of steps.
 */
using UnityEngine;
using System.Collections;

public class speedBurst : SparkleSkill {

    public float burstStrength = 20.0f;
	
    public override void executeSkill()
    {
        base.executeSkill();
        // Nothing stops an earlier burst, so using the skill again before a burst ends runs two
        // bursts at once.
        StartCoroutine(burst());
    }

    IEnumerator burst()
    {
        StartCoroutine(screenFader.instance.blinkScreen(new Color(1f, 0.5f, 0.3f, 0.3f), 0.1f, 0.3f));

        float burst = 0.0f;
        float timer = 0;

        while (true)
        {
            while (SparkleGameManager.instance.isPlayerPaused || SparkleGameManager.instance.isWorldPaused)
                yield return null;

            // With the default burstStrength of 20, burst climbs 0, 2, 4 … 20 as timer rises in
            // 0.1 steps, so the force peaks at 20 × 20 = 400.
            burst = Mathf.Lerp(0, burstStrength, timer);


            //Push player to the direction where he is looking at
            owner.GetComponent<Rigidbody>().AddForce(transform.forward * burstStrength * burst);


            //Stop burst when timer reaches 1.0f
            if (timer < 1.0f)
            {
                timer = timer + 0.1f;
            }
            else
                break;

            // Each step waits 0.01 seconds, but at least one frame.
            yield return new WaitForSeconds(0.01f);
        }
    }
}
