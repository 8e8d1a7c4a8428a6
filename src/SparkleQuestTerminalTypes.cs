/// <summary>
/// What a quest terminal does: start its conversation, give its quest or fail it.
/// </summary>
public enum questTerminalType
{
	Talk,
	GiveQuest,
	AbandonQuest
}

/// <summary>
/// Whether the terminal acts when the player enters it or when the player leaves it.
/// </summary>
public enum questTerminalInteractionType
{
	OnTriggerEnter,
	OnTriggerExit
}
