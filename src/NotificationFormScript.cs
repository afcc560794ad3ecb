using System.Collections;
using UnityEngine;

/// <summary>
/// Level-up notice: the hero's icon and up to three lines shown one after another.
/// </summary>
public class NotificationFormScript : MonoBehaviour
{
    public UISprite sprite;
    public string[] noticeTexts = new string[3];

    [SerializeField] private UILabel noticeLabel;

    /// <summary>
    /// Shows the first count texts for two seconds each, then hides the form.
    /// </summary>
    public IEnumerator NextStep(int count)
    {
        for (int i = 0; i < count; i++)
        {
            noticeLabel.text = noticeTexts[i];
            yield return new WaitForSeconds(2f);
        }
        gameObject.SetActive(false);
    }
}
