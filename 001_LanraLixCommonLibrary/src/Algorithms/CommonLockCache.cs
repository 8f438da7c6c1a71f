/*
 * Declares the lock operations that a concrete lock cache must supply, on top of a DataCache of
 * lock entries keyed by CommonLockCacheKey. It also gives subclasses a thread-safe source of
 * increasing lock IDs.
 */
using System.Collections.Generic;
using NGX.ADA.DataAccessHelper;
using NGX.Framework.Client.Security;
using CommonLibrary.Containers;

namespace LanraLix.CommonLibrary.Algorithms
{
    public abstract class CommonLockCache<LockResultType, LockType, OverridePermissionType>
        : DataCache<LockType, CommonLockCacheKey>
    {
        private static object mLockObject = new object();
        /// <summary>
        /// Static fields of a generic class are separate for each closed type, so each combination
        /// of type arguments has its own counter and guard object. The counter starts at 0, so the
        /// first ID issued is 1.
        /// </summary>
        private static long LockID;

        public CommonLockCache(int lockLifeTimeInMinutes)
            : base(lockLifeTimeInMinutes)
        {
        }
        #region abstract public functions
        public abstract LockResultType CreateLocks(DataConnection conn,
            SecurityContext securityContext, IEnumerable<LockType> locks,
            OverridePermissionType canOverrideLock);
        public abstract LockType GetLock(long lockID);
        public abstract void RemoveLocks(IEnumerable<long> lockIDs);
        #endregion

        #region common private functions
        /// <summary>
        /// The increment runs under mLockObject so that concurrent callers never get the same ID.
        /// </summary>
        protected long GenerateLockID()
        {
            lock (mLockObject)
            {
                return ++LockID;
            }
        }
        #endregion

    }
}
