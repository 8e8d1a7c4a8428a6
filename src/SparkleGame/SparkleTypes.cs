namespace SparkleGame
{
	/// <summary>
	/// NonPlayer for creatures; a player's type follows the majority of its used colour points.
	/// </summary>
	public enum sparkleType
	{
		NonPlayer,
		Red,
		Green,
		Blue
	}

	public enum sparkleControllerType
	{
		Demo,
		Player,
		changeLayer,
		Path,
		AI_Aggressive
	}

	/// <summary>
	/// One game switch: a value that action chains set, add to, subtract from and test.
	/// </summary>
	[System.Serializable]
	public class questSwitch
	{
		public int intValue;
	}
}
