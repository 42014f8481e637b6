namespace Velletec.Library.Utils2.Logger
{
    /// <summary>
    /// Klasa generujaca dummy wyjscia logu
    /// </summary>
    public class NullLogProvider : ILogProvider
    {
        /// <summary>
        /// Metoda ta nic nie robi tylko zwraca true.
        /// </summary>
        /// <param name="log">Przekazana instancja klasy Event</param>
        /// <returns>true</returns> 
        public bool LogEvent(Event log)
        {
            return true;
        }

        /// <summary>
        /// Metoda ta nie dokonuje żadnej konfiguracji.
        /// </summary>
        /// <param name="configuration">Nie ma znaczenia.</param>
        public void Initialize(System.Xml.XmlNode configuration)
        {
        }
    }
}
