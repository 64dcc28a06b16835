// Stand-in for the UnityEngine engine (the 3D collider holders the 2D game reads); not the engine's code.
namespace UnityEngine
{
    /// <summary>Base of the 3D colliders: held settings only, there is no 3D simulation.</summary>
    public class Collider : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private bool m_IsTrigger;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] private Vector3 m_Center;
        [SerializeField] private Vector3 m_Size = new Vector3(1f, 1f, 1f);

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public Vector3 size { get { return m_Size; } set { m_Size = value; } }
    }
}
