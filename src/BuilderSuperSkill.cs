/*
 * Builder super skill asset that spends SuperSkillCost SP, deactivates the scene objects named
 * wall, leftTower and rightTower if present, then activates a pooled fort above the player with
 * its x position clamped to a fixed range.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Builder Super Skill")]
public class BuilderSuperSkill : Ability
{
	public override void Use(Transform player) {
        PlayerController.Instance.SP -= PlayerController.Instance.SuperSkillCost;

        EventManagerScript.TotalSuperSkillUse++;
        GameObject wall = GameObject.Find("wall");
		GameObject leftTower = GameObject.Find("leftTower");
		GameObject rightTower = GameObject.Find("rightTower");
		// Each object is looked up by name and may be missing, so every one is checked before it
		// is deactivated.
		if (wall != null && wall.activeInHierarchy)
		{
			wall.SetActive(false);
		}
		if (leftTower != null && leftTower.activeInHierarchy)
		{
			leftTower.SetActive(false);
		}
		if (rightTower != null && rightTower.activeInHierarchy)
		{
			rightTower.SetActive(false);
		}
		GameObject fort = PoolManager.Instance.FortPool.Object;
		fort.SetActive(true);
		fort.transform.position = player.position + 2.25f * player.up;
		// Clamping keeps the fort between x = -2.75 and 3.9; a player at x = -4 gets a fort at
		// -2.75, and y is unchanged.
		float leftPs = -2.75f;
		float rightPs = 3.9f;
		if (fort.transform.position.x < leftPs)
		{
			fort.transform.position = new Vector2(leftPs, fort.transform.position.y);
		}
		else if (fort.transform.position.x > rightPs)
		{
			fort.transform.position = new Vector2(rightPs, fort.transform.position.y);
		}
        DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("building");
    }
}
