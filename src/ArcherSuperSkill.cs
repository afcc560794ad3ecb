/*
 * Archer super skill asset that spends SuperSkillCost SP, counts the use, fires a fan of pooled
 * arrows from just above the player and plays the ultimate sound.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

[CreateAssetMenu(menuName = "Archer Super Skill")]
public class ArcherSuperSkill : Ability {
	public override void Use(Transform player) {
        PlayerController.Instance.SP -= PlayerController.Instance.SuperSkillCost;

        EventManagerScript.TotalSuperSkillUse++;
        // Angles run 35, 17.5, 0, -17.5 and -35, so five arrows leave per use; Rotate turns each
        // one relative to the rotation it already has.
        for (float angle = 35f; angle >= -35f; angle -= 17.5f)
		{
			PlayerProjectile projectile = PoolManager.Instance.PlayerProjectilesPool.Object.GetComponent<PlayerProjectile>();
			projectile.gameObject.SetActive(true);
			projectile.SuperArrow = true;
			projectile.Dmg = 100f;
			projectile.transform.Rotate(0f, 0f, angle);
			projectile.transform.position = new Vector3(player.position.x + 0.2f, player.position.y + 2f);
			projectile.transform.localScale = Vector3.one;
		}

        MasterAudio.PlaySoundAndForget("ultimate");
    }
}
