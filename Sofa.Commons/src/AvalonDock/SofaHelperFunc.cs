/*
 * Adds a ForEach extension that runs an action on each element of any enumerable, in order.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace AvalonDock
{
    static class SofaHelperFunc
    {
        public static void ForEach<T>(this IEnumerable<T> collection, Action<T> action)
        {
            foreach (var item in collection) action(item);
        }
    }
}
