/// <summary>
/// Menu action whose Activate override is empty, so activating it runs no action of its own.
/// </summary>
public class DistributeControllersMenuAction : BaseMenuAction
{
	public override void Activate()
	{
	}
}
