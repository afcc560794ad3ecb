using UnityEngine;

[CreateAssetMenu(menuName = "Wizard Skill")]
public class WizardSkill : Ability {
	/// <summary>
	/// Places an ice wall two units along the player's up axis; SP is taken without a check.
	/// </summary>
	public override void Use(Transform player) {
		PlayerController.Instance.SP -= PlayerController.Instance.SkillCost;

		EventManagerScript.TotalSkillUse ++;
		GameObject iceWall = PoolManager.Instance.IceWallPool.Object;
		// Placed before activation, since IceWallScript clamps x and sets its order in OnEnable.
		iceWall.transform.position = player.position + 2f * player.up;
		iceWall.SetActive(true);
	}
}
