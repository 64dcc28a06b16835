// Stand-in for the UnityEngine engine (UnityEngine.Rendering names); not the engine's code.
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { }
}
