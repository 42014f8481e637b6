/*
 * Pairs a cached value with its creation time, which Cache reads and resets to judge expiry.
 */
using System;

namespace Velletec.Library.Utils2.Cache
{
    class CachedObject<TValue>
    {
        public TValue Value;
        public DateTime CreateDate;

        public CachedObject(TValue value)
        {
            Value = value;
            CreateDate = DateTime.Now;
        }
    }
}
