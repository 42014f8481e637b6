using System.Collections.Generic;

namespace Velletec.Library.Utils2.Logger
{
    public class LoggerConfiguration
    {
        /// <summary>
        /// Private field _providers
        /// </summary>
        private Dictionary<string, ILogProvider> _providers;

        /// <summary>
        /// Private field _logEvents
        /// </summary>
        private Dictionary<string, List<LogProviderUsage>> _logEvents;

        /// <summary>
        /// Property zapisujaca oraz zwracajaca wartość private field Providers.
        /// Dzięki temu property będzie zwracać wartość nawet po zastosowaniu "setera"
        /// na niezainicjalizowaną jeszcze Dictionary.
        /// </summary>
        public Dictionary<string, ILogProvider> Providers
        {
            get
            {
                if (_providers == null)
                {
                    _providers = new Dictionary<string, ILogProvider>();
                }
                return _providers;
            }
            set
            {
                _providers = value;
            }
        }
        /// <summary>
        /// Property zapisujaca oraz zwracajaca wartość private field LogEvents.
        /// Dzięki temu property będzie zwracać wartość nawet po zastosowaniu "setera"
        /// na niezainicjalizowaną jeszcze Dictionary.
        /// </summary>
        public Dictionary<string, List<LogProviderUsage>> LogEvents
        {
            get
            {
                if (_logEvents == null)
                {
                    _logEvents = new Dictionary<string, List<LogProviderUsage>>();
                }
                return _logEvents;
            }
            set
            {
                _logEvents = value;
            }
        }
    }
}
