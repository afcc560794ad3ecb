/*
 * Shows a combo multiplier label while enabled, subscribing to
 * EventManagerScript.ComboValueChanged in OnEnable and unsubscribing in OnDisable.
 */
using UnityEngine;

public class ComboWidgetScript : MonoBehaviour
{
    [SerializeField] public UILabel comboLabel;
    

    public void OnEnable()
    {
        this.comboLabel.gameObject.SetActive(false);
        this.comboLabel.text = "Combo x0";
        EventManagerScript.ComboValueChanged += OnComboValueChanged;
    }


    public void OnComboValueChanged(float combo)
    {
        if (this.comboLabel != null)
        {
            // Visibility follows the shared ComboValue being above 1, while the text uses the
            // passed value with one decimal, e.g. 1.5 gives "Combo x1.5".
            this.comboLabel.gameObject.SetActive(EventManagerScript.ComboValue > 1f);
            this.comboLabel.text = string.Format("Combo x{0:0.0}", combo);
        }
    }

    private void OnDisable()
    {
        EventManagerScript.ComboValueChanged -= OnComboValueChanged;
    }
}
