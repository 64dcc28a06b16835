// Stand-in for the UnityEngine.UI module (layout groups); not the engine's code.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>Layout is not computed here; the groups only hold their settings.</summary>
    [DisallowMultipleComponent]
    public abstract class LayoutGroup : UIBehaviour
    {
        protected LayoutGroup() { }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] protected float m_Spacing = 0f;

        public float spacing { get { return m_Spacing; } set { m_Spacing = value; } }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        protected HorizontalLayoutGroup() { }
    }
}
