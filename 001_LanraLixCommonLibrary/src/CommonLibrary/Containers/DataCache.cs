/*
 * Holds an in-memory list of items, each with an optional expiry time, behind one reader-writer
 * lock that every read and write goes through. The constructor loads CreateInitialData on a pool
 * thread under the write lock and waits for it to finish. When a lifetime is set, it also starts a
 * background loop. Each pass of that loop either reloads expired items per key through
 * UpdateWithKey or simply drops them, and then sleeps for LoopIntervalInSecondes. Adds and
 * removals are reported through the ItemsAdded and ItemsRemoved events, and Dispose stops the
 * loop.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;

namespace CommonLibrary.Containers
{
    using LanraLix.CommonLibrary.Algorithms;

    public abstract class DataCache<T, TKey> : ConfigurationSection, IDisposable
    {
        public delegate void ItemsChangedDelegate(IEnumerable<T> items);
        private ItemsChangedDelegate mRemoveCallbackFunction;
        private ItemsChangedDelegate mAddCallbackFunction;

        /// <summary>
        /// A value of zero or less means items never expire and no refresh loop is started.
        /// </summary>
        private readonly int mLifeTimeInMinutes = 0;
        private readonly List<LifeTimeItem> mCacheList = new List<LifeTimeItem>();
        /// <summary>
        /// Maps an item to the key used to reload it. Refresh by key happens only when this and
        /// mUpdateFilter are both set (see CanUpdate).
        /// </summary>
        private readonly Converter<T, TKey> mGetKey = null;
        /// <summary>
        /// Decides whether a cached item belongs to a key's group; that group is replaced when the
        /// key is reloaded.
        /// </summary>
        private readonly Func<T, TKey, bool> mUpdateFilter = null;
        /// <summary>
        /// Set by Dispose and checked by the refresh loop before each pass.
        /// </summary>
        private bool mBreakLoop = false;
        private readonly LockClass LockObject = new LockClass();

        /// <summary>
        /// Returning null leaves the key's group untouched in RefreshWithKey, while returning an
        /// empty sequence removes the whole group.
        /// </summary>
        protected virtual IEnumerable<T> UpdateWithKey(TKey key)
        {
            return new T[] { };
        }
        /// <summary>
        /// Called once from the constructor while the write lock is held; a null result adds
        /// nothing.
        /// </summary>
        protected virtual IEnumerable<T> CreateInitialData()
        {
            return new T[] { };
        }

        protected void Add(T item)
        {
            LockObject.LockToWrite(() => { AddToCache(item); });
        }
        protected void AddRange(IEnumerable<T> items)
        {
            LockObject.LockToWrite(() => AddRangeToCache(items));
        }
        /// <summary>
        /// The factory runs while the write lock is held, so every reader waits until it returns.
        /// </summary>
        protected void Add(Func<T> itemAction)
        {
            LockObject.LockToWrite(() => AddToCache(itemAction()));
        }
        protected void AddRange(Func<IEnumerable<T>> itemsAction)
        {
            LockObject.LockToWrite(() => AddRangeToCache(itemsAction()));
        }
        /// <summary>
        /// Seconds slept between refresh passes. An unset value yields the default of 30, which
        /// becomes Thread.Sleep(30000).
        /// </summary>
        [ConfigurationProperty("LoopIntervalInSecondes", DefaultValue = 30)]
        public int LoopIntervalInSecondes
        {
            get { return Convert.ToInt32(this["LoopIntervalInSecondes"]); }
            set
            {
                this["LoopIntervalInSecondes"] = value;
            }
        }
        
        private bool CanUpdate
        {
            get { return (mGetKey != null && mUpdateFilter != null); }
        }
        private bool NeedCheckExpiration
        {
            get { return mLifeTimeInMinutes > 0; }
        }
        public DataCache() : this(null, null, 0) { }
        public DataCache(int lifeTimeInMinutes) : this(null, null, lifeTimeInMinutes) { }
        /// <summary>
        /// The key and filter delegates may both be null; the cache then never reloads and only
        /// drops expired items.
        /// </summary>
        public DataCache(Converter<T, TKey> getKey, Func<T, TKey, bool> updateFilter, int lifeTimeInMinutes)
        {
            mLifeTimeInMinutes = lifeTimeInMinutes;
            mGetKey = getKey;
            mUpdateFilter = updateFilter;
            var method = new Action(() =>
            {
                LockObject.LockToWrite(() =>
                {
                    IniCache();
                });
            });
            // Initial data is loaded on a thread-pool thread, and the constructor waits below
            // until that load has finished; an exception from the load is thrown from here.
            var handle = method.BeginInvoke(null, null);
            // The loop is started without waiting for the initial load, so its first pass may run
            // before or after that data is in the list.
            if (NeedCheckExpiration)
            {
                Action loopMethod = () => LoopToRefresh();
                loopMethod.BeginInvoke(null, null);
            }
            method.EndInvoke(handle);
        }

        /// <summary>
        /// Calls AddRangeToCache directly, so the caller must already hold the write lock, as the
        /// constructor's call does.
        /// </summary>
        protected void IniCache()
        {
            var items = CreateInitialData();
            if (items != null)
                AddRangeToCache(items);
        }
        /// <summary>
        /// Callers hold the write lock, so ItemsAdded handlers run while readers are blocked. Each
        /// handler receives a one-element array.
        /// </summary>
        private void AddToCache(T item)
        {
            mCacheList.Add(new LifeTimeItem(item, mLifeTimeInMinutes));
            if (mAddCallbackFunction != null)
                mAddCallbackFunction(new[] { item });
        }
        /// <summary>
        /// Each new entry gets its own expiry, counted from the moment it is added. Handlers
        /// receive the caller's original sequence.
        /// </summary>
        private void AddRangeToCache(IEnumerable<T> items)
        {
            mCacheList.AddRange(new SafeList<T>(items)
                .ConvertAll(n => new LifeTimeItem(n, mLifeTimeInMinutes)));
            if (mAddCallbackFunction != null)
                mAddCallbackFunction(items);
        }
        private void RemoveItemFromCache(T item)
        {
            RemoveItemsFromCache(new T[] { item });
        }
        /// <summary>
        /// For each requested item, only the first equal entry is removed. For example, with A
        /// cached twice, removing [A] leaves one A. ItemsRemoved gets the requested items even when
        /// none of them were found.
        /// </summary>
        private void RemoveItemsFromCache(IEnumerable<T> items)
        {
            foreach (T item in items)
            {
                var removeItem = mCacheList.Find(n => n.Item.Equals(item));
                if (removeItem != null)
                    mCacheList.Remove(removeItem);
            }
            if (items.SafeCount() != 0)
            {
                if (mRemoveCallbackFunction != null)
                    mRemoveCallbackFunction(items);
            }
        }
        protected void RemoveItems(Func<IEnumerable<T>> itemsAction)
        {
            LockObject.LockToWrite(() => RemoveItemsFromCache(itemsAction()));
        }
        /// <summary>
        /// Returns the first match in insertion order. The out value is assigned in finally, so it
        /// holds default(T) when nothing matches or when acquiring the lock throws.
        /// </summary>
        protected bool TryGet(Predicate<T> predicate, out T item)
        {
            T outItem = default(T);
            try
            {
                return LockObject.LockToRead<bool>(() =>
                {
                    var match = mCacheList.Find(n => predicate(n.Item));
                    if (match == null)
                    {
                        return false;
                    }
                    outItem = match.Item;
                    return true;
                });
            }
            finally
            {
                item = outItem;
            }
        }
        /// <summary>
        /// Returns default(T) on no match, which callers cannot tell apart from a stored default
        /// value.
        /// </summary>
        protected T Get(Predicate<T> predicate)
        {
            T item;
            TryGet(predicate, out item);
            return item;
        }
        protected bool Contains(Predicate<T> predicate)
        {
            T item;
            return TryGet(predicate, out item);
        }
        /// <summary>
        /// Returns a new list, so later changes to the cache do not affect it.
        /// </summary>
        protected List<T> GetList(Predicate<T> predicate)
        {
            return LockObject.LockToRead<List<T>>(() =>
                mCacheList.FindAll(n => predicate(n.Item)).ConvertAll(n => n.Item));
        }

        public event ItemsChangedDelegate ItemsRemoved
        {
            // Synchronized accessors lock on this instance, so concurrent subscriptions do not
            // lose handlers.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                mRemoveCallbackFunction += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                mRemoveCallbackFunction -= value;
            }
        }
        public event ItemsChangedDelegate ItemsAdded
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                mAddCallbackFunction += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                mAddCallbackFunction -= value;
            }
        }

        private class LifeTimeItem
        {
            public readonly T Item;
            /// <summary>
            /// DateTime.MinValue marks an entry that never expires.
            /// </summary>
            private readonly DateTime mTimeoutAt = DateTime.MinValue;
            public LifeTimeItem(T item)
            {
                Item = item;
            }
            /// <summary>
            /// With a lifetime of 5, an entry created at time t is expired for any now of t plus 5
            /// minutes or later.
            /// </summary>
            public LifeTimeItem(T item, int lifeTimeInMinutes) : this(item)
            {
                if (lifeTimeInMinutes > 0)
                    mTimeoutAt = DateTime.Now.AddMinutes(lifeTimeInMinutes);
            }
            public bool IsExpired(DateTime now)
            {
                if (mTimeoutAt == DateTime.MinValue)
                    return false;
                else
                    return mTimeoutAt <= now;
            }
        }
        /// <summary>
        /// Derives from ConfigurationSection only so that LockTimeOutInSeconds falls back to its
        /// default of 60. That gives a wait of 60000 ms, after which acquiring the lock throws
        /// ApplicationException.
        /// </summary>
        private class LockClass : ConfigurationSection
        {
            [ConfigurationProperty("LockTimeOutInSeconds", DefaultValue = 60)]
            public int LockTimeOutInSeconds
            {
                get { return Convert.ToInt32(this["LockTimeOutInSeconds"]); }
                set
                {
                    this["LockTimeOutInSeconds"] = value;
                }
            }

            /// <summary>
            /// ReaderWriterLock lets the thread that already holds the lock acquire it again, so
            /// code running under LockToWrite can call read methods.
            /// </summary>
            private ReaderWriterLock readerWriterLock = new ReaderWriterLock();

            private int LockAmount
            {
                get { return LockTimeOutInSeconds * 1000; }
            }
            public void LockToWrite(Action action)
            {
                readerWriterLock.AcquireWriterLock(LockAmount);
                try
                {
                    action();
                }
                finally
                {
                    readerWriterLock.ReleaseWriterLock();
                }
            }
            public TResult LockToWrite<TResult>(Func<TResult> action)
            {
                readerWriterLock.AcquireWriterLock(LockAmount);
                try
                {
                    return action();
                }
                finally
                {
                    readerWriterLock.ReleaseWriterLock();
                }
            }
            public TResult LockToRead<TResult>(Func<TResult> action)
            {
                readerWriterLock.AcquireReaderLock(LockAmount);
                try
                {
                    return action();
                }
                finally
                {
                    readerWriterLock.ReleaseReaderLock();
                }
            }
        }

        private void LoopToRefresh()
        {
            while (!mBreakLoop)
            {
                // A failed pass is traced, and the next pass tries again.
                try
                {
                    RefreshItems();
                }
                catch (Exception ex)
                {
                    Trace.WriteLineIf(LanraLix.CommonLibrary.LogSwitch.TraceSwitch.TraceError, ex.ToString());
                }
                // The sleep follows every pass, including the first, so Dispose takes effect only
                // after the current sleep ends.
                Thread.Sleep(LoopIntervalInSecondes * 1000);
            }
        }
        private void RefreshItems()
        {
            DateTime now = DateTime.Now;
            // A single "now" is used for the whole pass, so every expiry check in it agrees.
            List<LifeTimeItem> timeOutItems = LockObject.LockToRead(() => mCacheList.FindAll(n => n.IsExpired(now)));
            if (CanUpdate)
            {
                // Each refresh replaces all items matching the first expired item's key; the list
                // is rebuilt afterwards because that refresh may have removed several expired
                // entries at once. Each key is refreshed once per pass, so items a null update
                // left in place wait for the next pass.
                var refreshedKeys = new List<TKey>();
                while (timeOutItems.Count > 0)
                {
                    TKey key = mGetKey(timeOutItems[0].Item);
                    refreshedKeys.Add(key);
                    RefreshWithKey(key);
                    // For example, expired items A and B with key 1 and C with key 2: key 1 is
                    // reloaded and the recomputed list holds only C; key 2 is reloaded, and the
                    // next list excludes keys 1 and 2 and is empty.
                    timeOutItems = LockObject.LockToRead(() => mCacheList.FindAll(n => n.IsExpired(now) && !refreshedKeys.Contains(mGetKey(n.Item))));
                }
            }
            else
            {
                if (timeOutItems.Count > 0)
                    Debug.WriteLine("remove items");
                //remove
                LockObject.LockToWrite(() => 
                    timeOutItems.ForEach(n => mCacheList.Remove(n)));
                // The callback runs after the write lock is released.
                if (timeOutItems.Count != 0)
                    if (mRemoveCallbackFunction != null)
                        mRemoveCallbackFunction(timeOutItems.ConvertAll(n => n.Item));
            }
        }
        /// <summary>
        /// Collects the group under the read lock and calls UpdateWithKey outside any lock, so a
        /// slow load does not block readers. It then swaps the group under the write lock. Items
        /// added between the snapshot and the swap stay in the list. ItemsAdded fires inside the
        /// lock and ItemsRemoved after it.
        /// </summary>
        protected void RefreshWithKey(TKey key)
        {
            var sameFilterList = LockObject.LockToRead(() => mCacheList.FindAll(n =>
                ExtendedEnumerable.UnSafeItem(mUpdateFilter, "Update Filter not initialized")(n.Item, key)));
            var newItems = UpdateWithKey(key);
            if (newItems != null)
            {
                LockObject.LockToWrite(() =>
                {
                    sameFilterList.ForEach(n => mCacheList.Remove(n));
                    AddRangeToCache(newItems);
                });
                if (sameFilterList.Count != 0)
                    if (mRemoveCallbackFunction != null)
                        mRemoveCallbackFunction(sameFilterList.ConvertAll(n => n.Item));
            }
        }

        /// <summary>
        /// Returns false without loading when any cached item already matches the criteria.
        /// Otherwise it loads under the write lock, blocking readers, and returns true only when at
        /// least one item was added.
        /// </summary>
        protected bool SearchInNewCritera(TKey criteria)
        {
            return LockObject.LockToWrite<bool>(() =>
            {
                if (mCacheList.Exists(n => mUpdateFilter(n.Item, criteria)))
                    return false;
                var list = UpdateWithKey(criteria);
                if (list == null || list.SafeCount() == 0)
                    return false;
                AddRangeToCache(list);
                return true;
            });
        }
        /// <summary>
        /// Calls are removed from builds without DEBUG. The message is written before the time.
        /// </summary>
        [Conditional("DEBUG")]
        private void DebugWriteLine(string s)
        {
            Debug.WriteLine(string.Format("{1} at {0}", DateTime.Now, s));
        }

        #region IDisposable Members

        /// <summary>
        /// Only stops the refresh loop; the cached items stay readable.
        /// </summary>
        public void Dispose()
        {
            mBreakLoop = true;
        }

        #endregion

        #region public properties

        /// <summary>
        /// Returns a new list of the items, so enumerating it does not hold the lock.
        /// </summary>
        public IEnumerable<T> Cache
        {
            get { return LockObject.LockToRead(() => mCacheList.ConvertAll(n => n.Item)); }
        }
        #endregion
    }
}
