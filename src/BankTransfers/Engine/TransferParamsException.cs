/*
 * Plain exception type carrying an optional message, with no extra state beyond Exception.
 */
using System;

namespace Velletec.Library.Utils2.BankTransfers.Engine
{
    public class TransferParamsException : Exception
    {
        public TransferParamsException(): base()
        {
        }
        public TransferParamsException(string message):base(message)
        {
        }
    }
}
