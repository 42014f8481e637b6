/*
 * Represents a range between two optional dates, where a missing end means the range is open. The
 * two-date constructor and both setters check the pair with Validate and throw when the check
 * fails. Intervals sort by start and then by end, and a missing date is placed after any set date.
 */
using System;
using System.Linq;
using System.Xml.Serialization;

namespace Velletec.Library.Utils2.Calculators.Common
{
    [XmlInclude(typeof(InterestCalculator.ChangeOfInterestCalculation))]
    public class TimeInterval : IComparable, IComparable<TimeInterval>
    {
        private DateTime? _from;
        private DateTime? _to;

        public TimeInterval()
        {
        }

        public TimeInterval(DateTime from)
        {
            _from = from;
        }

        public TimeInterval(DateTime? from, DateTime? to)
        {
            if (Validate(from, to))
            {
                _from = from;
                _to = to;
            }
            else
                throw new Exception("Time interval isn't valid.");
        }

        /// <summary>
        /// The end is checked against the current start, so an empty interval must get From before
        /// To. Setting To first fails while From is null.
        /// </summary>
        public DateTime? From
        {
            get
            {
                return _from;
            }
            set
            {
                if (Validate(value, To))
                    _from = value;
                else
                    throw new Exception("Time interval isn't valid.");
            }
        }

        public DateTime FromValue
        {
            get
            {
                // A missing start reads as today. The setter goes through From and its check.
                return From ?? DateTime.Today;
            }
            set
            {
                From = value;
            }
        }

        public DateTime? To
        {
            get
            {
                return _to;
            }
            set
            {
                if (Validate(From, value))
                    _to = value;
                else
                    throw new Exception("Time interval isn't valid.");
            }
        }

        public DateTime ToValue
        {
            get
            {
                return To ?? DateTime.Today;
            }
            set
            {
                To = value;
            }
        }

        /// <summary>
        /// Counts both ends, so day 1 to day 3 gives 3. Throws if either end is missing.
        /// </summary>
        public int Days
        {
            get
            {
                if (!From.HasValue)
                {
                    throw new Exception("Nie znany początek przedziału.");
                }
                if (!To.HasValue)
                {
                    throw new Exception("Nie znamy końca przedziału.");
                }
                return (To.Value - From.Value).Days + 1;
            }
            set
            {
            }
        }

        public static bool Validate(DateTime? from, DateTime? to)
        {

            // With both values set, from <= to is a plain comparison. If either value is null the
            // lifted comparison is false, so only the open-ended case on the left passes. For
            // example, (null, null) and (null, X) both fail.
            if ((from.HasValue && !to.HasValue) || (from <= to))
            {
                return true;
            }
            return false;
        }

        public int CompareTo(object obj)
        {
            int result = 0;
            // Any other kind of object compares as equal.
            if (obj is TimeInterval)
            {
                TimeInterval otherObj = (TimeInterval)obj;

                result = CompareNullalbeDateTime(From, otherObj.From);
                if (result == 0)
                    result = CompareNullalbeDateTime(To, otherObj.To);
            }
            return result;
        }

        /// <summary>
        /// Orders null after any date, so open-ended intervals come last when their starts match.
        /// </summary>
        public static int CompareNullalbeDateTime(DateTime? x, DateTime? y)
        {
            if (!x.HasValue && !y.HasValue)
            {
                return 0;
            }
            else if (!x.HasValue)
            {
                return 1;
            }
            else if (!y.HasValue)
            {
                return -1;
            }
            else
            {
                return x.Value.CompareTo(y);
            }
        }

        public int CompareTo(TimeInterval other)
        {
            return CompareTo((object)other);
        }
    }
}
