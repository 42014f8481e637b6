/*
 * Holds the payer side of a bank transfer: account number, bank branch, transfer date, name and
 * address. Every value is set by a constructor and only read afterwards through read-only
 * properties, so an instance does not change once built. One constructor works out the branch
 * number from the account number and builds the full address from its parts. The other takes both
 * as supplied, so a stored branch number and address text can be kept as they are.
 */
using System;
using Velletec.Library.Utils2.BankTransfers.Engine;

namespace Velletec.Library.Utils2.BankTransfers
{
    public class Payer
    {
        private string _accountNumber;
        private string _bankBranchNumber;
        private string _bankBranchName;
        private DateTime? _transferDate;
        private string _name;
        private string _addressStreet;
        private string _addressCity;
        private string _addressZipCode;
        /// <summary>
        /// Only the first constructor builds this from the parts. The second stores the caller's
        /// text even if it differs from the separate address fields.
        /// </summary>
        private string _fullAddress;

        public Payer(string accountNumber, string bankBranchName, DateTime? transferDate, string name, string addressStreet, string addressCity, string addressZipCode)
        {
            _accountNumber = accountNumber;
            // The branch number is not passed in. The engine computes it from the account number
            // and it is stored as text, so the account number must be one the engine can read.
            _bankBranchNumber = BankTransferGeneratorEngine.PodajNROddzialuZIBAN(accountNumber).ToString(); 
            _bankBranchName = bankBranchName;
            _transferDate = transferDate;
            _name = name;
            _addressStreet = addressStreet;
            _addressCity = addressCity;
            _addressZipCode = addressZipCode;
            // Joins the name and address parts with single spaces: N, S, C and Z give "N S C Z". A
            // null part formats as empty text and leaves a double space, e.g. a null street gives
            // "N  C Z".
            _fullAddress = String.Format("{0} {1} {2} {3}", name, addressStreet, addressCity, addressZipCode);
        }

        public Payer(string accountNumber, string bankBranchNumber, string bankBranchName, DateTime? transferDate, string name, string addressStreet, string addressCity, string addressZipCode, string fullAddress)
        {
            _bankBranchNumber = bankBranchNumber;
            _accountNumber = accountNumber;
            _bankBranchName = bankBranchName;
            _transferDate = transferDate;
            _name = name;
            _addressStreet = addressStreet;
            _addressCity = addressCity;
            _addressZipCode = addressZipCode;
            _fullAddress = fullAddress;
        }

        public String AccountNumber
        {
            get
            {
                return _accountNumber;
            }
        }

        public String BankBranchNumber
        {
            get
            {
                return _bankBranchNumber;
            }
        }

        public String BankBranchName
        {
            get
            {
                return _bankBranchName;
            }
        }

        public DateTime? TransferDate
        {
            get
            {
                return _transferDate;
            }
        }

        public String Name
        {
            get
            {
                return _name;
            }
        }

        public String AddressStreet
        {
            get
            {
                return _addressStreet;
            }
        }

        public String AddressCity
        {
            get
            {
                return _addressCity;
            }
        }

        public String AddressZipCode
        {
            get
            {
                return _addressZipCode;
            }
        }

        public String FullAddress
        {
            get
            {
                return _fullAddress;
            }
        }
    }
}
