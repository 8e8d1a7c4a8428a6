/*
 * Serializable data for one action step. _group names a category, and one per-category enum field
 * per group names the operation. Generic text, object, audio, number, quest, bool, vector and
 * colour fields carry the step's values. The object and sparkle enums default to disable and
 * setPauseGame, and the quest state defaults to Active.
 */
using UnityEngine;
using PixelCrushers.DialogueSystem;

[System.Serializable]
public class actionKey
{
	public string keyDescription = "Unknown Key";
	public actionKeyGroup _group;
	public mecanimKeyType _mecanimGroupType;
	public audioKeyType _audioGroupType;
	public dialogueSystemKeyType _dialogueGroupType;
	public particlesKeyType _particleGroupType;
	public gameObjectKeyType _objectGroupType = gameObjectKeyType.disable;
	public switchKeyType _switchGroupType;
	public screenFaderKeyType _screenFaderGroupType;
	public sparkleGameKeyType _sparkleGroupType = sparkleGameKeyType.setPauseGame;
	public string textVariable = string.Empty;
	public GameObject objectToOperate;
	public AudioClip audioClipToOperate;
	public float floatVariable;
	public int intVariable;
	public int intVariable2;
	public QuestState questStateToSet = QuestState.Active;
	public bool boolVariable = true;
	public Vector3 vector3Variable = Vector3.zero;
	public Color colorVariable = Color.white;
	public bool foldout = false;
	public transformKeyType _transformKeyType;
}
