/*
 * Hands out one Cache for each pair of key runtime type and value type, and creates it on the
 * first Get or Insert for that pair. A configuration registered for the pair through the
 * constructor or SetDefaults is used first, and any setting it leaves unset comes from the default
 * configuration. Caches are stored as object under a text key built from the two type names and
 * are cast back to Cache<TValue> when used. The cast is valid because the value type is part of
 * the key. Creation and lookup run under a lock on the manager itself.
 */
using System;
using System.Collections.Generic;

namespace Velletec.Library.Utils2.Cache
{
    public class CacheManager
    {
        protected CacheConfiguration _defaultCacheConfiguration;
        protected Dictionary<string, CacheConfiguration> _cacheConfigurationList = new Dictionary<string, CacheConfiguration>();
        protected Dictionary<string, object> _cacheList = new Dictionary<string, object>();

        #region Utworzenie cache

        public CacheManager(CacheConfiguration defaultCacheConfiguration)
        {
            DefaultCacheConfiguration = defaultCacheConfiguration;
        }

        public CacheManager(CacheConfiguration defaultCacheConfiguration, Dictionary<string, CacheConfiguration> cacheConfigurationList)
        {
            DefaultCacheConfiguration = defaultCacheConfiguration;
            // Stores the caller's dictionary itself, so later SetDefaults calls change that same
            // dictionary.
            _cacheConfigurationList = cacheConfigurationList;
        }

        #endregion

        /// <summary>
        /// Reading the default validates it: the lifetime, the interval and the provider must all
        /// be set.
        /// </summary>
        public CacheConfiguration DefaultCacheConfiguration
        {
            get
            {
                if (!_defaultCacheConfiguration.IsAllDefinied)
                {
                    throw new Exception("Not all required data are set in DefaultCacheConfiguration.");
                }

                return _defaultCacheConfiguration;
            }
            set
            {
                _defaultCacheConfiguration = value;
            }
        }

        /// <summary>
        /// Affects only caches created after this call. An existing cache for the pair keeps its
        /// original settings until it is cleared.
        /// </summary>
        public void SetDefaults(Type keyType, Type valueType, CacheConfiguration configuration)
        {
            string cacheKey = getCacheKey(keyType, valueType);

            if (_cacheConfigurationList.ContainsKey(cacheKey))
            {
                _cacheConfigurationList[cacheKey] = configuration;
            }
            else
            {
                _cacheConfigurationList.Add(cacheKey, configuration);
            }
        }

        public TValue Get<TValue>(object key)
        {
            return Get<TValue>(key, false);
        }

        public virtual TValue Get<TValue>(object key, bool forceRefresh)
        {
            if (key == null)
            {
                throw new Exception("Key can not be null.");
            }
            // The key's runtime type is used, so an int key 5 and a long key 5 with string values
            // go to separate caches. Their keys are "System.Int32 System.String" and "System.Int64
            // System.String".
            string cacheKey = getCacheKey(key.GetType(), typeof(TValue));
            object cache;

            lock (this)
            {
                if (!_cacheList.ContainsKey(cacheKey))
                {
                    addCache<TValue>(cacheKey);
                }
                cache = _cacheList[cacheKey];
            }

            // The cache's own Get, which may call the provider, runs after the manager lock is
            // released.
            return ((Cache<TValue>)cache).Get(key, forceRefresh);
        }

        public virtual TimeSpan? GetLifeTime<TValue>(object key)
        {
            if (key == null)
            {
                throw new Exception("Key can not be null.");
            }
            string cacheKey = getCacheKey(key.GetType(), typeof(TValue));
            object cache;

            lock (this)
            {
                if (!_cacheList.TryGetValue(cacheKey, out cache))
                {
                    // Asking about a pair that has no cache returns null and creates nothing.
                    return null;
                }
            }

            return ((Cache<TValue>)cache).GetLifeTime(key);
        }

        protected static string getCacheKey(Type keyType, Type valueType)
        {
            return keyType.FullName + " " + valueType.FullName;
        }

        protected void addCache<TValue>(string cacheKey)
        {
            // Callers already hold this lock when they call addCache. Monitor locks are reentrant,
            // so the nested lock does not block, and the repeated ContainsKey check stops the pair
            // from being added twice.
            lock (this)
            {
                if (!_cacheList.ContainsKey(cacheKey))
                {
                    CacheConfiguration cacheConfiguration = null;
                    if (_cacheConfigurationList.ContainsKey(cacheKey))
                    {
                        cacheConfiguration = _cacheConfigurationList[cacheKey];
                    }
                    else
                    {
                        cacheConfiguration = DefaultCacheConfiguration;
                    }

                    // Each setting falls back to the default on its own, so a pair's configuration
                    // may set only the lifetime. The default is read, and so validated, only when
                    // a setting is missing. For TouchUsedObject the field is read directly, which
                    // skips that check, and the result is false when neither configuration sets
                    // it.
                    _cacheList.Add(cacheKey, new Cache<TValue>(cacheConfiguration.LifeExpectancy != null ? cacheConfiguration.LifeExpectancy.Value : DefaultCacheConfiguration.LifeExpectancy.Value,
                                                       cacheConfiguration.GarbageCollectorInterval != null ? cacheConfiguration.GarbageCollectorInterval.Value : DefaultCacheConfiguration.GarbageCollectorInterval.Value,
                                                       cacheConfiguration.ValueProvider != null ? cacheConfiguration.ValueProvider : DefaultCacheConfiguration.ValueProvider,
                                                       cacheConfiguration.TouchUsedObject != null ? cacheConfiguration.TouchUsedObject.Value : _defaultCacheConfiguration != null && _defaultCacheConfiguration.TouchUsedObject != null ? _defaultCacheConfiguration.TouchUsedObject.Value : false
                                                  ));
                }
            }
        }

        public virtual void Insert<TValue>(object key, TValue value)
        {
            if (key == null)
            {
                throw new Exception("Key can not be null.");
            }
            string cacheKey = getCacheKey(key.GetType(), typeof(TValue));
            object cache;

            lock (this)
            {
                if (!_cacheList.ContainsKey(cacheKey))
                {
                    addCache<TValue>(cacheKey);
                }
                cache = _cacheList[cacheKey];
            }

            ((Cache<TValue>)cache).Insert(key, value);
        }


        /// <summary>
        /// Drops every cache but keeps the registered configurations, so caches created later use
        /// the same settings.
        /// </summary>
        public virtual void ClearCache()
        {
            lock (this)
            {
                _cacheList.Clear();
            }
        }

        public virtual void ClearCache<TValue>(object key)
        {
            if (key == null)
            {
                throw new Exception("Key can not be null.");
            }
            string cacheKey = getCacheKey(key.GetType(), typeof(TValue));
            object cache;

            lock (this)
            {
                if (!_cacheList.TryGetValue(cacheKey, out cache))
                {
                    return;
                }
            }

            ((Cache<TValue>)cache).ClearFromCache(key);
        }

        /// <summary>
        /// Takes the value type first and the key type second, and removes the whole cache for that
        /// pair rather than one entry.
        /// </summary>
        public virtual void ClearCache(Type dataObjecType, Type keyType)
        {
            string cacheKey = getCacheKey(keyType, dataObjecType);

            lock (this)
            {
                if (!_cacheList.ContainsKey(cacheKey))
                {
                    return;
                }

                _cacheList.Remove(cacheKey);
            }
        }
    }
}
