using System;
using System.Collections.Generic;
using System.Linq;

namespace LanraLix.CommonLibrary.Algorithms
{
    /// <summary>
    /// Null-tolerant helpers for sequences and references.
    /// </summary>
    public static class ExtendedEnumerable
    {
        /// <summary>
        /// A null sequence counts 0.
        /// </summary>
        public static int SafeCount<T>(this IEnumerable<T> items)
        {
            return items == null ? 0 : items.Count();
        }

        /// <summary>
        /// True for a null or an empty sequence.
        /// </summary>
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> items)
        {
            return items == null || !items.Any();
        }

        /// <summary>
        /// Runs the action for each item; a null sequence runs nothing.
        /// </summary>
        public static void SafeForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            if (items == null)
                return;
            foreach (T item in items)
                action(item);
        }

        /// <summary>
        /// The value, or defaultValue where the value is null.
        /// </summary>
        public static T SafeItem<T>(this T value, T defaultValue) where T : class
        {
            return value ?? defaultValue;
        }

        /// <summary>
        /// The value; a null value throws an exception that carries the given message.
        /// </summary>
        public static T UnSafeItem<T>(this T value, string errorMessage) where T : class
        {
            if (value == null)
                throw new InvalidOperationException(errorMessage);
            return value;
        }
    }
}
