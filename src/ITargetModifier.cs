/// <summary>
/// Exposes a readable and settable ObjectTarget for an implementing object.
/// </summary>
public interface ITargetModifier
{
	ObjectTarget GetTarget();

	void SetTarget(ObjectTarget target);
}
