/*
 * Shows the first-battle tutorial until its close button is clicked; the click hides this form and
 * then resumes the game through GameManager's shared state manager.
 */
using UnityEngine;

/// <summary>
/// First-battle tutorial; EventManagerScript opens it with the game paused.
/// </summary>
public class TutorialFormScript : MonoBehaviour
{
    [SerializeField] private UIButton closeButton;

    private void Awake()
    {
        closeButton.onClick.Add(new EventDelegate(() =>
                                                  {
                                                      gameObject.SetActive(false);
                                                      GameManager.Instance.StateManager.SetGameInProgress();
                                                  }));
    }
}
