/*
 * An exception for PESEL validation errors. Its Message returns the text passed to the
 * constructor, since the base Exception is built without a message.
 */
using System;

namespace Velletec.Library.Utils2
{
    /// <summary>
    /// Ogólny błąd walidacji numerów PESEL
    /// </summary>
    public class InvalidPesel : Exception
    {
        private string _message;

        /// <summary>
        /// Informacja o błędzie
        /// </summary>
        public override string Message
        {
            get
            {
                return _message;
            }
        }

        /// <summary>
        /// Stwórz nową informację o błędzie
        /// </summary>
        /// <param name="wiadomosc">Treść wiadomości</param>
        public InvalidPesel(string wiadomosc)
        {
            _message = wiadomosc;
        }
    }
}
