/*
 * Builder skill asset that spends SkillCost SP, counts the use and places a pooled ballista two
 * units along the player's up direction.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Builder Skill")]
public class BuilderSkill : Ability {
	public override void Use(Transform player) {
        PlayerController.Instance.SP -= PlayerController.Instance.SkillCost;

        EventManagerScript.TotalSkillUse ++;
        GameObject balista = PoolManager.Instance.BalistasPool.Object;
		// The position is set before activation because Balista.OnEnable derives its sorting order
		// from the position.
		balista.transform.position = player.position + 2f * player.up;
		balista.SetActive(true);
	}
}
