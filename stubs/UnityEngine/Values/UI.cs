// Stand-in for the UnityEngine engine (Canvas, CanvasRenderer, RectTransform, RectOffset); not the engine's code.
using System;

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public class CanvasRenderer : Component
    {
        private Color _color = Color.white;

        public void SetColor(Color color) { _color = color; }
        public Color GetColor() { return _color; }
    }

    [Serializable]
    public class RectOffset
    {
        public int top, bottom;

        public RectOffset() { }
        /// <summary>
        /// The left and right arguments are dropped here, whereas Unity's RectOffset keeps all four
        /// sides.
        /// </summary>
        public RectOffset(int left, int right, int top, int bottom) { this.top = top; this.bottom = bottom; }

        public int vertical { get { return top + bottom; } }
    }

    public class RectTransform : Transform
    {
        public enum Axis { Vertical = 1 }

        [SerializeField] private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        [SerializeField] private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        [SerializeField] private Vector2 m_SizeDelta = new Vector2(100f, 100f);
        [SerializeField] private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }

        private Rect ParentRect
        {
            get
            {
                RectTransform p = parent as RectTransform;
                return p != null ? p.rect : new Rect(0f, 0f, 0f, 0f);
            }
        }

        public Rect rect
        {
            get
            {
                Rect pr = ParentRect;
                Vector2 size = m_SizeDelta + Vector2.Scale(m_AnchorMax - m_AnchorMin, new Vector2(pr.width, pr.height));
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            int i = (int)axis;
            Rect pr = ParentRect;
            float parentSize = i == 0 ? pr.width : pr.height;
            Vector2 sd = m_SizeDelta;
            sd[i] = size - parentSize * (m_AnchorMax[i] - m_AnchorMin[i]);
            m_SizeDelta = sd;
        }
    }
}
