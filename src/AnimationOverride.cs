/// <summary>
/// Plays overrideAnimationName instead of a behaviour's usual animation when the previous
/// behaviour was showing fromAnimationName.
/// </summary>
[System.Serializable]
public class AnimationOverride
{
	public string fromAnimationName;
	public string overrideAnimationName;
}
