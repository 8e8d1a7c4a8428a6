/*
 * Steers one swimming pawn each physics step in one of four modes: Demo (AI wandering or chasing a
 * collectable), Player (stick, d-pad, mouse or auto-swim input), changeLayer (a scripted vertical
 * move between depth layers) and Path. Every mode works the same way: it places the shared
 * lookTarget transform, turns the pawn toward it with a Lerp, then pushes it along its forward
 * axis. goDown and goUp shift the scene's worldPlane by 25 units, set a destination and switch to
 * changeLayer. FixedUpdate hands control back to Player when the pawn reaches that height, or
 * OnCollisionEnter reverses the move. Update also fades a minimap tint and reads mobile pinch
 * gestures.
 */
using UnityEngine;
using SparkleGame;

[RequireComponent (typeof (Rigidbody))]
[RequireComponent(typeof(SparklePlayer))]
public class SparkleController : MonoBehaviour 
{
	//CURRENT CONTROL TYPE
	public sparkleControllerType controllType = sparkleControllerType.Demo;

	//	LOCAL VARIABLES, CACHING
	private Vector3 destination = new Vector3(0, 0, 0);
	private SparklePlayer player;
	private Rigidbody rigid;

	//	PATH
	public SparklePath currentPath;
	/// <summary>
	/// Start sets this to null, so Path mode spends its first physics step picking the closest
	/// point of currentPath.
	/// </summary>
	public sparklePathPoint currentPoint;
	/// <summary>
	/// Arrival radius in world units: once the pawn is closer than this to currentPoint, the path's
	/// next point is taken.
	/// </summary>
	public float pathPointDistance = 1;

	//	CONTROLLERS
	public Transform lookTarget;

	//	NEUVAS CONTROLES DEL JUGADOR
	public static SparkleController currentPlayer;
	/// <summary>
	/// Captured in Start; Demo wandering always keeps the target at this height.
	/// </summary>
	public Vector3 startPosition =  new Vector3();
	/// <summary>
	/// Looked up by name only on the first layer change; if no object named worldPlane exists, the
	/// layer does not change, but the sound, layer setup and achievement calls still run.
	/// </summary>
	private Transform worldPlane;
	/// <summary>
	/// True from the moment goDown or goUp moves the worldPlane until the pawn reaches the
	/// destination height or hits layer 12; while true, further layer changes are refused and the
	/// minimap fades out.
	/// </summary>
	private bool changingLayer;
	/// <summary>
	/// -1 after goDown and 1 after goUp; OnCollisionEnter reads it to send the pawn back the
	/// opposite way.
	/// </summary>
	private int layerDirection;
	/// <summary>
	/// Layer index, 0 at the bottom; Player mode aims at height currentLayer*25, matching the
	/// 25-unit worldPlane steps, so layer 2 aims at y = 50.
	/// </summary>
	public int currentLayer;
	public ParticleSystem flowFX;
	/// <summary>
	/// Particle emission is speed times this, so a speed of 2 with the default 5 emits 10.
	/// </summary>
	public float flowFXIntensity = 5;
	public bool canChangeLayer;
	public Material miniMapMaterial;
    public bool autoSwim;
	private float swimToggleCooldown;
	
