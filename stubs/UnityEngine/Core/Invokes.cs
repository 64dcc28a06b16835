// Stand-in for the UnityEngine engine (MonoBehaviour.Invoke and InvokeRepeating); not the engine's code.
using System.Collections.Generic;

namespace UnityEngine
{
    // Delayed calls by method name, in scaled time. They go on while the behaviour is disabled or
    // its object inactive (as in the engine) and end with CancelInvoke or the behaviour's destruction.
    internal static class Invokes
    {
        sealed class Entry
        {
            internal MonoBehaviour owner;
            internal string method;
            internal float time;
            internal float repeat;
            internal bool cancelled;
        }

        static List<Entry> entries = new List<Entry>();

        internal static void Add(MonoBehaviour owner, string method, float time, float repeatRate)
        {
            if (!Messages.Has(owner, method))
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + method + " couldn't be called.");
                return;
            }
            entries.Add(new Entry { owner = owner, method = method, time = Time.time + time, repeat = repeatRate });
        }

        internal static void Cancel(MonoBehaviour owner, string method)
        {
            foreach (Entry e in entries)
            {
                if (e.owner == (object)owner && e.method == method) e.cancelled = true;
            }
        }

        internal static void CancelAll(MonoBehaviour owner)
        {
            foreach (Entry e in entries)
            {
                if (e.owner == (object)owner) e.cancelled = true;
            }
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            foreach (Entry e in entries)
            {
                if (!e.cancelled && e.owner == (object)owner && (method == null || e.method == method)) return true;
            }
            return false;
        }

        // Makes the calls that are due; a repeating call catches up if the frame was long.
        internal static void Run()
        {
            foreach (Entry e in entries.ToArray())
            {
                while (!e.cancelled && !e.owner.destroyed && Time.time >= e.time)
                {
                    if (e.repeat < 0f) e.cancelled = true;
                    else e.time += e.repeat;
                    Messages.CallForResult(e.owner, e.method, null, false);
                    // A repeat rate of 0 calls once a frame.
                    if (e.repeat == 0f) break;
                }
            }
            entries.RemoveAll(e => e.cancelled || e.owner.destroyed);
        }

        internal static void Clear()
        {
            entries = new List<Entry>();
        }
    }
}
