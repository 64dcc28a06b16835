// Stand-in for the UnityEngine engine (profiling); not the engine's code.
using System;

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        // Managed heap in use and all memory the process holds, in bytes.
        public static long GetMonoUsedSizeLong() { return GC.GetTotalMemory(false); }
        public static long GetTotalAllocatedMemoryLong() { return Environment.WorkingSet; }
    }
}
