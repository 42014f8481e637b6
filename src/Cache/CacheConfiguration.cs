/*
 * Carries the settings for one cache: lifetime, sweep interval, value provider and whether reads
 * extend an entry's life. Any of these may be left unset. Instances can only come from Create,
 * since the constructor is private.
 */
using System;


namespace Velletec.Library.Utils2.Cache
{
    public class CacheConfiguration
    {
        private TimeSpan? _lifeExpectancy;
        private TimeSpan? _garbageCollectorInterval;
        private IValueProvider _valueProvider;
        private bool? _touchUsedObject;

        public static CacheConfiguration Create(TimeSpan? lifeExpectancy, TimeSpan? garbageCollectorInterval, IValueProvider valueProvider, bool? touchUsedObject)
        {
            return new CacheConfiguration(lifeExpectancy, garbageCollectorInterval, valueProvider, touchUsedObject);
        }

        private CacheConfiguration(TimeSpan? lifeExpectancy, TimeSpan? garbageCollectorInterval, IValueProvider valueProvider, bool? touchUsedObject)
        {
            LifeExpectancy = lifeExpectancy;
            GarbageCollectorInterval = garbageCollectorInterval;
            ValueProvider = valueProvider;
            TouchUsedObject = touchUsedObject;
        }

        public TimeSpan? LifeExpectancy { get => _lifeExpectancy; set => _lifeExpectancy = value; }
        public TimeSpan? GarbageCollectorInterval { get => _garbageCollectorInterval; set => _garbageCollectorInterval = value; }
        public IValueProvider ValueProvider { get => _valueProvider; set => _valueProvider = value; }
        public bool? TouchUsedObject { get => _touchUsedObject; set => _touchUsedObject = value; }

        /// <summary>
        /// TouchUsedObject is not required here. When it is unset, the manager falls back to the
        /// default configuration's value, or to false.
        /// </summary>
        public bool IsAllDefinied { get => LifeExpectancy != null && GarbageCollectorInterval != null && ValueProvider != null; }
    }
}
