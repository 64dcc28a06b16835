// Stand-in for the UnityEngine engine (data assets); not the engine's code.
namespace UnityEngine
{
    // A data asset: a plain object holding serialized fields, outside every scene.
    public class ScriptableObject : Object
    {
    }
}
