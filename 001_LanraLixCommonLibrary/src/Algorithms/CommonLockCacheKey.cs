namespace LanraLix.CommonLibrary.Algorithms
{
    /// <summary>
    /// The key type of CommonLockCache's items.
    /// </summary>
    public class CommonLockCacheKey
    {
    }
}
