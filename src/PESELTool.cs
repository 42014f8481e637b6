/*
 * Validates an 11-digit PESEL held in one string and derives a birth date and a sex code from it.
 * Each Check method tests one rule and returns a PeselStatuses value, and Verify runs them in a
 * fixed order, stopping at the first failure. CheckDate stores the decoded date in _date as a side
 * effect. GetBirthDate and GetSex re-run Verify before reading the number, so they throw
 * InvalidPesel on any failing rule, and ChangePesel only swaps the string.
 */
using System;

namespace Velletec.Library.Utils2 {
        public class PESELTool {
                string _pesel;
                /// <summary>
                /// Set only by a passing CheckDate and not reset by ChangePesel; GetBirthDate
                /// refreshes it through Verify before returning it.
                /// </summary>
                DateTime _date;
					
                public string Pesel {
                        get { return _pesel; }
                }

                public PESELTool( string pesel ) {
                        ChangePesel( pesel );
                }
					
                public void ChangePesel( string pesel ) {
                        _pesel = pesel;
                }
					
                public PeselStatuses CheckChars() {
                    try {
                        // NumberStyles.None accepts digits only, with no sign, spaces or
                        // separators; an empty string fails as InvalidChars, and a null one throws
                        // ArgumentNullException, which is not caught.
                        Int64.Parse(_pesel, System.Globalization.NumberStyles.None);
                    } catch (FormatException) {
                        return PeselStatuses.InvalidChars;
                    } catch (OverflowException) {
                        // same cyfry; zbyt długi numer zgłasza CheckLength
                    }
                    return PeselStatuses.Valid;
                }

                public PeselStatuses CheckLength() {
                    // Counts characters, not digits, so it relies on CheckChars running first in
                    // Verify.
                    if ( _pesel.Length != 11 ) {
                        return PeselStatuses.InvalidLength;
                    }
                    return PeselStatuses.Valid;
                }
					
                public PeselStatuses CheckCheckSum() {
                        // Expects at least 11 digit characters; Verify runs CheckChars and
                        // CheckLength first so the indexing and int.Parse calls below succeed.
                        char[] znaki = _pesel.ToCharArray();
                        Int64 suma = 0;
                        int temp;
						
                        // Weights for positions one to ten repeat 1, 3, 7, 9. A product above 9 is
                        // cut to its last digit by taking its second character, e.g. 7 * 9 = 63
                        // becomes 3; the largest product, 81, still has two digits, so
                        // Substring(1,1) is that last digit.
                        temp = int.Parse( znaki[0].ToString() );
                        if ( temp > 9 ) {
                                temp = int.Parse( temp.ToString().Substring(1,1) );
                        }
                        suma += temp;

                        temp = int.Parse(znaki[1].ToString()) * 3;
                        if ( temp > 9 ) {
                                temp = int.Parse( temp.ToString().Substring(1,1) );
                        }
                        suma += temp;

                        temp = int.Parse(znaki[2].ToString()) * 7;
                        if ( temp > 9 ) {
                                temp = int.Parse( temp.ToString().Substring(1,1) );
                        }
                        suma += temp;

                        temp = int.Parse(znaki[3].ToString()) * 9;
                        if ( temp > 9 ) {
                                temp = int.Parse( temp.ToString().Substring(1,1) );
                        }
                        suma += temp;

                        temp = int.Parse(znaki[4].ToString());
                        if ( temp > 9 ) {
                                temp = int.Parse( temp.ToString().Substring(1,1) );
                        }
                        suma += temp;

                        temp = int.Parse(znaki[5].ToString()) * 3;
                        if ( temp > 9 ) {
                                temp = int.Parse( temp.ToString().Substring(1,1) );
                        }
                        suma += temp;

                        temp = int.Parse(znaki[6].ToString()) * 7;
                        if ( temp > 9 ) {
                                temp = int.Parse( temp.ToString().Substring(1,1) );
                        }
                        suma += temp;

                        temp = int.Parse(znaki[7].ToString()) * 9;
                        if ( temp > 9 ) {
                                temp = int.Parse( temp.ToString().Substring(1,1) );
                        }
                        suma += temp;

                        temp = int.Parse(znaki[8].ToString());
                        if ( temp > 9 ) {
                                temp = int.Parse( temp.ToString().Substring(1,1) );
                        }
                        suma += temp;

                        temp = int.Parse(znaki[9].ToString()) * 3;
                        if ( temp > 9 ) {
                                temp = int.Parse( temp.ToString().Substring(1,1) );
                        }
                        suma += temp;

                        // When the sum ends in 0, 10 - 0 = 10 matches no digit, so this branch
                        // accepts a check digit of 0 for that case.
                        if ( 10 - int.Parse(suma.ToString().Substring(suma.ToString().Length-1,1)) == 10 && int.Parse(znaki[10].ToString()) == 0 ) {
                                return PeselStatuses.Valid;
                        }
                        // Otherwise the check digit must equal 10 minus the sum's last digit: a
                        // sum of 127 ends in 7, so only a final digit 3 passes.
                        if ( 10 - int.Parse(suma.ToString().Substring(suma.ToString().Length-1,1)) != int.Parse(znaki[10].ToString()) ) {
                                return PeselStatuses.InvalidCheckSum;
                        }
                        return PeselStatuses.Valid;
                }

