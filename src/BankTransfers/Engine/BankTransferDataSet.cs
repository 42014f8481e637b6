/*
 * Holds the transfers as rows of a single DataTable named Transfers, with seven columns: five text
 * fields, a decimal amount and a pre-formatted date string. The generator fills it through
 * TransfersDT.NewRow and AddTransferRow, and the engine reads the rows back through TransferRows
 * in insertion order.
 */
using System;
using System.Data;

namespace Velletec.Library.Utils2.BankTransfers.Engine
{
    internal class BankTransferDataSet : DataSet
    {
        public BankTransferDataSet()
        {
            var transfersDT = new DataTable("Transfers");

            var numerRachunkuKontrahenta = new DataColumn("NumerRachunkuKontrahenta", typeof (String));
            var numerOddzialuKontrahenta = new DataColumn("NumerOddzialuKontrahenta", typeof (String));
            var nazwaOddzialuKontrahenta = new DataColumn("NazwaOddzialuKontrahenta", typeof (String));
            var daneKontrahenta = new DataColumn("daneKontrahenta", typeof (string));
            var tytul = new DataColumn("Tytul", typeof (String));
            // Values loaded into this column must convert to decimal, otherwise LoadDataRow fails.
            var kwota = new DataColumn("Kwota", typeof (decimal));
            var dataPlatnosci = new DataColumn("DataPlatnosci", typeof(String));

            transfersDT.Columns.Add(numerRachunkuKontrahenta);
            transfersDT.Columns.Add(numerOddzialuKontrahenta);
            transfersDT.Columns.Add(nazwaOddzialuKontrahenta);
            transfersDT.Columns.Add(daneKontrahenta);
            transfersDT.Columns.Add(tytul);
            transfersDT.Columns.Add(kwota);
            transfersDT.Columns.Add(dataPlatnosci);

            Tables.Add(transfersDT);
        }

        // Metoda która dodaje nowe pozycje poleceń transferów do odpowiedniej tablicy  
        public void AddTransferRow(DataRow dr)
        {
            try
            {
                // The table has no primary key, so LoadDataRow always appends a new row, and
                // acceptChanges true leaves that row Unchanged.
                Tables["Transfers"].LoadDataRow(dr.ItemArray, true);
            }
            catch (Exception ex)
            {
                // On failure the row values are joined with semicolons (DBNull renders as empty)
                // and rethrown as a plain Exception, which the generator's typed catch blocks do
                // not collect.
                string rowValues = "";
                for (int i = 0; i < dr.ItemArray.Length; i++)
                {
                    rowValues += dr.ItemArray[i].ToString() + ";";
                }
                throw new Exception("Operacja dodania informacji o transferze nie powiodła się.\nBłąd: " + ex.Message + "\nWiersz :" + rowValues);
            }
        }

        public DataRowCollection TransferRows
        {
            get { return Tables["Transfers"].Rows; }
        }

        public DataTable TransfersDT
        {
            get { return Tables["Transfers"]; }
        }
    }
}
