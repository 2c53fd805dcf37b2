// Stands in for UnityEngine.Profiling.Profiler: samples do nothing.
namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static bool enabled { get; set; }
        public static void BeginSample(string name) { }
        public static void BeginSample(string name, Object targetObject) { }
        public static void EndSample() { }
        public static long GetTotalAllocatedMemoryLong() => System.GC.GetTotalMemory(false);
        public static long GetTotalReservedMemoryLong() => System.GC.GetTotalMemory(false);
        public static long GetMonoUsedSizeLong() => System.GC.GetTotalMemory(false);
    }
}
