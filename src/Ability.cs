/*
 * Base asset type for player skills, each performed through Use at the player's transform.
 */
using UnityEngine;

public abstract class Ability : ScriptableObject {
	public abstract void Use(Transform player);
}
