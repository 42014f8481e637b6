using System;
using System.Collections.Generic;

namespace Velletec.Library.Utils2 {
    public class ListDifference<T> {
        private List<T> _A;
        private List<T> _B;
        private List<T> _AwithoutB;
        private List<T> _BwithoutA;
        private List<T> _AandB;

        /// <summary>
        /// Porównuje listy elementow A i B, wyniki umieszczane w w polach AwithoutB, BwithoutA i AandB
        /// </summary>
        /// <returns>Zwraca instancję obiektu ListDifference z wypelnionymi polami AwithoutB, BwithoutA i AandB</returns>
        public static ListDifference<T> Get(List<T> A, List<T> B) {
            ListDifference<T> ld = new ListDifference<T>(A, B);
            ld._AwithoutB = new List<T>();
            ld._BwithoutA = new List<T>();
            ld._AandB = new List<T>();

            //elementy A nie wystepujace w B i wystepujace w B - do A
            //sprawdza sprawy o elementem B w A, stad nie ma konieczności sprawdzenia tego w B
            foreach (T FA in ld._A) {
                if (ld._B.Contains(FA)) {
                    ld._AandB.Add(FA);
                } else {
                    ld._AwithoutB.Add(FA);
                }
            }

            //elementy B nie występujace w A
            foreach (T FB in ld._B) {
                if (!ld._AandB.Contains(FB)) {
                    ld._BwithoutA.Add(FB);
                }
            }

            return ld;
        }

        private ListDifference(List<T> A, List<T> B) {
            this._A = A;
            this._B = B;
        }

        public List<T> AwithoutB {
            get { return _AwithoutB; }
        }

        public List<T> BwithoutA {
            get { return _BwithoutA; }
        }

        public List<T> AandB {
            get { return _AandB; }
        }

    }
}
