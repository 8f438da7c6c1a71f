/*
 * Tests the generic DataCache and CommonLockCache through small subclasses. GuestCache starts from
 * two fixed items and answers refreshes by key from its Source dictionary. It can be set to fail a
 * given number of times, and it records what the ItemsAdded and ItemsRemoved events report. Its
 * public methods only forward to the protected cache operations. The tests cover the initial load,
 * adding, lookup, removal, refresh by key, search for new keys, timed expiry, and lock IDs shared
 * across instances.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using CommonLibrary.Containers;
using LanraLix.CommonLibrary.Algorithms;
using NGX.ADA.DataAccessHelper;
using NGX.Framework.Client.Security;
using Xunit;

namespace LanraLix.Tests
{
    public class DataCacheTests
    {
        /// <summary>
        /// Items are "key:version"; the source answers a refresh by key.
        /// </summary>
        private class GuestCache : DataCache<string, string>
        {
            public readonly Dictionary<string, string[]> Source = new Dictionary<string, string[]>();
            public readonly List<string> Added = new List<string>();
            public readonly List<string> Removed = new List<string>();
            public int Failures;

            /// <summary>
            /// With byKey set, the base gets a key function (the text before the colon, so "a:2"
            /// gives "a") and a test for whether an item belongs to a key. Without byKey both are
            /// null, and a refresh by key throws. lifeTimeInMinutes is 0 in most tests and 1 where
            /// the test waits for expiry.
            /// </summary>
            public GuestCache(bool byKey, int lifeTimeInMinutes)
                : base(byKey ? item => item.Split(':')[0] : (Converter<string, string>)null,
                      byKey ? (item, key) => item.StartsWith(key + ":") : (System.Func<string, string, bool>)null,
                      lifeTimeInMinutes)
            {
                ItemsAdded += items => Added.AddRange(items);
                ItemsRemoved += items => Removed.AddRange(items);
            }

            protected override IEnumerable<string> CreateInitialData()
            {
                return new[] { "a:1", "b:1" };
            }

            protected override IEnumerable<string> UpdateWithKey(string key)
            {
                string[] items;
                // The count is compared before it drops, so Failures = 1 throws once and every
                // later call goes on to the lookup.
                if (Failures-- > 0)
                    throw new TimeoutException("source down");
                // An unknown key answers null, which leaves that key's items in place, while an
                // empty array removes them.
                return Source.TryGetValue(key, out items) ? items : null;
            }

            public void Put(string item) { Add(item); }
            public void PutAll(params string[] items) { AddRange(() => items); }
            public string Find(string key) { return Get(n => n.StartsWith(key + ":")); }
            public bool Has(string key) { return Contains(n => n.StartsWith(key + ":")); }
            public List<string> All(string key) { return GetList(n => n.StartsWith(key + ":")); }
            public void Drop(params string[] items) { RemoveItems(() => items); }
            public void Refresh(string key) { RefreshWithKey(key); }
            public bool Search(string key) { return SearchInNewCritera(key); }
        }

        private class BrokenCache : DataCache<string, string>
        {
            protected override IEnumerable<string> CreateInitialData()
            {
                throw new InvalidOperationException("source down");
            }
        }

        [Fact]
        public void CacheLoadsAddsGetsAndRemoves()
        {
            // The initial load runs in the base constructor, so its exception comes out of the
            // constructor as thrown.
            Assert.Equal("source down", Assert.Throws<InvalidOperationException>(() => new BrokenCache()).Message);
            using (GuestCache cache = new GuestCache(false, 0))
            {
                Assert.Equal(new[] { "a:1", "b:1" }, cache.Cache);
                cache.Put("c:1");
                cache.PutAll("d:1", "d:2");
                Assert.Equal("c:1", cache.Find("c"));
                Assert.Null(cache.Find("x"));
                Assert.True(cache.Has("d"));
                Assert.Equal(new[] { "d:1", "d:2" }, cache.All("d"));
                // x:1 was never cached, yet ItemsRemoved still reports it. Added lacks a:1 and b:1
                // because they are loaded in the base constructor, before the handlers are
                // attached.
                cache.Drop("a:1", "x:1");
                Assert.Equal(new[] { "b:1", "c:1", "d:1", "d:2" }, cache.Cache);
                Assert.Equal(new[] { "c:1", "d:1", "d:2" }, cache.Added);
                Assert.Equal(new[] { "a:1", "x:1" }, cache.Removed);
            }
        }

        [Fact]
        public void RefreshByKeyReplacesTheKeysItems()
        {
            using (GuestCache cache = new GuestCache(true, 0))
            {
                cache.Source["a"] = new[] { "a:2", "a:3" };
                cache.Refresh("a");
                // The key's old item is removed and its new items are appended after b:1.
                Assert.Equal(new[] { "b:1", "a:2", "a:3" }, cache.Cache);
                Assert.Equal(new[] { "a:1" }, cache.Removed);

                // No answer leaves the items; an empty answer removes them.
                cache.Refresh("b");
                Assert.Contains("b:1", cache.Cache);
                cache.Source["b"] = new string[0];
                cache.Refresh("b");
                Assert.DoesNotContain("b:1", cache.Cache);

                cache.Source["c"] = new[] { "c:1" };
                // Search loads a key that the cache lacks and the source has: c is new the first
                // time and present the second time, and z has no items in the source.
                Assert.True(cache.Search("c"));
                Assert.False(cache.Search("c"));
                Assert.False(cache.Search("z"));
                Assert.Equal(new[] { "a:2", "a:3", "c:1" }, cache.Cache);
            }
            using (GuestCache plain = new GuestCache(false, 0))
                Assert.Equal("Update Filter not initialized", Assert.Throws<InvalidOperationException>(() => plain.Refresh("a")).Message);
        }

        [Fact]
        public void ExpiredItemsAreDroppedOrRefreshedByKey()
        {
            using (GuestCache dropping = new GuestCache(false, 1))
            using (GuestCache refreshing = new GuestCache(true, 1))
            {
                // "a" has no update: its item stays, and the refresh goes on to "b". The first
                // update fails, and the next pass tries again.
                refreshing.Source["b"] = new[] { "b:2" };
                refreshing.Failures = 1;
                // Items live one minute; the cache looks for expired items every 30 seconds.
                Stopwatch watch = Stopwatch.StartNew();
                // The wait ends once the plain cache is empty and the keyed cache has removed
                // something, or after 150 seconds. That limit leaves room for the one-minute life,
                // several 30-second passes and the retried update.
                while ((dropping.Cache.Any() || refreshing.Removed.Count < 1) && watch.Elapsed < TimeSpan.FromSeconds(150))
                    Thread.Sleep(500);
                // Nothing may expire before the minute is up.
                Assert.True(watch.Elapsed > TimeSpan.FromSeconds(55));
                Assert.Empty(dropping.Cache);
                // The test does not rely on the order of removal, so the items are sorted before
                // comparing.
                Assert.Equal(new[] { "a:1", "b:1" }, dropping.Removed.OrderBy(n => n));
                Assert.Equal(new[] { "a:1", "b:2" }, refreshing.Cache.OrderBy(n => n));
            }
        }

        private class Locks : CommonLockCache<bool, string, bool>
        {
            /// <summary>
            /// Only GenerateLockID is under test, so the overrides do nothing.
            /// </summary>
            public Locks() : base(0) { }
            public long Next() { return GenerateLockID(); }
            public override bool CreateLocks(DataConnection conn, SecurityContext securityContext, IEnumerable<string> locks, bool canOverrideLock) { return false; }
            public override string GetLock(long lockID) { return null; }
            public override void RemoveLocks(IEnumerable<long> lockIDs) { }
        }

        [Fact]
        public void LockIDsCountUpAcrossCachesOfOneType()
        {
            Locks first = new Locks(), second = new Locks();
            long id = first.Next();
            // The second cache continues the first one's numbers, so both instances share one
            // counter rather than each cache keeping its own.
            Assert.Equal(id + 1, second.Next());
            Assert.Equal(id + 2, first.Next());
        }
    }
}
