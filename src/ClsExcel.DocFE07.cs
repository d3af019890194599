/*
 * Fills an Excel template with the data of a type 07 document, adds a QR code and an optional
 * logo, applies the company colour, and then previews, prints or exports the result to PDF.
 * GenerarCBB encodes a pipe-joined summary of the document and writes it to Plantillas\hash.png,
 * which DocFE07 reads right after through Shapes.AddPicture, so that call must come first. Layout,
 * company data, paths and colours all come from static ClsParametros fields, and DocFE07 sets
 * ClsParametros.Loc_ArchivoFinal to the PDF path as a side effect. Every Excel object taken over
 * COM is held in a local so the finally block can release it.
 */
using Gma.QrCodeNet.Encoding;
using Gma.QrCodeNet.Encoding.Windows.Render;
using Microsoft.Office.Interop.Excel;
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

namespace ObroTor
{
    internal partial class ClsExcel
    {
        /// <summary>
        /// Writes the QR code of xTexto, xLado pixels a side, to Plantillas\hash.png beside the
        /// executable, where the documents pick it up.
        /// </summary>
        public static void GenerarCBB(string xTexto, int xLado)
        {
            // Level M is the medium QR error-correction level, which can recover about 15% of
            // damaged codewords.
            QrEncoder xCodificador = new QrEncoder(ErrorCorrectionLevel.M);
            QrCode xCodigo = xCodificador.Encode(xTexto);
            // FixedCodeSize makes the whole image, with its two-module quiet zone, xLado pixels a
            // side, so the module size is derived from how many modules the encoded text needs. A
            // call with 200 gives a 200×200 PNG whatever the text length.
            GraphicsRenderer xDibujo = new GraphicsRenderer(new FixedCodeSize(xLado, QuietZoneModules.Two), System.Drawing.Brushes.Black, System.Drawing.Brushes.White);
            // FileMode.Create truncates any existing hash.png, so each call replaces the image of
            // the previous document. The Plantillas folder must already exist, or the FileStream
            // constructor throws.
            using (FileStream xArchivo = new FileStream(System.Windows.Forms.Application.StartupPath + "\\Plantillas\\hash.png", FileMode.Create))
            {
                xDibujo.WriteToStream(xCodigo.Matrix, ImageFormat.Png, xArchivo);
            }
        }

