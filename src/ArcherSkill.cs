/*
 * Archer skill asset that spends SkillCost SP, counts the use and activates a pooled trap 2.5
 * units above the player.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Archer Skill")]
public class ArcherSkill : Ability {
	public override void Use(Transform player) {
        // SP is not checked here; PlayerController.Update only invokes Skill once SP reaches
        // SkillCost.
        PlayerController.Instance.SP -= PlayerController.Instance.SkillCost;

        EventManagerScript.TotalSkillUse ++;
        GameObject trap = PoolManager.Instance.TrapsPool.Object;
		trap.transform.position = new Vector3(player.position.x, player.position.y + 2.5f);
		trap.SetActive(true);
	}
}
