using UnityEngine;

/// <summary>
/// Holds the game's database (levels, elements, species, switches, achievements, curves, stats).
/// The instance is set in Awake so that every Start can read it.
/// </summary>
public class SparkleData : MonoBehaviour
{
	public static SparkleData instance;
	
	public SparkleGame.Database data = new SparkleGame.Database();
	
	void Awake()
	{
		instance = this;
	}
}
