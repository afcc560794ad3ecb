/*
 * Holds one buff's kind, HUD sprite name and strength: the constructor derives the sprite and
 * Value from the type, while Duration is left for callers to set.
 */
using UnityEngine;

public class Buff
{
    public Buff(BuffType type, Transform startPos)
    {
        Type = type;
        // A type with no case here leaves HudSprite null and Value zero.
        switch (Type)
        {
            case BuffType.Ammunition:
                HudSprite = "baf_5";
                Value = 1;
                break;
            case BuffType.Attack:
                HudSprite = "baf_3";
                // Unlike the other types, this value is negative.
                Value = -0.18f;
                break;
            case BuffType.Damage:
                HudSprite = "baf_2";
                Value = 1;
                break;
            case BuffType.Speed:
                HudSprite = "baf_4";
                Value = 0.15f;
                break;
        }
    }
    public BuffType Type { get; private set; }
    public string HudSprite { get; private set; }
    public float Value { get; private set; }
    public float Duration { get; set; }
}
