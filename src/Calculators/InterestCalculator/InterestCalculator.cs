/*
 * Computes interest on an overdue amount by walking from the day after the due date up to and
 * including the pay day, cutting the period wherever the base rates, the extension multipliers or
 * the calculation-change rates change. Each of the three Rates objects is reset, placed at the
 * first interest day, and then moved to each segment end in step with the others. Each segment is
 * charged amount × days × rate × multiplier, divided by 365 unless the rate is daily, and rounded
 * half away from zero to two places. The charge is then recorded in the returned AccruedInterest.
 */
using System;
using System.Linq;
using Velletec.Library.Utils2.Calculators.Common;

namespace Velletec.Library.Utils2.Calculators.InterestCalculator
{
    public static class InterestCalculator
    {
        /// <summary>
        /// Calculations for overdue incomes.
        /// </summary>
        /// <param name="dayOfPay">daty do jakich odsetki mają być przeliczane</param>
        /// <param name="interestRates">aktualna stopa odsetkowa</param>
        /// <param name="amountOfArrears">kwota zaległości</param>
        /// <param name="paymentDay">data numeru</param> 
        /// <param name="extension">uwzględnij rozszerzenie 
        /// (jeżeli nie chcemy używac metody Extensions należy ustawić 
        /// jej wartość na false)</param>
        /// 
        /// <returns>odsetki naliczone</returns>
        public static AccruedInterest Calculate(Rates interestRates, Rates extensionRates, decimal amountOfArrears,
        DateTime paymentDay, DateTime dayOfPay, bool extension, ChangesOfInterestCalculationList changesOfInterestCalculationList, decimal? amountOfPayment, bool ignoreDayOff, decimal? minimumAmountOfTaxInterest, int? roundingPrecision, bool skipSaturdayStartDay)
        {

            AccruedInterest accruedInterest = new AccruedInterest(amountOfArrears, amountOfPayment, minimumAmountOfTaxInterest, roundingPrecision);

            // A disabled or null extension list is replaced by Rates.GetEmptyRatesList(), so the
            // loop can read extensionRates.ActualRate and NextRateDate without null checks.
            if (!extension || extensionRates == null)
            {
                extensionRates = Rates.GetEmptyRatesList();
            }

            var actualInterestRates = changesOfInterestCalculationList.PrepareChangesOfInterestCalculationRates();

            // A due day that falls on a day off moves forward to the next working day unless
            // ignoreDayOff is set. Interest starts the day after that.
            DateTime startDate = ignoreDayOff ? paymentDay : FindFirstNotHoliday(paymentDay, skipSaturdayStartDay);
            DateTime dayOfMaturity = startDate.AddDays(1);


            // If paymentDay and dayOfPay are both the 10th, the first interest day is the 11th,
            // which is past the pay day, so an empty result is returned. Otherwise dayOfPay
            // becomes an exclusive end at midnight of the next day, so the pay day itself is
            // charged.
            if (dayOfMaturity > dayOfPay)
                return accruedInterest;
            else
                dayOfPay = dayOfPay.AddDays(1).Date;


            // The base rate table must already be in force on the first interest day. Without this
            // check the first segment would have no rate.
            if (dayOfMaturity < interestRates.FirstRate.DateFrom)
                throw new ArgumentException("Brak znajomości stawek odsetkowych dla zadanego okresu.");

            interestRates.ResetActualRate();
            interestRates.SetRateForDate(dayOfMaturity);

            extensionRates.ResetActualRate();
            extensionRates.SetRateForDate(dayOfMaturity);

            actualInterestRates.ResetActualRate();
            actualInterestRates.SetRateForDate(dayOfMaturity);

            DateTime rightDate, leftDate = dayOfMaturity;

            do
            {

                rightDate = dayOfPay;

                // The segment end is the earliest of the exclusive end and the three next-change
                // dates. On a tie the lower position wins, so the end beats any change. SetRate
                // lowers rightDate only when a change date is strictly earlier.
                switch (GetPositionOfMinElement(rightDate, interestRates.NextRateDate, extensionRates.NextRateDate, actualInterestRates.NextRateDate))
                {
                    case 1:
                        SetRate(interestRates, ref rightDate);
                        break;
                    case 2:
                        SetRate(extensionRates, ref rightDate);
                        break;
                    case 3:
                        SetRate(actualInterestRates, ref rightDate);
                        break;
                    case 0:
                        break;
                }

                // While the change list is on a break rate, no interest is charged, but the
                // cursors and leftDate still advance past that period.
                if (!(actualInterestRates.ActualRate is BreakRate))
                {
                    TimeInterval differenceTime = new TimeInterval(leftDate, rightDate.AddDays(-1));

                    // When the change list is on an UnchangedRate, the base interest rate applies.
                    Rate actualRate = actualInterestRates.ActualRate is UnchangedRate ? interestRates.ActualRate : actualInterestRates.ActualRate;

                    decimal sum = 0;
                    // A daily rate is applied per day as it is. Any other rate is annual and is
                    // divided by 365. For example, 1000 × 30 days × 0.08 × 1 / 365 = 6.5753…,
                    // which rounds to 6.58.
                    if (actualRate is InterestRate && ((InterestRate)actualRate).MethodOfCalculating == MethodsOfCalculating.Daily)
                        sum = Round(((amountOfArrears * differenceTime.Days) * actualRate.Value * extensionRates.ActualRate.Value), 2);
                    else
                        sum = Round(((amountOfArrears * differenceTime.Days) * actualRate.Value * extensionRates.ActualRate.Value / 365), 2);

                    // The extension rate is recorded only when its multiplier is not 1.
                    accruedInterest.AddAmountForRate(sum, differenceTime, actualRate, extensionRates.ActualRate.Value != 1 ? extensionRates.ActualRate : null);

                }

                // All three cursors move to the segment end, so the next pass sees the changes
                // after it.
                interestRates.SetRateForDate(rightDate);
                extensionRates.SetRateForDate(rightDate);
                actualInterestRates.SetRateForDate(rightDate);

                leftDate = rightDate;


            } while (rightDate < dayOfPay);

            return accruedInterest;
        }

