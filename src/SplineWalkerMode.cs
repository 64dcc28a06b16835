/// <summary>
/// Spline walking modes Once, Loop and PingPong; Once is the default 0.
/// </summary>
public enum SplineWalkerMode
{
	Once,
	Loop,
	PingPong
}
