/*
 * Maps three on-screen buttons to static CustomInput flags when the widget wakes. Fire and
 * SuperSkillUse follow press and release, so each stays true only while its button is held.
 */
using UnityEngine;

public class AttackWidget : MonoBehaviour
{
	[SerializeField]
	UIButton attackButton;
	[SerializeField]
	UIButton skillButton;
	[SerializeField]
	UIButton superSkillButton;

	void Awake ()
	{
		attackButton.GetComponent<UIEventTrigger>().onPress.Add (new EventDelegate (() => CustomInput.Fire = true));
		attackButton.GetComponent<UIEventTrigger>().onRelease.Add (new EventDelegate (() => CustomInput.Fire = false));

		// A click only ever sets SkillUse to true, and nothing here sets it back to false.
		skillButton.GetComponent<UIEventTrigger> ().onClick.Add (new EventDelegate (() => CustomInput.SkillUse = true));
		superSkillButton.GetComponent<UIEventTrigger> ().onPress.Add (new EventDelegate (() => CustomInput.SuperSkillUse = true));
		superSkillButton.GetComponent<UIEventTrigger> ().onRelease.Add (new EventDelegate (() => CustomInput.SuperSkillUse = false));
	}
}