	public bool returnToStartWhenWonder = true;
	/// <summary>
	/// Minimap tint targets: 20% alpha while visible, fully transparent while hidden.
	/// </summary>
	private Color baseMiniMapColor = new Color(1,1,1,0.2f);
	private Color hiddenMiniMapColor = new Color(1,1,1,0);
	public bool ChangingLayer { //used by map to hide sparkle
		get { return changingLayer; }
	}
	// Use this for initialization
	void Start () 
	{
		//MALETAS
		rigid = rigidbody;
		player = gameObject.GetComponent<SparklePlayer>();

        //SI ES EL PLAYER PRINCIPAL
        if (player.playerInstance) 
		{
			// Static reference shared by every controller; if several pawns have playerInstance
			// set, the last one to run Start wins.
			currentPlayer = this;
		}
		else 
		{
			gameObject.layer = 18; //AI PAWN
		}

		// Later Demo wandering picks targets around this spawn point.
		startPosition = transform.position;

		if (miniMapMaterial) {
			// The tint starts hidden, and Update fades it in.
			miniMapMaterial.SetColor("_TintColor",hiddenMiniMapColor);
		}
		currentPoint = null;

		if (!player.playerInstance) {
			// Non-player pawns drop the first child of their lookTarget, so lookTarget must have
			// at least one child or GetChild throws.
			Destroy(lookTarget.GetChild(0).gameObject);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (currentPlayer) {
			if (!SparkleGameManager.instance.isGamePaused && !SparkleGameManager.instance.isWorldPaused && !SparkleGameManager.instance.isPlayerPaused && SparkleSettingsManager.instance.currentSettings.minimap) {
				if (changingLayer && miniMapMaterial) {
					// Lerp by deltaTime*5 eases the tint toward its target: at 0.02 s per frame,
					// each frame closes 10% of the remaining gap.
					Color newColor = Color.Lerp(miniMapMaterial.GetColor("_TintColor"),hiddenMiniMapColor,Time.deltaTime*5);
					miniMapMaterial.SetColor("_TintColor",newColor);
				} else if (!changingLayer && miniMapMaterial) {
					Color newColor = Color.Lerp(miniMapMaterial.GetColor("_TintColor"),baseMiniMapColor,Time.deltaTime*5);
					miniMapMaterial.SetColor("_TintColor",newColor);
				}
			} else if (miniMapMaterial) {
				// When any pause flag is set or the minimap setting is off, the tint fades out.
				Color newColor = Color.Lerp(miniMapMaterial.GetColor("_TintColor"),hiddenMiniMapColor,Time.deltaTime*5);
				miniMapMaterial.SetColor("_TintColor",newColor);
			}
		}
		if (controllType == sparkleControllerType.Player) 
		{
			//JUST WAIT
			if (SparkleGameManager.instance.isPlayerPaused) 
			{
				// Pinch gestures are ignored while the player is paused.
				return;
			}
			if (canChangeLayer)
			{
				//EN MOVIL
				if (SparkleMobileInput.instance.pinchOut && !changingLayer)
				{
					// Pinching out moves down a layer and pinching in moves up; both are refused
					// while a change is already running.
					goDown();
				}
				if (SparkleMobileInput.instance.pinchIn && !changingLayer)
				{
					goUp();
				}
			}
		}
	}

	void FixedUpdate()
	{
		//PARTICULAS SCROLLEO AGUA
		if (flowFX) {
			// Below 0.8 units per second the flow particles stop entirely.
			float velocity = rigid.velocity.magnitude;
				if (velocity > 0.8f)
				{
					flowFX.emissionRate = velocity*flowFXIntensity;
				}
				else
				{
					flowFX.emissionRate = 0;
				}
		}
		// Dead pawns stop steering, but the particle rate above is still updated.
		if (!player.player.alive) 
		{
			return;
		}
		if (SparkleGameManager.instance.isGamePaused) 
		{
			// While the game is paused the body is put to sleep and woken on the first unpaused
			// step.
			rigid.Sleep();
			return;
		} 
		else if (rigid.IsSleeping())
		{
			rigid.WakeUp();
		}

		//DEMO MODE
		if (controllType == sparkleControllerType.Demo) 
		{
			//NADA SI EL JUEGO ESTA PAUSADO
			if (SparkleGameManager.instance.isPlayerPaused && !player.playerInstance) 
			{
				return;
			}

			//guarda la rotacion original
			Quaternion orgRot = transform.rotation;
			//se gira hasta quedar en direccion del target
			transform.LookAt(lookTarget);

			// AI pawns turn toward the target at a rate scaled by agility.
			if (!player.playerInstance && player.isAggressive) {
				//INTERPOLACION SUAVE
				transform.rotation = Quaternion.Lerp(orgRot,transform.rotation,Time.fixedDeltaTime*player.player.stats.agility);

				//SI EL JUGADOR NO ESTA ABSORBIENDO
				if (player.absorbCounter <= 0) 
				{
					//EMPUJE
					if (!player.inviolableAI)
					{
						rigid.AddForce(transform.forward*player.player.stats.speed);
					}
					else
					{
						// inviolableAI pawns are moved directly by Translate, bypassing the
						// rigidbody, at 1% of speed per step.
						transform.Translate(0,0,player.player.stats.speed*0.01f);
					}
				} 
				//SI ESTA ABSORBIENDO (MENOR VELOCIDAD)
				else 
				{
					if (!player.inviolableAI)
					{
						// While absorbing, the push drops to 30%: a speed of 20 gives a force of
						// 6.
						rigid.AddForce(transform.forward*player.player.stats.speed*0.3f);
					}
					else
					{
						transform.Translate(0,0,player.player.stats.speed*0.01f*0.3f);
					}
				}
			}
			else if (!player.playerInstance && !player.isAggressive) {
				//INTERPOLACION SUAVE
				transform.rotation = Quaternion.Lerp(orgRot,transform.rotation,Time.fixedDeltaTime*player.player.stats.agility);
				
				if (!player.inviolableAI)
				{
					rigid.AddForce(transform.forward*player.player.stats.speed);
				}
				else
				{
					transform.Translate(0,0,player.player.stats.speed*0.01f);
				}
			}
			else
			{
				// A player-instance pawn in Demo mode uses a fixed turn rate of 0.5 and a force of
				// 10 instead of its stats.
				transform.rotation = Quaternion.Lerp(orgRot,transform.rotation,Time.fixedDeltaTime*0.5f);
				if (!player.inviolableAI)
				{
					rigid.AddForce(transform.forward*10);
				}
				else
				{
					transform.Translate(0,0,player.player.stats.speed*0.01f);
				}
			}
			
			
			//SETEO DE NUEVO DESTINO DE ORIGEN RANDOM CUANDO ESTA CERCA DEL DESTINO (RANDOM WONDERING)
			float distance =  Vector3.Distance(transform.position,lookTarget.position);
			
			//SOLO SI NO TENIS OBJETIVO LIBERO
			if (distance <5 && !player.passiveCollectableTarget)
			{
				// Within 5 units of the target and with no collectable to chase, a new target is
				// picked up to 10 units away on x and z, around the spawn point or around the
				// current position.
				if (returnToStartWhenWonder)
				{
					lookTarget.position = new Vector3(startPosition.x+Random.Range(-10f,10f),startPosition.y,startPosition.z+Random.Range(-10f,10f));
				}
				else if (!returnToStartWhenWonder) 
				{
					lookTarget.position = new Vector3(transform.position.x+Random.Range(-10f,10f),startPosition.y,transform.position.z+Random.Range(-10f,10f));
				}
			}
			else if (player.passiveCollectableTarget) {
				// With a collectable target, the pawn aims straight at it; two 4-unit rays cast
				// sideways from just ahead of the pawn add a forward push of 200 for each ray that
				// hits the target.
				lookTarget.position = player.passiveCollectableTarget.position;
				RaycastHit hit = new RaycastHit();
				Vector3 dir = transform.right;
				Vector3 myPos = transform.position+transform.forward.normalized;
				if(Physics.Raycast(myPos,dir,out hit,4))
				{
					if (hit.collider.transform == player.passiveCollectableTarget) {
						rigid.AddForce(transform.forward*200);
					}
				}
				
				dir = -transform.right;
				if(Physics.Raycast(myPos,dir,out hit,4))
				{
					if (hit.collider.transform == player.passiveCollectableTarget) {
						rigid.AddForce(transform.forward*200);
					}
				}
			}
		}

		//PLAYER
		if (controllType == sparkleControllerType.Player) 
		{
			// Input is ignored while the player is paused or the pointer is over a UI object.
			if (SparkleGameManager.instance.isPlayerPaused || UICamera.hoveredObject)
			{
				return;
			}
			//MOVIMIENTO CON CLIC
			
			Ray myRay = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit collHit = new RaycastHit();
			// Stick and d-pad values are summed, so each axis can reach 2 in magnitude; the force
			// scale below is clamped back to 1.
			float vert = InputManager.instance.GetInputValue("Vertical");
			float horiz = InputManager.instance.GetInputValue("Horizontal");
			vert += InputManager.instance.GetInputValue("Vertical_dPad");
			horiz += InputManager.instance.GetInputValue("Horizontal_dPad");
			
			// 0.1 dead zone; with no axis input, control falls through to the mouse or auto-swim
			// branch.
			if (vert > 0.1f || vert < -0.1f || horiz <= -0.1f || horiz >= 0.1f )
			{
				Vector3 temp = transform.position + new Vector3(horiz,0,vert);
				// The target sits at the current layer's height, so steering also pulls the pawn
				// toward that layer.
				temp.y = currentLayer*25;
				lookTarget.position = temp;
				
				Quaternion orgRot = transform.rotation;
				transform.LookAt(lookTarget);
				transform.rotation = Quaternion.Lerp(orgRot,transform.rotation,Time.fixedDeltaTime*player.player.stats.agility);
				
				Vector3 layerPosition = transform.position;
				layerPosition.y = lookTarget.position.y;
				// Eases the pawn's own y toward the layer height, closing about 10% of the gap per
				// step at a 0.02 s fixed step.
				transform.position = Vector3.Lerp(transform.position,layerPosition,Time.fixedDeltaTime*5);
				
				// Summed absolute axes clamped to 1: horiz 0.6 and vert 0.8 give 1.4, which clamps
				// to 1, the full speed force.
				float vel = Mathf.Clamp(Mathf.Abs(horiz)+Mathf.Abs(vert),0,1);
				rigid.AddForce(transform.forward*player.player.stats.speed*vel);
			}
			else if (InputManager.instance.GetInputValue("LMB") > 0 || autoSwim)
            {
                // Only colliders on layer 8 are hit, and a hit tagged Player is ignored, so the
                // pawn never aims at itself.
                if (Physics.Raycast(myRay, out collHit, Mathf.Infinity, 1 << 8)) {

					if (collHit.collider.tag != "Player") {
                   		lookTarget.position = collHit.point;
					}
                }
				//	ROTACION CON INTERPOLACION SUAVE
				Quaternion orgRot = transform.rotation;
				transform.LookAt(lookTarget);
				transform.rotation = Quaternion.Lerp(orgRot,transform.rotation,Time.fixedDeltaTime*player.player.stats.agility);
						//EMPUJE
				rigid.AddForce(transform.forward*player.player.stats.speed);
			}

			// Counts down at twice the frame time while positive.
			if (swimToggleCooldown > 0) {
				swimToggleCooldown -= Time.deltaTime*2;
			}



		}
		if (controllType == sparkleControllerType.changeLayer) 
		{
			if (SparkleGameManager.instance.isPlayerPaused || UICamera.hoveredObject)
			{
				return;
			}
			
			//	ROTACION CON INTERPOLACION SUAVE
			lookTarget.position = destination;
			Quaternion orgRot = transform.rotation;
			transform.LookAt(lookTarget);
			// Layer moves use a fixed turn rate of 1.35 and a fixed force of 30, not the pawn's
			// stats.
			transform.rotation = Quaternion.Lerp(orgRot,transform.rotation,Time.fixedDeltaTime*1.35f);
			
			//EMPUJE
			rigid.AddForce(transform.forward*30);
			
			//VERIFICA EL LLEGAR A LA ALTURA DESEADA
			float dist = transform.position.y-destination.y;
			if (dist<0) {
				dist *= -1;
			}
			if (dist <= 0.5f) {
				controllType = sparkleControllerType.Player;
				changingLayer = false;
			}
		}

		if (controllType == sparkleControllerType.Path && currentPath != null) 
		{
			//BUSCA PUNTO INICIAL
			if (currentPoint == null) 
			{
				// This step only picks the starting point; movement begins on the next step.
				currentPoint = currentPath.closestPoint(transform.position);
			} 
			else 
			{
				if (SparkleGameManager.instance.isPlayerPaused && !player.playerInstance) 
				{
					return;
				}
				
				//	ROTACION CON INTERPOLACION SUAVE
				Quaternion orgRot = transform.rotation;
				transform.LookAt(lookTarget);
				transform.rotation = Quaternion.Lerp(orgRot,transform.rotation,Time.fixedDeltaTime*player.player.stats.agility);

				//EMPUJE
				if (!player.inviolableAI)
				{
					rigid.AddForce(transform.forward*player.player.stats.speed);
				}
				else
				{
					transform.Translate(0,0,player.player.stats.speed*0.01f);
				}
				
				//CAMBIA AL SIGUIENTE DESTINO AL LLEGAR AL ANTERIOR
				if (Vector3.Distance(transform.position,currentPoint.position) < pathPointDistance) 
				{
					currentPoint = currentPath.nextPoint(currentPoint);
				}
				
				//APUNTA AL NUEVO DESTINO
				lookTarget.position = currentPoint.position;
			}
		}

	}

	/// <summary>
	/// The checks run in this order: an active competition, a change already running, and already
	/// being at the bottom layer 0 each end the call before anything moves.
	/// </summary>
	public void goDown() 
	{
		//NADA SI HAY UNA COMPETENCIA ACTIVA
		if (competitionManager.instance) 
		{
			return;
		}

		//NADA SI YA ESTA CAMBIANDO
		if (changingLayer) 
		{
			return;
		}

		//NADA SI YA NO HAY NADA A MAS ABAJO
		if (currentLayer == 0) 
		{
			return;
		}

		if (!worldPlane) 
		{
			GameObject plane = GameObject.Find("worldPlane");
			if (plane) 
			{
				worldPlane = plane.transform;
			}
		}

		if (worldPlane) 
		{
			changingLayer = true;
			
			//WORLDPLANE
			worldPlane.position = new Vector3(worldPlane.position.x,worldPlane.position.y-25,worldPlane.position.z);
			controllType = sparkleControllerType.changeLayer;
			layerDirection = -1;
			destination = new Vector3(transform.position.x,worldPlane.position.y,transform.position.z);
			currentLayer--;
		}

		//SI SE LLEVA AL PLAYER
		if (player.playerInstance)
		{
			//SONIDO
			soundPlayer.instance.playSound(SparkleData.instance.data.swimDownSFX,soundPlayer.instance.defaultSettings,Vector3.zero);
		}

		//SETUP LAYER DISPONIBILIDAD DE MONTAÑAS
		SZero_optimisation.instance.setupLayers(currentLayer);
		SparkleCommunityManager.instance.unlockAchivement(2);
	}

	public void goUp () 
	{
		//NADA SI HAY UNA COMPETENCIA ACTIVA
		if (competitionManager.instance) 
		{
			return;
		}

		//NADA SI YA ESTA CAMBIANDO
		if (changingLayer) 
		{
			return;
		}
		//NADA SI YA NO HAY NADA A MAS ARRIBA
		if (currentLayer == SparkleGameManager.instance.currentLayerLimit) 
		{
			return;
		}

		if (!worldPlane) 
		{
			GameObject plane = GameObject.Find("worldPlane");
			if (plane) 
			{
				worldPlane = plane.transform;
			}
		}
		if (worldPlane) 
		{
			changingLayer = true;
			//WORLDPLANE
			worldPlane.position = new Vector3(worldPlane.position.x,worldPlane.position.y+25,worldPlane.position.z);
			controllType = sparkleControllerType.changeLayer;
			layerDirection = 1;
			destination = new Vector3(transform.position.x,worldPlane.position.y,transform.position.z);
			currentLayer++;
		}

		//SI SE LLEVA AL PLAYER
		if (player.playerInstance)
		{
			//SONIDO
			soundPlayer.instance.playSound(SparkleData.instance.data.swimUpSFX,soundPlayer.instance.defaultSettings,Vector3.zero);
		}
		
			//SETUP LAYER DISPONIBILIDAD DE MONTAÑAS
			SZero_optimisation.instance.setupLayers(currentLayer);
			SparkleCommunityManager.instance.unlockAchivement(2);
	}

	void OnCollisionEnter(Collision collision)
	{
		if (!player.player.alive)
		{
		    	return;
		}
		// Hitting a layer 12 collider during a layer move undoes it. changingLayer is cleared
		// first so the opposite call is not refused by its own guard, and a 1000-unit push starts
		// the pawn back.
		if (collision.gameObject.layer == 12 && changingLayer) 
		{
			changingLayer = false;
			if (layerDirection == -1) 
			{
				rigid.AddForce(Vector3.up*1000);
				lookTarget.position = transform.position+Vector3.up;
				goUp();
			}
			else 
			{
				rigid.AddForce(Vector3.up*-1000);
				lookTarget.position = transform.position-Vector3.up;
				goDown();
			}
		}
		// Environment hits push the pawn out along the first contact normal, twice as hard during
		// a layer move.
		if (collision.gameObject.tag == "Environment")
		{
			if (changingLayer)
			{
				rigid.AddForce(collision.contacts[0].normal*1000);
			}
			else
			{
				rigid.AddForce(collision.contacts[0].normal*500);
			}
			
			//SONIDO
			if (player.playerInstance)
			{
				soundPlayer.instance.playSound(SparkleData.instance.data.hitObstacleFX,soundPlayer.instance.defaultSettings,Vector3.zero);
			}
		}
	}
	
}
