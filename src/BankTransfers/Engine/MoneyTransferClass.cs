/*
 * Abstract base for per-format transfer records: it stores payer and payee data as strings behind
 * virtual properties and leaves to each subclass how a DataRow plus the payer hashtable becomes a
 * transfer. The engine creates a fresh subclass instance for every row, calls CreateTransfer on
 * it, and appends the returned object's ToString() to the file text.
 */
using System.Collections;
using System.Data;

namespace Velletec.Library.Utils2.BankTransfers.Engine
{
    abstract class MoneyTransferClass
    {
        /// <summary>
        /// Backing fields are protected, so subclasses can assign them directly and skip any
        /// validation that an overriding property setter adds.
        /// </summary>
        protected string mNumerRachunkuZleceniodawcy;
        protected string mNumerOddzialuZleceniodawcy;
        protected string mNumerRachunkuKontrahenta;
        protected string mNumerOddzialuKontrahenta;
        protected string mDataRealizacjiWyplaty;
        protected string mDaneZleceniodawcy;
        protected string mNazwaZleceniodawcy; 
        protected string mUlicaZleceniodawcy;
        protected string mMiejscowoscZleceniodawcy;
        protected string mKodPocztowyZleceniodawcy;
        protected string mDaneKontrahenta;
        protected string mKwota;
        protected string mTytul;
		
        /// <summary>
        /// Receives one Transfers row and the shared payer hashtable; the result's ToString() is
        /// the text that ends up in the file.
        /// </summary>
        public abstract MoneyTransferClass CreateTransfer(DataRow dr, Hashtable additionalInfo);

        #region publiczne Properties

	    /// <summary>
	    /// These base properties only store and return values; format subclasses override them to
	    /// validate or reformat on set.
	    /// </summary>
	    public virtual string Tytul { 
		    get { return this.mTytul; } 
		    set { this.mTytul = value; } 
	    }

	    public virtual string Kwota { 
		    get { return this.mKwota; } 
		    set { this.mKwota = value; } 
	    }

	    public virtual string DaneKontrahenta { 
		    get { return this.mDaneKontrahenta; } 
		    set { this.mDaneKontrahenta = value; } 
	    }

	    public virtual string DaneZleceniodawcy { 
		    get { return this.mDaneZleceniodawcy; } 
		    set { this.mDaneZleceniodawcy = value; } 
	    }

	    public virtual string NazwaZleceniodawcy { 
		    get { return this.mNazwaZleceniodawcy; } 
		    set { this.mNazwaZleceniodawcy = value; } 
	    }

	    public virtual string UlicaZleceniodawcy { 
		    get { return this.mUlicaZleceniodawcy; } 
		    set { this.mUlicaZleceniodawcy = value; } 
	    }

	    public virtual string MiejscowoscZleceniodawcy { 
		    get { return this.mMiejscowoscZleceniodawcy; } 
		    set { this.mMiejscowoscZleceniodawcy = value; } 
	    }

	    public virtual string KodPocztowyZleceniodawcy { 
		    get { return this.mKodPocztowyZleceniodawcy; } 
		    set { this.mKodPocztowyZleceniodawcy = value; } 
	    }

	    public virtual string NumerOddzialuKontrahenta { 
		    get { return this.mNumerOddzialuKontrahenta; } 
		    set { this.mNumerOddzialuKontrahenta = value; } 
	    }

	    public virtual string NumerRachunkuKontrahenta { 
		    get { return this.mNumerRachunkuKontrahenta; } 
		    set { this.mNumerRachunkuKontrahenta = value; } 
	    }

	    public virtual string NumerRachunkuZleceniodawcy { 
		    get { return this.mNumerRachunkuZleceniodawcy; } 
		    set { this.mNumerRachunkuZleceniodawcy = value; } 
	    }

	    public virtual string NumerOddzialuZleceniodawcy { 
		    get { return this.mNumerOddzialuZleceniodawcy; } 
		    set { this.mNumerOddzialuZleceniodawcy = value; } 
	    }
	    #endregion
	}
}
