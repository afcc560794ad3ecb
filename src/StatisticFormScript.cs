using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Statistics screen, opened on game over and by quitting: pauses the game and shows the result
/// and the session's totals.
/// </summary>
public class StatisticFormScript : MonoBehaviour
{
    [SerializeField] private UILabel resultLabel;
    [SerializeField] private UILabel statisticLabel;
    [SerializeField] private UIButton backToMenuButton;

    private void Awake()
    {
        backToMenuButton.onClick.Add(new EventDelegate(() => SceneManager.LoadScene(1)));
    }

    private void OnEnable()
    {
        GameManager.Instance.StateManager.SetGameOnPause();
    }

    /// <summary>
    /// Filled after the frame's updates: the screen opens inside the HP change, before the score
    /// takes its last penalty.
    /// </summary>
    private void LateUpdate()
    {
        // Keys are result_ plus the lower-case GameResult name, e.g. result_heroicdeath.
        resultLabel.text = Localization.Get("result_" + EventManagerScript.gameResult.ToString().ToLower());
        statisticLabel.text = string.Format(Localization.Get("statistic"), PlayerController.Instance.Score, EventManagerScript.TotalKills, EventManagerScript.TotalWaveNumber, EventManagerScript.TotalDeaths, EventManagerScript.TotalMaxCombo, EventManagerScript.TotalHits, EventManagerScript.TotalProjectiles, EventManagerScript.TotalSkillUse, EventManagerScript.TotalSuperSkillUse);
    }
}
