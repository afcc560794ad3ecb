using UnityEngine;

[CreateAssetMenu(menuName = "Builder Super Skill")]
public class BuilderSuperSkill : Ability
{
	/// <summary>
	/// Hides the existing wall and towers found by name, then places the fort.
	/// </summary>
	public override void Use(Transform player) {
        PlayerController.Instance.SP -= PlayerController.Instance.SuperSkillCost;

        EventManagerScript.TotalSuperSkillUse++;
        GameObject gameObject = GameObject.Find("wall");
		GameObject gameObject2 = GameObject.Find("leftTower");
		GameObject gameObject3 = GameObject.Find("rightTower");
		if (gameObject != null && gameObject.activeInHierarchy)
		{
			gameObject.SetActive(false);
		}
		if (gameObject2 != null && gameObject2.activeInHierarchy)
		{
			gameObject2.SetActive(false);
		}
		if (gameObject3 != null && gameObject3.activeInHierarchy)
		{
			gameObject3.SetActive(false);
		}
		GameObject gameObject4 = PoolManager.Instance.FortPool.Object;
		gameObject4.SetActive(true);
		gameObject4.transform.position = player.position + 2.25f * player.up;
		// Fort x is clamped to -2.75 through 3.9 so it stays within the play area.
		float num = -2.75f;
		float num2 = 3.9f;
		if (gameObject4.transform.position.x < num)
		{
			gameObject4.transform.position = new Vector2(num, gameObject4.transform.position.y);
		}
		else if (gameObject4.transform.position.x > num2)
		{
			gameObject4.transform.position = new Vector2(num2, gameObject4.transform.position.y);
		}
        DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("building");
    }
}
