/*
 * Holds an enum type, a key object and optional additional data for the file disc cache. All three
 * values are set through the constructors and can be reassigned through the properties.
 */
using System;


namespace Velletec.Library.Utils2.FileDiscCache
{
    public class FDCDataKey
    {
        private Enum _type;
        private Object _key;
        private object _additionalData;//dowolne dodatkowe informacje o kluczu

        /// <summary>
        /// This overload leaves AdditionalData null.
        /// </summary>
        public FDCDataKey(Enum type, Object key)
        {
            Type = type;
            Key = key;
        }

        public FDCDataKey(Enum type, Object key, object additionalData)
        {
            Type = type;
            Key = key;
            AdditionalData = additionalData;
        }

        /*                 Properties                 */
        public Enum Type { get { return _type; } set { _type = value; } }
        public Object Key { get { return _key; } set { _key = value; } }
        public object AdditionalData { get { return _additionalData; } set { _additionalData = value; } }


    }
}
