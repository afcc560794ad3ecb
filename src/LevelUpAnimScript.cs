/*
 * Caches its Animator on Awake; DisableObject deactivates this whole GameObject.
 */
using UnityEngine;

public class LevelUpAnimScript : MonoBehaviour {

	Animator anim;

	void Awake () {
		anim = this.GetComponent<Animator> ();
	}

	void DisableObject () {
		this.gameObject.SetActive (false);
	}
}
