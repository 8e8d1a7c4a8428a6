/// <summary>
/// How a force field pushes: one direction, random noise, outward (explosion) or inward
/// (implosion).
/// </summary>
public enum forceFieldType
{
	Direction,
	Noise,
	Explo,
	Implo
}
