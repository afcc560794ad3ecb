using UnityEngine;

/// <summary>
/// A hero stat: BaseValue is the asset's value (or the saved one), Value is what the battle reads.
/// </summary>
[System.Serializable]
public class Stat : IManager
{
	public float BaseValue;
	public float Value;

	public void Init ()
	{
		Value = BaseValue;
	}

	public void Uninit ()
	{}

	/// <summary>
	/// Replaces BaseValue and Value with the float saved under key; a missing key keeps BaseValue.
	/// </summary>
	public void LoadStat (string key)
	{
		BaseValue = PlayerPrefs.GetFloat(key, BaseValue);
		Value = BaseValue;
	}
}
