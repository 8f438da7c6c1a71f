namespace LanraLix.CommonLibrary
{
    /// <summary>
    /// A value with the ID it is sorted or looked up by.
    /// </summary>
    public class IDPair<TID, TValue>
    {
        public TID ID { get; set; }
        public TValue Value { get; set; }
    }
}
