// Stand-in for the UnityEngine.EventSystems module (handler interfaces, ExecuteEvents); not the engine's code.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Stands in for the handler interfaces and ExecuteEvents of Unity's event system. It defines
    /// only the selection and navigation handlers, with no pointer handlers and no
    /// ExecuteHierarchy. Execute, like Unity's, sends the event to each active, enabled handler on
    /// one active object, logs any exception a handler throws, and returns whether any handler was
    /// found.
    /// </summary>
    public interface IEventSystemHandler { }
    public interface IUpdateSelectedHandler : IEventSystemHandler { void OnUpdateSelected(BaseEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface IMoveHandler : IEventSystemHandler { void OnMove(AxisEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
    public interface ICancelHandler : IEventSystemHandler { void OnCancel(BaseEventData eventData); }

    /// <summary>
    /// Sends an event to the handlers on one object. A component receives it when it implements
    /// the handler interface and, if it is a Behaviour, is active and enabled (as in the engine).
    /// </summary>
    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static T ValidateEventData<T>(BaseEventData data) where T : class
        {
            T t = data as T;
            if (t == null)
                throw new System.ArgumentException("Invalid type: " + (data == null ? "null" : data.GetType().Name) + " passed to event expecting " + typeof(T).Name);
            return t;
        }

        public static EventFunction<IUpdateSelectedHandler> updateSelectedHandler { get; } = (h, d) => h.OnUpdateSelected(d);
        public static EventFunction<ISelectHandler> selectHandler { get; } = (h, d) => h.OnSelect(d);
        public static EventFunction<IDeselectHandler> deselectHandler { get; } = (h, d) => h.OnDeselect(d);
        public static EventFunction<IMoveHandler> moveHandler { get; } = (h, d) => h.OnMove(ValidateEventData<AxisEventData>(d));
        public static EventFunction<ISubmitHandler> submitHandler { get; } = (h, d) => h.OnSubmit(d);
        public static EventFunction<ICancelHandler> cancelHandler { get; } = (h, d) => h.OnCancel(d);

        private static bool ShouldSendToComponent(Component c)
        {
            if (c == null) return false;
            Behaviour b = c as Behaviour;
            return b == null || b.isActiveAndEnabled;
        }

        private static List<T> Handlers<T>(GameObject target) where T : IEventSystemHandler
        {
            List<T> result = new List<T>();
            if (target == null || !target.activeInHierarchy) return result;
            foreach (Component c in target.GetComponents<Component>())
            {
                if (c is T && ShouldSendToComponent(c))
                    result.Add((T)(object)c);
            }
            return result;
        }

        /// <summary>Runs the functor on every handler of T on target; true when at least one ran.</summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            List<T> handlers = Handlers<T>(target);
            foreach (T h in handlers)
            {
                try
                {
                    functor(h, eventData);
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return handlers.Count > 0;
        }
    }
}
