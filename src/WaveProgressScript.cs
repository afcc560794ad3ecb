/*
 * Keeps a wave display current: a progress slider, a localized wave label and an HP label out of
 * 10. Events from the wave manager and the player controller drive these updates. Handlers are
 * attached in OnEnable and removed in OnDisable, so updates arrive only while the component is
 * enabled. A full progress bar triggers a brief sprite-animation flash.
 */
using System.Collections;
using UnityEngine;

public class WaveProgressScript : MonoBehaviour
{
     [SerializeField]
     private UISlider _progressBar;
     [SerializeField]
     private UILabel _progressLabel;
     [SerializeField]
     private UILabel _healthLabel;
     [SerializeField]
     private WaveManager waveManager;
     [SerializeField]
     private GameObject blick;

     public void OnEnable()
     {
          _progressBar.value = 0;
          string msg = Localization.Get ("wave_norm");
          _progressLabel.text = string.Format (msg, 1);
          _healthLabel.text = string.Format("{0}/10" , PlayerController.Instance.HP);
          waveManager.NewWaveStarted += OnNewWaveStarted;
          waveManager.WaveProgressChanged += OnWaveProgressChanged;
          PlayerController.Instance.HPChanged += OnHealthPointsChanged;
     }

     private void OnHealthPointsChanged(int health)
     {
          _healthLabel.text = string.Format("{0}/10" , health);
     }

     private void OnWaveProgressChanged (float currentProgress)
     {
          _progressBar.value = currentProgress;
          // Any progress of 1 or more starts a flash, and every such event starts another
          // coroutine.
          if (_progressBar.value >= 1)
               StartCoroutine(Blick());
      
     }

     private void OnNewWaveStarted (int waveNumber)
     {
          _progressBar.value = 0;
          _progressLabel.text = string.Format (Localization.Get ("wave_norm"), waveNumber);
     }

     private IEnumerator Blick()
     {
          blick.SetActive(true);
          UISpriteAnimation anim = blick.GetComponent<UISpriteAnimation>();
          anim.enabled = true;
          anim.Play();
          // This 0.65-second wait sets how long the flash stays visible before it is hidden.
          yield return new WaitForSeconds(0.65f);
          blick.SetActive(false);
          anim.enabled = false;
     }

     public void OnDisable()
     {
          waveManager.NewWaveStarted -= OnNewWaveStarted;
          waveManager.WaveProgressChanged -= OnWaveProgressChanged;
          // The player instance is checked because it may already be null when this component is
          // disabled.
          if (PlayerController.Instance != null)
               PlayerController.Instance.HPChanged -= OnHealthPointsChanged;
     }
}
