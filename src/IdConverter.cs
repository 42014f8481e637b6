/*
 * Puts a non-negative int into the first Guid field with all else zero, so 5 becomes
 * 00000005-0000-0000-0000-000000000000; negative keys give Guid.Empty.
 */
using System;

namespace Velletec.Library.Utils2
{
    public static class IdConverter
    {
        public static Guid IntToGuid(int key)
        {
            if (key < 0)
                return Guid.Empty;

            return new Guid(key, 0, 0, new byte[8]);
        }
    }
}
