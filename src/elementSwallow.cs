/*
 * Skill that, for swallowTime seconds of unpaused time, pulls objects tagged blueElement,
 * redElement or greenElement within swallowRadius toward this object, with the particle effect on
 * and owner.isSwallowing set while it runs.
 */
using UnityEngine;
using System.Collections;

public class elementSwallow : SparkleSkill {

    public ParticleSystem FX;
    public float swallowRadius = 3;
    public float swallowTime = 5;
    public float swallowStrength = 0.2f;


    public override void executeSkill()
    {
        base.executeSkill();
        // Restarting resets timer to zero, so repeated use extends the pull rather than stacking
        // coroutines.
        StopCoroutine("swallow");
        StartCoroutine("swallow");
    }

    IEnumerator swallow()
    {

        float timer = 0f;
        owner.isSwallowing = true;

        if (FX)
        {
            FX.emissionRate = 100f;
        }

        while(true)
        {
            // Pausing waits here without advancing timer.
            while (SparkleGameManager.instance.isPlayerPaused || SparkleGameManager.instance.isWorldPaused)
                yield return null;

            if (timer >= swallowTime) break;


            Collider[] hits = Physics.OverlapSphere(transform.position, swallowRadius);
            foreach (Collider hit in hits)
            {
                if (hit.tag == "blueElement" || hit.tag == "redElement" || hit.tag == "greenElement")
                {
                    hit.transform.LookAt(transform.position);
                    // After LookAt, forward points at the centre, so each element moves
                    // swallowStrength units straight toward it per pull.
                    hit.transform.Translate(hit.transform.forward * swallowStrength, Space.World);
                }
            }

            //Time dependent magnet strength
            float tick = Time.timeSinceLevelLoad + 0.04f;
            // Pulls happen about every 0.04 seconds of level time instead of every frame, so pull
            // strength does not depend on frame rate; timer collects the elapsed deltaTime
            // meanwhile.
            while (Time.timeSinceLevelLoad <= tick)
            {
                timer += Time.deltaTime;
                yield return 0;
            }
        }

        if (FX)
        {
            FX.emissionRate = 0f;
        }
        owner.isSwallowing = false;
    }

}
