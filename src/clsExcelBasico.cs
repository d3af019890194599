/*
 * Fills an invoice template with the company's name, address, location and phone from the shared
 * parameters and with fixed placeholder texts, then shows it in an Excel print preview. Cell
 * writes use 1-based row and column indexes on the sheet's Cells range. The lifecycle is hidden
 * Excel, template opened from the Plantillas folder beside the executable, preview shown, and COM
 * references released in the finally block.
 */
using System;
using System.Windows.Forms;
using System.Data ;

using System.Data.OleDb;

using System.Runtime.InteropServices;
using System.Management;
using Microsoft.Office.Interop.Excel;
using System.Data.SqlClient;

using System.Reflection;

namespace ObroTor
{
    class ClsExcelBasico
    {
        #region Impresion_BASICO

        public static void DocRefer(string xNumero)
        {

            var missing = System.Reflection.Missing.Value;
            string cRuta = "";
            


            Microsoft.Office.Interop.Excel.Application xlApp = null;
            Workbook xlWorkBook = null;
            Workbooks xlWorkBooks = null;
            Worksheet xlWorkSheet = null;
            Range xlRange = null;
            // Holds the merged company range so the finally block can release it.
            Microsoft.Office.Interop.Excel.Range romRange1 = null;

           

            try
            {
                xlApp = new Microsoft.Office.Interop.Excel.Application();
                xlApp.Visible = false ;
                
                xlWorkBooks = xlApp.Workbooks;
                 cRuta = System.Windows.Forms.Application.StartupPath + @"\Plantillas\01Factura.xlt";
                // Missing.Value fills every optional argument so Excel applies its defaults; a
                // missing template makes Open throw while Excel is still hidden, so the finally
                // block quits it.
                xlWorkBook = xlWorkBooks.Open(cRuta,missing,missing,missing,missing,missing,missing,missing,missing,missing,missing,missing,missing,missing,missing);
                
                xlWorkSheet = xlWorkBook.ActiveSheet;//0>>Primera Hoja
                xlRange = xlWorkSheet.Cells;

                //EMPRESA

                romRange1 = xlWorkSheet.get_Range("D5", "G5");
                // Merging D5:G5 joins four cells into one area whose value is kept in its top-left
                // cell, D5.
                romRange1.Merge(missing);
                // Cells[1, 4] is row 1, column 4, that is D1; ToUpper writes the company name in
                // capitals however it is stored, while the fields below are only trimmed.
                xlRange.Cells[1, 4] = ClsParametros.Emp_Razon.ToUpper();
                ///////////////////////////////////////////DIRECCION
                xlRange.Cells[2, 4] = ClsParametros.Emp_Direccion.Trim();
                xlRange.Cells[4, 4] = ClsParametros.Emp_Ubicacion.Trim();//COLOCAR DEPARTAMENTO // PROVINCIA // DISTRITO
                // Row 5, column 4 is D5, the top-left cell of the merged range, so the phone shows
                // across D5:G5.
                xlRange.Cells[5, 4] = ClsParametros.Emp_Telefono.Trim();

                // FORMULARIO
                xlRange.Cells[12, 2] = "valor1";
                // Column 2, rows 12 to 14, are B12 to B14; the writes after these go to P11 and
                // P12 (column 16) and to M14, M13 and M49 (column 13).
                xlRange.Cells[13, 2] = "valor2";
                xlRange.Cells[14, 2] = "valor3";
                ///////////////////////////////////////////FECHA DE EMISION
                xlRange.Cells[11, 16] = "Valor04";
                /////////////////////////////////////////HORA
                xlRange.Cells[12, 16] = "Valor05";
                ///////////////////////////////////////////CAJERO
            
                xlRange.Cells[14, 13] = "Valor06";

                xlRange.Cells[13, 13] = "SOLES";
                
                xlRange.Cells[49, 13] = "%";
                

                xlWorkSheet.Visible = XlSheetVisibility.xlSheetVisible;
                // Set before the preview so the finally block leaves Excel open for the user
                // instead of quitting it.
                xlApp.Visible = true;
                xlWorkSheet.PrintPreview(missing);
                

            }
            catch (Exception ex)
            {
                // The error is only shown to the user; the method returns normally.
                MessageBox.Show(ex.Message);
            }

            finally
            {
                // Each COM reference is released in reverse order of acquisition.
                if (romRange1 != null)
                {
                    System.Runtime.InteropServices.Marshal.FinalReleaseComObject(romRange1);
                    romRange1 = null;
                }
                if (xlRange != null)
                {
                    System.Runtime.InteropServices.Marshal.FinalReleaseComObject(xlRange);
                    xlRange = null;
                }
                if (xlWorkSheet != null)
                {
                    System.Runtime.InteropServices.Marshal.FinalReleaseComObject(xlWorkSheet);
                    xlWorkSheet = null;
                }
                if (xlWorkBook != null)
                {
                    System.Runtime.InteropServices.Marshal.FinalReleaseComObject(xlWorkBook);
                    xlWorkBook = null;
                }
                if (xlWorkBooks != null)
                {
                    System.Runtime.InteropServices.Marshal.FinalReleaseComObject(xlWorkBooks);
                    xlWorkBooks = null;
                }
                if (xlApp != null)
                {
                    // Excel is quit, with its workbook discarded unsaved, unless it is left shown
                    // to the user on the preview.
                    if (!xlApp.Visible)
                    {
                        xlApp.DisplayAlerts = false;
                        xlApp.Quit();
                    }
                    System.Runtime.InteropServices.Marshal.FinalReleaseComObject(xlApp);
                    xlApp = null;
                }

            }
        }

        #endregion
    }
}
