// Stands in for UnityEngine.Profiling, which src/RaceIRCManager.cs names in a using line and calls nothing of:
// a namespace lives in an assembly only through a type, so it keeps the Profiler class, empty.
namespace UnityEngine.Profiling
{
    public static class Profiler { }
}
