/*
 * Caches its Animator on Awake and clears the shared player's invincibility flag.
 */
using UnityEngine;

public class BubbleScript : MonoBehaviour {

	Animator animator;

	void Awake () {
		animator = this.GetComponent<Animator> ();
	}

	private void InvincibleOff () {
		PlayerController.Instance.isInvincible = false;
	}
}
