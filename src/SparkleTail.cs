/*
 * Animates a chain of tail segments that follows a head, and rebuilds those segments from a
 * segment set. FixedUpdate, skipped while the game is paused or loading, derives wave speed,
 * strength, size and stiffness from rigidbody speed and chain length. It places the first segment
 * behind the head. It places each later segment behind its predecessor, pulls it toward ground
 * found by a downward raycast on layer 11, and adds sine sway. addSegment inserts a zero-scaled
 * clone before the tip. adjustSegments swaps the head model and every segment for prefabs and
 * grows them along a per-colour shape curve.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SparkleTail : MonoBehaviour {
	public SparklePlayer _player;
	
	public float sinSpeed = 1f;
	public float sinStrength = 0.005f;
	public float stifness = 0.005f;
	public float sinSize = 1f;
	public Transform head;

	private float baseSinSpeed;
	private float baseSinStrength;
	private float baseStifness;
	private float baseSinSize;
	private float timer;
	
	public Transform playerRoot;
	
	private int nextSegmentToAddIndex;
	
	private int mask;	
	/// <summary>
	/// Static, so the property ID lookup is shared by all tails; -1 means it has not been looked up
	/// yet.
	/// </summary>
	private static int _tintColorPropertyID = -1;
	
	private Rigidbody thisRigidbody;
	
	/// <summary>
	/// startColors, endColors and tailMats are parallel: the nth colour pair belongs to the nth
	/// cached material.
	/// </summary>
	private List<Color> startColors;
	private List<Color> endColors;
	private List<Material> tailMats;
	
	/// <summary>
	/// Index 0 is the segment next to the head and the last entry is the tail tip; FixedUpdate and
	/// addSegment need at least one entry.
	/// </summary>
	public List<Transform> chains = new List<Transform>();
	
	void Start(){
		thisRigidbody = GetComponent<Rigidbody>();
		if (_tintColorPropertyID < 0){
			_tintColorPropertyID = Shader.PropertyToID("_TintColor");
		}
		
		// The base values keep the inspector settings, so each step recomputes from them instead
		// of compounding on last step's result.
		baseSinSpeed = this.sinSpeed;
		baseSinStrength = this.sinStrength;
		baseStifness = this.stifness;
		baseSinSize = this.sinSize;
		mask = 1 << 11;

	}
	void FixedUpdate(){
		if (SparkleGameManager.instance.isGamePaused || SZero_galleryManager.instance.isLoading){ return; }
		if (thisRigidbody == null){ return; }
		// The phase advances with the previous step's sinSpeed; at rest that is 0.8, so a 0.02 s
		// step moves it by 0.016.
		timer -= Time.fixedDeltaTime * sinSpeed;
		float speed = thisRigidbody.velocity.magnitude;
		// With a base of 1, a speed of 5 gives 5.8; a speed of 12 gives 12.8, which is clamped to
		// 10.
		sinSpeed = baseSinSpeed * speed + 0.8f;
		sinSpeed = Mathf.Clamp(sinSpeed, 0f ,10f);
		
		// With a base of 0.005, a speed of 5 gives 0.03; a speed of 10 gives 0.055, which is
		// clamped to 0.05.
		sinStrength = baseSinStrength * speed + 0.005f;
		sinStrength = Mathf.Clamp(sinStrength, 0f, 0.05f);

		// With 20 segments this is 0.2 × 3 = 0.6; with 50 it is 0; with 60 it is -0.6, which the
		// next line flips to 0.6.
		sinSize = (chains.Count/100f) * ((50 - chains.Count) * 0.1f);
		if (sinSize < 0f){ sinSize *= -1f; }
		
		// With a base of 0.005, speed 10 and 20 segments: 0.0005 + 0.001 + 0.004 = 0.0055, below
		// the 0.008 cap.
		stifness = (baseStifness * thisRigidbody.velocity.magnitude * 0.01f) + 0.001f + (chains.Count/50f)  * 0.01f;
		stifness = Mathf.Clamp(stifness, 0, 0.008f);
		chains[0].LookAt(head);
		// After LookAt, forward points at the head, so the segment sits one unit behind it and is
		// pushed further back along the head's facing by stiffness times length.
		chains[0].position = head.position - chains[0].forward - (head.forward * stifness * chains.Count);
		
		Vector3 tmpPos = chains[0].position;
		tmpPos += chains[0].right * Mathf.Sin(timer )* sinStrength * 0.5f;
		chains[0].position = tmpPos;
		for (int i = 1; i < chains.Count; i++){
			Vector3 linePos = new Vector3();
			
			// The ray starts 2 units above the segment and reaches 4 units down, so it finds
			// ground up to 2 units below.
			Ray oRay = new Ray(chains[i].position + chains[i].up*2f, -chains[i].up);
			Debug.DrawRay(chains[i].position + chains[i].up*2f, -chains[i].up*4f);
			RaycastHit oHit = new RaycastHit();
			if (Physics.Raycast(oRay, out oHit, 4f, mask)){
				linePos = oHit.point;
			}
			
			// Facing the predecessor first gives the forward axis used to place this segment
			// behind it.
			chains[i].LookAt(chains[i-1]);
			Vector3 newPos = Vector3.zero;
			// Inner segments are spaced by half their mesh depth; the tip is spaced by one unit.
			if (i != (chains.Count - 1)){
				newPos = chains[i-1].position 
					- chains[i].forward * chains[i].GetComponent<MeshFilter>().mesh.bounds.size.z *0.5f 
					- head.forward * stifness * (chains.Count - (i*0.1f))
					+ (chains[i].forward * stifness * 7.5f);
			}
			else{
				newPos = chains[i-1].position - chains[i].forward  - (head.forward * stifness * (chains.Count - (i*0.1f)))
				+ (chains[i].forward * stifness * 7.5f);	
			}
			if (linePos != Vector3.zero){
				// With a 0.02 s step the factor is 0.1, so the segment moves a tenth of the way
				// toward the ground hit each step.
				chains[i].position = Vector3.Lerp(newPos, linePos, Time.fixedDeltaTime * 5f);
			}
			else{
				chains[i].position = newPos;
			}
			
			tmpPos = chains[i].position;
			int cappedIndex = i;
			// Sway grows with index up to segment 10, where the sideways factor reaches 2.5 and
			// the vertical factor 1.0.
			if (cappedIndex > 10){ cappedIndex = 10; }
			tmpPos += chains[0].right * Mathf.Sin(timer + i*sinSize) * sinStrength * (cappedIndex * 0.25f);
			tmpPos += chains[0].up  * Mathf.Sin(timer + i*(sinSize*0.5f)) * sinStrength * (cappedIndex * 0.1f);
			chains[i].position = tmpPos;
		}
	}
	
	public void addSegment(GameObject o){
		GameObject tmp = (GameObject)Instantiate(o, chains[chains.Count-1].transform.position, chains[chains.Count-1].transform.rotation);
		tmp.transform.localScale = Vector3.zero;
		tmp.transform.parent = playerRoot;
		tmp.name = nextSegmentToAddIndex + "";
		nextSegmentToAddIndex += 1;
		// Inserting before the last entry keeps the tip at the end of the chain.
		chains.Insert(chains.Count-1, tmp.transform);
	}
	
	/// <summary>
	/// Grows a segment from baseScale to targetScale over about one second, and stops early if the
	/// segment is destroyed; its local timer hides the field of the same name.
	/// </summary>
	IEnumerator scaleUpSegment(Transform segment, Vector3 targetScale, Vector3 baseScale){
		float timer = 0;
		while(true){
			if (timer > 1){break;}
			if (!segment){ break; }
			segment.localScale = Vector3.Lerp(baseScale, targetScale, timer);
			timer += Time.deltaTime;
			yield return null;
		}
	}
	
	public void adjustSegments(int targetSetID){
		SparkleGame.sparkleSegmentSet currentSet;
		int setIndex = 0;
		// Any negative ID ends up with set 0, since both remaining branches leave setIndex at 0.
		if (targetSetID >= 0){
			setIndex = targetSetID;
		}
		else if (_player.playerInstance){
			setIndex = 0;
		}
		currentSet = SparkleData.instance.data.segmentSets[setIndex];
		//head
		GameObject headObject = transform.Find("Pawn").gameObject;
		// Only the first child of Pawn is removed before the new head is attached.
		if (headObject.transform.childCount > 0){
			Destroy(headObject.transform.GetChild(0).gameObject);
		}
		GameObject tmp = null;
		tmp = (GameObject)Instantiate(Resources.Load("ChainPawns/" + currentSet._head), headObject.transform.position, headObject.transform.rotation);
		tmp.transform.localScale = Vector3.one;
		tmp.transform.parent = headObject.transform;
		// For example, 20 segments give 0.4, which is raised to the 0.45 floor; 40 segments give
		// 0.8.
		float containerScale = chains.Count/50f;
		if (containerScale < 0.45f){ containerScale = 0.45f; }
		
		float shapeDivider = 0;
		GameObject tmpSegObject = null;
		Transform chainToScale = null;
		Vector3 scale = Vector3.one;
		Vector3 startScale = Vector3.one;
		
		for (int i = 0; i <= chains.Count-1; i++){
			GameObject oldChainObject = chains[i].gameObject;
			
			// Segment 0 becomes the wing segment only when the set names one; otherwise it falls
			// through to the tailA test.
			if (i == 0 && currentSet._wingSegment != string.Empty){
				tmpSegObject = (GameObject)Instantiate(Resources.Load("ChainPawns/" + currentSet._wingSegment), chains[i].position, chains[i].rotation);
				tmpSegObject.transform.parent = playerRoot;
				if (i < SparkleGameManager.instance.currentGameBlock.player.genotype.Count){
					Renderer r = tmpSegObject.GetComponentInChildren<Renderer>();
					Material[] m = r.materials;
				}
			}
			else if (i < Mathf.RoundToInt(chains.Count * 0.3f)-1){
				tmpSegObject = (GameObject)Instantiate(Resources.Load("ChainPawns/" + currentSet._tailA), chains[i].position, chains[i].rotation);
				tmpSegObject.transform.parent = playerRoot;
				if (i < SparkleGameManager.instance.currentGameBlock.player.genotype.Count){
					Renderer r = tmpSegObject.GetComponentInChildren<Renderer>();
					Material[] m = r.materials;
				}
			}
			else if (i < Mathf.RoundToInt(chains.Count * 0.6f)-1){
				tmpSegObject = (GameObject)Instantiate(Resources.Load("ChainPawns/" + currentSet._tailB), chains[i].position, chains[i].rotation);
				tmpSegObject.transform.parent = playerRoot;
				if (i < SparkleGameManager.instance.currentGameBlock.player.genotype.Count){
					Renderer r = tmpSegObject.GetComponentInChildren<Renderer>();
					Material[] m = r.materials;
				}
			}
			else if (i < Mathf.RoundToInt(chains.Count * 1f)-1){
				tmpSegObject = (GameObject)Instantiate(Resources.Load("ChainPawns/" + currentSet._tailC), chains[i].position, chains[i].rotation);
				tmpSegObject.transform.parent = playerRoot;
				if (i < SparkleGameManager.instance.currentGameBlock.player.genotype.Count){
					Renderer r = tmpSegObject.GetComponentInChildren<Renderer>();
					Material[] m = r.materials;
				}
			}
			else{
				tmpSegObject = (GameObject)Instantiate(Resources.Load("ChainPawns/" + currentSet._tail), chains[i].position, chains[i].rotation);
				tmpSegObject.transform.parent = playerRoot;
			}
		
			// The list points at the new segment before the old object is destroyed.
			chains[i] = tmpSegObject.transform;
			Animator tmpSegAnim = tmpSegObject.GetComponent<Animator>();
			if (tmpSegAnim)
				tmpSegAnim.Play( ("Idle"), 0, i*0.1f);
			
			Destroy(oldChainObject);
			
				chainToScale = chains[i];
				//scale interpolation
				shapeDivider += (1f/chains.Count);
				if (_player.player._type == SparkleGame.sparkleType.Red){
					scale = Vector3.one * SparkleData.instance.data.redSparkleShape.Evaluate(shapeDivider) * containerScale;
				}
				else if (_player.player._type == SparkleGame.sparkleType.Green){
					scale = Vector3.one * SparkleData.instance.data.greenSparkleShape.Evaluate(shapeDivider) * containerScale;
				}
				else if (_player.player._type == SparkleGame.sparkleType.Blue){
					scale = Vector3.one * SparkleData.instance.data.blueSparkleShape.Evaluate(shapeDivider) * containerScale;
				}
				else{
					scale = Vector3.one * SparkleData.instance.data.redSparkleShape.Evaluate(shapeDivider) * containerScale;
				}
				// For a player instance, the red curve is used whatever the colour type.
				if (_player.playerInstance){
					scale = Vector3.one * SparkleData.instance.data.redSparkleShape.Evaluate(shapeDivider) * containerScale;
				}
				// Only the second-to-last segment, where addSegment puts new ones, grows from
				// zero; all others are set straight to their target scale.
				if (i == (chains.Count-2)){ startScale = Vector3.zero; }
				else{ startScale = scale; }
				StartCoroutine(scaleUpSegment(chainToScale, scale, startScale));
			
		}
		
	}
	
	/// <summary>
	/// Caches each material with a _TintColor that is not cached yet, recording its colour as the
	/// end colour and a derived start colour.
	/// </summary>
	private void UpdateMaterials(Renderer ren)
	{
		if (ren != null)
		{
			Material[] mats = ren.materials;
			for (int i = 0; i < mats.Length; i++)
			{
				if (mats[i].HasProperty(_tintColorPropertyID) && !tailMats.Contains(mats[i]))
				{
					//Add these materials to our cache
					tailMats.Add(mats[i]);
					
					Color c = mats[i].GetColor(_tintColorPropertyID);
					endColors.Add(c);
					
					// A near-grey tint inverts red and blue and scales green by 0.3: (0.5, 0.6,
					// 0.4, 1) becomes (0.5, 0.18, 0.6, 0.7). Any other tint starts as its own
					// grey. In both cases alpha drops by 0.3, clamped at 0.
					if (Mathf.Abs(c.r - c.g) < 0.2f && Mathf.Abs(c.r - c.b) < 0.2f){
						startColors.Add(new Color(1f - c.r, c.g * 0.3f, 1f - c.b, Mathf.Clamp01(c.a - 0.3f)));
					}
					else{
						startColors.Add(new Color(c.grayscale, c.grayscale, c.grayscale, Mathf.Clamp01(c.a - 0.3f)));
					}
					
				}
			}
		}
	}
}
