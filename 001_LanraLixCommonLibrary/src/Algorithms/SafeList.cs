using System.Collections.Generic;

namespace LanraLix.CommonLibrary.Algorithms
{
    /// <summary>
    /// A list made from a sequence; a null sequence gives an empty list.
    /// </summary>
    public class SafeList<T> : List<T>
    {
        public SafeList(IEnumerable<T> items)
            : base(items ?? new T[0])
        {
        }
    }
}
