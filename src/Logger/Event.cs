using System;

namespace Velletec.Library.Utils2.Logger
{
    /// <summary>
    /// Klasa reprezentuje pojedyczny wpis do logu
    /// </summary>
    public class Event
    {
        /// <summary>
        /// Private field _eventType
        /// </summary>
        private Enum _eventType;

        /// <summary>
        /// Private field _sender
        /// </summary>
        private object _sender;

        /// <summary>
        /// private field eventObject
        /// </summary>
        private object eventObject;

        /// <summary>
        /// Konstruktor klasy Event
        /// </summary> 
        /// <param name="eventType">Typ eventu np error, message, alert etc...</param>
        /// <param name="sender">Nadawca etc...</param>
        /// <param name="eventObject">Faktyczna wiadomosc, błąd.</param> 
        protected Event(Enum eventType, object sender, object eventObject)
        {
            EventType = eventType;
            Sender = sender;
            EventObject = eventObject;
        }

        /// <summary>
        /// Fabryka produkująca instancje Event(y) na podstawie przekazanych parametrów
        /// </summary>
        /// <param name="eventType">Typ eventu np error, message, alert etc...</param>
        /// <param name="sender">Nadawca etc...</param>
        /// <param name="eventObject">Faktyczna wiadomosc, błąd.</param>
        /// <returns>Instancja obiektu Event</returns>
        public static Event Create(Enum eventType, object sender, object eventObject)
        {
            return new Event(eventType, sender, eventObject);
        }

        /// <summary>
        /// Metoda statyczna do całego procesu logowania
        /// </summary>
        /// <param name="eventType">Typ eventu np error, message, alert etc...</param>
        /// <param name="sender">Nadawca etc...</param>
        /// <param name="eventObject">Faktyczna wiadomosc, błąd.</param> 
        public static void Log(Enum eventType, object sender, object eventObject)
        {
            Create(eventType, sender, eventObject).Log();
        }

        /// <summary>
        /// Property zapisujaca oraz zwracajaca wartość private field EventType
        /// </summary>
        public Enum EventType
        {
            get { return _eventType; }
            set { _eventType = value; }
        }

        /// <summary>
        /// Property zapisujaca oraz zwracajaca wartość private field Sender
        /// </summary>
        public object Sender
        {
            get { return _sender; }
            set { _sender = value; }
        }

        /// <summary>
        /// Property zapisujaca oraz zwracajaca wartość private field eventObject
        /// </summary>
        public object EventObject
        {
            get { return eventObject; }
            set { eventObject = value; }
        }

        /// <summary>
        /// Przekazuje wpis do loggera
        /// </summary> 
        public void Log()
        {
            Logger.LogEvent(this);
        }

        /// <summary>
        /// Zwraca instancje obiektu Event w formie stringu.
        /// Format: 
        /// Sender: [parametr]
        /// LogType: [parametr]
        /// EventObject:  [parametr]
        /// </summary>
        public override string ToString()
        {
            return "Sender: " + ((Sender == null) ? "" : Sender.ToString()) + 
                Environment.NewLine + " LogType: " + ((EventType == null) ? "" : EventType.ToString()) + 
                Environment.NewLine + " EventObject: " + ((EventObject == null) ? "" : EventObject.ToString());
        }
    }
}
