/*
 * Static UI helpers: one starts a dialogue conversation with the GUI panel hidden and the player
 * and world paused, and others fade a UIPanel's alpha once per frame, optionally scaling it too.
 * Every fade first calls CheckSocialUI, so the SocialButton's visibility follows which panel is
 * faded and in which direction. The fades return IEnumerator and run only when started as
 * coroutines.
 */
using System.Collections.Generic;
using UnityEngine;
using PixelCrushers.DialogueSystem;

namespace SparkleGame
{
    public struct Factions
    {
        public string faction1;
        public string faction2;
        public string faction3;
        public string faction4;
        /// <summary>
        /// Sets all four faction fields to the same value, so new Factions(x) yields four equal
        /// entries.
        /// </summary>
        public Factions(string a)
        {
            faction1 = a;
            faction2 = a;
            faction3 = a;
            faction4 = a;
        }
    }

    public class Utilities
	{
		public Utilities ()
		{
		}

		/// <summary>
		/// Hides the GUI panel by zeroing its alpha, records and starts the conversation, pauses
		/// player and world, then plays the start sound at the origin. A missing GUI object or
		/// UIPanel is skipped.
		/// </summary>
		public static void startConversation(string s){
            GameObject go = GameObject.Find("Panel - GUI");
            UIPanel panel = null;
            if (go)
            {
                panel = go.GetComponentInChildren<UIPanel>();
            }
            if(panel)panel.alpha = 0;
            SparkleGameManager.instance.currentDialog = s;
            DialogueManager.StartConversation(s);
			SparkleGameManager.instance.isPlayerPaused = true;
			SparkleGameManager.instance.isWorldPaused = true;
			soundPlayer.instance.playSound (SparkleData.instance.data.startDialogSFX, soundPlayer.instance.defaultSettings, Vector3.zero);
		}

        /// <summary>
        /// Lowers alpha by speed per second, so speed 2 empties a full panel in about half a
        /// second; the loop stops once alpha reaches zero, yielding one frame per step.
        /// </summary>
        public static System.Collections.IEnumerator fadeOutWindow(UIPanel panel, float speed)
        {
            CheckSocialUI(panel, false);
            while (true)
            {
                panel.alpha -= Time.deltaTime * speed;
                if (panel.alpha <= 0.0f)
                {
                    break;
                }
                yield return null;
            }
        }
        public static System.Collections.IEnumerator fadeInWindow(UIPanel panel, float speed)
        {
            CheckSocialUI(panel, true);
            while (true)
            {
                panel.alpha += Time.deltaTime * speed;
                if (panel.alpha >= 1.0f)
                {
                    break;
                }
                yield return null;
            }
        }

        /// <summary>
        /// A fade-out always shows the button, since hideSocial stays false; a fade-in hides it for
        /// the four named panels and shows it for any other. Nothing happens without a
        /// SocialButton.
        /// </summary>
        public static void CheckSocialUI(UIPanel panel, bool isFadeIn)
        {
            bool hideSocial = false;
            if (isFadeIn)
            {
                hideSocial = panel.name == "Panel - World"
                    || panel.name == "Panel - Back"
                    || panel.name == "Panel - Delete"
                    || panel.name == "Panel - GUI";
            }
            SocialButton social = UnityEngine.Object.FindObjectOfType<SocialButton>();
            if (social != null)
            {
                social.SetVisible(!hideSocial);
            }
        }

        public static System.Collections.IEnumerator fadeOutWindow(UIPanel panel, float speed, bool t)
        {

            CheckSocialUI(panel, false);

            while (true)
            {
                panel.alpha -= Time.deltaTime * speed;
                // Shrinks all three axes by the same step but tests only y; the last frame snaps
                // the scale to zero.
                if (panel.transform.localScale.y > 0.0f)
                {
                    Vector3 tmpV = panel.transform.localScale;
                    tmpV.y -= Time.deltaTime * speed;
                    tmpV.x -= Time.deltaTime * speed;
                    tmpV.z -= Time.deltaTime * speed;
                    panel.transform.localScale = tmpV;
                }
                if (panel.alpha <= 0.0f)
                {
                    panel.transform.localScale = Vector3.zero;
                    break;
                }
                yield return null;
            }
        }
        public static System.Collections.IEnumerator fadeInWindow(UIPanel panel, float speed, bool t)
        {
            CheckSocialUI(panel, true);

            while (true)
            {
                panel.alpha += Time.deltaTime * speed;
                // When alpha reaches one the scale is snapped to exactly one, removing any
                // overshoot from the last step.
                if (panel.transform.localScale.y < 1.0f)
                {
                    Vector3 tmpV = panel.transform.localScale;
                    tmpV.y += Time.deltaTime * speed;
                    tmpV.x += Time.deltaTime * speed;
                    tmpV.z += Time.deltaTime * speed;
                    panel.transform.localScale = tmpV;
                }
                if (panel.alpha >= 1.0f)
                {
                    panel.transform.localScale = Vector3.one;
                    break;
                }
                yield return null;
            }
        }
    }

}
