/*
 * Runs the main menu. The play button plays a short animation and then swaps the main screen for
 * character selection, and the back button swaps them back. The sound and music toggles store
 * their state in PlayerPrefs and fire MasterAudio events. While enabled, the menu listens to
 * PlayerController's best and last score events to keep the score labels current. Each time it is
 * enabled it restores audio from PlayerPrefs, starts the menu theme, marks the game as not in
 * progress and may open the level-up or rate-us screens.
 */
using UnityEngine;
using System.Collections;
using DarkTonic.MasterAudio;

public class Menu : MonoBehaviour 
{

    [SerializeField] private GameObject mainScreen;
    [SerializeField] private GameObject characterSelectScreen;
    [SerializeField] private GameObject blackScreen;

    [SerializeField] private UIButton socialButton;

    [SerializeField] private UIButton playButton;
    [SerializeField] private UILabel playButtonLabel;
    [SerializeField] private UIButton backButton;

    [SerializeField] private UIButton soundOnButton;
    [SerializeField] private UIButton soundOffButton;

    [SerializeField] private UIButton musicOnButton;
    [SerializeField] private UIButton musicOffButton;
    

    [SerializeField] private UILabel _bestScore;
    [SerializeField] private UILabel _lastScore;

    [SerializeField] private GameObject menuScoreWidget;

    [SerializeField] private GameObject _rateUsScreen;

    [SerializeField] private GameObject LvlUpForm;

    /// <summary>
    /// Set when play starts the transition and cleared by back, so repeated taps cannot start
    /// several GoToChoose coroutines.
    /// </summary>
    private bool isPlayPressed;

    private EventDelegate _soundMuteButtonDelegate;
    private EventDelegate _musicMuteButtonDelegate;

	void OnLevelWasLoaded(int level) 
    {
        if (level != (int)Levels.Game)
            return;
        
	}

    private void Awake()
    {
        isPlayPressed = false;
        playButton.onClick.Add(new EventDelegate(() =>
                                                                          {
                                                                               if (!isPlayPressed)
                                                                               {
                                                                                   StartCoroutine(GoToChoose());
                                                                                   isPlayPressed = true;
                                                                               } 
                                                                          }));
        socialButton.onClick.Add(new EventDelegate(() =>
                                                                            {
                                                                                // Opens an external social page in the browser.
                                                                                Application.OpenURL("http://www.facebook.com/examplegamestudio/");
                                                                            }));
        backButton.onClick.Add(new EventDelegate(() =>
                                                                            {
                                                                                // Going back also shows the black screen, restores
                                                                                // the play label hidden by GoToChoose and re-shows
                                                                                // the score widget, then lets play be pressed again.
                                                                                blackScreen.SetActive(true);
                                                                                playButtonLabel.gameObject.SetActive(true);
                                                                                characterSelectScreen.SetActive(false);
                                                                                mainScreen.SetActive(true);
                                                                                menuScoreWidget.SetActive(true);
                                                                                isPlayPressed = false;
                                                                            }));

        musicOnButton.onClick.Add(new EventDelegate(() =>
                                                                            {
                                                                                // Same mute and unmute pattern as the pause menu, on
                                                                                // the same PlayerPrefs keys, so each screen sees the
                                                                                // other's choice.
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

    private void OnEnable()
    {
        // The level-up flag is consumed here: the form opens once and the flag is cleared, so a
        // later return to the menu does not reopen it.
        if (GameManager.Instance.isLevelUp)
        {
            LvlUpForm.SetActive(true);
            GameManager.Instance.isLevelUp = false;
        }

        MasterAudio.FireCustomEvent("PlayMainTheme", transform.position, true);
        GameManager.Instance.StateManager.SetNotInGame();

        // GameStart reads as 0 when unset. Once it exceeds 3, e.g. from 4 onward, the rate-us
        // screen opens on every enable.
        if (PlayerPrefs.GetInt("GameStart") > 3)
        {
            _rateUsScreen.SetActive(true);
        }

        // The score handlers are attached here and removed in OnDisable, so they are hooked only
        // while the menu is active. The labels are then filled from the saved scores, 0 if none.
        PlayerController.Instance.BestScoreChange += OnBestScoreChange;
        PlayerController.Instance.LastScoreChange += OnLastScoreChange;
        _bestScore.text = PlayerPrefs.GetInt("BestScore").ToString();
        _lastScore.text = PlayerPrefs.GetInt("LastScore").ToString();

        // Status 0 means on: the On button is shown and an unmute event fired, so audio matches
        // the stored setting even if it was changed on the pause menu.
        if (PlayerPrefs.GetInt("MusicStatus") == 0)
        {
            musicOnButton.gameObject.SetActive(true);
            MasterAudio.FireCustomEvent("MusicUnmute", transform.position, true);
        }
        else
        {
            musicOffButton.gameObject.SetActive(true);
            MasterAudio.FireCustomEvent("MusicMute", transform.position, true);
        }

        if (PlayerPrefs.GetInt("SoundStatus") == 0)
        {
            soundOnButton.gameObject.SetActive(true);
            MasterAudio.FireCustomEvent("SoundUnmute", transform.position, true);
        }
        else
        {
            soundOffButton.gameObject.SetActive(true);
            MasterAudio.FireCustomEvent("SoundMute", transform.position, true);
        }
    }

    private void OnBestScoreChange(int score)
    {
        _bestScore.text = score.ToString();
    }

    private void OnLastScoreChange(int score)
    {
        _lastScore.text = score.ToString();
    }

    /// <summary>
    /// Public, so it can be called from outside this class. It hides the black screen that back and
    /// GoToChoose turn on.
    /// </summary>
    public void DisableBlackScreen()
    {
        blackScreen.SetActive(false);
    }

    /// <summary>
    /// Plays the play button's sprite animation and waits half a second if it is running. It then
    /// stops the animation, shows character selection with the black screen, and hides the main
    /// screen and score widget.
    /// </summary>
    private IEnumerator GoToChoose()
    {
        UISpriteAnimation anim = playButton.GetComponent<UISpriteAnimation>(); 
        anim.enabled = true;
        anim.Play();
        playButtonLabel.gameObject.SetActive(false);

        // isPlaying is checked once, right after Play; if it is already false, the screens switch
        // in the same frame.
        if (anim.isPlaying)
        {
            yield return new WaitForSeconds(0.5f);
        }
        anim.enabled = false;
        mainScreen.SetActive(false);
        characterSelectScreen.SetActive(true);
        blackScreen.SetActive(true);
        menuScoreWidget.SetActive(false);
    }

    public void OnDisable()
    {
        PlayerController.Instance.BestScoreChange -= OnBestScoreChange;
        PlayerController.Instance.LastScoreChange -= OnLastScoreChange;
    }
}