        /// <summary>
        /// xNumero names the output PDF and xNombre names the file taken from the TEMP folder. Only
        /// the first xDetalles entries of eDetalle are used. xImpresion selects preview (0), print
        /// (1) or export (2), and xExcel and xDirecto matter only for the export.
        /// </summary>
        public static void DocFE07(string xNumero, string xNombre, ClsEstructura.Factura eFactura, int xDetalles, System.Collections.Generic.List<ClsDetalles> eDetalle, int xImpresion, int xAbrir, bool xExcel, bool xDirecto)
        {
            // The printer is switched before Excel starts, so the PrintOutEx and PrintPreview
            // calls below, which name no printer, go to Loc_ImpNormal.
            ClsAPIs.myPrinters.SetDefaultPrinter(ClsParametros.Loc_ImpNormal);
            // Missing.Value stands for each optional COM argument left out of Open and the later
            // calls.
            object m = System.Reflection.Missing.Value;
            string m_sFileName = "";
            DateTime now;

            // Linea is the sheet row of the next item and moves down two rows per item.
            int Linea = 21;

            Microsoft.Office.Interop.Excel.Application excelApp = null;
            Microsoft.Office.Interop.Excel.Workbook excelWorkbook = null;
            Microsoft.Office.Interop.Excel.Workbooks excelWorkbooks = null;
            Microsoft.Office.Interop.Excel.Worksheet excelWorksheet = null;
            Microsoft.Office.Interop.Excel.Range excelRange = null;
            Microsoft.Office.Interop.Excel.Shapes ms = null;
            Microsoft.Office.Interop.Excel.Range oRange = null;
            Microsoft.Office.Interop.Excel.Range xRange = null;
            Microsoft.Office.Interop.Excel.Borders oBorders = null;

            try
            {
                excelApp = new Microsoft.Office.Interop.Excel.Application();
                excelApp.Visible = false;
                // Excel is shown while the template opens only when Loc_Excel is "1", and it is
                // hidden again right after the open.
                if (ClsParametros.Loc_Excel == "1")
                    excelApp.Visible = true;
                excelWorkbooks = excelApp.Workbooks;

                m_sFileName = System.Windows.Forms.Application.StartupPath + "\\Plantillas\\07NC.xlt";
                // With Editable left out, Workbooks.Open on an .xlt template opens a new workbook
                // based on it, so the template file on disk is not changed.
                excelWorkbook = excelWorkbooks.Open(m_sFileName, m, m, m, m, m, m, m, m, m, m, m, m, m, m);
                excelApp.Visible = false;

                excelWorksheet = (Microsoft.Office.Interop.Excel.Worksheet)excelWorkbook.ActiveSheet;
                excelRange = excelWorksheet.Cells;

                // Emision must parse as a date under the current culture. If it does not,
                // FormatException goes to the catch block and no document is produced.
                now = Convert.ToDateTime(eFactura.Emision);

                // Numero is split on '-', so "F001-123" gives serie "F001" and folio "00000123".
                // Parts after a second hyphen are dropped. A number with no hyphen throws
                // IndexOutOfRangeException at xCorrelativo[1], which the catch reports.
                string[] xCorrelativo = eFactura.Numero.Trim().Split('-');
                string xSerie = xCorrelativo[0].ToString().Trim();
                string xFolio = xCorrelativo[1].ToString().Trim().PadLeft(8, '0');

                // Emp_Plantilla picks where the company block goes. With any value other than 1 or
                // 2, whatever the template has there is left as it is.
                if (ClsParametros.Emp_Plantilla == 1)
                {
                    oRange = excelRange.get_Range("A5", "G5");
                    oRange.Merge(m);
                    excelRange.Cells[5, 1] = ClsParametros.Emp_Razon.ToUpper();
                    excelRange.Cells[6, 1] = ClsParametros.Emp_Direccion.Trim();
                    excelRange.Cells[7, 1] = ClsParametros.Emp_Ubicacion.Trim();
                }
                if (ClsParametros.Emp_Plantilla == 2)
                {
                    oRange = excelRange.get_Range("D5", "G5");
                    oRange.Merge(m);
                    excelRange.Cells[1, 4] = ClsParametros.Emp_Razon.ToUpper();
                    excelRange.Cells[2, 4] = ClsParametros.Emp_Direccion.Trim();
                    excelRange.Cells[4, 4] = ClsParametros.Emp_Ubicacion.Trim();
                    excelRange.Cells[5, 4] = ClsParametros.Emp_Telefono.Trim();
                }
                excelRange.Cells[1, 9] = "RUC : " + ClsParametros.Emp_Ruc.ToUpper().Trim();
                excelRange.Cells[5, 9] = "Nro : " + xSerie.Trim() + "-" + xFolio.Trim();

                excelRange.Cells[12, 2] = eFactura.Ruc.Trim();
                // Only an 11-character Ruc gets the "RUC : " prefix. Any other identifier is
                // written bare.
                if (eFactura.Ruc.Trim().Length == 11)
                    excelRange.Cells[12, 2] = "RUC : " + eFactura.Ruc.Trim();
                excelRange.Cells[13, 2] = eFactura.Cliente.Trim();

                excelRange.Cells[11, 15] = eFactura.Emision.Trim();

                excelRange.Cells[17, 4] = eFactura.NC_Documento.Trim();
                excelRange.Cells[18, 4] = eFactura.NC_Motivo.Trim();
                excelRange.Cells[17, 15] = eFactura.NC_Referencia.Trim();
                excelRange.Cells[18, 15] = eFactura.NC_Fecha.Trim();

                // Codes other than PEN, EUR and USD keep the "S/" default.
                string xMoneda = "S/";
                switch (eFactura.Moneda.Trim().ToUpper())
                {
                    case "PEN":
                        xMoneda = "S/";
                        break;
                    case "EUR":
                        xMoneda = "€";
                        break;
                    case "USD":
                        xMoneda = "$";
                        break;
                }

                excelRange.Cells[41, 16] = eFactura.Subtotal.Trim();
                // The middle total is derived as Total minus Subtotal, so a Total of 118.00 and a
                // Subtotal of 100.00 give "18.00". Both strings are parsed under the current
                // culture.
                excelRange.Cells[42, 16] = (Convert.ToDecimal(eFactura.Total.Trim()) - Convert.ToDecimal(eFactura.Subtotal.Trim())).ToString("0.00");
                excelRange.Cells[43, 16] = eFactura.Total.Trim();
                excelRange.Cells[41, 15] = xMoneda;
                excelRange.Cells[42, 15] = xMoneda;
                excelRange.Cells[43, 15] = xMoneda;
                excelRange.Cells[45, 3] = eFactura.Letras.Trim();

                excelRange.Cells[52, 1] = "Resumen: " + eFactura.Hash;

                // For totals below 700, the template text in rows 50 and 51 is blanked.
                if (Convert.ToDecimal(eFactura.Total) < 700)
                {
                    excelRange.Cells[50, 1] = "";
                    excelRange.Cells[51, 1] = "";
                }

                // Rows 65 and 66 keep their template text only when Emp_Tipo is 4.
                if (ClsParametros.Emp_Tipo != 4)
                {
                    excelRange.Cells[65, 1] = "";
                    excelRange.Cells[66, 1] = "";
                }

                // Each item takes two rows starting at row 21, so the n-th item lands on row 21 +
                // 2n. The rows stop above the totals at row 41, so ten items fit and any more are
                // left out. xDetalles must not exceed eDetalle.Count or the indexer throws.
                if (xDetalles >= 1)
                {
                    for (short i = 0; i < xDetalles && Linea < 41; i++)
                    {
                        excelRange.Cells[Linea, 1] = eDetalle[i].Codigo;
                        excelRange.Cells[Linea, 3] = eDetalle[i].Cantidad;
                        excelRange.Cells[Linea, 4] = eDetalle[i].Descripcion;
                        excelRange.Cells[Linea, 11] = xMoneda;
                        excelRange.Cells[Linea, 12] = eDetalle[i].Precio;
                        excelRange.Cells[Linea, 15] = xMoneda;
                        // The line amount is recomputed as Cantidad × Precio and not read from the
                        // item, so 3 × 2.50 writes "7.50". It is formatted with the current
                        // culture's decimal separator.
                        excelRange.Cells[Linea, 16] = (Convert.ToDecimal(eDetalle[i].Cantidad) * Convert.ToDecimal(eDetalle[i].Precio)).ToString("0.00");
                        Linea += 2;
                    }
                }

                // The QR payload is pipe-joined. Its amounts are formatted with the invariant
                // culture, so they always use a dot: a Subtotal of 100 and a Total of 118 give
                // "…|100.00|118.00|…". The dots are stripped from Emision before it is appended.
                string xQR = ClsParametros.Emp_Ruc.Trim() + "|" + "07" + "|" + xSerie.Trim() + "|" + xFolio.Trim() + "|" + Convert.ToDouble(eFactura.Subtotal).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + "|" + Convert.ToDouble(eFactura.Total).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + "|" + eFactura.Emision.Replace(".", "").Trim() + "|" + "6" + "|" + eFactura.Ruc.Trim() + "|" + eFactura.Hash.Trim();
                // The PNG must exist before AddPicture below reads it from the same path.
                GenerarCBB(xQR, 200);

                oRange = excelRange.get_Range("G54", "H59");
                ms = excelWorksheet.Shapes;
                // msoFalse embeds a copy and does not link to the file, and msoCTrue saves the
                // picture with the workbook. The image is stretched to the point bounds of
                // G54:H59, so later rewrites of hash.png do not touch this sheet.
                ms.AddPicture(System.Windows.Forms.Application.StartupPath + "\\Plantillas\\hash.png", Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoCTrue, Convert.ToSingle(oRange.Left.ToString()), Convert.ToSingle(oRange.Top.ToString()), Convert.ToSingle(oRange.Width.ToString()), Convert.ToSingle(oRange.Height.ToString()));

                // The logo is optional, and there is none when Emp_Plantilla is neither 1 nor 2.
                if (System.IO.File.Exists(ClsParametros.Loc_Imagen) && (ClsParametros.Emp_Plantilla == 1 || ClsParametros.Emp_Plantilla == 2))
                {
                    // Each layout has its own logo box, A1:F4 for layout 1 and A1:C7 for layout 2,
                    // and the logo is scaled to fill it.
                    if (ClsParametros.Emp_Plantilla == 1)
                        oRange = excelRange.get_Range("A1", "F4");
                    if (ClsParametros.Emp_Plantilla == 2)
                        oRange = excelRange.get_Range("A1", "C7");
                    ms = excelWorksheet.Shapes;
                    ms.AddPicture(ClsParametros.Loc_Imagen, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoCTrue, Convert.ToSingle(oRange.Left.ToString()), Convert.ToSingle(oRange.Top.ToString()), Convert.ToSingle(oRange.Width.ToString()), Convert.ToSingle(oRange.Height.ToString()));
                }

                // The PDF goes to Loc_Destino\FE<Emp_Ruc>\<XNUMERO>.pdf. The whole path is then
                // upper-cased, so the extension becomes ".PDF".
                ClsParametros.Loc_ArchivoFinal = ClsParametros.Loc_Destino + "\\FE" + ClsParametros.Emp_Ruc + "\\" + xNumero.Trim().ToUpper() + ".pdf";
                ClsParametros.Loc_ArchivoFinal = ClsParametros.Loc_ArchivoFinal.ToUpper();

                // Color.FromArgb throws ArgumentException for any component outside 0–255, and the
                // catch block reports it.
                int R = ClsParametros.Emp_ColorR;
                int G = ClsParametros.Emp_ColorG;
                int B = ClsParametros.Emp_ColorB;

                xRange = excelRange.get_Range("I3", "R4");
                // ColorTranslator.ToOle gives the BGR-ordered integer that Excel's Color property
                // expects.
                xRange.Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.FromArgb(R, G, B));

                xRange = excelRange.get_Range("A66", "A66");
                xRange.Font.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.FromArgb(R, G, B));

