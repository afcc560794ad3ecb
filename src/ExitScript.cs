/*
 * Runs the in-game pause menu. The menu button pauses the game and opens the exit form over a
 * fading shadow. Continue closes the form and resumes play, while quit closes it, records how the
 * run ended and shows the statistics screen. Each music and sound toggle stores a flag in
 * PlayerPrefs, fires a MasterAudio mute or unmute event and swaps which of its two buttons is
 * visible. All handlers are attached once in Awake.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class ExitScript : MonoBehaviour 
{
    [SerializeField] private GameObject exitForm;

    [SerializeField] private GameObject shadowSprite;

    [SerializeField] private GameObject statisticScreen;

    /// <summary>
    /// Only read for its WaveManager component when quit is pressed.
    /// </summary>
    [SerializeField] private GameObject waveManager;

    [SerializeField] private UIButton menuButton;
    [SerializeField] private UIButton continueButton;
    [SerializeField] private UIButton quitButton;

    /// <summary>
    /// Each On/Off pair shows one button at a time: the On button while the stored status is 0, the
    /// Off button after it is set to 1.
    /// </summary>
    [SerializeField] private UIButton soundOnButton;
    [SerializeField] private UIButton soundOffButton;

    [SerializeField] private UIButton musicOnButton;
    [SerializeField] private UIButton musicOffButton;

    private void Awake()
    {
        // Hides the form and shadow and rewinds the shadow's alpha tween, so the next PlayForward
        // from the menu button fades in from the start again.
        continueButton.onClick.Add(new EventDelegate(() =>
                                                     {
                                                         exitForm.gameObject.SetActive(false);
                                                         shadowSprite.SetActive(false);
                                                         shadowSprite.GetComponent<TweenAlpha>().ResetToBeginning();
                                                         GameManager.Instance.StateManager.SetGameInProgress();
                                                     }));
        quitButton.onClick.Add(new EventDelegate(() =>
                                                                            {
                                                                                exitForm.gameObject.SetActive(false);
                                                                                shadowSprite.SetActive(false);
                                                                                // The wave number decides the result: below 16, e.g.
                                                                                // wave 15, counts as Leave, and wave 16 or higher
                                                                                // counts as Retreat.
                                                                                if (waveManager.GetComponent<WaveManager>()._waveNumber < 16)
                                                                                {
                                                                                    EventManagerScript.gameResult = GameResult.Leave;
                                                                                }
                                                                                else
                                                                                {
                                                                                    EventManagerScript.gameResult = GameResult.Retreat;
                                                                                }
                                                                                // The game state is left as paused; the statistics
                                                                                // screen takes over from here.
                                                                                statisticScreen.gameObject.SetActive(true);
                                                                            }));
        menuButton.onClick.Add(new EventDelegate(() =>
                                                                            {
                                                                                // Pauses before showing the form so play stops while
                                                                                // the menu is open.
                                                                                GameManager.Instance.StateManager.SetGameOnPause();
                                                                                exitForm.SetActive(true);
                                                                                shadowSprite.SetActive(true);
                                                                                shadowSprite.GetComponent<TweenAlpha>().PlayForward();

                                                                                // A MusicStatus of 0, which is also what GetInt
                                                                                // returns for a missing key, means music is on, so
                                                                                // the On button is shown and clicking it mutes.
                                                                                if (PlayerPrefs.GetInt("MusicStatus") == 0)
                                                                                    musicOnButton.gameObject.SetActive(true);
                                                                                else
                                                                                    musicOffButton.gameObject.SetActive(true);

                                                                                if (PlayerPrefs.GetInt("SoundStatus") == 0)
                                                                                    soundOnButton.gameObject.SetActive(true);
                                                                                else
                                                                                    soundOffButton.gameObject.SetActive(true);
                                                                            }));

        musicOnButton.onClick.Add(new EventDelegate(() =>
                                                                            {
                                                                                // Storing 1 marks music as muted. The main menu
                                                                                // reads the same key, so the choice carries across
                                                                                // screens.
                                                                                PlayerPrefs.SetInt("MusicStatus", 1);
                                                                                MasterAudio.FireCustomEvent("MusicMute", transform.position, true);
                                                                                musicOnButton.gameObject.SetActive(false);
                                                                                musicOffButton.gameObject.SetActive(true);
                                                                            }));

        musicOffButton.onClick.Add(new EventDelegate(() =>
                                                                            {
                                                                                PlayerPrefs.SetInt("MusicStatus", 0);
                                                                                MasterAudio.FireCustomEvent("MusicUnmute", transform.position, true);
                                                                                musicOnButton.gameObject.SetActive(true);
                                                                                musicOffButton.gameObject.SetActive(false);
                                                                            }));

        // Same pattern as the music toggles, using the SoundStatus key and the sound mute and
        // unmute events.
        soundOnButton.onClick.Add(new EventDelegate(() =>
                                                                                    {
                                                                                        PlayerPrefs.SetInt("SoundStatus", 1);
                                                                                        MasterAudio.FireCustomEvent("SoundMute", transform.position, true);
                                                                                        soundOnButton.gameObject.SetActive(false);
                                                                                        soundOffButton.gameObject.SetActive(true);
                                                                                    }));

        soundOffButton.onClick.Add(new EventDelegate(() =>
                                                                                    {
                                                                                        PlayerPrefs.SetInt("SoundStatus", 0);
                                                                                        MasterAudio.FireCustomEvent("SoundUnmute", transform.position, true);
                                                                                        soundOnButton.gameObject.SetActive(true);
                                                                                        soundOffButton.gameObject.SetActive(false);
                                                                                    }));
    }
}
