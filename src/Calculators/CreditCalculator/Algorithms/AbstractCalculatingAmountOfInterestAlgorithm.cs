/*
 * Picks the interest calculation for a credit schedule by type, monthly or daily, and runs it.
 * GetAlgorithm looks up the mapped class and creates it through ReflectionHelper, and any unmapped
 * type throws. Callers use CalculateInterests, which passes the schedule and rates to the
 * subclass's RunAlgorithm.
 */
using System;
using System.Collections.Generic;
using Velletec.Library.Utils2.Calculators.Common;

namespace Velletec.Library.Utils2.Calculators.CreditCalculator.Algorithms
{
    internal abstract class AbstractCalculatingAmountOfInterestAlgorithm
    {
        private static Dictionary<CalculateInterestsTypes, Type> _calculateAmountOfInterestAlgorithm;

        static AbstractCalculatingAmountOfInterestAlgorithm()
        {
            _calculateAmountOfInterestAlgorithm = new Dictionary<CalculateInterestsTypes, Type>();
            _calculateAmountOfInterestAlgorithm.Add(CalculateInterestsTypes.Monthly, typeof(MonthlyCalculatingInterestsAlgorithm));
            _calculateAmountOfInterestAlgorithm.Add(CalculateInterestsTypes.Daily, typeof(DailyCalculatingInterestsAlgorithm));
        }

        /// <summary>
        /// This is the internal entry point. RunAlgorithm is protected, so outside code reaches a
        /// subclass only through this method.
        /// </summary>
        internal void CalculateInterests(CreditSchedule creditSchedule, Rates rates)
        {
            RunAlgorithm(creditSchedule, rates);
        }

        protected abstract void RunAlgorithm(CreditSchedule creditSchedule, Rates rates);

        public static AbstractCalculatingAmountOfInterestAlgorithm GetAlgorithm(CalculateInterestsTypes calculateInterestsTypes)
        {
            if (!_calculateAmountOfInterestAlgorithm.ContainsKey(calculateInterestsTypes))
            {
                throw new Exception("brak algorytmu dla podanego typu obliczania odsetek");
            }

            return ((AbstractCalculatingAmountOfInterestAlgorithm)ReflectionHelper.GetObjectInstance(_calculateAmountOfInterestAlgorithm[calculateInterestsTypes]));
        }
    }
}