        /// <summary>
        /// Only shortens rightDate, never extends it, so an earlier boundary chosen before is kept.
        /// </summary>
        private static void SetRate(Rates actualRate, ref DateTime rightDate)
        {

            if (actualRate.NextRateDate < rightDate)
                rightDate = actualRate.NextRateDate;
        }


        /// <summary>
        /// Gets the days off in the 14 days from startDay, sorted, and steps forward while each
        /// next day matches the next day off. For example, with days off [Sat, Sun] and a Saturday
        /// start, it returns Monday. A start that is not the first day off is returned unchanged.
        /// </summary>
        private static DateTime FindFirstNotHoliday(DateTime startDay, bool skipSaturday)
        {
            DateTime[] holidays = new PolishDaysOff(startDay, startDay.AddDays(14), skipSaturday).Items.OrderBy(day => day).ToArray();

            if (holidays.Length == 0)
                return startDay;

            for (int i = 0; holidays[i] == startDay; startDay = startDay.AddDays(1), i++) ;

            return startDay;
        }

        /// <summary>
        /// Returns -1 for no elements. Because the comparison is strictly greater-than, the first
        /// of several equal minimums is chosen.
        /// </summary>
        internal static int GetPositionOfMinElement<T>(params T[] elements) where T : IComparable
        {
            if (elements.Length == 0)
                return -1;

            int position = 0;
            T comp = elements[0];

            for (int i = 1; i < elements.Length; i++)
                if (comp.CompareTo(elements[i]) > 0)
                {
                    position = i;
                    comp = elements[i];
                }

            return position;
        }

        /// <summary>
        /// With this rounding, 2.345 becomes 2.35 and -2.345 becomes -2.35.
        /// </summary>
        public static decimal Round(decimal amount, int digit)
        {
            //Math.Round uzywa zaokraglania typu od parzystej do nieparzystej, co jest niewlasciwe
            //przyjelo sie ze uzywane jest zaokraglanie typu od 'od 5-tki w gore'.
            return Math.Round(amount, digit, MidpointRounding.AwayFromZero);
        }
    }
}
