/*
 * Builds a ring of spikes around this object and animates it. Start clones spikeObject
 * spikesNumber times, then destroys the template. For each spike it records the spike's resting
 * local position and a point 5 units out along the spike's up axis. Update cycles every 5 seconds
 * through bobbing, pushing the spikes out and pulling them back. When collectable is gone, kill
 * hands control to other components. The three lists are parallel, indexed in spawn order.
 */
using UnityEngine;
using System.Collections.Generic;

public class SZero_roseEnemyRoot : MonoBehaviour {

	public GameObject spikeObject;
	public GameObject collectable;
	public int spikesNumber = 8;
	public float spikesOffset = 1;

	private int state;
	private float timer;
	private float stateCounter;

	private List<Transform> spikes = new List<Transform>();
	private List<Vector3> basePositions = new List<Vector3>();
	private List<Vector3> offPositions = new List<Vector3>();

	// Use this for initialization
	void Start () {

			// Example: 8 spikes give steps of 45 degrees.
			float step = 360f / spikesNumber;
			float currSpikeRot = 0;

			for (int i = 0; i < spikesNumber; i++) {

					//Spone the spikes around
					GameObject spike = (GameObject)Instantiate (spikeObject, transform.position, Quaternion.Euler(new Vector3(-90, 0, 0)));

					//Rotate them
					spike.transform.Rotate(0, 0, currSpikeRot);

					//Move them apart from each other and away from the center of the root
					spike.transform.Translate(0, spikesOffset, 0);
					
					// Parenting after the world-space moves keeps each spike where it was placed,
					// and makes its localPosition relative to the root.
					spike.transform.parent = gameObject.transform;

					spikes.Add(spike.transform);
					basePositions.Add(spike.transform.localPosition);
					// Stored in root-local space, so the extended position follows the root when
					// it moves.
					offPositions.Add(transform.InverseTransformPoint(spike.transform.position + spike.transform.up * 5));

					currSpikeRot += step;
			}
			//Destroy the initial object
			Destroy(spikeObject.gameObject);
	}
	
	// Update is called once per frame
	void Update () {
			if (!collectable) {
					// kill disables this component, so it fires only once, although the rest of
					// this frame's Update still runs.
					kill ();
			}

			stateCounter += Time.deltaTime;

			// The state advances 0, 1, 2, then back to 0, once every 5 seconds.
			if (stateCounter > 5) {
					stateCounter = 0;
					state ++;
					if (state > 2)
							state = 0;
			}

			timer += Time.deltaTime * 3;

			if (state == 0) {
					foreach (Transform spike in spikes) {
							// Each frame moves the spike along its own up axis by sin(timer) ×
							// 0.1, so it bobs back and forth.
							spike.Translate(0, Mathf.Sin(timer) * 0.1f, 0);
					}
			}
			else if (state == 1) {
					foreach (Transform spike in spikes) {
							// Moves a deltaTime × 5 fraction of the remaining distance each frame,
							// so the spike eases out toward its extended point.
							spike.localPosition = Vector3.Lerp(spike.localPosition, offPositions[spikes.IndexOf(spike)], Time.deltaTime * 5f);
					}
			}
			else if (state == 2) {
					foreach (Transform spike in spikes) {
							// Same easing at a fifth of the rate, back to the resting position.
							spike.localPosition = Vector3.Lerp(spike.localPosition, basePositions[spikes.IndexOf(spike)], Time.deltaTime * 1f);
					}
			}
	}

	public void kill() {

			// Expects SZero_movableManager and MeshCollider components on this same object.
			gameObject.GetComponent<SZero_movableManager>().enabled = true;

			// Kill movable children and spikes
			SZero_movableSpecie[] spikes = transform.GetComponentsInChildren<SZero_movableSpecie>();
			foreach (SZero_movableSpecie spike in spikes) {
					spike.enabled = true;					
			}

			// Kill root spikes
			SZero_roseEnemy[] enemies = transform.GetComponentsInChildren<SZero_roseEnemy>();
			foreach (SZero_roseEnemy enemy in enemies) {
					enemy.GetComponent<SphereCollider>().radius = 10;
					enemy.GetComponent<Renderer>().enabled = false;

					// Destroys only the SZero_roseEnemy component, after enlarging its collider
					// and hiding its renderer; the spike GameObject stays.
					Destroy (enemy);
			}

			gameObject.GetComponent<MeshCollider>().enabled = true;
			// Disabling stops Update, so the spikes stop animating.
			this.enabled = false;
	}
}
