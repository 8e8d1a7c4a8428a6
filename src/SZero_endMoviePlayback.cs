/*
 * Plays the outro movie full screen, then fades two black end texts in and out, lowers looping
 * audio, saves the game and loads the reset scene.
 */
using UnityEngine;
using System.Collections;

public class SZero_endMoviePlayback : MonoBehaviour {

	IEnumerator Start () {
		endTXT1_mat.color = new Color(0,0,0,0);
		endTXT2_mat.color = new Color(0,0,0,0);

		showEndTexts = false;

		string movieName = "Sparkle_Zero_Outro.mp4";

		yield return null;
		
		Handheld.PlayFullScreenMovie(movieName,Color.white,FullScreenMovieControlMode.Hidden);

		showEndTexts = true;
	}

	public SpriteRenderer endTXT1_mat;
	public SpriteRenderer endTXT2_mat;
	private bool showEndTexts = false;
	private float alpha = 0f;

	private float text2Alpha = 0f;

	private float counter = 0f;

	private float fadeOutAlpha = 1f;

	void Update () {
		if(showEndTexts){
			// alpha works as a clock at 0.2 per second, so it reaches 0.8 about 4 seconds after
			// the texts start and 2 after about 10.
			alpha += Time.deltaTime*0.2f;
			if(alpha <= 1f){
				endTXT1_mat.color = new Color(0,0,0,alpha*1.5f);
			}

			if(alpha >= 0.8f){
				text2Alpha += Time.deltaTime*0.5f;
				endTXT2_mat.color = new Color(0,0,0,text2Alpha);
				// This overrides the fade-in above on the same frame, so text 1 fades out as text
				// 2 fades in.
				endTXT1_mat.color = new Color(0,0,0,1f-text2Alpha);
				if(alpha >= 2f){
					fadeOutAlpha -= Time.deltaTime*0.5f;
					endTXT2_mat.color = new Color(0,0,0,fadeOutAlpha);
				}
			}

			// Once text 2 starts fading out, counter takes about 4 seconds to pass 1, taking
			// looping channels from full volume to silence before the save and scene load.
			if(fadeOutAlpha < 1){
				counter += Time.deltaTime*0.25f;
				soundPlayer.instance.adjustingVolume(1-counter);
				if(counter > 1f){
					SparkleGame.saveGameManager.saveCurrentGame();
					Application.LoadLevel("00_gameReset");
				}
			}
		}
	}

	void OnDisable(){
		endTXT1_mat.color = new Color(0,0,0,0);
		endTXT2_mat.color = new Color(0,0,0,0);
	}
}
