using UnityEngine;
using DarkTonic.MasterAudio;

[CreateAssetMenu(menuName = "Wizard Super Skill")]
public class WizardSuperSkill : Ability {
	/// <summary>
	/// Drops five meteors; each MeteorScript picks its own random start when enabled.
	/// </summary>
	public override void Use(Transform player) {
		PlayerController.Instance.SP -= PlayerController.Instance.SuperSkillCost;

		EventManagerScript.TotalSuperSkillUse++;
		for (int i = 0; i < 5; i++)
		{
			PoolManager.Instance.MeteorPool.Object.SetActive(true);
		}

		MasterAudio.PlaySoundAndForget("wizard.ultimate");
	}
}
