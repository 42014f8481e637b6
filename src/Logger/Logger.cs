using System;
using System.Collections.Generic;
using System.Reflection;

namespace Velletec.Library.Utils2.Logger
{
    /// <summary>
    /// Statyczna klasa reprezentująca odpowiedzialna za logowanie zdarzeń aplikacji
    /// </summary>
    public static class Logger
    {
        /// <summary>
        /// Private field _loggerConfiguration
        /// </summary>
        private static LoggerConfiguration _loggerConfiguration = null;

        /// <summary>
        /// Private field _providerAssemblyList
        /// </summary>
        private static List<Assembly> _providerAssemblyList;

        /// <summary>
        /// Property zapisujaca oraz zwracajaca wartość private field LoggerConfiguration
        /// </summary>
        public static LoggerConfiguration LoggerConfiguration
        {
            get
            {
                if (_loggerConfiguration == null)
                {
                    throw new Exception("Logger not configured. Please set LoggerConfiguration property before first usage.");
                }

                return _loggerConfiguration;
            }
            set
            {
                _loggerConfiguration = value;
            }
        }

        /// <summary>
        /// Property zapisujaca oraz zwracajaca wartość private field ProviderAssemblyList.
        /// Dzięki temu property będzie zwracać wartość nawet po zastosowaniu "setera"
        /// na niezainicjalizowaną jeszcze listę.
        /// </summary>
        public static List<Assembly> ProviderAssemblyList
        {
            get
            {
                if (_providerAssemblyList == null)
                {
                    _providerAssemblyList = new List<Assembly>();
                }
                return _providerAssemblyList;
            }
            set
            {
                _providerAssemblyList = value;
            }
        }

        /// <summary>
        /// Metoda wywoływana przez Event.Log - zajmuje się zapisem zdarzeń i rozesłaniem ich na wszystkie interesujące wyjścia,
        /// czyli ich obsługa
        /// </summary>
        /// <param name="log">Instancja klasy Event.</param> 
        internal static void LogEvent(Event log)
        {
            string eventTypeName = log.EventType.ToString();

            bool isLogged = false;

            foreach (LogProviderUsage lpu in LoggerConfiguration.LogEvents[eventTypeName])
            {
                if ((!isLogged) || (lpu.UseAlways))
                {
                    try
                    {
                        isLogged |= lpu.LogProvider.LogEvent(log);
                    }
                    catch { }
                }
            }

            if (!isLogged)
            {
                throw new Exception("Unable to log event : " + log.ToString());
            }
        }
    }
}
