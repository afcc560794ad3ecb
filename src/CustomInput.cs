/// <summary>
/// Input shared across scenes: the on-screen widgets write it and PlayerController reads it.
/// </summary>
public static class CustomInput
{
    public static float Axis;
    public static bool Fire, SkillUse, SuperSkillUse;
}
