// Stand-in for the data access helper's connection class (NGX.ADA.DataAccessHelper), which is
// not to be had here. Only its type is used: a parameter of CommonLockCache.CreateLocks.
namespace NGX.ADA.DataAccessHelper
{
    public class DataConnection
    {
    }
}
