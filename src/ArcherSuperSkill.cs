using UnityEngine;
using DarkTonic.MasterAudio;

[CreateAssetMenu(menuName = "Archer Super Skill")]
public class ArcherSuperSkill : Ability {
	/// <summary>
	/// Fan of five arrows at 35, 17.5, 0, -17.5 and -35 degrees, each with fixed damage 100.
	/// </summary>
	public override void Use(Transform player) {
        PlayerController.Instance.SP -= PlayerController.Instance.SuperSkillCost;

        EventManagerScript.TotalSuperSkillUse++;
        for (float num = 35f; num >= -35f; num -= 17.5f)
		{
			PlayerProjectile component = PoolManager.Instance.PlayerProjectilesPool.Object.GetComponent<PlayerProjectile>();
			component.gameObject.SetActive(true);
			component.SuperArrow = true;
			component.Dmg = 100f;
			// Rotate adds to the pooled object's current rotation, so the angle relies on the pool
			// handing back unrotated objects.
			component.transform.Rotate(0f, 0f, num);
			component.transform.position = new Vector3(player.position.x + 0.2f, player.position.y + 2f);
			component.transform.localScale = Vector3.one;
		}

        MasterAudio.PlaySoundAndForget("ultimate");
    }
}
