/*
 * Models one entry of a repayment schedule whose number, date and interest are set only from
 * within the assembly, while the principal can be set either publicly or internally. The public
 * AmountOfCapital setter refuses edits when EditAmountOfCapitalEnable is false, and it marks the
 * entry as manually changed, which puts a message in Error. SetAmountOfCapital clears that mark.
 * Setters raise PropertyChanged for their own property, and also for AmountOfPayment when the
 * total depends on them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Velletec.Library.Utils2.Calculators.CreditCalculator
{
    public class Installment : IDisposable, IDataErrorInfo, INotifyPropertyChanged
    {
        int _no;
        DateTime _date;
        decimal? _amountOfInterest;
        decimal? _amountOfCapital;
        bool _capitalManualyChanged;
        string _error;

        public Installment()
        {
            // New entries accept manual principal edits until internal code turns this off.
            this.EditAmountOfCapitalEnable = true;
        }

        public int No { get { return _no; } internal set { _no = value; OnPropertyChanged(new string[] { "No" }); } }
        public DateTime Date { get { return _date; } internal set { _date = value; OnPropertyChanged(new string[] { "Date" }); } }
        internal DateTime NextInstallmentDate { get; set; }
        /// <summary>
        /// Null parts count as zero, so the total is never null; for example, null interest and 150
        /// capital give 150.
        /// </summary>
        public decimal? AmountOfPayment { get { return this.AmountOfInterest.GetValueOrDefault() + this.AmountOfCapital.GetValueOrDefault(); } }
        public decimal? AmountOfInterest { get { return _amountOfInterest; } internal set { _amountOfInterest = value; OnPropertyChanged(new string[] { "AmountOfInterest", "AmountOfPayment" }); } }

        public decimal? AmountOfCapital
        {
            get
            {
                return _amountOfCapital;
            }
            set
            {
                // This check runs before the equality test, so assigning the same value still
                // throws when editing is disabled.
                if (!this.EditAmountOfCapitalEnable)
                    throw new InvalidOperationException("Ręczna edycja kwoty kapituału zabroniona");
                //użytkownik może zmienić wartość
                if (_amountOfCapital != value)
                {
                    _amountOfCapital = value;
                    // A non-null value sets the flag and its message, while null clears both.
                    this.CapitalManualyChanged = value.HasValue;
                    OnPropertyChanged(new string[] { "AmountOfCapital", "AmountOfPayment" });
                }
            }
        }

        /// <summary>
        /// Computed values come in here: no edit check, no equality test, and the manual flag is
        /// always reset.
        /// </summary>
        internal void SetAmountOfCapital(decimal? value)
        {
            _amountOfCapital = value;
            this.CapitalManualyChanged = false;
            OnPropertyChanged(new string[] { "AmountOfCapital", "AmountOfPayment" });
        }

        internal bool CapitalManualyChanged
        {
            get
            {
                return _capitalManualyChanged;
            }
            private set
            {
                _capitalManualyChanged = value;
                // Every assignment of the flag overwrites Error, including text set through
                // Error's public setter.
                this.Error = _capitalManualyChanged ? "Wymagane ponowne przeliczenie rat" : null;
            }
        }

        public bool EditAmountOfCapitalEnable { get; internal set; }
        
        #region IDisposable Members
        public void Dispose()
        {
            
        }
        #endregion

        #region IDataErrorInfo Members
        public string this[string columnName]
        {
            // Per-column validation always reports no error.
            get { return null; }
        }

        public string Error
        {
            get { return _error; }
            set { _error = value; }
        }
        #endregion



        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises one event per name, in the order given.
        /// </summary>
        void OnPropertyChanged(params string[] propertyName)
        {
            if (this.PropertyChanged != null)
            {
                foreach (var item in propertyName)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs(item));
                }
            }
        }
        #endregion


    }
}
