/*
 * Fades the material colour from its starting colour to blue and back, forever; the loop starts
 * only when the object is not being deserialized.
 */
using UnityEngine;
using System.Collections;

public class ColorMe : MonoBehaviourEx 
{

	void Start()
	{
		if (!GetComponent<UniqueIdentifier>().IsDeserializing)
			StartCoroutine( "DoColorMe" );
	}

	IEnumerator DoColorMe()
	{
		Color startColor = renderer.material.color;
		Color endColor = Color.blue;
		while (true)
		{
			float t = 0;
			while (t < 1.0f)
			{
				renderer.material.color = Color.Lerp(startColor, endColor, t);
				// t rises by deltaTime/3 per frame, so each fade leg takes about three seconds.
				t += Time.deltaTime / 3;
				yield return null;
			}
			t = 0;
			while (t < 1.0f)
			{
				renderer.material.color = Color.Lerp(endColor, startColor, t);
				t += Time.deltaTime / 3;
				yield return null;
			}
		}
	}

}
