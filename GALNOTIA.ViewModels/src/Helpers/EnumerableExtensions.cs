using System;
using System.Collections.Generic;

namespace GALNOTIA.ViewModels
{
    /// <summary>
    /// ForEach over any sequence, as List.ForEach does over a list.
    /// </summary>
    public static class EnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
            {
                action(item);
            }
        }
    }
}
