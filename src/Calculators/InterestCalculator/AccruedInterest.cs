/*
 * Holds the interest accrued on an arrears amount. Interest is added one rate period at a time
 * through AddAmountForRate. Computed properties derive the reported total, the amount paid, and
 * how that payment splits between interest and arrears. An optional rounding precision and a
 * minimum interest threshold shape the reported total. AmountForRate records one period's amount,
 * interval and rates, and exposes flattened values of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Velletec.Library.Utils2.Calculators.Common;

namespace Velletec.Library.Utils2.Calculators.InterestCalculator
{
    public class AccruedInterest
    {
        public AccruedInterest()
            : this(0)
        {
        }

        internal AccruedInterest(decimal amountOfArrears)
            : this(amountOfArrears, null)
        {
        }

        /// <summary>
        /// The parameter order differs from the four-argument constructor it forwards to, which
        /// takes the minimum before the precision.
        /// </summary>
        internal AccruedInterest(decimal amountOfArrears, int? roundingPrecision, decimal? minimumAmountOfInterest)
            : this(amountOfArrears, null, minimumAmountOfInterest, roundingPrecision)
        {
        }

        internal AccruedInterest(decimal amountOfArrears, decimal? amountOfPayment)
            : this(amountOfArrears, amountOfPayment, null, null)
        {
        }

        internal AccruedInterest(decimal amountOfArrears, decimal? amountOfPayment, decimal? minimumAmountOfInterest, int? roundingPrecision)
        {
            AmountOfArrears = amountOfArrears;
            // A null payment means none was given, and AmountOfPayment then takes the whole debt
            // as paid. A negative payment is stored as 0.
            _amountOfPayment = amountOfPayment == null || amountOfPayment >= 0 ? amountOfPayment : 0;
            MinimumAmountOfInterest = minimumAmountOfInterest;
            RoundingPrecision = roundingPrecision;
            _amount = 0;
            Days = 0;        
            AmountForRates = new List<AmountForRate>();
        }

        /// <summary>
        /// Działa z monetami (zapłacone / naliczone propocjonalnie do zapłaty).
        /// Nie działa z procentami.
        /// </summary>
        public int? RoundingPrecision { get; set; }
        
        public List<AmountForRate> AmountForRates { get; set; }

        /// <summary>
        /// Domyślnie zaokrąglanie jest zgodne ze stawką podatku VAT, czyli >= 0.005
        /// Ustawienie oldRounding = true zmienia zaokrąglanie na < 0.005
        /// </summary>
        public bool oldRounding = false;

        /// <summary>
        /// Dotyczy całkowitej kwoty naliczonych odsetek, czyli nie wpływa na alokację kwoty wpłaconej
        /// Działa z monetami.
        /// Nie działa z procentami.
        /// </summary>
        public decimal? MinimumAmountOfInterest { get; set; }

        /// <summary>
        /// Unrounded running total of all period amounts. Only AddAmountForRate adds to it, so
        /// putting entries straight into AmountForRates does not change it.
        /// </summary>
        decimal _amount;
        
        public decimal AmountOfInterest
        {
            get
            {
                decimal amount = _amount;

                // The two modes differ in order and comparison. oldRounding rounds first and then
                // zeroes amounts strictly below the minimum. The default compares the unrounded
                // amount and also zeroes one equal to the minimum. Example with a minimum of 0.01:
                // an unrounded 0.01 gives 0 by default.
                if(this.oldRounding)
                {
                    if(RoundingPrecision != null)
                    {
                        amount = InterestCalculator.Round(amount, RoundingPrecision.Value);
                    }

                    if(MinimumAmountOfInterest != null)
                    {
                        if(amount < MinimumAmountOfInterest.Value)
                        {
                            return 0;
                        }
                    }
                } 
                else
                {
                    if (MinimumAmountOfInterest != null)
                    {
                        if (amount <= MinimumAmountOfInterest.Value)
                        {
                            return 0;
                        }
                    }
                
                    if(RoundingPrecision != null)
                    {
                        amount = InterestCalculator.Round(amount, RoundingPrecision.Value);
                    }
                }
                
                return amount;
            }
            // The setter discards any value; the total comes only from the period amounts, and the
            // other computed properties below behave the same way.
            set
            {
            }
        }

        public int Days { get; set; }

        public decimal AmountOfArrears { get; set; }

        decimal? _amountOfPayment;

        public decimal AmountOfPayment
        {
            get
            {
                // An explicit payment is returned as given. Without one, the payment is taken to
                // be the full debt, arrears plus interest.
                if(_amountOfPayment != null)
                {
                    return _amountOfPayment.Value > 0 ? _amountOfPayment.Value : 0;
                }

                return AmountOfArrears + AmountOfInterest;
            }
            set
            {
            }
        }

        public decimal AmountOfPaymentForArrears
        {
            get
            {
                // Whatever is not allocated to interest goes to arrears, so rounding residue from
                // the interest share lands here. Continuing the example below: 500 − 50 = 450.
                return AmountOfPayment - AmountOfPaymentForInterest;
            }
            set
            {
            }
        }

        public decimal AmountOfPaymentForInterest
        {
            get
            {
                // A payment that covers the whole debt pays all the interest. This branch also
                // takes the case where arrears and interest are both 0, since the payment is never
                // negative.
                if (AmountOfPayment >= AmountOfArrears + AmountOfInterest)
                {
                    return AmountOfInterest;
                }
                
                if(_amountOfPayment != null)
                {
                    // A partial payment is split in proportion to the debt. Example: arrears 900,
                    // interest 100 and payment 500 give 100/1000·500 = 50 for interest.
                    var amount = AmountOfInterest / (AmountOfArrears + AmountOfInterest) * AmountOfPayment;

                    if (RoundingPrecision != null)
                    {
                        amount = InterestCalculator.Round(amount, RoundingPrecision.Value);
                    }

                    return amount;
                }

                return AmountOfInterest;
            }
            set
            {
            }
        }

        public DateTime? FirstDayOfInterestCalculation
        {
            get 
            {
                if(AmountForRates.Count == 0)
                {
                    return null;
                }

                // Earliest start among the periods; a period without a start counts as
                // DateTime.MinValue.
                return AmountForRates.OrderBy(p => p.DurationFrom).First().DurationFrom;
            }
            set
            {
            }
        }

        public DateTime? LastDayOfInterestCalculation
        {
            get 
            {
                if (AmountForRates.Count == 0)
                {
                    return null;
                }

                // Takes the end of the period that starts last, not the latest end across all
                // periods. A missing end reads as DateTime.MaxValue.
                return AmountForRates.OrderByDescending(p => p.DurationFrom).First().DurationTo;
            }
            set
            {
            }
        }

        /// <summary>
        /// Each call records one period and adds its amount and days to the running totals.
        /// </summary>
        internal void AddAmountForRate(decimal amount, TimeInterval duration, Rate interestRate, Rate extensionRate)
        {
            var afr = new AmountForRate(amount, duration, interestRate, extensionRate);

            AmountForRates.Add(afr);
            _amount += amount;
            Days += duration.Days;
        }
    }
  
    public class AmountForRate
    {
        public AmountForRate()
        {
        }

        public AmountForRate(decimal amount, TimeInterval duration, Rate interestRate, Rate extensionRate)
            : this()
        {
            Amount = amount;
            Duration = duration;
            InterestRate = interestRate;
            ExtensionRate = extensionRate;
        }

        public decimal Amount { get; set; }

        public TimeInterval Duration { get; set; }

        /// <summary>
        /// These derived values are kept out of XML serialization; they are rebuilt from Duration
        /// and the Rate objects.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public DateTime DurationFrom 
        {
            get
            {
                return Duration != null && Duration.From != null ? Duration.From.Value : DateTime.MinValue;
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public DateTime DurationTo
        {
            get
            {
                return Duration != null && Duration.To != null ? Duration.To.Value : DateTime.MaxValue;
            }
        }

        public int DurationDays 
        { 
            get 
            {
                return Duration.Days;
            } 
        }

        public Rate InterestRate { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public decimal InterestRateValue 
        { 
            get 
            {
                if(InterestRate == null)
                {
                    return 0;
                }

                return InterestRate.Value;
            } 
        } 

        public Rate ExtensionRate { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public decimal? ExtensionRateValue
        {
            get
            {
                if (ExtensionRate == null)
                {
                    return null;
                }

                return ExtensionRate.Value;
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public decimal RateValue
        {
            get
            {
                // The interest rate scaled by the extension rate, which counts as 1 when absent; a
                // missing interest rate gives 0. Example: 0.10 with an extension of 1.5 gives
                // 0.15.
                return InterestRateValue * (ExtensionRateValue != null ? ExtensionRateValue.Value : 1);
            }
        }

    }
}
