/// <summary>
/// What triggers a skill.
/// </summary>
public enum skillType
{
	DoubleClick
}
