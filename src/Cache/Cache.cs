/*
 * Keeps a value for each key for a set lifetime and loads missing or expired values from a value
 * provider. Each entry is wrapped with its creation time, and it counts as expired once that time
 * plus LifeExpectancy is earlier than now. Every Get first lets the sweep drop expired entries,
 * then reads the entry and may extend its life. It asks the provider only when the entry is absent
 * or expired, or when a refresh is forced.
 */
using System;
using System.Collections.Generic;

namespace Velletec.Library.Utils2.Cache
{
    class Cache<TValue>
    {
        /// <summary>
        /// This field is static in a generic class, so there is one lock object per TValue, shared
        /// by every cache of that value type rather than one per instance.
        /// </summary>
        private static volatile object _locker = new object();

        private DateTime _lastRequestTime;
        private TimeSpan _lifeExpectancy;
        private TimeSpan _garbageCollectorInterval;
        private bool _touchUsedObject;
        private IValueProvider _valueProvider;

        private DateTime _garbageCollectorLastCall = DateTime.Now;
        private Dictionary<object, CachedObject<TValue>> _dictionaryCache = new Dictionary<object, CachedObject<TValue>>();

        public DateTime LastRequestTime { get => _lastRequestTime; set => _lastRequestTime = value; }
        public TimeSpan LifeExpectancy { get => _lifeExpectancy; set => _lifeExpectancy = value; }
        public TimeSpan GarbageCollectorInterval { get => _garbageCollectorInterval; set => _garbageCollectorInterval = value; }
        public bool TouchUsedObject { get => _touchUsedObject; set => _touchUsedObject = value; }

        public Cache(TimeSpan lifeExpectancy, TimeSpan garbageCollectorInterval, IValueProvider valueProvider, bool touchUsedObject)
        {
            LifeExpectancy = lifeExpectancy;
            GarbageCollectorInterval = garbageCollectorInterval;
            ValueProvider = valueProvider;
            TouchUsedObject = touchUsedObject;
        }

        public IValueProvider ValueProvider
        {
            get
            {
                if (_valueProvider == null)
                {
                    throw new Exception("ValueProvider must be set before first use.");
                }
                return _valueProvider;
            }
            set
            {
                _valueProvider = value;
            }
        }

        /// <summary>
        /// Example with LifeExpectancy of 10 minutes: an entry created at 12:00 and read at 12:05
        /// is returned as it is. With TouchUsedObject its creation time becomes 12:05, so it now
        /// lasts until 12:15. Without touching, a read at 12:11 reloads it from the provider.
        /// </summary>
        public virtual TValue Get(object key, bool forceRefresh)
        {
            CallGarbageCollector(false);
            LastRequestTime = DateTime.Now;

            CachedObject<TValue> cachedObject = null;

            try
            {
                lock (_locker)
                {
                    // For a missing key the indexer throws KeyNotFoundException. The empty catch
                    // absorbs it, so cachedObject stays null and control goes to the provider call
                    // below.
                    cachedObject = _dictionaryCache[key];
                }

                if (TouchUsedObject && cachedObject.CreateDate + LifeExpectancy >= LastRequestTime)
                {
                    cachedObject.CreateDate = LastRequestTime;
                }
            }
            catch (Exception)
            {
            }

            //proba drugi raz, z ewentualnym zrealizowaniem zapytania do providera
            if (forceRefresh || cachedObject == null || cachedObject.CreateDate + LifeExpectancy < DateTime.Now)
            {
                // The provider is called outside the lock, so two threads that miss the same key
                // can both load it; the later assignment is the one kept.
                cachedObject = new CachedObject<TValue>(ValueProvider.Get<TValue>(key));
                try
                {
                    lock (_locker)
                    {
                        _dictionaryCache[key] = cachedObject;
                    }
                }
                catch (KeyNotFoundException)
                {
                    try
                    {
                        lock (_locker)
                        {
                            _dictionaryCache.Add(key, cachedObject);
                        }
                    }
                    catch (ArgumentException) { } //inny wątek dodał ten obiekt
                }
            }

            return cachedObject.Value;
        }

        /// <summary>
        /// Returns the time left for an entry, or null if the key is not cached. Without touching,
        /// the result is CreateDate + LifeExpectancy - now. An entry created at 12:00 with 10
        /// minutes and asked about at 12:04 gives 6 minutes. The result can be negative for an
        /// expired entry that the sweep has not yet removed.
        /// </summary>
        public virtual TimeSpan? GetLifeTime(object key)
        {
            CachedObject<TValue> cachedObject = null;
            try
            {
                lock (_locker)
                {
                    cachedObject = _dictionaryCache[key];
                }

                // With touching on, asking for the lifetime renews the entry itself, so the full
                // LifeExpectancy is returned.
                if (TouchUsedObject)
                {
                    cachedObject.CreateDate = DateTime.Now;
                    return LifeExpectancy;
                }

                return cachedObject.CreateDate + LifeExpectancy - DateTime.Now;
            }
            catch (Exception)
            {
            }

            return null;
        }

        /// <summary>
        /// Sweeps only when forced or when GarbageCollectorInterval has passed since the last
        /// sweep; otherwise it returns at once.
        /// </summary>
        public void CallGarbageCollector(bool force)
        {
            lock (_locker)
            {
                if (force || _garbageCollectorLastCall + GarbageCollectorInterval < DateTime.Now)
                {
                    // Keys are collected first and removed afterwards, because changing a
                    // Dictionary while a foreach enumerates it throws.
                    List<object> keysToRemove = new List<object>();
                    foreach (KeyValuePair<object, CachedObject<TValue>> element in _dictionaryCache)
                    {
                        if (element.Value.CreateDate + LifeExpectancy < DateTime.Now)
                        {
                            keysToRemove.Add(element.Key);
                        }
                    }

                    foreach (object key in keysToRemove)
                    {
                        _dictionaryCache.Remove(key);
                    }

                    _garbageCollectorLastCall = DateTime.Now;
                }
            }
        }

        /// <summary>
        /// Stores the value with a fresh creation time and replaces any existing entry without
        /// asking the provider.
        /// </summary>
        public void Insert(object key, TValue value)
        {
            var cachedObject = new CachedObject<TValue>(value);
            try
            {
                lock (_locker)
                {
                    _dictionaryCache[key] = cachedObject;
                }
            }
            catch (KeyNotFoundException)
            {
                try
                {
                    lock (_locker)
                    {
                        _dictionaryCache.Add(key, cachedObject);
                    }
                }
                catch (ArgumentException) { } //inny wątek dodał ten obiekt
            }
        }

        public void ClearFromCache(object key)
        {
            try
            {
                lock (_locker)
                {
                    _dictionaryCache.Remove(key);
                }
            }
            catch
            {
            }
        }
    }
}