                public PeselStatuses CheckDate() {
                    int year = 0;
                    int month = 0;
                    int day = 0;

                    DateTime date;

                    // Digits 1-2 give the year within a century, 3-4 the month plus a century
                    // offset, 5-6 the day.
                    int tempYear = int.Parse( _pesel.Substring(0,2) );
                    int tempMonth = int.Parse( _pesel.Substring(2,2) );
                    day = int.Parse( _pesel.Substring(4,2) );

                    // The month offset picks the century: 1-12 is the 1900s, 21-32 the 2000s,
                    // 41-52 the 2100s, 61-72 the 2200s and 81-92 the 1800s. For leading digits 05
                    // 23 10 the month is 23 - 20 = 3 and the year 2005, giving 10 March 2005.
                    if ( tempMonth < 13 ) {
                            month = tempMonth;
                            year = tempYear + 1900;
                    } else if ( ( tempMonth > 20 ) && ( tempMonth < 33 ) ) {
                            month = tempMonth - 20;
                            year = tempYear + 2000;
                    } else if ( ( tempMonth > 40 ) && ( tempMonth < 53 ) ) {
                            month = tempMonth - 40;
                            year = tempYear + 2100;
                    } else if ( ( tempMonth > 60 ) && ( tempMonth < 73 ) ) {
                            month = tempMonth - 60;
                            year = tempYear + 2200;
                    } else if ( ( tempMonth > 80 ) && ( tempMonth < 93 ) ) {
                            month = tempMonth - 80;
                            year = tempYear + 1800;
                    }else{
                        // Month values 13-20, 33-40, 53-60, 73-80 and 93-99 carry no century and
                        // are rejected.
                        return PeselStatuses.InvalidDate;
                    }
                    try{
                            // The constructor rejects month 0, day 0 and days past the month's
                            // end, such as 31 April or 29 February outside a leap year, all
                            // reported as InvalidDate.
                            date = new DateTime( year, month,day );
                    }catch( Exception ){
                            return PeselStatuses.InvalidDate;
                    }
                    _date = date;
                    return PeselStatuses.Valid;
                }
					
                public PeselStatuses CheckSeries() {
                    char[] znaki = _pesel.ToCharArray();

                    // Rejects a number whose digits 7-10 are all zero.
                    if ( znaki[6] == '0' && znaki[7] == '0' && znaki[8] == '0' && znaki[9] == '0' ) {
                            return PeselStatuses.InvalidSeries;
                    }
                    return PeselStatuses.Valid;
                }
					
                public PeselStatuses Verify() {
                    // Order matters: the checksum and date checks index and parse fixed positions
                    // and assume an all-digit string of length 11.
                    if ( CheckChars() == PeselStatuses.InvalidChars ) {
                            return PeselStatuses.InvalidChars;
                    }

                    if ( CheckLength() == PeselStatuses.InvalidLength ) {
                            return PeselStatuses.InvalidLength;
                    }

                    if ( CheckCheckSum() == PeselStatuses.InvalidCheckSum ) {
                            return PeselStatuses.InvalidCheckSum;
                    }

                    if (CheckDate() == PeselStatuses.InvalidDate) {
                            return PeselStatuses.InvalidDate;
                    }

                    if (CheckSeries() == PeselStatuses.InvalidSeries) {
                            return PeselStatuses.InvalidSeries;
                    }
                    return PeselStatuses.Valid;
                }

                public DateTime GetBirthDate() {
                    if ( Verify() == PeselStatuses.Valid )  {
                            return _date;
                    } else {
                            throw new InvalidPesel( "Nieprawidłowy PESEL" );
                    }
                }
					
                public string GetSex() {
                    if ( Verify() == PeselStatuses.Valid ) { 
                            // The parity of digits 7-10 is decided by digit 10 alone: even gives
                            // "2", odd gives "1".
                            int sex = int.Parse(_pesel.Substring(6,4));
                            if ( sex % 2 == 0 ) {
                                    return "2";
                            }

                            return "1";
                    } else {
                            throw new InvalidPesel( "Nieprawidłowy PESEL" );
                    }
                }
        }
}
