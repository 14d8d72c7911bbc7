/// <summary>
/// Sound effect package that adds nothing to the base SFX_Package behaviour.
/// </summary>
public class SFX_Sound : SFX_Package
{
}
