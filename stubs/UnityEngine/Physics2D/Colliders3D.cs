// Stand-in for the UnityEngine engine (the 3D box collider the 2D game reads); not the engine's code.
namespace UnityEngine
{
    /// <summary>Held sizes only: there is no 3D simulation.</summary>
    public class BoxCollider : Component
    {
        [SerializeField] private Vector3 m_Center;
        [SerializeField] private Vector3 m_Size = new Vector3(1f, 1f, 1f);

        public Vector3 center { get { return m_Center; } }
        public Vector3 size { get { return m_Size; } }
    }
}
