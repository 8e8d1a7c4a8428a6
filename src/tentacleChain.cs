/*
 * Sways a chain of transforms with a travelling sine wave: every frame each segment is reset to
 * its stored rest rotation, then offset on the enabled axes by a sine whose phase grows by
 * sinOffset for each segment.
 */
using UnityEngine;
using System.Collections.Generic;

public class tentacleChain : MonoBehaviour {

	private List<Transform> segments = new List<Transform>();
	private List<Quaternion> basicRotations = new List<Quaternion>();

	public float timeMultiplier = 0.1f;
	public float rotationStrength = 3f;
	public float sinOffset = 0.3f;
	private float time = 0f;
	public bool affectY = false;
	public bool affectZ = false;
	public bool affectX = true;

	public Vector3 rootOffset = new Vector3(0f,0f,0f);


	// Use this for initialization
	void Start () {
		transform.localRotation = Quaternion.Euler(transform.localRotation.eulerAngles+rootOffset);
		// GetComponentsInChildren includes this transform, so the root is segment 0 and its stored
		// rest rotation already contains rootOffset.
		Transform[] segs = transform.GetComponentsInChildren<Transform>();
		foreach (Transform _seg in segs) {
			segments.Add(_seg);
			basicRotations.Add(_seg.localRotation);
		}
	}
	
	// Update is called once per frame
	void LateUpdate () {
		float _sinOffset = 0;
		foreach (Transform _seg in segments) {
			// Basic rotation
			_seg.localRotation = basicRotations[segments.IndexOf(_seg)];
			// Move
			if(affectX){
				_seg.localRotation = Quaternion.Euler(_seg.localRotation.eulerAngles + new Vector3(Mathf.Sin(time+_sinOffset)*rotationStrength,0,0));	
			}
			if(affectY){
				_seg.localRotation = Quaternion.Euler(_seg.localRotation.eulerAngles + new Vector3(0,Mathf.Sin(time+_sinOffset)*rotationStrength,0));
			}
			if(affectZ){
				_seg.localRotation = Quaternion.Euler(_seg.localRotation.eulerAngles + new Vector3(0,0,Mathf.Sin(time+_sinOffset)*rotationStrength));
			}
			// Example: with sinOffset 0.3 the third segment runs 0.6 radians behind the root,
			// swinging at most rotationStrength degrees.
			_sinOffset += sinOffset;
		}
		// At timeMultiplier 0.1, one full sine cycle takes about 63 seconds.
		time += Time.deltaTime*timeMultiplier;
	}
}
