/*
 * Lists the days off between two dates, both ends included: every Sunday, optionally every
 * Saturday, two movable days derived from the Easter date, and eight fixed calendar dates. The
 * list is computed in the constructor and again whenever From or To is set, so Items and the
 * counts match the current range. Each helper works on the dates at midnight, so the time-of-day
 * parts of From and To are ignored.
 */
using System;
using System.Collections;

namespace Velletec.Library.Utils2 {
	/// <summary>
	/// Summary description for PolishDaysOff.
	/// </summary>
	public class PolishDaysOff {
		DateTime _from;
		DateTime _to;
		DateTime[] _items;
		bool _includeSaturdays;

		/// <summary>
		/// Saturdays count as days off unless the three-argument constructor says otherwise.
		/// </summary>
		public PolishDaysOff(DateTime from, DateTime to):this(from, to, true) {
		}

		public PolishDaysOff(DateTime from, DateTime to, bool includeSaturadays) {
			_from = from;
			_to = to;
			_includeSaturdays = includeSaturadays;
			_items = PodajDniSwiateczne();
		}

		public DateTime From {
			set {
				_from = value;
				_items = PodajDniSwiateczne();
			}
			get {
				return _from;
			}
		}

		public DateTime To {
			set {
				_to = value;
				_items = PodajDniSwiateczne();
			}
			get {
				return _to;
			}
		}

		public DateTime[] Items {
			get {
				return _items;
			}
		}

		public int CountDaysOff {
			get {
				return _items.Length;
			}
		}
		/// <summary>
		/// Inclusive day count minus days off: Monday 6 May to Sunday 12 May 2024 gives 6 - 2 + 1 =
		/// 5 regular days, with Saturday and Sunday off.
		/// </summary>
		public int CountRegularDays {
			get {
				return (_to.Date - _from.Date).Days - CountDaysOff + 1;
			}
		}

		private DateTime[] PodajDniSwiateczne() {
			ArrayList al = new ArrayList();
			al.AddRange( PodajNiedziele() );

			if (_includeSaturdays) {
				al.AddRange( PodajSoboty() );
			}

			// These two fall on a Thursday and a Monday, so they never coincide with weekend dates
			// and are added without a duplicate check.
			al.AddRange( PodajBozeCiala() );
			al.AddRange( PodajPoniedzialkiSwiateczne() );
			// dodajemy stale swieta, ktorych jeszcze nie ma na liscie
			DateTime[] staleSwieta = this.PodajStaleSwieta();
			foreach(DateTime dzien in staleSwieta) {
				// ArrayList.Contains compares boxed DateTime values by Equals, i.e. by ticks;
				// every date here is at midnight, so a fixed date that falls on a Sunday is found
				// and counted once.
				if(!al.Contains(dzien)) {
					// nie ma takiego elementu
					al.Add(dzien);
				}
			}
			return (DateTime[])al.ToArray( typeof(DateTime) );
		}

		private DateTime[] PodajNiedziele() {
			ArrayList al = new ArrayList();
			DateTime dtTemp = new DateTime(this._from.Date.Ticks);
			DateTime dtTo = new DateTime(this._to.Date.Ticks);
			// The for loop only searches for the first Sunday; the inner loop then steps by weeks
			// until past To, after which the for condition ends the scan, so each Sunday is added
			// once.
			for (;dtTemp <= dtTo; dtTemp = dtTemp.AddDays(1)) {
				if (dtTemp.DayOfWeek == DayOfWeek.Sunday ) {
					do {
						al.Add(dtTemp);
						dtTemp = dtTemp.AddDays(7);
					} while(dtTemp <= dtTo);
				}
			}
			return (DateTime[])al.ToArray ( typeof(DateTime) );
		}

		private DateTime[] PodajSoboty() {
			ArrayList al = new ArrayList();
			DateTime dtTemp = new DateTime(this._from.Date.Ticks);
			DateTime dtTo = new DateTime(this._to.Date.Ticks);
			for (;dtTemp <= dtTo; dtTemp = dtTemp.AddDays(1)) {
				if (dtTemp.DayOfWeek == DayOfWeek.Saturday ) {
					do {
						al.Add(dtTemp);
						dtTemp = dtTemp.AddDays(7);
					} while(dtTemp <= dtTo);
				}
			}
			return (DateTime[])al.ToArray ( typeof(DateTime) );
		}

		private DateTime[] PodajStaleSwieta() {
			ArrayList al = new ArrayList();
			DateTime dtTemp = new DateTime(this._from.Date.Ticks);
			DateTime dtTo = new DateTime(this._to.Date.Ticks);
			DateTime dt;
			// One pass per calendar year the range touches; each candidate date is kept only if it
			// falls inside the range.
			for (int i = dtTemp.Year; i <= dtTo.Year; i++ ) {
				dt = new DateTime(i,1,1);
				if (dt>=dtTemp && dt<=dtTo) {
					al.Add(dt);
				}

				dt = new DateTime(i,5,1);
				if (dt>=dtTemp && dt<=dtTo) {
					al.Add(dt);
				}

				dt = new DateTime(i,5,3);
				if (dt>=dtTemp && dt<=dtTo) {
					al.Add(dt);
				}

				dt = new DateTime(i,8,15);
				if (dt>=dtTemp && dt<=dtTo) {
					al.Add(dt);
				}

				dt = new DateTime(i,11,1);
				if (dt>=dtTemp && dt<=dtTo) {
					al.Add(dt);
				}

				dt = new DateTime(i,11,11);
				if (dt>=dtTemp && dt<=dtTo) {
					al.Add(dt);
				}

				dt = new DateTime(i,12,25);
				if (dt>=dtTemp && dt<=dtTo) {
					al.Add(dt);
				}

				dt = new DateTime(i,12,26);
				if (dt>=dtTemp && dt<=dtTo) {
					al.Add(dt);
				}
			}
			return (DateTime[])al.ToArray( typeof(DateTime) );
		}

