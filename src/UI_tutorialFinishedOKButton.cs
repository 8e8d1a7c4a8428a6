/*
 * Handler okey fades out the passed-level panel over three seconds.
 */
using UnityEngine;
using SparkleGame;

public class UI_tutorialFinishedOKButton : MonoBehaviour
{

    public void okey(){

            StartCoroutine (Utilities.fadeOutWindow (GameObject.Find ("Panel - PassedLevel").GetComponent<UIPanel> (), 3f));
           

    }

}
