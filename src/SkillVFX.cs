/// <summary>
/// Effects VFXManager plays, each named as its effect.
/// </summary>
public enum SkillVFX
{
	warMaskSmoke,
}
