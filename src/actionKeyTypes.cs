// The enums of action chains (sparkleAction) and of their keys (actionKey), as
// SparkleActionManager reads them.

public enum actionTrigger
{
	OnStart,
	OnTriggerEnter,
	OnTriggerExit,
	OnEnable,
	OnDisable,
	OnDestroy,
	OnDialogueStart,
	OnDialogueEnd
}

/// <summary>
/// How a chain's switch condition compares the switch with switchIDValue.
/// </summary>
public enum switchTestType
{
	Equals,
	Less,
	Higher
}

public enum actionKeyGroup
{
	wait,
	Object,
	mecanim,
	audio,
	dialogueSystem,
	sparkleGame,
	callActionChain,
	particles,
	switchOperations,
	ScreenFader,
	transform
}

public enum mecanimKeyType
{
	play
}

public enum audioKeyType
{
	stopSFX,
	playSFX,
	changeBGM,
	restoreLevelDefaultBGM
}

public enum dialogueSystemKeyType
{
	startConversation,
	setQuestState,
	showTextAlert,
	setQuestCurrentValue
}

public enum particlesKeyType
{
	emission
}

public enum gameObjectKeyType
{
	destroy,
	disable,
	enable,
	instantiate
}

public enum switchKeyType
{
	minus,
	add,
	set
}

public enum screenFaderKeyType
{
	colorBlink
}

public enum sparkleGameKeyType
{
	quitGame,
	resetGame,
	saveGame,
	setAllowLayerChange,
	setPauseGame,
	setPausePlayerOnly,
	setPauseWorldOnly,
	unlockLevel,
	playerUp,
	playerDown,
	playerDamage,
	pushPlayer,
	changeLevel,
	reinitializeRadar,
	unlockAchivement,
	setAchivementProgress,
	updateAchivementProgress
}

public enum transformKeyType
{
	position
}
