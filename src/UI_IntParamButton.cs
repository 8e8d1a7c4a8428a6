using UnityEngine;

/// <summary>
/// NGUI button that calls functionName on target with its int param when clicked, e.g. the slot
/// buttons call pickSlot with their index.
/// </summary>
public class UI_IntParamButton : MonoBehaviour {
	public GameObject target;
	public string functionName = string.Empty;
	public int param;
	public bool rollDirection;
	
	void Start () {
		SparkleGameManager.instance.registerParamButton(this);
	}
	
	void OnClick () {
		target.SendMessage(functionName, param, SendMessageOptions.DontRequireReceiver);
	}
}
