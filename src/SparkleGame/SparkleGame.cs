/*
 * Serializable data containers for the game: achievements, body-segment sets, save slots,
 * localized text, stats, genes, player records, species, levels, and a Database of audio clips,
 * effect prefabs and content tables. None of these types has any logic apart from two
 * constructors. A saveGameBlock bundles a Player record with progress lists. Each Info holds two
 * eString values that keep one text slot per language index. The controller reads Stats speed and
 * agility and the Player alive flag on every physics step.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SparkleGame
{
	#region Achivements
	/// <summary>
	/// Holds one achievement's text, two separate IDs, its progress and its unlocked flag;
	/// saveGameBlock keeps a list of these per save.
	/// </summary>
	[System.Serializable]	
	public class achivement
	{
		public Info info = new Info();
		public int internalID;
		public int steamID;
		public float progress;
		public bool unlocked;
		public string icoResource = string.Empty;
	}
	#endregion

	#region SparkleCreator
		/// <summary>
		/// Names the resource used for each body segment, with a minimum level required to use the
		/// set.
		/// </summary>
		[System.Serializable]
	public class sparkleSegmentSet
	{
		public string name = "Unknown Set";
		public string _head = string.Empty;
		public string _wingSegment = string.Empty;
		public string _tailA = string.Empty;
		public string _tailB = string.Empty;
		public string _tailC = string.Empty;
		public string _tail = string.Empty;
		public sparkleType _sparkeType;
		public int requiredLevel;
		public bool foldout; //only for editor
	}

	/// <summary>
	/// Stores a named transform snapshot; defaults are the origin, unit scale and no rotation.
	/// </summary>
	[System.Serializable]	
	public class segmentRecord
	{
		public string name = string.Empty;
		public Vector3 pos = Vector3.zero;
		public Vector3 scale = Vector3.one;
		public Quaternion rot = Quaternion.identity;
	}
	#endregion

	[System.Serializable]	
	public class saveGameBlock
	{
		public float gameVersion;
		public int slot;

		//	Lo unico que realmente importa
		public string slotName = string.Empty;
		public string sparkleName = string.Empty;
		public Player player;
		public string persistentData = string.Empty;
		public List<int> savedObjectsData = new List<int>();
		public List<int> unlockedLevels = new List<int>();

		public List<questSwitch> currentBlockSwitches = new List<questSwitch>();
		public List<achivement> currentBlockAchivements = new List<achivement>();

		public List<int> chainConfiguration = new List<int>();
		public Vector3 pposition = Vector3.zero;
		public int playerLayer;
		
		/// <summary>
		/// Leaves every field at its initializer default.
		/// </summary>
		public saveGameBlock(){}

		/// <summary>
		/// The lists are stored by reference, so later changes to the caller's lists show up in
		/// this block. currentBlockSwitches and currentBlockAchivements are not set here and stay
		/// empty.
		/// </summary>
		public saveGameBlock(float _version,int _slotNo,string _slotName,string _sparkle,Player _player,string _persistent,List<int> _objects,List<int> _levels, List<int> _chainConfig, Vector3 _pposition, int _playerLayer)
		{
			slot = _slotNo;
			gameVersion = _version;
			slotName = _slotName;
			sparkleName = _sparkle;
			player = _player;
			persistentData = _persistent;
			savedObjectsData = _objects;
			unlockedLevels = _levels;
			chainConfiguration = _chainConfig;
			pposition = _pposition;
			playerLayer = _playerLayer;
		}
	}

	#region Stats Info Player Gene
	[System.Serializable]	
	public class eString //es que cachar en unity el tamaño de un array es imposible, entonces lo puedo crear de una manera que se pueda aumentar la cantidad de idiomas facil
	{
		/// <summary>
		/// One entry per language index.
		/// </summary>
		public List<string> value = new List<string>();
		
		public eString(){}

		public eString(int c)
		{
			// The loop runs while i <= c, so it creates c + 1 empty entries: eString(20) has 21
			// slots, indexed 0 to 20.
			for (int i = 0; i <= c; i++) //c = el total de idiomas, se carga automaticamente, si no es vacio, no mas texto en el idioma que este
			{
				value.Add (string.Empty);
			}
		}
		
	}
	
	//TEXTOS
	[System.Serializable]	
	public class Info
	{
		/// <summary>
		/// Both texts get 21 language slots.
		/// </summary>
		public eString Name = new eString(20);
		public eString Description = new eString(20);
	}

	//STATS
	[System.Serializable]	
	public class Stats
	{
		/// <summary>
		/// SparkleController uses speed as the push force (or speed*0.01 per step when moving by
		/// Translate) and agility as the turn rate multiplier.
		/// </summary>
		public float speed;
		public float throtle;
		public float agility;
		public float friction;
		/// <summary>
		/// Hit point ceiling, 100 by default, matching the Player's starting currentHp.
		/// </summary>
		public int maxHp = 100;
		public float absorptionRange;
		public float absorptionDelay = 1;
		public float attack = 15;
		public float defence = 5;
	}
	
	//PADRE
	[System.Serializable]	
	public class Element
	{
		public string tagName = string.Empty; //TAG EN TODO
		public string pawnResourceName = string.Empty;
		public Info info = new Info();
		public bool canBeDrawn = true;
		public float colliderRadius = 1.0f;
		/// <summary>
		/// Controls whether the effect is destroyed after a delay.
		/// </summary>
		public bool autoDestroy = true; //SI EL FX ES DESTRUIDO LUEGO X SEGUNDOS
		//PUNTOS DADOS
		public int greenExperience;
		public int redExperience;
		public int blueExperience;

		public bool eatenWithoutLimits;
	}
	
	//GENOTIPO: INFORMACION DE UN GEN
	[System.Serializable]	
	public class Gene
	{
		/// <summary>
		/// Colour amounts, a display colour and a stat block for one gene; a Player keeps a list of
		/// these as its genotype.
		/// </summary>
		public int redAmount = 0;
		public int greenAmount = 0;
		public int blueAmount = 0;
		public Color color = new Color ();
		public Stats stats = new Stats();
	}

	/// <summary>
	/// Player records persist inside saveGameBlock; alive is checked before any steering, collision
	/// handling or movement.
	/// </summary>
	[System.Serializable]	
	public class Player
	{
		public Info info = new Info();

		//TIPO DE SPARKLE
		public sparkleType _type = sparkleType.NonPlayer;
		//MODIFICADORES
		public Stats stats = new Stats();
		public List<Gene> genotype = new List<Gene>();
		
		//NECESARIO PARA GAME OVER y DATOS POST GAME OVER
		public bool alive = true;

		//POR JUEGO!
		//CARGAS
		public int currentHp = 100;

		//ESTADISTICAS POR PARTIDA
		public int greenExperience;
		public int redExperience;
		public int blueExperience;
		public int usedRedPoints;
		public int usedGreenPoints;
		public int usedBluePoints;
		/// <summary>
		/// level counts levels gained, and usedLevels counts how many of them have been spent.
		/// </summary>
		public int level;
		public int usedLevels;

		//ESTADISTICAS PERMANENTES
		public float lifeTimePlayed;
		public int lifeTimeAbsorption;
		public int lifeTimeGreenAbsorption;
		public int lifeTimeRedAbsorption;
		public int lifeTimeBlueAbsorption;
	}

	[System.Serializable]	
	public class Specie
	{
		public Info info = new Info();
		public Stats stats = new Stats();
		/// <summary>
		/// Being private, this list is not serialized by Unity and is always empty after loading.
		/// </summary>
		private List<Transform> parts = new List<Transform>();
		public string pawnResourceName = string.Empty;
	}
	
	#endregion
	
	#region Level
	[System.Serializable]	
	public class levelInfo
	{
		public Info info = new Info();
		public string sceneName = string.Empty;
		/// <summary>
		/// Lighting, fog and ambient settings for a scene; fog runs from 0 to 75 units by default.
		/// </summary>
		public Color lightColor = new Color (1,1,1);
		public float lightIntensity = 1.0f;
		public Color fogColor = new Color (1,1,1);
		public float fogStart = 0;
		public float fogEnd = 75;
		public Color ambientColor = new Color (1,1,1);
		public Texture2D colorRamp;
		public string backgroundTextureName = string.Empty;
		public string backgroundMusicName = string.Empty;
		public int layers;
		public string associatedQuests = string.Empty;
	}
	#endregion
	
	//	REGION DATA_BASE
	#region Data_Base
	[System.Serializable]	
	public class Database
	{
		//	ASSETS
		public AudioClip createSlotSFX;
		public AudioClip loadLevelSFX;
		public AudioClip errorSFX;
		public AudioClip clickSFX;
		public AudioClip hoverSFX;
		public AudioClip createGeneSFX;
		public AudioClip menuOpenSFX;
		public AudioClip menuCloseSFX;
		public AudioClip levelUpSFX;
		public AudioClip collectRedSFX;
		public AudioClip collectGreenSFX;
		public AudioClip collectBlueSFX;
		public AudioClip damageSFX;
		public AudioClip attackSFX;
		public AudioClip hitObstacleFX;
		public AudioClip swimUpSFX;
		public AudioClip swimDownSFX;
		public AudioClip menuBGM;
		public AudioClip startDialogSFX;
		public AudioClip skillCooldownEndSFX;

		public GameObject FX_CollectBlue;
		public GameObject FX_CollectRed;
		public GameObject FX_CollectGreen;
		public GameObject FX_levelUp;
		public GameObject FX_geneCreation;
		public GameObject FX_killingAI;

		
		//	RECURSOS DE IDIOMA
		public List<eString> translatedGameTexts = new List<eString>();
		/// <summary>
		/// Private, so Unity does not serialize it; it only holds what code adds at runtime.
		/// </summary>
		private Dictionary<string,eString> translatedGameTextsDict = new Dictionary<string, eString>();

		//	RECURSOS
		public List<sparkleSegmentSet> segmentSets = new List<sparkleSegmentSet>();
		public List<questSwitch> switches = new List<questSwitch>();
		/// <summary>
		/// Curves and per-colour bonus stats applied on level-up, kept alongside the content lists
		/// below.
		/// </summary>
		public AnimationCurve experienceCurve = new AnimationCurve();
		public AnimationCurve redSparkleShape = new AnimationCurve();
		public AnimationCurve greenSparkleShape = new AnimationCurve();
		public AnimationCurve blueSparkleShape = new AnimationCurve();
		public Stats greenLevelUpBonus = new Stats();
		public Stats redLevelUpBonus = new Stats();
		public Stats blueLevelUpBonus = new Stats();
		public List<Element> collectableElements = new List<Element>();
		public List<Specie> species = new List<Specie>();
		public List<levelInfo> levels = new List<levelInfo>();
		public List<achivement> achivements = new List<achivement>();

		//	VALORES INICIALES AL CREAR NUEVO PLAYER
		public Stats initialStats = new Stats();
		/// <summary>
		/// Upper stat bounds kept as two separate blocks, maximumStats and realMaxStats.
		/// </summary>
		public Stats maximumStats = new Stats();
		public Stats realMaxStats = new Stats();
	}	
	#endregion
}
