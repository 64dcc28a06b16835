// Stand-in for the UnityEngine engine (UnityEngine.Rendering names); not the engine's code.
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
}
