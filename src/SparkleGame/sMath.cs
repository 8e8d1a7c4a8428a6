/*
 * Derives the player's sparkle type and stats. The type comes from whichever of the used red, blue
 * and green points is largest. Stats are a copied base Stats plus the sum of every gene's stats in
 * the genotype, and the stat methods also push results into the scene as Rigidbody drag and
 * uniform scale. Base data goes through copyStats, so the summing loops do not change the values
 * held in SparkleData. Vector3 values are also converted to and from comma-separated text.
 */
using UnityEngine;

namespace SparkleGame
{
	public class sMath
	{
		public sMath ()
		{


		}

		/// <summary>
		/// A colour wins only if strictly greater than both others; every tie for first falls to
		/// Blue, e.g. red 3, blue 1, green 3 gives Blue, as does all zero.
		/// </summary>
		public static void calculatePlayerMutation(){
			int red = SparkleGameManager.instance.currentGameBlock.player.usedRedPoints;
			int blue = SparkleGameManager.instance.currentGameBlock.player.usedBluePoints;
			int green= SparkleGameManager.instance.currentGameBlock.player.usedGreenPoints;

			if (red > blue && red > green) {
				SparkleGameManager.instance.currentGameBlock.player._type = sparkleType.Red;
			} else if (blue > red && blue > green) {
				SparkleGameManager.instance.currentGameBlock.player._type = sparkleType.Blue;
			} else if (green > blue && green > red){
				SparkleGameManager.instance.currentGameBlock.player._type = sparkleType.Green;
			} else {
				SparkleGameManager.instance.currentGameBlock.player._type = sparkleType.Blue;
			}

			if(Debugger.AllowDebug)
			Debug.Log ("Sparkle color: " + SparkleGameManager.instance.currentGameBlock.player._type.ToString ());
		}

		public static void updatePlayerTail(){
			SparkleController.currentPlayer.GetComponent<SparkleTail> ().adjustSegments (-1);
		}

		/// <summary>
		/// Starts from a copy of initialStats and adds each gene's nine stat fields; e.g. initial
		/// maxHp 10 with genes of +2 and +3 gives 15.
		/// </summary>
		public static void calculateCurrentPlayerStats(){
			Stats baseStat = copyStats (SparkleData.instance.data.initialStats);

			foreach (Gene g in SparkleGameManager.instance.currentGameBlock.player.genotype) {
				baseStat.maxHp += g.stats.maxHp;
				baseStat.attack += g.stats.attack;
				baseStat.defence += g.stats.defence;
				baseStat.speed += g.stats.speed;
				baseStat.agility += g.stats.agility;
				baseStat.throtle += g.stats.throtle;
				baseStat.friction += g.stats.friction;
				baseStat.absorptionDelay += g.stats.absorptionDelay;
                baseStat.absorptionRange += g.stats.absorptionRange;
			}

			SparkleGameManager.instance.currentGameBlock.player.stats = copyStats(baseStat);

            // Summed friction becomes Rigidbody drag and absorptionRange the uniform scale, so
            // genes that change absorption range resize the player object.
            SparkleController.currentPlayer.GetComponent<Rigidbody>().drag = baseStat.friction;
            Vector3 tmp = SparkleController.currentPlayer.transform.localScale;
            tmp.x = baseStat.absorptionRange;
            tmp.y = baseStat.absorptionRange;
            tmp.z = baseStat.absorptionRange;
            SparkleController.currentPlayer.transform.localScale = tmp;
		}

		/// <summary>
		/// Same sum as calculateCurrentPlayerStats, but based on the species entry at specieIndex
		/// and applied to the given SparklePlayer; an index outside species throws.
		/// </summary>
		public static void calculatePlayerStats(SparklePlayer p, int specieIndex){
			Stats baseStat = copyStats (SparkleData.instance.data.species[specieIndex].stats);
			
			foreach (Gene g in p.player.genotype) {
				baseStat.maxHp += g.stats.maxHp;
				baseStat.attack += g.stats.attack;
				baseStat.defence += g.stats.defence;
				baseStat.speed += g.stats.speed;
				baseStat.agility += g.stats.agility;
				baseStat.throtle += g.stats.throtle;
				baseStat.friction += g.stats.friction;
				baseStat.absorptionDelay += g.stats.absorptionDelay;
                baseStat.absorptionRange += g.stats.absorptionRange;
			}

			p.player.stats = copyStats(baseStat);
            p.GetComponent<Rigidbody>().drag = baseStat.friction; 
            // absorptionRange becomes the uniform scale on all three axes, as for the current player.
            Vector3 tmp = p.transform.localScale;
            tmp.x = baseStat.absorptionRange;
            tmp.y = baseStat.absorptionRange;
            tmp.z = baseStat.absorptionRange;
            p.transform.localScale = tmp;
		}

		/// <summary>
		/// Stats is a class, so this returns a new Stats with each field copied one by one,
		/// independent of the original.
		/// </summary>
		public static Stats copyStats(Stats statToCopy){
            return new Stats()
            {
                speed = statToCopy.speed,
                attack = statToCopy.attack,
                defence = statToCopy.defence,
                agility = statToCopy.agility,
                absorptionRange = statToCopy.absorptionRange,
                absorptionDelay = statToCopy.absorptionDelay,
                friction = statToCopy.friction,
                throtle = statToCopy.throtle,
                maxHp = statToCopy.maxHp
            };
		}

		/// <summary>
		/// Uses the invariant culture so the decimal separator is always a period and cannot clash
		/// with the commas; getVector3 reads this format back.
		/// </summary>
		public string writeVector3(Vector3 v){
			string s = string.Empty;
			s += v.x.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
			s += "," + v.y.ToString (System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
			s += "," + v.z.ToString (System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
			return s;
		}
		
		/// <summary>
		/// Needs at least three comma-separated invariant-culture numbers; fewer parts throw
		/// IndexOutOfRangeException and non-numeric text makes Single.Parse throw. E.g. "1.5,0,-2"
		/// gives (1.5, 0, -2).
		/// </summary>
		public Vector3 getVector3(string rString){
			string[] temp = rString.Split(',');
			float x = System.Single.Parse(temp[0], System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
			float y = System.Single.Parse(temp[1], System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
			float z = System.Single.Parse(temp[2], System.Globalization.CultureInfo.InvariantCulture.NumberFormat);

			return new Vector3(x, y, z);
		}

	}
}
