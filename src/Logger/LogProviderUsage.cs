namespace Velletec.Library.Utils2.Logger
{
    /// <summary>
    /// Klasa reprezentujaca uzycie providera logu dla danego typu zdarzenia
    /// </summary>
    public class LogProviderUsage
    {
        /// <summary>
        /// Private field _logProvider
        /// </summary>
        private ILogProvider _logProvider;

        /// <summary>
        /// Private field _useAlways
        /// </summary> 
        private bool _useAlways;

        /// <summary>
        /// Property zapisujaca oraz zwracajaca private field LogProvider
        /// </summary>
        public ILogProvider LogProvider
        {
            get { return _logProvider; }
            set { _logProvider = value; }
        }

        /// <summary>
        /// Property zapisujaca oraz zwracajaca private field UseAlways
        /// </summary>
        public bool UseAlways
        {
            get { return _useAlways; }
            set { _useAlways = value; }
        }

        /// <summary>
        /// Konstruktor klasy LogProviderUsage
        /// </summary>
        /// <param name="logProvider">Provider typowo dostarczany przez tą samą Assembly</param>
        /// <param name="useAlways">Use always can be true only for one mail LogProvider and one text file LogProvider.
        /// For other providers it should be equal false.UseAlways will cause to call this log provider even if other providers
        /// already logged the same event.</param> 
        public LogProviderUsage(ILogProvider logProvider, bool useAlways)
        {
            LogProvider = logProvider;
            UseAlways = useAlways;
        }
    }
}
