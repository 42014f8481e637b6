/*
 * Exception the transfer classes throw when a field value or built record fails validation.
 */
using System;

namespace Velletec.Library.Utils2.BankTransfers.Engine
{
    public class TransferDataException : Exception
    {
        public TransferDataException(): base()
        {
        }
        public TransferDataException(string message):base(message)
        {
        }
    }
}
