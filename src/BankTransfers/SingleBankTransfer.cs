/*
 * Holds one outgoing transfer: the payee's account, bank branch and details, plus a description,
 * an amount and an optional transfer date. Every value is set by a constructor and only read
 * afterwards. As on the payer side, one constructor uses the engine to work out the payee's branch
 * number from the account number. The other accepts a branch number supplied by the caller.
 */
using System;
using Velletec.Library.Utils2.BankTransfers.Engine;

namespace Velletec.Library.Utils2.BankTransfers
{
    public class SingleBankTransfer
    {
        private string _payeeAccountNumber;
        private string _payeeBankBranchNumber;
        private string _payeeBankBranchName;
        /// <summary>
        /// Free text for the payee, stored as given. Unlike the payer, there are no separate
        /// address fields.
        /// </summary>
        private string _payeeData;
        private string _description;
        private Decimal _amount;
        private DateTime? _transferDate;

        public SingleBankTransfer(string payeeAccountNumber, string payeeBankBranchName, string payeeData, string description, Decimal amount, DateTime? transferDate)
        {
            _payeeAccountNumber = payeeAccountNumber;
            // The engine derives this from the payee account number and it is stored as text, so
            // the supplied account number must be one the engine can read.
            _payeeBankBranchNumber = BankTransferGeneratorEngine.PodajNROddzialuZIBAN(payeeAccountNumber).ToString(); 
            _payeeBankBranchName = payeeBankBranchName;
            _payeeData = payeeData;
            _description = description;
            _amount = amount;
            _transferDate = transferDate;
        }

        public SingleBankTransfer(string payeeAccountNumber, string payeeBankBranchNumber, string payeeBankBranchName, string payeeData, string description, Decimal amount, DateTime? transferDate)
        {
            _payeeAccountNumber = payeeAccountNumber;
            // Taken as given and not checked against the account number.
            _payeeBankBranchNumber = payeeBankBranchNumber;
            _payeeBankBranchName = payeeBankBranchName;
            _payeeData = payeeData;
            _description = description;
            _amount = amount;
            _transferDate = transferDate;
        }

        public String PayeeAccountNumber
        {
            get
            {
                return _payeeAccountNumber;
            }
        }

        public String PayeeBankBranchNumber
        {
            get
            {
                return _payeeBankBranchNumber;
            }
        }

        public String PayeeBankBranchName
        {
            get
            {
                return _payeeBankBranchName;
            }
        }

        public String PayeeData
        {
            get
            {
                return _payeeData;
            }
        }

        public String Description
        {
            get
            {
                return _description;
            }
        }

        public Decimal Amount
        {
            get
            {
                return _amount;
            }
        }

        public DateTime? TransferDate
        {
            get
            {
                return _transferDate;
            }
        }
    }
}
