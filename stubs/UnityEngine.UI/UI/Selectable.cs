// Stand-in for the UnityEngine.UI module (Selectable, Navigation, ColorBlock); not the engine's code.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct Navigation
    {
        [Flags]
        public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }

        [SerializeField] private Mode m_Mode;
        [SerializeField] private Selectable m_SelectOnUp;
        [SerializeField] private Selectable m_SelectOnDown;
        [SerializeField] private Selectable m_SelectOnLeft;
        [SerializeField] private Selectable m_SelectOnRight;

        public Mode mode { get { return m_Mode; } set { m_Mode = value; } }
        public Selectable selectOnUp { get { return m_SelectOnUp; } set { m_SelectOnUp = value; } }
        public Selectable selectOnDown { get { return m_SelectOnDown; } set { m_SelectOnDown = value; } }
        public Selectable selectOnLeft { get { return m_SelectOnLeft; } set { m_SelectOnLeft = value; } }
        public Selectable selectOnRight { get { return m_SelectOnRight; } set { m_SelectOnRight = value; } }

        public static Navigation defaultNavigation
        {
            get { Navigation n = new Navigation(); n.m_Mode = Mode.Automatic; return n; }
        }
    }

    [Serializable]
    public struct ColorBlock
    {
        [SerializeField] private Color m_NormalColor;
        [SerializeField] private Color m_HighlightedColor;
        [SerializeField] private Color m_PressedColor;
        [SerializeField] private Color m_DisabledColor;
        [SerializeField] private float m_ColorMultiplier;
        [SerializeField] private float m_FadeDuration;

        /// <summary>
        /// These properties are read-only in this stub, whereas Unity's ColorBlock lets each
        /// colour, the multiplier and the fade duration be set.
        /// </summary>
        public Color normalColor { get { return m_NormalColor; } }
        public Color highlightedColor { get { return m_HighlightedColor; } }
        public Color pressedColor { get { return m_PressedColor; } }
        public Color disabledColor { get { return m_DisabledColor; } }
        public float colorMultiplier { get { return m_ColorMultiplier; } }
        public float fadeDuration { get { return m_FadeDuration; } }

        public static ColorBlock defaultColorBlock
        {
            get
            {
                ColorBlock c = new ColorBlock();
                c.m_NormalColor = new Color32(255, 255, 255, 255);
                c.m_HighlightedColor = new Color32(245, 245, 245, 255);
                c.m_PressedColor = new Color32(200, 200, 200, 255);
                c.m_DisabledColor = new Color32(200, 200, 200, 128);
                c.m_ColorMultiplier = 1f;
                c.m_FadeDuration = 0.1f;
                return c;
            }
        }
    }

    /// <summary>
    /// Selection, pointer and navigation state of a UI control. The look of a state is only the
    /// tint given to targetGraphic (ColorTint transition), applied at once.
    /// A selected control shows as Highlighted (there is no separate Selected state).
    /// </summary>
    [DisallowMultipleComponent]
    public class Selectable : UIBehaviour,
        IMoveHandler, ISelectHandler, IDeselectHandler
    {
        /// <summary>
        /// Only ColorTint exists in this stub; Unity's Transition also offers None, SpriteSwap and
        /// Animation.
        /// </summary>
        public enum Transition { ColorTint }

        protected enum SelectionState { Normal, Highlighted, Pressed, Disabled }

        private static readonly List<Selectable> s_List = new List<Selectable>();

        /// <summary>The enabled Selectables on active objects.</summary>
        private static List<Selectable> allSelectables
        {
            get
            {
                s_List.RemoveAll(s => s == null);
                return s_List;
            }
        }

        [SerializeField] private Navigation m_Navigation = Navigation.defaultNavigation;
        [SerializeField] private Transition m_Transition = Transition.ColorTint;
        [SerializeField] private ColorBlock m_Colors = ColorBlock.defaultColorBlock;
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private Graphic m_TargetGraphic;

        private SelectionState m_CurrentSelectionState;
        private bool isPointerInside;
        private bool isPointerDown;
        private bool hasSelection;

        protected Selectable() { }

        public Navigation navigation { get { return m_Navigation; } set { m_Navigation = value; OnSetProperty(); } }
        /// <summary>
        /// Read-only here; Unity's colors property also has a setter that re-applies the current
        /// state.
        /// </summary>
        public ColorBlock colors { get { return m_Colors; } }

        /// <summary>Turning it off deselects this control if the EventSystem had it selected.</summary>
        public bool interactable
        {
            get { return m_Interactable; }
            set
            {
                if (m_Interactable == value) return;
                m_Interactable = value;
                if (!m_Interactable && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
                    EventSystem.current.SetSelectedGameObject(null);
                OnSetProperty();
            }
        }

        protected SelectionState currentSelectionState { get { return m_CurrentSelectionState; } }

        public virtual bool IsInteractable()
        {
            // Only the interactable flag counts in this stub; Unity's version also returns false
            // when a parent CanvasGroup disallows interaction.
            return m_Interactable;
        }

        protected override void Awake()
        {
            if (m_TargetGraphic == null)
                m_TargetGraphic = GetComponent<Graphic>();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (!s_List.Contains(this)) s_List.Add(this);
            m_CurrentSelectionState = hasSelection ? SelectionState.Highlighted : SelectionState.Normal;
            InternalEvaluateAndTransitionToSelectionState(true);
        }

        protected override void OnDisable()
        {
            s_List.Remove(this);
            InstantClearState();
            base.OnDisable();
        }

        protected override void OnDestroy()
        {
            s_List.Remove(this);
            base.OnDestroy();
        }

        private void OnSetProperty()
        {
            InternalEvaluateAndTransitionToSelectionState(false);
        }

        protected virtual void InstantClearState()
        {
            isPointerInside = false;
            isPointerDown = false;
            hasSelection = false;
            m_CurrentSelectionState = SelectionState.Normal;
            // For ColorTint, Unity resets the target graphic to plain white here. This stub
            // instead applies the normal colour times the multiplier through DoStateTransition,
            // which returns early when the object is inactive in the hierarchy, as it is when
            // OnDisable comes from a deactivation.
            DoStateTransition(SelectionState.Normal, true);
        }

        /// <summary>Shows the state: the ColorTint transition tints targetGraphic at once.</summary>
        protected virtual void DoStateTransition(SelectionState state, bool instant)
        {
            if (gameObject == null || !gameObject.activeInHierarchy) return;

            Color tint;
            switch (state)
            {
                case SelectionState.Highlighted: tint = m_Colors.highlightedColor; break;
                case SelectionState.Pressed: tint = m_Colors.pressedColor; break;
                case SelectionState.Disabled: tint = m_Colors.disabledColor; break;
                default: tint = m_Colors.normalColor; break;
            }

            if (m_Transition == Transition.ColorTint && m_TargetGraphic != null)
                m_TargetGraphic.CrossFadeColor(tint * m_Colors.colorMultiplier, instant ? 0f : m_Colors.fadeDuration, true, true);
        }

        protected bool IsPressed()
        {
            return IsActive() && isPointerInside && isPointerDown;
        }

        protected bool IsHighlighted(BaseEventData eventData)
        {
            if (!IsActive() || IsPressed()) return false;
            bool highlighted = hasSelection;
            if (eventData is PointerEventData pointer)
            {
                highlighted |= (isPointerDown && !isPointerInside && pointer.pointerPress == gameObject)
                    || (!isPointerDown && isPointerInside && pointer.pointerPress == gameObject)
                    || (!isPointerDown && isPointerInside && pointer.pointerPress == null);
            }
            else
            {
                highlighted |= isPointerInside;
            }
            return highlighted;
        }

        private void UpdateSelectionState(BaseEventData eventData)
        {
            if (IsPressed()) m_CurrentSelectionState = SelectionState.Pressed;
            else if (IsHighlighted(eventData)) m_CurrentSelectionState = SelectionState.Highlighted;
            else m_CurrentSelectionState = SelectionState.Normal;
        }

        private void EvaluateAndTransitionToSelectionState(BaseEventData eventData)
        {
            if (!IsActive()) return;
            UpdateSelectionState(eventData);
            InternalEvaluateAndTransitionToSelectionState(false);
        }

        private void InternalEvaluateAndTransitionToSelectionState(bool instant)
        {
            SelectionState state = m_CurrentSelectionState;
            if (IsActive() && !IsInteractable()) state = SelectionState.Disabled;
            DoStateTransition(state, instant);
        }

        // ---- navigation ----

        /// <summary>
        /// The best Selectable in a world direction: among the other interactable, navigable
        /// Selectables whose centre lies ahead (positive dot with dir) of this one's edge, the one
        /// with the largest dot / squared distance (close and straight ahead wins).
        /// </summary>
        public Selectable FindSelectable(Vector3 dir)
        {
            dir = dir.normalized;
            Vector3 localDir = Quaternion.Inverse(transform.rotation) * dir;
            Vector3 pos = transform.TransformPoint(PointOnRectEdge(transform as RectTransform, localDir));
            float maxScore = float.NegativeInfinity;
            Selectable best = null;

            foreach (Selectable sel in allSelectables)
            {
                if (sel == this || sel == null) continue;
                if (!sel.IsInteractable() || sel.navigation.mode == Navigation.Mode.None) continue;

                RectTransform selRect = sel.transform as RectTransform;
                Vector3 selCenter = selRect != null ? (Vector3)selRect.rect.center : Vector3.zero;
                Vector3 toSel = sel.transform.TransformPoint(selCenter) - pos;

                float dot = Vector3.Dot(dir, toSel);
                if (dot <= 0) continue;

                float score = dot / toSel.sqrMagnitude;
                if (score > maxScore)
                {
                    maxScore = score;
                    best = sel;
                }
            }
            return best;
        }

        private static Vector3 PointOnRectEdge(RectTransform rect, Vector2 dir)
        {
            if (rect == null) return Vector3.zero;
            if (dir != Vector2.zero)
                dir /= Mathf.Max(Mathf.Abs(dir.x), Mathf.Abs(dir.y));
            Rect r = rect.rect;
            dir = r.center + Vector2.Scale(r.size, dir * 0.5f);
            return dir;
        }

        public virtual Selectable FindSelectableOnLeft()
        {
            if (m_Navigation.mode == Navigation.Mode.Explicit) return m_Navigation.selectOnLeft;
            if ((m_Navigation.mode & Navigation.Mode.Horizontal) != 0) return FindSelectable(transform.rotation * Vector3.left);
            return null;
        }

        public virtual Selectable FindSelectableOnRight()
        {
            if (m_Navigation.mode == Navigation.Mode.Explicit) return m_Navigation.selectOnRight;
            if ((m_Navigation.mode & Navigation.Mode.Horizontal) != 0) return FindSelectable(transform.rotation * Vector3.right);
            return null;
        }

        public virtual Selectable FindSelectableOnUp()
        {
            if (m_Navigation.mode == Navigation.Mode.Explicit) return m_Navigation.selectOnUp;
            if ((m_Navigation.mode & Navigation.Mode.Vertical) != 0) return FindSelectable(transform.rotation * Vector3.up);
            return null;
        }

        public virtual Selectable FindSelectableOnDown()
        {
            if (m_Navigation.mode == Navigation.Mode.Explicit) return m_Navigation.selectOnDown;
            if ((m_Navigation.mode & Navigation.Mode.Vertical) != 0) return FindSelectable(transform.rotation * Vector3.down);
            return null;
        }

        private void Navigate(AxisEventData eventData, Selectable sel)
        {
            if (sel != null && sel.IsActive())
                eventData.selectedObject = sel.gameObject;
        }

        /// <summary>Selects the neighbour in the move's direction (if any).</summary>
        public virtual void OnMove(AxisEventData eventData)
        {
            switch (eventData.moveDir)
            {
                case MoveDirection.Right: Navigate(eventData, FindSelectableOnRight()); break;
                case MoveDirection.Up: Navigate(eventData, FindSelectableOnUp()); break;
                case MoveDirection.Left: Navigate(eventData, FindSelectableOnLeft()); break;
                case MoveDirection.Down: Navigate(eventData, FindSelectableOnDown()); break;
            }
        }

        // ---- pointer and selection events ----

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (IsInteractable() && m_Navigation.mode != Navigation.Mode.None && EventSystem.current != null)
                EventSystem.current.SetSelectedGameObject(gameObject, eventData);
            isPointerDown = true;
            EvaluateAndTransitionToSelectionState(eventData);
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            isPointerDown = false;
            EvaluateAndTransitionToSelectionState(eventData);
        }

        /// <summary>
        /// This stub has no OnPointerExit, so isPointerInside goes back to false only in
        /// InstantClearState; Unity's Selectable clears it on pointer exit and re-evaluates the
        /// state.
        /// </summary>
        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            isPointerInside = true;
            EvaluateAndTransitionToSelectionState(eventData);
        }

        public virtual void OnSelect(BaseEventData eventData)
        {
            hasSelection = true;
            EvaluateAndTransitionToSelectionState(eventData);
        }

        public virtual void OnDeselect(BaseEventData eventData)
        {
            hasSelection = false;
            EvaluateAndTransitionToSelectionState(eventData);
        }

        /// <summary>Makes this the EventSystem's selection (unless it is in the middle of selecting).</summary>
        public virtual void Select()
        {
            if (EventSystem.current == null || EventSystem.current.alreadySelecting) return;
            EventSystem.current.SetSelectedGameObject(gameObject);
        }
    }
}
