/*
 * Exercises the cache manager with a provider that counts its calls and returns the key's text
 * tagged with the call number. Each assertion therefore shows whether a value came from the cache
 * or from a fresh provider call. Cases cover a hit, a forced refresh, expiry, renewal on use,
 * direct insertion, the three kinds of clearing and per-type defaults.
 */
using System;
using System.Threading;
using Velletec.Library.Utils2.Cache;
using Xunit;

namespace Velletec.Library.Utils2.Tests
{
    public class CacheTests
    {
        class CountingProvider : IValueProvider
        {
            readonly string _name;
            public int Calls;

            public CountingProvider(string name)
            {
                _name = name;
            }

            public TValue Get<TValue>(object key)
            {
                Calls++;
                // For name A, the first call with key 5 yields "A5#1"; the counter is shared
                // across all keys, so a later call for key 6 gets #2.
                return (TValue)(object)(_name + key + "#" + Calls);
            }
        }

        readonly CountingProvider _provider = new CountingProvider("A");

        CacheManager Manager(int lifeMilliseconds, bool touch)
        {
            // The first span is the entry's life, and the boolean makes each read renew a live
            // entry.
            return new CacheManager(CacheConfiguration.Create(TimeSpan.FromMilliseconds(lifeMilliseconds), TimeSpan.FromHours(1), _provider, touch));
        }

        [Fact]
        public void Get_AsksTheProviderOnceThenServesFromTheCache()
        {
            var cache = Manager(60000, false);

            Assert.Equal("A5#1", cache.Get<string>(5));
            Assert.Equal("A5#1", cache.Get<string>(5));
            Assert.Equal("A6#2", cache.Get<string>(6));
            // The second argument skips the cached value and asks the provider again, which makes
            // the third call.
            Assert.Equal("A6#3", cache.Get<string>(6, true));
            Assert.Equal(3, _provider.Calls);
        }

        [Fact]
        public void Get_AsksAgainAfterLifeExpectancy()
        {
            var cache = Manager(300, false);

            Assert.Equal("A5#1", cache.Get<string>(5));
            Thread.Sleep(500);
            Assert.Equal("A5#2", cache.Get<string>(5));
        }

        [Fact]
        public void TouchUsedObject_RenewsOnlyALiveEntry()
        {
            var cache = Manager(1000, true);

            Assert.Equal("A5#1", cache.Get<string>(5));
            Thread.Sleep(600);
            // With renewal on, each read within the 1000 ms life restarts it, so 1200 ms in total
            // still hits the cache; 1500 ms without a read lets the entry expire.
            Assert.Equal("A5#1", cache.Get<string>(5));
            Thread.Sleep(600);
            Assert.Equal("A5#1", cache.Get<string>(5));
            Thread.Sleep(1500);
            Assert.Equal("A5#2", cache.Get<string>(5));
        }

        [Fact]
        public void Insert_IsServedWithoutTheProvider()
        {
            var cache = Manager(60000, false);

            cache.Insert<string>(5, "wstawiony");

            Assert.Equal("wstawiony", cache.Get<string>(5));
            // An inserted value never reaches the provider, so the counter stays at zero.
            Assert.Equal(0, _provider.Calls);
        }

        [Fact]
        public void ClearCache_RemovesAllOneKeyOrOneTypePair()
        {
            var cache = Manager(60000, false);
            cache.Get<string>(5);
            cache.Get<string>(6);
            cache.Get<string>(7L);

            // Before clearing, keys 5, 6 and 7L took calls 1 to 3. Clearing key 5 drops only that
            // entry, so its reread is call 4; clearing the string-value, int-key pair drops 6 but
            // keeps the long key 7L; the full clear drops 7L too.
            cache.ClearCache<string>(5);
            Assert.Equal("A5#4", cache.Get<string>(5));
            Assert.Equal("A6#2", cache.Get<string>(6));

            cache.ClearCache(typeof(string), typeof(int));
            Assert.Equal("A6#5", cache.Get<string>(6));
            Assert.Equal("A7#3", cache.Get<string>(7L));

            cache.ClearCache();
            Assert.Equal("A7#6", cache.Get<string>(7L));
        }

        [Fact]
        public void SetDefaults_AppliesToOneKeyAndValueTypePair()
        {
            var cache = Manager(60000, false);
            var other = new CountingProvider("B");

            // Defaults for long keys with string values switch those entries to provider B, while
            // the int key 5 stays with A. Each provider counts on its own, so both answers end in
            // #1.
            cache.SetDefaults(typeof(long), typeof(string), CacheConfiguration.Create(null, null, other, null));

            Assert.Equal("B5#1", cache.Get<string>(5L));
            Assert.Equal("A5#1", cache.Get<string>(5));
        }
    }
}
