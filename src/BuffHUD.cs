/*
 * Shows the HUD sprites of the queued buffs in the child sprites, oldest first, once Init has
 * cached those children.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BuffHUD : MonoBehaviour
{
	UISprite[] _sprites;

	public void Init ()
	{
		_sprites = GetComponentsInChildren<UISprite>();
	}

	void OnBuffsChange (Queue<Buff> buffs)
	{
		var arr = buffs.ToArray();
		for(int i = 0; i < arr.Length; i ++)
			_sprites[i].spriteName = arr[i].HudSprite;
		
		// Every slot after the last buff gets the "baf" sprite.
		for(int i = buffs.Count; i < _sprites.Length; i ++)
			_sprites[i].spriteName = "baf";
	}
}
