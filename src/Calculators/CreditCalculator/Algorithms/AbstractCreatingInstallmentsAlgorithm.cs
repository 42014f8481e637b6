/*
 * Builds the installments of a credit schedule for a capitalization period chosen by type:
 * monthly, quarterly or yearly. A subclass fills the schedule in RunAlgorithm. The shared
 * CreatingInstallments then checks the result and locks the last installment.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Velletec.Library.Utils2.Calculators.CreditCalculator.Algorithms
{
    /// <summary>
    /// abstrakta dla algorytmu tworzącego raty, w zależoności od algorytmu konstuuje je w różny sposób
    /// </summary>
    internal abstract class AbstractCreatingInstallmentsAlgorithm
    {
        private static Dictionary<CapitalizationTypes, Type> _creatingInstallmentsAlgorithm;

        static AbstractCreatingInstallmentsAlgorithm()
        {
            _creatingInstallmentsAlgorithm = new Dictionary<CapitalizationTypes, Type>();
            _creatingInstallmentsAlgorithm.Add(CapitalizationTypes.Monthly, typeof(MonthlyCapitalizationAlgorithm));
            _creatingInstallmentsAlgorithm.Add(CapitalizationTypes.Quarterly, typeof(QuarterlyCapitalizationAlgorithm));
            _creatingInstallmentsAlgorithm.Add(CapitalizationTypes.Yearly, typeof(YearlyCapitalizationAlgorithm));
        }

        internal void CreatingInstallments(CreditSchedule creditSchedule, DateTime startTime, int durationInMonths)
        {
            RunAlgorithm(creditSchedule, startTime, durationInMonths);

            // The subclass must set the schedule's ConversionRate. If it is still unset after
            // RunAlgorithm, the call throws even though the installments have already been
            // created.
            if (!creditSchedule.ConversionRate.HasValue)
            {
                throw new Exception("Brak ustawionego przlicznika do stopy oprocentowania na okres");
            }

            // The last installment is the one with the highest No, and its capital is made
            // read-only. With no installments, nothing is changed.
            Installment lastInstallment = creditSchedule.Installments.OrderByDescending(p => p.No).FirstOrDefault();
            if (lastInstallment != null)
            {
                lastInstallment.EditAmountOfCapitalEnable = false;
            }
        }

        public static AbstractCreatingInstallmentsAlgorithm GetAlgorithm(CapitalizationTypes capitalizationTypes)
        {
            if (!_creatingInstallmentsAlgorithm.ContainsKey(capitalizationTypes))
            {
                throw new Exception("brak algorytmu podanego typu kapitalizacji");
            }

            return ((AbstractCreatingInstallmentsAlgorithm)ReflectionHelper.GetObjectInstance(_creatingInstallmentsAlgorithm[capitalizationTypes]));
        }

        protected abstract void RunAlgorithm(CreditSchedule creditSchedule, DateTime startTime, int durationInMonths);
    }
}
