/*
 * Shows short-lived text on one label using its alpha tween: a three-tick countdown that plays a
 * sound each second, or a localized, formatted message held for a given time. Both are coroutines
 * that show the label, start the tween, wait, then hide it, so they must be run through
 * StartCoroutine.
 */
using UnityEngine;
using System.Collections;
using DarkTonic.MasterAudio;

public class WaveMessage : MonoBehaviour 
{
     [SerializeField]
     private UILabel _waveText; 

     /// <summary>
     /// The label stays hidden until one of the coroutines shows it.
     /// </summary>
     private void Awake()
     {
          _waveText.enabled = false;
     }
     
     public IEnumerator Countdown()
     {
          _waveText.enabled = true;
          for (int i = 3; i > 0; i--)
          {
               _waveText.GetComponent<TweenAlpha>().duration = 1f;
               _waveText.GetComponent<TweenAlpha>().PlayForward();
               
               _waveText.text = i.ToString();
               MasterAudio.PlaySoundAndForget("countdown");

               yield return new WaitForSeconds(1f);
               // The reset after each one-second wait lets the next tick's PlayForward start from
               // the beginning again.
               _waveText.GetComponent<TweenAlpha>().ResetToBeginning();
               
               // The battle-theme event fires only after the final "1" has been shown for its full
               // second.
               if (i == 1)
                    MasterAudio.FireCustomEvent("PlayBattleThemeBattle", transform.position);

          }
          _waveText.enabled = false;
     }

     public IEnumerator ShowMessage(string key, float time = 2f, params object[] values)
     { 
          _waveText.enabled = true;
          _waveText.GetComponent<TweenAlpha>().duration = time;
          _waveText.GetComponent<TweenAlpha>().PlayForward();

          _waveText.text = string.Format(Localization.Get(key), values); 

          yield return new WaitForSeconds(time);
          _waveText.enabled = false;
          _waveText.GetComponent<TweenAlpha>().ResetToBeginning();
     }

}