		private DateTime[] PodajPoniedzialkiSwiateczne() {
			ArrayList al = new ArrayList();
			DateTime dtTemp = new DateTime(this._from.Date.Ticks);
			DateTime dtTo = new DateTime(this._to.Date.Ticks);
			DateTime dt;
			for (int i = dtTemp.Year; i <= dtTo.Year; i++ ) {
				dt = PodajPoniedzialekSwiateczny(i);
				if (dt>=dtTemp && dt<=dtTo) {
					al.Add(dt);
				}
			}
			return (DateTime[])al.ToArray( typeof(DateTime) );
		}

		private DateTime[] PodajBozeCiala() {
			ArrayList al = new ArrayList();
			DateTime dtTemp = new DateTime(this._from.Date.Ticks);
			DateTime dtTo = new DateTime(this._to.Date.Ticks);
			DateTime dt;
			for (int i = dtTemp.Year; i <= dtTo.Year; i++ ) {
				dt = podajBozeCialo(i);
				if (dt>=dtTemp && dt<=dtTo) {
					al.Add(dt);
				}
			}
			return (DateTime[])al.ToArray( typeof(DateTime) );
		}

		private DateTime PodajPoniedzialekSwiateczny(int rok) {
			int K1 = rok%19;
			int K2 = rok%4;
			int K3 = rok%7;
			int a = 0;
			int d = 0;

			if (rok >= 1900 && rok <= 2099) {
				a = 24;
				d = 5;
			} else if (rok >= 2100 && rok <= 2199) {
				a = 24;
				d = 6;
			} else if (rok == 1582) {
				a = 15;
				d = 6;
			} else if (rok >= 1583 && rok <= 1699) {
				a = 22;
				d = 2;
			} else if (rok >= 1700 && rok <= 1799) {
				a = 23;
				d = 3;
			} else if (rok >= 1800 && rok <= 1899) {
				a = 23;
				d = 4;
			}

			// Gauss's Easter rule: K4 + K5 is the offset from 22 March to Easter Sunday, and the +
			// 1 below moves to the Monday after. For 2024, K1 = 10, K2 = 0, K3 = 1, K4 = (190 +
			// 24) % 30 = 4, K5 = (0 + 4 + 24 + 5) % 7 = 5, giving 22 March + 10 days = 1 April.
			int K4 = (K1*19 + a)%30;
			int K5 = (2*K2 + 4*K3 + 6*K4 + d)%7;
			// wyjątki reguły Gaussa: 26 kwietnia staje się 19, a 25 kwietnia 18
			if (K5 == 6 && (K4 == 29 || K4 == 28 && (11*a + 11)%30 < 19)) {
				K5 -= 7;
			}

			DateTime dt = new DateTime( rok, 3, 22);
			dt = dt.AddDays(K4+K5+1);
			return dt;
		}
		
		/// <summary>
		/// Uses the anonymous Gregorian Easter algorithm: m1 and p1 + 1 are Easter's month and day,
		/// v turns them into a day of the year with p adding one in leap years, and s1 is the day
		/// of the year 60 days later, split back into a month and day by cumulative month lengths.
		/// </summary>
		private DateTime podajBozeCialo(int r) {
			//czy rok przestepny
			int p = 0;
			if (r % 4 == 0) {
				p = 1;
			}
			if (r % 100 == 0) {
				p = 0;
			}
			if (r % 400 == 0) {
				p = 1;
			}

			int q = r - 19 * (int)Math.Floor((double)r / 19);
			int k = (int)Math.Floor((double)r / 100);
			int m = r - 100 * k;
			int b = (int)Math.Floor((double)k / 4);
			int d = k- 4 * b;
			int r1 = (int)Math.Floor((double)(k + 8) / 25);
			int d1 = (int)Math.Floor((double)(k - r1 + 1) / 3);
			int h = (19 * q + k - b - d1 + 15 - 30 * (int)Math.Floor((double)(19 * q + k - b - d1 + 15) / 30));
			int o = (int)Math.Floor((double)m / 4);
			int w = m - 4 * o;
			int x = 32 + 2 * d + 2 * o - h - w - 7 * (int)Math.Floor((double)(32 + 2 * d + 2 * o - h - w) / 7);
			int n = (int)Math.Floor((double)(q + 11 * h + 22 * x) / 451);
			int m1 = (int)Math.Floor((double)(h + x - 7 * n + 114) / 31);
			int p1 = h + x - 7 * n + 114 - 31 * m1;

			int v = -34 + 31 * m1 + p1 + 1 + p;
			int s = v + 60;
			int s1 = v + 60;

			DateTime dt = DateTime.Now;
			// For 2024 Easter is 31 March, so v = -34 + 93 + 30 + 1 + 1 = 91 and s1 = 151, which
			// is above 121 but not above 152, giving 151 - 121 = 30 May.
			if (s1 > (151 + p)) {
				s = s1 - 151 - p;
				dt = new DateTime(r, 6, s);
			} else if (s1 > (120 + p)) {
				s = s1 - 120 - p;
				dt = new DateTime(r, 5, s);
			} else if (s1 > (90 + p)) {
				s = s1 - 90 - p;
				dt = new DateTime(r, 4, s);
			} else if (s1 > (59 + p)) {
				s = s1 - 59 - p;
				dt = new DateTime(r, 3, s);
			} else if (s1 > 31) {
				s = s1 - 31;
				dt = new DateTime(r, 2, s);
			}
			return dt;
		}
	}
}
