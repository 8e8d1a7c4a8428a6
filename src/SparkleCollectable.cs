using UnityEngine;
using System.Collections;
using SparkleGame;

[RequireComponent (typeof(SphereCollider))]
public class SparkleCollectable : MonoBehaviour {

	public int elementIndex = 0;
	public Texture2D editorIcon;
	public GameObject minimapObject;
	public bool rotate = true;
	public bool randomRotationAtStart = true;
	public Vector3 rotateSpeed = Vector3.one;
	public bool visibleOnMap = true;
	public bool isRose = false;
	
	private Transform thisTransform;
	private int layer =0;
	private GameObject miniMapObj;
	private Transform miniTransform;
	
	/// <summary>
	/// Radar layer is picked by height band: each layer n covers y from 25n-5 to 25n+5, so y=27
	/// gives layer 1, and heights between bands log an error and keep layer 0.
	/// </summary>
	private IEnumerator Start () {
		
		thisTransform = transform;
		
		if(visibleOnMap && minimapObject){
			miniMapObj = Instantiate(minimapObject, transform.position, Quaternion.identity) as GameObject;
			miniMapObj.transform.parent = transform;
			miniTransform = miniMapObj.transform;
		}

		//assign proper radar layer chosen by Level Y position
		//layer 0
		if(transform.position.y >= -5 && transform.position.y <= 5){
			layer=0;
		}
		//layer 1
		else if(transform.position.y <= 30 && transform.position.y >= 20){
			layer=1;
		}
		//layer 2
		else if(transform.position.y <= 55 && transform.position.y >= 45){
			layer=2;
		}		
		//layer 3
		else if(transform.position.y <= 80 && transform.position.y >= 70){
			layer=3;
		}		
		//layer 4
		else if(transform.position.y <= 105 && transform.position.y >= 95){
			layer=4;
		}		
		//layer 5
		else if(transform.position.y <= 130 && transform.position.y >= 120){
			layer=5;
		}		
		//layer 6
		else if(transform.position.y <= 155 && transform.position.y >= 145){
			layer=6;
		}
		//layer 7
		else if(transform.position.y <= 180 && transform.position.y >= 170){
			layer=7;
		}	
		//layer 8
		else if(transform.position.y <= 205 && transform.position.y >= 195){
			layer=8;
		}	
		//layer 9
		else if(transform.position.y <= 230 && transform.position.y >= 220){
			layer=9;
		}	
		//layer 10
		else if(transform.position.y <= 255 && transform.position.y >= 245){
			layer=10;
		}
		else{
			Debug.LogError("Can't identify collectable layer!");
		}
		
		// A preset elementIndex is 1-based, with 0 meaning random; for example 3 selects element
		// 2.
		if(elementIndex > 0){
			elementIndex--;
		}
		else{
			// Rolls again once per frame until a drawable element comes up, so if none can be
			// drawn this never finishes and the collectable stays unset.
			while(true){
				
				elementIndex = Random.Range(0, SparkleData.instance.data.collectableElements.Count);
				if(SparkleData.instance.data.collectableElements[elementIndex].canBeDrawn){
					break;
				}
				else{
					yield return null;
				}
				
				
			}
		}
		
		//get the resourece and parent it to this game object
		GameObject _pawnPrefab = Resources.Load(
			SparkleData.instance.data.collectableElements[elementIndex].pawnResourceName, typeof(GameObject)
		) as GameObject;
		
		if(_pawnPrefab!=null){

			GameObject _pawn = Instantiate(_pawnPrefab, transform.position, transform.rotation) as GameObject;
			_pawn.transform.parent = transform;
		
		}
		
		//get the collider radius from list
		SphereCollider _myCollider = gameObject.GetComponent<Collider>() as SphereCollider;
		_myCollider.radius = SparkleData.instance.data.collectableElements[elementIndex].colliderRadius;

		//assign the collectable tag
		gameObject.tag = SparkleData.instance.data.collectableElements[elementIndex].tagName;
		
		//finally register this element to radar
		//breaking into coroutine to wait for Sparkle Radar to be ready and registered
		StartCoroutine(reg());
		
		//some of the additional settings are applied here on Start()
		if(rotate && randomRotationAtStart){
			transform.rotation = Random.rotation;
		}
		
		yield break;
	}
	
	//helper
	IEnumerator reg() {
		while(true){
			// Each pass ends on a yield or a break, so this loop never spins inside a single
			// frame.
			if(!SparkleRadar.instance.isReady){
				yield return null;
			}
			else if(SparkleRadar.instance.isReady){
				SparkleRadar.instance.registerElement(gameObject, layer);
				break;
			}	
		}
		
		yield return null;
	}
	
	
	//additional methods
	
	void OnEnable () {
		// Registers on every enable, including the first one, which comes before the coroutine in
		// Start also registers; at that point the layer is still its default.
		SparkleRadar.instance.registerElement(gameObject, layer);
	}
	
	
	void OnDisable () {
		SparkleRadar.instance.unregisterElement(gameObject, layer);
	}
	
	void Update () {
		
		if(rotate){
			// The factor of 20 scales rotateSpeed; with the default ones it spins 20 degrees per
			// second on each axis.
			thisTransform.Rotate(rotateSpeed * Time.deltaTime * 20);
			if(miniTransform){
				// Keeps the minimap marker facing world forward while its parent spins.
				miniTransform.LookAt(miniTransform.position + Vector3.forward);
			}
		}

	}
	
	void OnTriggerEnter ( Collider other  ){
		
		//we gonna switch kinematic on on Rigidbody if Collider of Rigidbody gameObject touched Environment
		//good of pushable rose the bg
		if(other.gameObject.tag=="Environment" && gameObject.GetComponent<Rigidbody>()){
			gameObject.GetComponent<Rigidbody>().isKinematic = true;
		}
	}
	
}
