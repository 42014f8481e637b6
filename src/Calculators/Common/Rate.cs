/*
 * Models dated rates and an ordered list of them with a movable cursor. Each Rate applies from its
 * DateFrom until the next rate's date. Rates keeps the rates sorted by that date in a linked list
 * and tracks a current rate. Callers move it forward with SetRateForDate or SetNextRate and rewind
 * it with ResetActualRate. The cursor only moves forward, so walking over increasing dates is
 * cheap, while going back to an earlier date needs a reset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Velletec.Library.Utils2.Calculators.Common
{
    [XmlInclude(typeof(InterestCalculator.InterestRate))]
    public class Rate
    {
        /// <summary>
        /// XmlSerializer needs a parameterless constructor. This one skips the check that rejects a
        /// negative value.
        /// </summary>
        public Rate()
        {
        }

        public Rate(DateTime dateFrom, Decimal value)
        {
            if (value < 0)
            {
                throw new ArgumentException("Błędna wartość stawki odsetkowej.");
            }

            DateFrom = dateFrom;
            Value = value;
        }

        public DateTime DateFrom { get; set; }
        public Decimal Value { get; set; }
    }

    public class Rates : IDisposable, IEnumerable<Rate>
    {
        LinkedList<Rate> _ratesList = new LinkedList<Rate>();
        LinkedListNode<Rate> _actualRateNode;

        #region Pojedyncza stawka odsetkowa

        /// <summary>
        /// Gives a list with a single rate of 1 starting at DateTime.MinValue, so every date falls
        /// under that rate.
        /// </summary>
        public static Rates GetEmptyRatesList()
        {
            Rates tempRatesList = new Rates();
            tempRatesList.AddRate(new Rate(DateTime.MinValue, 1));
            return tempRatesList;
        }

        #endregion

        #region Właściwości

        private LinkedListNode<Rate> ActualRateNode
        {
            // An unset cursor means the first rate. With no rates the cursor stays null, so
            // ActualRate and NextRateDate need at least one rate.
            get
            {
                if (_ratesList.Count == 0) return null;

                if (_actualRateNode == null)
                {
                    _actualRateNode = _ratesList.First;
                }
                return _actualRateNode;
            }
            set
            {
                _actualRateNode = value;
            }
        }


        public Rate ActualRate
        {
            get { return ActualRateNode.Value; }
        }

        public DateTime NextRateDate
        {
            get
            {
                if (ActualRateNode.Next != null)
                {
                    return ActualRateNode.Next.Value.DateFrom;
                }
                else
                {
                    // At the last rate there is no next date, so DateTime.MaxValue's date is
                    // returned and loops that advance while the next date is reached stop here.
                    return DateTime.MaxValue.Date;
                }
            }
        }

        public int Count
        {
            get { return _ratesList.Count; }
        }

        public Rate FirstRate
        {
            get
            {
                if (_ratesList.First == null)
                    return null;
                else
                    return _ratesList.First.Value;
            }
        }

        #endregion

        #region Metody

        /// <summary>
        /// Keeps the list in date order. With rates from day 1 and day 20, a new rate from day 10
        /// stops the cursor at day 1, whose next date is later, and is inserted after it. A second
        /// rate from day 20 moves the cursor onto the existing one and goes after it. The cursor is
        /// left on the node before the new rate and is not reset.
        /// </summary>
        public void AddRate(Rate newRate)
        {
            ResetActualRate();
            if (_ratesList.Count == 0 || newRate.DateFrom < FirstRate.DateFrom)
            {
                _ratesList.AddFirst(newRate);
                return;
            }

            SetRateForDate(newRate.DateFrom);

            _ratesList.AddAfter(ActualRateNode, newRate);
        }

        public void AddRates(List<Rate> ratesList)
        {
            // Sorts a copy by DateFrom before adding, so the caller's list keeps its own order.
            ratesList.OrderBy(p => p.DateFrom).ToList().ForEach(p => AddRate(p));
        }

        public void SetNextRate()
        {
            ActualRateNode = ActualRateNode.Next;
        }

        /// <summary>
        /// Moves forward while the next rate starts on or before date, and reports whether it
        /// moved. It never moves back, so for an earlier date call ResetActualRate first.
        /// </summary>
        public bool SetRateForDate(DateTime date)
        {
            bool result = false;
            while (ActualRateNode.Next != null && NextRateDate <= date)
            {
                result = true;
                SetNextRate();
            }
            return result;
        }

        public void ResetActualRate()
        {
            ActualRateNode = null;
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            if (_ratesList != null)
            {
                _ratesList.Clear();
                _ratesList = null;
            }
        }

        #endregion

        #region IEnumerable<Rate> Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IEnumerator<Rate> GetEnumerator()
        {
            return _ratesList.GetEnumerator();
        }

        #endregion
    }
}
