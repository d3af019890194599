/*
 * Fills the Excel template Plantillas\09GR.xlt with one document's data and either previews it,
 * prints it, or exports it as a PDF. The header, client, transport fields and detail lines go into
 * fixed cells, and a pipe-joined text is built and passed to GenerarCBB. The image read back from
 * Plantillas\hash.png and an optional logo are then placed over cell ranges, and borders and fills
 * are drawn in the configured colour. Most settings are read from ClsParametros, and the PDF path
 * is written back to ClsParametros.Loc_ArchivoFinal. Every COM object is released in the finally
 * block whether the steps succeed or fail.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using System.Drawing;

namespace ObroTor
{
    partial class ClsExcel
    {
        /// <summary>
        /// xDetalles sets how many entries of eDetalle are written, so it must not exceed
        /// eDetalle.Count. xImpresion chooses among preview (0), print (1) and PDF export (2).
        /// xNombre, xExcel and xDirecto are read only in mode 2.
        /// </summary>
        public static void DocFE09(string xNumero, string xNombre, ClsEstructura.Factura eFactura, Int32 xDetalles, List<ClsDetalles> eDetalle, Int32 xImpresion, Int32 xAbrir, bool xExcel, bool xDirecto)
        {
            // This runs before Excel is created, and the print calls later pass no printer
            // argument, so they go to Excel's current printer.
            ClsAPIs.myPrinters.SetDefaultPrinter(ClsParametros.Loc_ImpNormal);

            // Missing.Value fills each optional COM argument so that Excel applies its own default
            // for it.
            object oMissing = System.Reflection.Missing.Value;

            string rutaArchivo = "";
            DateTime dt;

            // Detail rows start at row 21 and advance by two per entry.
            Int32 fila = 21;

            // All COM references are declared outside the try so that the finally block can
            // release whichever of them were created before a failure.
            Microsoft.Office.Interop.Excel.Application objApp = null;
            Microsoft.Office.Interop.Excel.Workbook objLibro = null;
            Microsoft.Office.Interop.Excel.Workbooks objLibros = null;
            Microsoft.Office.Interop.Excel.Worksheet objHoja = null;
            Microsoft.Office.Interop.Excel.Range objHRango = null;
            Microsoft.Office.Interop.Excel.Range objCRango = null;
            Microsoft.Office.Interop.Excel.Range objRango = null;
            Microsoft.Office.Interop.Excel.Borders objBordes = null;
            try
            {
                objApp = new Microsoft.Office.Interop.Excel.Application();
                objApp.Visible = false;
                // Loc_Excel set to "1" shows Excel while the template opens; it is hidden
                // again either way.
                if (ClsParametros.Loc_Excel == "1")
                {
                    objApp.Visible = true;
                }

                objLibros = objApp.Workbooks;
                rutaArchivo = Application.StartupPath + @"\Plantillas\09GR.xlt";
                // If the template file is absent, Open throws. The catch then shows the message
                // and the finally block quits Excel.
                objLibro = objLibros.Open(rutaArchivo, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing);
                objApp.Visible = false;
                // The code works only on the sheet that is active when the template opens.
                objHoja = objLibro.ActiveSheet;
                objHRango = objHoja.Cells;

                // An Emision value that cannot be parsed as a date throws here, which aborts the
                // document before any data is written.
                dt = Convert.ToDateTime(eFactura.Emision);

                string[] Reg;
                string Serie;
                string Numero;
                // The number must contain a dash. For example, "F001-123" gives Serie "F001" and
                // Numero "00000123". With no dash, Reg[1] throws IndexOutOfRangeException and the
                // catch reports it.
                Reg = eFactura.Numero.Trim().Split('-');
                Serie = Reg[0].ToString().Trim();
                Numero = Reg[1].ToString().Trim().PadLeft(8, '0');

                // Emp_Plantilla chooses between two header layouts. Any value other than 1 or 2
                // leaves the company block empty and also skips the logo.
                if (ClsParametros.Emp_Plantilla == 1)
                {
                    // Merging A5:G5 lets the name written into A5 span the merged width.
                    objCRango = objHRango.get_Range("A5", "G5");
                    objCRango.Merge(oMissing);
                    objHRango.Cells[5, 1] = ClsParametros.Emp_Razon.ToUpper();
                    objHRango.Cells[6, 1] = ClsParametros.Emp_Direccion.Trim();
                    objHRango.Cells[7, 1] = ClsParametros.Emp_Ubicacion.Trim();
                }

                // Layout 2 writes the name, address, location and phone into column D, rows 1, 2,
                // 4 and 5. It merges D5:G5, which holds the phone.
                if (ClsParametros.Emp_Plantilla == 2)
                {
                    objCRango = objHRango.get_Range("D5", "G5");
                    objCRango.Merge(oMissing);
                    objHRango.Cells[1, 4] = ClsParametros.Emp_Razon.ToUpper();
                    objHRango.Cells[2, 4] = ClsParametros.Emp_Direccion.Trim();
                    objHRango.Cells[4, 4] = ClsParametros.Emp_Ubicacion.Trim();
                    objHRango.Cells[5, 4] = ClsParametros.Emp_Telefono.Trim();
                }

                // These two cells in column J are filled for every layout.
                objHRango.Cells[1, 10] = "RUC : " + ClsParametros.Emp_Ruc.ToUpper().Trim();
                objHRango.Cells[5, 10] = "Nro : " + Serie.Trim() + "-" + Numero.Trim();

                //Cliente
                objHRango.Cells[12, 2] = eFactura.Ruc.Trim();
                // The plain value written just above stays in the cell unless the trimmed value is
                // exactly 11 characters long. In that case it is replaced with the "RUC : "
                // prefixed form.
                if (eFactura.Ruc.Trim().Length == 11)
                {
                    objHRango.Cells[12, 2] = "RUC : " + eFactura.Ruc.Trim();
                }

                objHRango.Cells[13, 2] = eFactura.Cliente.Trim();
                // Emision and Vencimiento are written as trimmed text, not as the parsed date.
                objHRango.Cells[11, 15] = eFactura.Emision.Trim();
                objHRango.Cells[12, 15] = eFactura.Vencimiento.Trim();

                //Cuerpo Factura
                objHRango.Cells[14, 12] = eFactura.Gr_Servicio;
                // The Gr_ fields are assigned as they are, without trimming, unlike the client
                // fields.
                objHRango.Cells[15, 12] = eFactura.Gr_Motivo;
                objHRango.Cells[16, 12] = eFactura.Gr_Modalidad;

                objHRango.Cells[17, 4] = eFactura.Gr_Partida;
                objHRango.Cells[18, 4] = eFactura.Gr_Llegada;


                // Row 48 holds a fixed "1" in column B beside the plate, type and document values.
                objHRango.Cells[48, 2] = "1";
                objHRango.Cells[48, 4] = eFactura.Gr_Placa;
                objHRango.Cells[48, 9] = eFactura.Gr_Tipo;
                objHRango.Cells[48, 11] = eFactura.Gr_Documento;

                // Total is parsed with the current culture. When it is below 700, A50 and A51 are
                // blanked, and otherwise their template text stays.
                if (Convert.ToDecimal(eFactura.Total) < 700)
                {
                    objHRango.Cells[50, 1] = "";
                    objHRango.Cells[51, 1] = "";
                }

                // A65 and A66 keep their template text only when Emp_Tipo is 4.
                if (ClsParametros.Emp_Tipo != 4)
                {
                    objHRango.Cells[65, 1] = "";
                    objHRango.Cells[66, 1] = "";
                }

                //Detalle De Factura
                if (xDetalles >= 1)
                {
                    // When xDetalles is 0 or negative, the guard skips the loop. Ten entries fill
                    // rows 21, 23, … up to 39.
                    for (Int16 i = 0; i < xDetalles; i++)
                    {
                        objHRango.Cells[fila, 1] = (i + 1).ToString();
                        objHRango.Cells[fila, 3] = eDetalle[i].Codigo;
                        objHRango.Cells[fila, 4] = eDetalle[i].Descripcion;

                        // Every detail row gets the same fixed unit text in column 12.
                        objHRango.Cells[fila, 12] = "NIU";

                        // Replace changes each "NaN" substring to "1", so a quantity of "NaN"
                        // prints as 1.
                        objHRango.Cells[fila, 15] = eDetalle[i].Cantidad.Replace("NaN", "1");
                        fila = fila + 2;
                    }
                }

                //CBBRA
                string xCadenaBB = "";

                // The fields are RUC, the fixed "09", series, padded number, Subtotal, Total,
                // Emision without dots, the fixed "6", the client Ruc and Hash, joined by "|". The
                // amounts use the invariant culture with two decimals, so a Subtotal of 100
                // becomes "100.00".
                xCadenaBB = ClsParametros.Emp_Ruc.Trim() + "|" + "09" + "|" + Serie.Trim() + "|" + Numero.Trim() + "|" + Convert.ToDouble(eFactura.Subtotal).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + "|" + Convert.ToDouble(eFactura.Total).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + "|" + eFactura.Emision.Replace(".", "").Trim() + "|6|" + eFactura.Ruc.Trim() + "|" + eFactura.Hash.Trim();
                GenerarCBB(xCadenaBB, 200);

                objCRango = objHRango.get_Range("G59", "J64");
                // The picture is read from Plantillas\hash.png and sized to the left, top, width
                // and height of G59:J64. The parsed float values come from the range's double
                // properties turned into text.
                objHoja.Shapes.AddPicture(Application.StartupPath + @"\Plantillas\hash.png", Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoCTrue, float.Parse(objCRango.Left.ToString()), float.Parse(objCRango.Top.ToString()), float.Parse(objCRango.Width.ToString()), float.Parse(objCRango.Height.ToString()));

                // The logo is added only when the file exists and the layout is 1 or 2, so a
                // missing logo leaves the area blank and does not fail.
                if (System.IO.File.Exists(ClsParametros.Loc_Imagen) && (ClsParametros.Emp_Plantilla == 1 || ClsParametros.Emp_Plantilla == 2))
                {
                    if (ClsParametros.Emp_Plantilla == 1)
                    {
                        // Layout 1 stretches the logo over A1:F4.
                        objCRango = objHRango.get_Range("A1", "F4");
                    }
                    if (ClsParametros.Emp_Plantilla == 2)
                    {
                        // Layout 2 stretches the logo over A1:C7.
                        objCRango = objHRango.get_Range("A1", "C7");
                    }
                    objHoja.Shapes.AddPicture(ClsParametros.Loc_Imagen, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoCTrue, float.Parse(objCRango.Left.ToString()), float.Parse(objCRango.Top.ToString()), float.Parse(objCRango.Width.ToString()), float.Parse(objCRango.Height.ToString()));
                }
                // The PDF name is Loc_Destino\FE<RUC>\<NUMBER>.PDF, all in upper case. The export
                // relies on this when it swaps ".PDF" for ".XML".
                ClsParametros.Loc_ArchivoFinal = ClsParametros.Loc_Destino + @"\FE" + ClsParametros.Emp_Ruc + @"\" + xNumero.Trim().ToUpper() + ".pdf";
                // Upper-casing the whole path turns ".pdf" into ".PDF", which the later ".PDF" to
                // ".XML" swap relies on.
                ClsParametros.Loc_ArchivoFinal = ClsParametros.Loc_ArchivoFinal.ToUpper();

                // These are passed to Color.FromArgb, which throws ArgumentException for any value
                // outside 0–255.
                Int32 Red = ClsParametros.Emp_ColorR;
                Int32 Green = ClsParametros.Emp_ColorG;
                Int32 Blue = ClsParametros.Emp_ColorB;

                //Colores
                objRango = objHRango.get_Range("J3", "Q4");
                // ColorTranslator.ToOle turns the colour into the OLE integer that Excel's Color
                // property expects.
                objRango.Interior.Color = ColorTranslator.ToOle(Color.FromArgb(Red, Green, Blue));

                objRango = objHRango.get_Range("A66", "A66");
                // Only A66 gets the coloured font, and the cell's text stays visible only when
                // Emp_Tipo is 4.
                objRango.Font.Color = ColorTranslator.ToOle(Color.FromArgb(Red, Green, Blue));

                // LineStyle and Weight are set on the whole Borders collection first, then again
                // on each outer edge. The colour is applied to the collection last.
                objRango = objHRango.get_Range("J1", "Q7");
                objBordes = objRango.Borders;
                objBordes.LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlDouble;
                objBordes.Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlMedium;

                objBordes[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeLeft].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlDouble;
                objBordes[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeLeft].Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlMedium;

                objBordes[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeTop].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlDouble;
                objBordes[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeTop].Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlMedium;

                objBordes[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeBottom].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlDouble;
                objBordes[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeBottom].Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlMedium;

                objBordes[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeRight].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlDouble;
                objBordes[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeRight].Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlMedium;

                objBordes.Color = ColorTranslator.ToOle(Color.FromArgb(Red, Green, Blue));

                // A20:Q20 gets a thick double line at its top and bottom edges.
                objRango = objHRango.get_Range("A20", "Q20");
                objBordes = objRango.Borders;
                objBordes[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeTop].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlDouble;
                objBordes[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeTop].Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlThick;
                objBordes[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeTop].Color = ColorTranslator.ToOle(Color.FromArgb(Red, Green, Blue));

                objBordes[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeBottom].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlDouble;
                objBordes[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeBottom].Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlThick;
                objBordes[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeBottom].Color = ColorTranslator.ToOle(Color.FromArgb(Red, Green, Blue));

                // For a two-row range, the top and bottom edges are the top of row 41 and the
                // bottom of row 42.
                objRango = objHRango.get_Range("A41", "Q42");
                objBordes = objRango.Borders;
                objBordes[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeTop].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlDouble;
                objBordes[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeTop].Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlThick;
                objBordes[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeTop].Color = ColorTranslator.ToOle(Color.FromArgb(Red, Green, Blue));

                objBordes[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeBottom].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlDouble;
                objBordes[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeBottom].Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlThick;
                objBordes[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeBottom].Color = ColorTranslator.ToOle(Color.FromArgb(Red, Green, Blue));

                objRango = objHRango.get_Range("B47", "E47");
                objBordes = objRango.Borders;
                objBordes[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeTop].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
                objBordes[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeTop].Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlThin;
                objBordes[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeTop].Color = ColorTranslator.ToOle(Color.FromArgb(Red, Green, Blue));

                objBordes[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeBottom].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
                objBordes[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeBottom].Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlThin;
                objBordes[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeBottom].Color = ColorTranslator.ToOle(Color.FromArgb(Red, Green, Blue));

                objRango = objHRango.get_Range("B48", "E52");
                objBordes = objRango.Borders;
                objBordes[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeTop].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
                objBordes[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeTop].Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlThin;
                objBordes[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeTop].Color = ColorTranslator.ToOle(Color.FromArgb(Red, Green, Blue));

                objBordes[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeBottom].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
                objBordes[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeBottom].Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlThin;
                objBordes[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeBottom].Color = ColorTranslator.ToOle(Color.FromArgb(Red, Green, Blue));

                objRango = objHRango.get_Range("I47", "L47");
                objBordes = objRango.Borders;
                objBordes[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeTop].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
                objBordes[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeTop].Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlThin;
                objBordes[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeTop].Color = ColorTranslator.ToOle(Color.FromArgb(Red, Green, Blue));

                objBordes[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeBottom].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
                objBordes[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeBottom].Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlThin;
                objBordes[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeBottom].Color = ColorTranslator.ToOle(Color.FromArgb(Red, Green, Blue));

                objRango = objHRango.get_Range("I48", "L52");
                objBordes = objRango.Borders;
                objBordes[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeTop].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
                objBordes[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeTop].Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlThin;
                objBordes[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeTop].Color = ColorTranslator.ToOle(Color.FromArgb(Red, Green, Blue));

                objBordes[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeBottom].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
                objBordes[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeBottom].Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlThin;
                objBordes[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeBottom].Color = ColorTranslator.ToOle(Color.FromArgb(Red, Green, Blue));

                // Any xImpresion value other than 0, 1 or 2 falls to default. Nothing is output,
                // and the finally block quits the hidden Excel.
                switch (xImpresion)
                {
                    case 0:
                        // Both the sheet and the application are made visible before the preview.
                        // Visible is therefore still true in finally, and Excel stays open.
                        objHoja.Visible = Microsoft.Office.Interop.Excel.XlSheetVisibility.xlSheetVisible;
                        objApp.Visible = true;
                        objHoja.PrintPreview(oMissing);
                        break;
                    case 1:
                        // With every argument defaulted, PrintOutEx prints the active sheet once.
                        objHoja.PrintOutEx(oMissing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                        // Alerts are switched off around Close so that no save prompt appears, and
                        // then they are restored.
                        objApp.DisplayAlerts = false;
                        objLibro.Close(Type.Missing, Type.Missing, Type.Missing);
                        objApp.DisplayAlerts = true;
                        break;
                    case 2:
                        // With xDirecto set, a printed copy is made before the export.
                        if (xDirecto)
                        {
                            objHoja.PrintOutEx(oMissing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                        }
                        // Copy overwrites the XML and throws if the TEMP source named by xNombre
                        // is missing. Then the old PDF is deleted; File.Delete does nothing if it
                        // does not exist.
                        string _ARCHIVO = ClsParametros.Loc_Destino + @"\FE" + ClsParametros.Emp_Ruc + @"\TEMP\" + xNombre;
                        // Because Loc_ArchivoFinal is upper case, this yields the same folder and
                        // number with an .XML extension.
                        string _XML = ClsParametros.Loc_ArchivoFinal.Replace(".PDF", ".XML");
                        System.IO.File.Copy(_ARCHIVO, _XML, true);
                        System.IO.File.Delete(ClsParametros.Loc_ArchivoFinal);

                        objApp.DisplayAlerts = false;
                        // The PDF is written to Loc_ArchivoFinal. Replace(".xls", ".pdf") finds no
                        // lower-case match in the upper-case path, so the path passes through as
                        // it is.
                        objLibro.ExportAsFixedFormat(Microsoft.Office.Interop.Excel.XlFixedFormatType.xlTypePDF, ClsParametros.Loc_ArchivoFinal.Replace(".xls", ".pdf"), Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                        // When xExcel is set, the workbook stays open in a visible Excel, and
                        // DisplayAlerts is left false.
                        if (xExcel)
                        {
                            objApp.Visible = true;
                        }
                        else
                        {
                            objLibro.Close(Type.Missing, Type.Missing, Type.Missing);
                            objApp.DisplayAlerts = true;
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // The exception is only shown in a message box. The method then returns normally
                // after the finally block, so the caller receives no exception.
                MessageBox.Show(ex.Message);
            }
            finally
            {
                // The COM references are released from the innermost to the outermost, and the
                // process ends once every reference is gone.
                if (objBordes != null)
                {
                    // FinalReleaseComObject drops the wrapper's reference count to zero. Setting
                    // the variable to null avoids using the released object afterwards.
                    System.Runtime.InteropServices.Marshal.FinalReleaseComObject(objBordes);
                    objBordes = null;
                }
                if (objRango != null)
                {
                    // Only the range currently held in objRango is released here, because each
                    // get_Range assignment above replaced the variable.
                    System.Runtime.InteropServices.Marshal.FinalReleaseComObject(objRango);
                    objRango = null;
                }
                if (objCRango != null)
                {
                    System.Runtime.InteropServices.Marshal.FinalReleaseComObject(objCRango);
                    objCRango = null;
                }
                if (objHRango != null)
                {
                    System.Runtime.InteropServices.Marshal.FinalReleaseComObject(objHRango);
                    objHRango = null;
                }
                if (objHoja != null)
                {
                    System.Runtime.InteropServices.Marshal.FinalReleaseComObject(objHoja);
                    objHoja = null;
                }
                if (objLibro != null)
                {
                    System.Runtime.InteropServices.Marshal.FinalReleaseComObject(objLibro);
                    objLibro = null;
                }
                if (objLibros != null)
                {
                    System.Runtime.InteropServices.Marshal.FinalReleaseComObject(objLibros);
                    objLibros = null;
                }
                if (objApp != null)
                {
                    // Excel is quit, with its workbook discarded unsaved, unless it is left shown
                    // to the user: the preview, or the export with xExcel set.
                    if (!objApp.Visible)
                    {
                        objApp.DisplayAlerts = false;
                        objApp.Quit();
                    }
                    // Visible must be read before this release, because the wrapper cannot be used
                    // once it is released.
                    System.Runtime.InteropServices.Marshal.FinalReleaseComObject(objApp);
                    objApp = null;
                }
            }
        }
    }
}
