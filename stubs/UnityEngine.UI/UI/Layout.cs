// Stand-in for the UnityEngine.UI module (layout groups, content size fitter); not the engine's code.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>What a child gives the layout; only its preferred height is asked here.</summary>
    public interface ILayoutElement
    {
        float preferredHeight { get; }
    }

    /// <summary>
    /// The groups hold their settings. Of the layout only the frame's layout step is computed
    /// (<see cref="LayoutPass"/>): children are not placed, and only a vertical group sized by a
    /// content size fitter changes a rect.
    /// </summary>
    [DisallowMultipleComponent]
    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();

        protected LayoutGroup() { }

        public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }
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

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        protected VerticalLayoutGroup() { }

        /// <summary>
        /// The active children's preferred heights (the largest of a child's layout elements, 0
        /// with none), the spacing between them and the padding.
        /// </summary>
        internal float PreferredHeight()
        {
            float height = padding.vertical;
            int count = 0;
            foreach (Transform child in transform)
            {
                if (!(child is RectTransform) || !child.gameObject.activeInHierarchy) continue;
                float childHeight = 0f;
                foreach (ILayoutElement element in child.GetComponents<ILayoutElement>()) childHeight = Mathf.Max(childHeight, element.preferredHeight);
                height += childHeight + (count++ > 0 ? spacing : 0f);
            }
            return height;
        }
    }

    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode { Unconstrained = 0, PreferredSize = 2 }

        [SerializeField] protected FitMode m_VerticalFit = FitMode.Unconstrained;

        protected ContentSizeFitter() { }

        public FitMode verticalFit { get { return m_VerticalFit; } set { m_VerticalFit = value; } }
    }

    /// <summary>
    /// The frame's layout step (after LateUpdate, before rendering): an enabled content size fitter
    /// set to the preferred vertical size sets its RectTransform's height to the preferred height of
    /// the enabled vertical layout group on its object.
    /// </summary>
    internal static class LayoutPass
    {
        internal static void Run()
        {
            foreach (ContentSizeFitter fitter in Object.FindObjectsOfType<ContentSizeFitter>())
            {
                VerticalLayoutGroup group = fitter.GetComponent<VerticalLayoutGroup>();
                RectTransform rect = fitter.transform as RectTransform;
                if (!fitter.enabled || fitter.verticalFit != ContentSizeFitter.FitMode.PreferredSize || group == null || !group.enabled || rect == null) continue;
                rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, group.PreferredHeight());
            }
        }
    }
}
