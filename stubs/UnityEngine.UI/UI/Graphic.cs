// Stand-in for the UnityEngine.UI module (Graphic, MaskableGraphic, Image, Text); not the engine's code.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// A UI drawable. Nothing is drawn: it holds its color/material, and the tint its
    /// CanvasRenderer would multiply it by. CrossFadeColor/CrossFadeAlpha set that tint at once.
    /// </summary>
    [DisallowMultipleComponent]
    [RequireComponent(typeof(CanvasRenderer))]
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] protected Material m_Material;
        [SerializeField] private Color m_Color = Color.white;

        private CanvasRenderer m_CanvasRenderer;
        private static Material s_DefaultUI;

        protected Graphic() { }

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }

        private static Material DefaultMaterial
        {
            get
            {
                if (s_DefaultUI == null) s_DefaultUI = new Material(Shader.Find("UI/Default"));
                return s_DefaultUI;
            }
        }

        /// <summary>The material set, else the shared default UI material (as the engine gives).</summary>
        public virtual Material material
        {
            get { return m_Material != null ? m_Material : DefaultMaterial; }
        }

        /// <summary>The object's RectTransform (a plain Transform is replaced by one, as the engine's RequireComponent does).</summary>
        public RectTransform rectTransform
        {
            get
            {
                RectTransform rt = transform as RectTransform;
                if (rt == null && gameObject != null) rt = gameObject.AddComponent<RectTransform>();
                return rt;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            if (!(transform is RectTransform)) gameObject.AddComponent<RectTransform>();
        }

        public CanvasRenderer canvasRenderer
        {
            get
            {
                if (m_CanvasRenderer == null)
                {
                    m_CanvasRenderer = GetComponent<CanvasRenderer>();
                    if (m_CanvasRenderer == null) m_CanvasRenderer = gameObject.AddComponent<CanvasRenderer>();
                }
                return m_CanvasRenderer;
            }
        }

        /// <summary>Sets the CanvasRenderer tint to targetColor at once (duration is not waited).</summary>
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, true);
        }

        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
        {
            if (!useRGB && !useAlpha) return;
            Color current = canvasRenderer.GetColor();
            Color result = targetColor;
            if (!useRGB) { result.r = current.r; result.g = current.g; result.b = current.b; }
            if (!useAlpha) result.a = current.a;
            canvasRenderer.SetColor(result);
        }

        /// <summary>Sets the CanvasRenderer alpha at once (duration is not waited).</summary>
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            CrossFadeColor(new Color(1f, 1f, 1f, alpha), duration, ignoreTimeScale, true, false);
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        protected Image() { }

        public Sprite sprite { set { } }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] private Font m_Font;
        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] private int m_FontSize = 14;

        protected Text() { }

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }

        public Font font { get { return m_Font; } set { m_Font = value; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
    }
}
