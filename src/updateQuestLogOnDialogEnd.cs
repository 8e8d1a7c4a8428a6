/*
 * When a conversation ends, reinitializes the quest manager with -1.
 */
using UnityEngine;

public class updateQuestLogOnDialogEnd : MonoBehaviour {
	public void OnConversationEnd() {
		SparkleQuestManager.instance.initialize(-1);
	}
}
