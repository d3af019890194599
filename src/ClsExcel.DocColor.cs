/*
 * Opens an invoice template in a hidden Excel instance, recolors and reborders fixed areas of its
 * active sheet, then shows Excel with a print preview. All colored fills, fonts and borders share
 * one color built from three integer components. Every COM object is held in a local declared
 * before the try, so the finally block can release whichever ones were created, even after a
 * failure part way through. Excel is quit only when the failure happened before it was made
 * visible.
 */
using System;
using System.Windows.Forms;
using System.Data ;

using System.Data.OleDb;

using System.Runtime.InteropServices;
using System.Management;
using Microsoft.Office.Interop.Excel;
using System.Data.SqlClient;
using System.Drawing;
using Microsoft.Office.Core;

using System.Reflection;

namespace ObroTor
{
    partial class ClsExcel
    {
       

        #region PLANTILLA

        public static void DocColor()
        {
            


            // Passed for every optional argument of Workbooks.Open so Excel applies its own
            // defaults.
            var missing = System.Reflection.Missing.Value;
            string cRuta = "";

            //IMPRESORA NORMAL
            
            ClsAPIs.myPrinters.SetDefaultPrinter(ClsParametros.Loc_ImpNormal);


            // All references start as null so the null checks in the finally block can tell which
            // ones were actually obtained before an exception.
            Microsoft.Office.Interop.Excel.Application xlApp = null;
            Workbook xlWorkBook = null;
            Workbooks xlWorkBooks = null;
            Worksheet xlWorkSheet = null;
            Range xlRange1 = null;
            Microsoft.Office.Interop.Excel.Range oRange = null;
            Microsoft.Office.Interop.Excel.Borders border = null;


            // The printer call above is outside this try, so an exception there is not caught by
            // the message box handler below.
            try
            {
                xlApp = new Microsoft.Office.Interop.Excel.Application();
                // This flag is also what the finally block tests, so any exception before it is
                // set to true leads to Excel being quit.
                xlApp.Visible = false;
                xlWorkBooks = xlApp.Workbooks;

                // The path is built from the executable's folder; if the template is absent there,
                // Open throws, the message box shows the error, and since Excel is still hidden
                // the finally block quits it.
                cRuta = System.Windows.Forms.Application.StartupPath + @"\Plantillas\Factura.xlt";

                xlWorkBook = xlWorkBooks.Open(cRuta, missing , missing , missing , missing , missing , missing , missing , missing , missing , missing , missing , missing , missing , missing );

                
                // Formatting goes to whichever sheet the template has active when opened, not to a
                // sheet chosen by name.
                xlWorkSheet = xlWorkBook.ActiveSheet;
                xlRange1 = xlWorkSheet.Cells;

                
                #region

                // Red, green and blue components, each 0 to 255, used by every Color.FromArgb call
                // below, so changing these three values recolors everything at once.
                int rojo = 200;
                int verde = 50;
                int azul = 198;




                //PINTA CELLS

                //Recuadro Vende a
                oRange = xlRange1.get_Range("I3", "R4");
                // ColorTranslator.ToOle packs the color into the integer form Excel's Color
                // properties take, with red in the low byte.
                oRange.Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.FromArgb(rojo, verde, azul));

                //Pinta Numero al comprador
                oRange = xlRange1.get_Range("A64", "A64");
                // Only the font color of A64 changes; its fill and content stay as the template
                // has them.
                oRange.Font.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.FromArgb(rojo, verde, azul));

