namespace LanraLix.CommonLibrary.Algorithms
{
    /// <summary>
    /// A function without arguments that returns a value.
    /// </summary>
    public delegate TResult Func<TResult>();
}