                // Setting LineStyle and Weight on the whole Borders collection applies to every
                // border of I1:R7. Each outer edge is then set explicitly to a medium double line
                // in the company colour.
                xRange = excelRange.get_Range("I1", "R7");
                oBorders = xRange.Borders;
                oBorders.LineStyle = XlLineStyle.xlDouble;
                oBorders.Weight = XlBorderWeight.xlMedium;
                oBorders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlDouble;
                oBorders[XlBordersIndex.xlEdgeLeft].Weight = XlBorderWeight.xlMedium;
                oBorders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlDouble;
                oBorders[XlBordersIndex.xlEdgeTop].Weight = XlBorderWeight.xlMedium;
                oBorders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlDouble;
                oBorders[XlBordersIndex.xlEdgeBottom].Weight = XlBorderWeight.xlMedium;
                oBorders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlDouble;
                oBorders[XlBordersIndex.xlEdgeRight].Weight = XlBorderWeight.xlMedium;
                oBorders.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.FromArgb(R, G, B));

                // A20:R20 gets double rules above and below, framing the row just above the first
                // item row.
                xRange = excelRange.get_Range("A20", "R20");
                oBorders = xRange.Borders;
                oBorders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlDouble;
                oBorders[XlBordersIndex.xlEdgeTop].Weight = XlBorderWeight.xlMedium;
                oBorders[XlBordersIndex.xlEdgeTop].Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.FromArgb(R, G, B));
                oBorders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlDouble;
                oBorders[XlBordersIndex.xlEdgeBottom].Weight = XlBorderWeight.xlMedium;
                oBorders[XlBordersIndex.xlEdgeBottom].Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.FromArgb(R, G, B));

                // The totals block A41:R43 gets the same top and bottom rules, in line with the
                // rows written at 41 to 43.
                xRange = excelRange.get_Range("A41", "R43");
                oBorders = xRange.Borders;
                oBorders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlDouble;
                oBorders[XlBordersIndex.xlEdgeTop].Weight = XlBorderWeight.xlMedium;
                oBorders[XlBordersIndex.xlEdgeTop].Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.FromArgb(R, G, B));
                oBorders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlDouble;
                oBorders[XlBordersIndex.xlEdgeBottom].Weight = XlBorderWeight.xlMedium;
                oBorders[XlBordersIndex.xlEdgeBottom].Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.FromArgb(R, G, B));

                // With any xImpresion other than 0, 1 or 2, nothing is shown, printed or exported.
                // Excel is still hidden then, so the finally block quits it.
                switch (xImpresion)
                {
                    case 0:
                        excelWorksheet.Visible = XlSheetVisibility.xlSheetVisible;
                        excelApp.Visible = true;
                        // Making Excel visible here also keeps the finally block from quitting it,
                        // so the preview stays open for the user.
                        excelWorksheet.PrintPreview(m);
                        break;
                    case 1:
                        excelWorksheet.PrintOutEx();
                        // Turning off DisplayAlerts lets Close discard the unsaved workbook with
                        // no save prompt.
                        excelApp.DisplayAlerts = false;
                        excelWorkbook.Close();
                        excelApp.DisplayAlerts = true;
                        break;
                    case 2:
                        // With xDirecto set, a paper copy is printed as well as the PDF export.
                        if(xDirecto)
                            excelWorksheet.PrintOutEx();
                        string xArchivo, xXml;
                        // The file xNombre in the TEMP folder is copied beside the PDF with the
                        // same base name and an .xml extension, overwriting any earlier copy. The
                        // ".PDF" replace works only because the path was upper-cased. A missing
                        // source file throws before the export, so no PDF is written.
                        xArchivo = ClsParametros.Loc_Destino + "\\FE" + ClsParametros.Emp_Ruc + "\\TEMP\\" + xNombre;
                        xXml = ClsParametros.Loc_ArchivoFinal.Replace(".PDF", ".xml");
                        File.Copy(xArchivo, xXml, true);
                        // Then any earlier PDF is deleted so the export replaces it. File.Delete
                        // does not throw when the file is absent.
                        File.Delete(ClsParametros.Loc_ArchivoFinal);
                        excelApp.DisplayAlerts = false;

                        // The path is already upper-case, so Replace(".xls", ".pdf") matches
                        // nothing and the PDF is written to Loc_ArchivoFinal unchanged.
                        excelWorkbook.ExportAsFixedFormat(XlFixedFormatType.xlTypePDF, ClsParametros.Loc_ArchivoFinal.Replace(".xls", ".pdf"));
                        // With xExcel set, the workbook stays open and visible after the export,
                        // and the finally block does not quit Excel.
                        if (xExcel)
                            excelApp.Visible = true;
                        else
                        {
                            excelWorkbook.Close();
                            excelApp.DisplayAlerts = true;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // Errors are shown to the user and not rethrown, so the caller gets no signal that
                // the document failed. The finally block still releases Excel.
                MessageBox.Show(ex.Message);
            }
            finally
            {
                // COM wrappers are released from the innermost to the outermost, and Excel's
                // process ends when no references remain.
                if (oBorders != null)
                {
                    System.Runtime.InteropServices.Marshal.FinalReleaseComObject(oBorders);
                    oBorders = null;
                }
                if (xRange != null)
                {
                    System.Runtime.InteropServices.Marshal.FinalReleaseComObject(xRange);
                    xRange = null;
                }
                if (oRange != null)
                {
                    System.Runtime.InteropServices.Marshal.FinalReleaseComObject(oRange);
                    oRange = null;
                }
                if (ms != null)
                {
                    System.Runtime.InteropServices.Marshal.FinalReleaseComObject(ms);
                    ms = null;
                }
                if (excelRange != null)
                {
                    System.Runtime.InteropServices.Marshal.FinalReleaseComObject(excelRange);
                    excelRange = null;
                }
                if (excelWorksheet != null)
                {
                    System.Runtime.InteropServices.Marshal.FinalReleaseComObject(excelWorksheet);
                    excelWorksheet = null;
                }
                if (excelWorkbook != null)
                {
                    System.Runtime.InteropServices.Marshal.FinalReleaseComObject(excelWorkbook);
                    excelWorkbook = null;
                }
                if (excelWorkbooks != null)
                {
                    System.Runtime.InteropServices.Marshal.FinalReleaseComObject(excelWorkbooks);
                    excelWorkbooks = null;
                }
                if (excelApp != null)
                {
                    // Excel is quit, with its workbook discarded unsaved, unless it is left shown
                    // to the user: the preview, or the export with xExcel set.
                    if (!excelApp.Visible)
                    {
                        excelApp.DisplayAlerts = false;
                        excelApp.Quit();
                    }
                    System.Runtime.InteropServices.Marshal.FinalReleaseComObject(excelApp);
                    excelApp = null;
                }
            }
        }
    }
}
