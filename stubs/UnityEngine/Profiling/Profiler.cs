// Stand-in for Unity's Profiler (UnityEngine.Profiling): reports the managed heap.
using System;

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static uint GetTotalAllocatedMemory()
        {
            return (uint)Math.Min(GC.GetTotalMemory(false), uint.MaxValue);
        }

        public static long GetTotalReservedMemoryLong()
        {
            return GC.GetGCMemoryInfo().HeapSizeBytes;
        }
    }
}
