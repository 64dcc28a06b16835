// Stand-in for the UnityEngine engine (Light); not the engine's code. Holds its settings; lights nothing.
namespace UnityEngine
{
    public class Light : Behaviour
    {
        public float intensity = 1f;
    }
}
