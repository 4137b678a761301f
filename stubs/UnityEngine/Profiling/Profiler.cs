// Stand-in for Unity's Profiler (UnityEngine.Profiling): reports the managed heap.
using System;

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static bool enabled { get; set; }

        public static uint GetTotalAllocatedMemory()
        {
            return (uint)Math.Min(GC.GetTotalMemory(false), uint.MaxValue);
        }

        public static long GetTotalAllocatedMemoryLong()
        {
            return GC.GetTotalMemory(false);
        }

        public static uint GetTotalReservedMemory()
        {
            return (uint)Math.Min(GC.GetGCMemoryInfo().HeapSizeBytes, uint.MaxValue);
        }

        public static long GetTotalReservedMemoryLong()
        {
            return GC.GetGCMemoryInfo().HeapSizeBytes;
        }

        public static void BeginSample(string name)
        {
        }

        public static void EndSample()
        {
        }
    }
}
