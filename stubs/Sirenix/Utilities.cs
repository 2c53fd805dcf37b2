// Stand-in for Sirenix.Utilities (Odin): the namespace the game imports; the extension methods it calls.
using System.Collections.Generic;

namespace Sirenix.Utilities
{
    public static class LinqExtensions
    {
        /// <summary>Sorts the list in place, in the default order of its elements (RaceIRCManager sorts float[]).</summary>
        public static IList<T> Sort<T>(this IList<T> list)
        {
            var sorted = new List<T>(list);
            sorted.Sort();
            for (int i = 0; i < sorted.Count; i++) list[i] = sorted[i];
            return list;
        }
    }
}