                //Recuadro General ( N° Fecha Ruc Guía)
                oRange = xlRange1.get_Range("I1", "R7");
                // Style and weight are set on the whole Borders collection of I1:R7, then on each
                // outer edge, and the color is applied last to the collection.
                border = oRange.Borders;
                border.LineStyle = XlLineStyle.xlDouble;
                border.Weight = XlBorderWeight.xlMedium;
                border[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlDouble;
                border[XlBordersIndex.xlEdgeLeft].Weight = XlBorderWeight.xlMedium;

                border[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlDouble;
                border[XlBordersIndex.xlEdgeTop].Weight = XlBorderWeight.xlMedium;
                border[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlDouble;
                border[XlBordersIndex.xlEdgeBottom].Weight = XlBorderWeight.xlMedium;
                border[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlDouble;
                border[XlBordersIndex.xlEdgeRight].Weight = XlBorderWeight.xlMedium;
                border.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.FromArgb(rojo, verde, azul));

                //Recuadro Tabla
                oRange = xlRange1.get_Range("A17", "R17");
                border = oRange.Borders;
                // For the single row A17:R17 only the top and bottom edges are drawn, giving a
                // double line above and below it across columns A to R.
                border[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlDouble;
                border[XlBordersIndex.xlEdgeTop].Weight = XlBorderWeight.xlMedium;
                border[XlBordersIndex.xlEdgeTop].Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.FromArgb(rojo, verde, azul));

                border[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlDouble;
                border[XlBordersIndex.xlEdgeBottom].Weight = XlBorderWeight.xlMedium;
                border[XlBordersIndex.xlEdgeBottom].Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.FromArgb(rojo, verde, azul));

                //Recuadro Total - Fecha Pago
                oRange = xlRange1.get_Range("A38", "R40");
                border = oRange.Borders;
                // The range spans rows 38 to 40, so the top edge lies above row 38 and the bottom
                // edge below row 40, with no lines set between the rows inside.
                border[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlDouble;
                border[XlBordersIndex.xlEdgeTop].Weight = XlBorderWeight.xlMedium;
                border[XlBordersIndex.xlEdgeTop].Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.FromArgb(rojo, verde, azul));

                border[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlDouble;
                border[XlBordersIndex.xlEdgeBottom].Weight = XlBorderWeight.xlMedium;
                border[XlBordersIndex.xlEdgeBottom].Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.FromArgb(rojo, verde, azul));

                //Pinta Recuadro Banco
                oRange = xlRange1.get_Range("A44", "J46");
                border = oRange.Borders;
                // Only the color is set for A44:J46; line style and weight stay as the template
                // defines them.
                border.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.FromArgb(rojo, verde, azul));


                #endregion



                xlWorkSheet.Visible = XlSheetVisibility.xlSheetVisible;


                // Making Excel visible before the preview also marks it to be left running by the
                // finally block.
                xlApp.Visible = true;
                xlWorkSheet.PrintPreview(missing);


                
            }
            catch ( Exception ex)
            {
                // The message is shown and not rethrown, so the caller returns normally even when
                // the preview failed.
                MessageBox.Show  (ex.Message);
            }
            finally
            {
          
                    // References are released from the innermost object outward, ending with the
                    // application. After the preview Excel stays running with the workbook open.
                    if (border != null)
                    {
                        System.Runtime.InteropServices.Marshal.FinalReleaseComObject(border);
                        border = null;
                    }
                    if (oRange != null)
                    {
                        System.Runtime.InteropServices.Marshal.FinalReleaseComObject(oRange);
                        oRange = null;
                    }
                    if (xlRange1 != null)
                    {
                        System.Runtime.InteropServices.Marshal.FinalReleaseComObject(xlRange1);
                        xlRange1 = null;
                    }
                    if (xlWorkSheet != null)
                    {
                        System.Runtime.InteropServices.Marshal.FinalReleaseComObject(xlWorkSheet);
                        xlWorkSheet = null;
                    }
                    if (xlWorkBook != null)
                    {
                          System.Runtime.InteropServices.Marshal.FinalReleaseComObject(xlWorkBook );
                          xlWorkBook = null;
                    }

                    if (xlWorkBooks != null)
                    {
                        System.Runtime.InteropServices.Marshal.FinalReleaseComObject(xlWorkBooks);
                        xlWorkBooks = null;
                    }

                    if (xlApp != null)
                    {
                        // Excel is quit, with its workbook discarded unsaved, unless it is left
                        // shown to the user on the preview.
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
