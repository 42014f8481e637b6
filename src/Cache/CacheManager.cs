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
            _cacheConfigurationList = cacheConfigurationList;
        }

        #endregion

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
            string cacheKey = getCacheKey(key.GetType(), typeof(TValue));

            if (!_cacheList.ContainsKey(cacheKey))
            {
                addCache<TValue>(cacheKey);
            }

            return ((Cache<TValue>)_cacheList[cacheKey]).Get(key, forceRefresh);
        }

        public virtual TimeSpan? GetLifeTime<TValue>(object key)
        {
            if (key == null)
            {
                throw new Exception("Key can not be null.");
            }
            string cacheKey = getCacheKey(key.GetType(), typeof(TValue));

            if (_cacheList.ContainsKey(cacheKey))
            {
                return ((Cache<TValue>)_cacheList[cacheKey]).GetLifeTime(key);
            }

            return null;
        }

        protected static string getCacheKey(Type keyType, Type valueType)
        {
            return keyType.FullName + " " + valueType.FullName;
        }

        protected void addCache<TValue>(string cacheKey)
        {
            lock (this)
            {
                if (!_cacheList.ContainsKey(cacheKey))
                {
                    CacheConfiguration tempCacheConfiguration = null;
                    if (_cacheConfigurationList.ContainsKey(cacheKey))
                    {
                        tempCacheConfiguration = _cacheConfigurationList[cacheKey];
                    }
                    else
                    {
                        tempCacheConfiguration = DefaultCacheConfiguration;
                    }

                    _cacheList.Add(cacheKey, new Cache<TValue>(tempCacheConfiguration.LifeExpectancy != null ? tempCacheConfiguration.LifeExpectancy.Value : DefaultCacheConfiguration.LifeExpectancy.Value,
                                                       tempCacheConfiguration.GarbageCollectorInterval != null ? tempCacheConfiguration.GarbageCollectorInterval.Value : DefaultCacheConfiguration.GarbageCollectorInterval.Value,
                                                       tempCacheConfiguration.ValueProvider != null ? tempCacheConfiguration.ValueProvider : DefaultCacheConfiguration.ValueProvider,
                                                       tempCacheConfiguration.TouchUsedObject != null ? tempCacheConfiguration.TouchUsedObject.Value : DefaultCacheConfiguration.TouchUsedObject != null ? DefaultCacheConfiguration.TouchUsedObject.Value : false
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

            if (!_cacheList.ContainsKey(cacheKey))
            {
                addCache<TValue>(cacheKey);
            }

            ((Cache<TValue>)_cacheList[cacheKey]).Insert(key, value);
        }


        public virtual void ClearCache()
        {
            _cacheList.Clear();
        }

        public virtual void ClearCache<TValue>(object key)
        {
            if (key == null)
            {
                throw new Exception("Key can not be null.");
            }
            string cacheKey = getCacheKey(key.GetType(), typeof(TValue));

            if (!_cacheList.ContainsKey(cacheKey))
            {
                return;
            }

            ((Cache<TValue>)_cacheList[cacheKey]).ClearFromCache(key);
        }

        public virtual void ClearCache(Type dataObjecType, Type keyType)
        {
            string cacheKey = getCacheKey(keyType, dataObjecType);

            if (!_cacheList.ContainsKey(cacheKey))
            {
                return;
            }

            _cacheList.Remove(cacheKey);
        }
    }
}
