using UnityEngine;

/// <summary>
/// Pushes every Rigidbody inside its sphere trigger on a timer, and can also send damage on a
/// second timer. Start assumes the collider on this object is a SphereCollider, because the cast
/// there and the radius used later depend on it.
/// </summary>
public class SparkleForceField : MonoBehaviour 
{
	//	LOS TIPOS
	public forceFieldType _type;
	public bool localSpace = true;
	public Vector3 _direction = new Vector3(0,0,0);
	public float _strength = 500;
	public float _frequency = 1;
	public float _noiseSpeed = 5;
	public bool playerOnly = true;
	public bool containsDamage;
	public int damage = 1;
	public float damageFrequency = 0.5f;
	public bool distanceRelative;
	
	private SphereCollider myCollider;
	private System.Collections.Generic.List<Rigidbody> rigids = new System.Collections.Generic.List<Rigidbody>();
	private float forceMultiplier = 1;
	private float noiseScroll;
	private int randomPatternID;
	private Vector3 force = Vector3.zero;
	private System.Collections.Generic.List<Vector3> randomPattern = new System.Collections.Generic.List<Vector3>();
	private float _pushTimer;
	private float _damageTimer;
	// Use this for initialization
	void Start () 
	{
		myCollider = (SphereCollider)gameObject.collider;

		if (_type == forceFieldType.Noise) 
		{
			//CREA UN PATRON DE MOVIMIENTO CIRCULAR
			for (int i = 0; i <= 20; i++) 
			{
				randomPattern.Add(new Vector3(Random.insideUnitCircle.x,0,Random.insideUnitCircle.y));
			}
		}

		// Layer 19 is set for every force field, whatever layer the scene gave it.
		gameObject.layer = 19;
	}
	// Update is called once per frame
	void Update () 
	{
		if (SparkleGameManager.instance.isGamePaused) 
		{
			return;
		}

		_pushTimer += Time.deltaTime;
		// Setting the timer to 0 instead of subtracting the period means there is at most one push
		// per frame, and any leftover time is thrown away. _frequency must stay above zero.
		while(_pushTimer >= _frequency)
		{
			_pushTimer = 0;
			push();
		}		

		if (containsDamage) 
		{
			_damageTimer += Time.deltaTime;
			// Works the same way as the push timer: at most one damage tick per frame, and
			// damageFrequency must be above zero.
			while(_damageTimer >= damageFrequency)
			{
				_damageTimer = 0;
				sendDamage();
			}		
		}

			noiseScroll += Time.deltaTime*_noiseSpeed;
			if (noiseScroll >1) 
			{
				noiseScroll = 0;
			}

	}


	void OnTriggerEnter(Collider other)
	{
		//FILTRO DE JUGADOR
		if (playerOnly && other.tag != "Player" ) 
		{
			return;
		}

		// Only objects tagged Player get in while playerOnly is set. If something enters twice, it
		// is added twice and pushed twice.
		rigids.Add(other.rigidbody);
	}	

	void OnTriggerExit(Collider other)
	{
		//FILTRO DE JUGADOR
		if (playerOnly && other.tag != "Player" ) 
		{
			return;
		}

		rigids.Remove(other.rigidbody);
	}

	private void push()
	{
		//	DIRECCION EN COORDENADAS LOCALES O GLOBALES
		if (_type == forceFieldType.Direction) 
		{
			force = _direction.normalized;
			if (localSpace) 
			{
				// With localSpace set, the object's forward axis replaces _direction completely.
				force = transform.forward;
			}
		}

		if (_type == forceFieldType.Noise) 
		{
			force = Vector3.Lerp(force,randomPattern[randomPatternID],Time.deltaTime*_noiseSpeed);
			
			// The noise target moves to the next pattern point once the force points within 5
			// degrees of the current one. The index goes back to 0 when it reaches Count-1.
			if (Vector3.Angle(force,randomPattern[randomPatternID])<5) 
			{
				randomPatternID++;
				
				if (randomPatternID >=randomPattern.Count -1) 
				{
					randomPatternID = 0;
				}
			}
		}
		
		//	A TODOS LOS OBJETOS DENTRO DEL TRIGGER RIGIDS
		foreach(Rigidbody body in rigids.ToArray())
		{
			//ERROR POR EL USO INTERNO DE LOS BROADCAST
			if (body == null) 
			{
				rigids.Remove(body);
				continue;
			}

			//	DIRECCION RELATIVA AL OBJETO, HACIA AFUERA (EXPLOSION)
			if (_type == forceFieldType.Explo) 
			{
				// Turning the field itself to face each body gives a separate outward direction
				// for each body. It also means the field's rotation changes on every push.
				transform.LookAt(body.transform);
				force = transform.forward;
			}

			//	DIRECCION RELATIVA AL OBJETO, HACIA ADENTRO (IMPLOSION)
			if (_type == forceFieldType.Implo) 
			{
				transform.LookAt(body.transform);
				force = transform.forward*-1;
			}

			//	FUERZA P O R   D I S T A N C I A
			if (distanceRelative) 
			{
				//DISTANCIA ENTRE LA ENTIDAD DEL CAMPO Y EL OBJETO EN FUNCION DEL RADIO MAXIMO DEL CAMPO
				forceMultiplier =  1 - (Vector3.Distance(transform.position,body.transform.position)/(myCollider.radius*Mathf.Max(transform.lossyScale.x,Mathf.Max(transform.lossyScale.y,transform.lossyScale.z))));
			}
			else 
			{
				forceMultiplier = 1;
			}

			//	EMPUJA
			body.AddForce(force*forceMultiplier*_strength);				
		}
	}

	private void sendDamage()
	{
		//	A TODOS LOS OBJETOS DENTRO DEL TRIGGER RIGIDS
		foreach(Rigidbody body in rigids)
		{
			//ERROR POR EL USO INTERNO DE LOS BROADCAST
			if (body != null) 
			{
				// DontRequireReceiver lets bodies that have no takeDamage method ignore the
				// message without raising an error.
				body.SendMessage("takeDamage",(float)damage,SendMessageOptions.DontRequireReceiver);
			}
			
		}
	}
	
	void OnDrawGizmos()
	{
		if (myCollider == null) 
		{
			myCollider = (SphereCollider)gameObject.collider;
		}
		Gizmos.DrawWireSphere(transform.position,myCollider.radius);
	}
}
