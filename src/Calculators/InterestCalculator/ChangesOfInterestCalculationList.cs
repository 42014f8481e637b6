/*
 * Turns a list of periods with changed interest into a sequence of Rates entries. Each period
 * becomes a rate starting on its first day. An unchanged rate starts on the day after each period
 * ends.
 */
using Velletec.Library.Utils2.Calculators.Common;
using System;
using System.Collections.Generic;

namespace Velletec.Library.Utils2.Calculators.InterestCalculator
{
    public class ChangesOfInterestCalculationList : List<ChangeOfInterestCalculation>
    {
        public ChangesOfInterestCalculationList()
        {
        }

        public ChangesOfInterestCalculationList(IEnumerable<ChangeOfInterestCalculation> collection)
            : base(collection)
        {
        }

        public Rates PrepareChangesOfInterestCalculationRates()
        {
            // Sorts the list itself in place, by start and then by end.
            Sort(new TimeIntervalComparer());

            var rates = new Rates();

            // ostatnio przetworzona zmiana
            var lastChange = new ChangeOfInterestCalculation(DateTime.MinValue, DateTime.MinValue, 0);

            foreach (var element in this)
            {
                if(element.From == null || element.To == null)
                {
                    throw new ArgumentException("Źle zdefiniowane terminy wolne od naliczania odsetek.");
                }

                // Same start as the previous period: only the end is extended to the longer one.
                // The value of the earlier entry stays in force, and no new rate is added.
                if(lastChange.From.Value == element.From.Value)
                {
                    if(lastChange.To.Value <= element.To.Value)
                    {
                        lastChange = element;
                    }

                    continue;
                }

                // On the first pass the starting entry makes this an unchanged rate from the day
                // after DateTime.MinValue. An empty list yields only that single entry, added
                // after the loop.
                rates.AddRate(new UnchangedRate(lastChange.To.Value.AddDays(1)));

                if(element.Value == 0)
                {
                    rates.AddRate(new BreakRate(element.From.Value));
                }
                else
                {
                    rates.AddRate(element.MethodsOfCalculating != null
                                    ? new InterestRate(element.From.Value, element.Value, element.MethodsOfCalculating)
                                    : new Rate(element.From.Value, element.Value));
                }

                lastChange = element;               
            }

            rates.AddRate(new UnchangedRate(lastChange.To.Value.AddDays(1)));

            return rates;
        }
    }
}
