namespace LanraLix.CommonLibrary.Algorithms
{
    /// <summary>
    /// Bounds for ExtendedAssert.GetAssertValue; both Min and Max are inclusive there.
    /// </summary>
    public class Range<T>
    {
        public T Min { get; set; }
        public T Max { get; set; }
    }
}
