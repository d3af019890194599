/*
 * Fills an Excel invoice template with the issuer, customer, amounts, bank accounts, item lines, a
 * QR picture and a logo, colours it with the company RGB setting, then shows a print preview,
 * prints, or exports a PDF next to a copied XML file. DocFE01 runs top to bottom in one pass,
 * reading settings from ClsParametros throughout and storing the output path in
 * ClsParametros.Loc_ArchivoFinal, where other code can read it afterwards. Any exception is
 * reported in a message box, and the finally block releases the COM objects and quits Excel unless
 * the workbook was left on screen.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using Excel = Microsoft.Office.Interop.Excel;


namespace ObroTor
{
    partial class ClsExcel
    {
        /// <summary>
        /// Writes one invoice into a new Excel instance. xDetalles is how many entries of eDetalle
        /// to print. xImpresion picks the output: 0 preview, 1 print, 2 PDF export. Any other value
        /// does none of these, so the hidden Excel is just quit. xDirecto also prints before
        /// exporting, xExcel leaves Excel open after the export, and xNombre names the XML file in
        /// the TEMP folder. When xDetraccion is true the detraction lines are blanked, and xNumero
        /// becomes the PDF file name.
        /// </summary>
        public static void DocFE01(bool xDetraccion, string xNumero, string xNombre, ClsEstructura.Factura eFactura,
                                   int xDetalles, List<ClsDetalles> eDetalle, int xImpresion, int xAbrir,
                                   bool xExcel, bool xDirecto)
        {
            // The configured printer is made the default before Excel starts, since the print
            // calls below pass no printer name.
            ClsAPIs.myPrinters.SetDefaultPrinter(ClsParametros.Loc_ImpNormal);
            object Nulo = System.Reflection.Missing.Value;
            string direccion = "";
            DateTime fecha;
            // col holds the worksheet row for the next item line. It starts at 18, the first row
            // under the header band A17:T17, and grows by two per item.
            int col = 18;
            string xSimbolo = "S/";
            Excel._Application excel = null;
            Excel._Workbook wb = null;
            Excel.Workbooks workbooks = null;
            Excel._Worksheet hoja = null;
            Excel.Range Rango = null;
            Excel.Range myRange = null;
            Excel.Borders bordes = null;

            try
            {
                excel = new Excel.Application();
                excel.Visible = false;
                // With Loc_Excel set to "1", Excel is shown only while the template opens. It is
                // hidden again right after, so the quit check in finally sees it hidden unless a
                // later branch shows it.
                if (ClsParametros.Loc_Excel.Equals("1"))
                {
                    excel.Visible = true;
                }
                workbooks = excel.Workbooks;
                direccion = Application.StartupPath + "\\Plantillas\\01Factura.xlt";
                // Every optional Open argument is passed as Missing, so Excel uses its defaults. A
                // missing template throws here and ends in the message box with nothing printed.
                wb = workbooks.Open(direccion, Nulo, Nulo, Nulo, Nulo, Nulo, Nulo, Nulo, Nulo, Nulo, Nulo, Nulo, Nulo, Nulo, Nulo);
                excel.Visible = false;
                hoja = (Excel.Worksheet)wb.ActiveSheet;
                Rango = hoja.Cells;
                // A date string that cannot be parsed throws here, before any cell is written.
                fecha = Convert.ToDateTime(eFactura.Emision);
                // Numero must be "series-number". With "F001-123", serie is "F001" and correlativo
                // becomes "00000123". Without a hyphen documento[1] throws, and segments after a
                // second hyphen are ignored.
                String[] documento = eFactura.Numero.Trim().Split('-');
                String serie = documento[0].ToString().Trim();
                String correlativo = documento[1].ToString().Trim().PadLeft(8, '0');

                // Template 1 puts the issuer block in column A, rows 5 to 7. Template 2 puts it in
                // column D, rows 1 to 5, with a phone line. Any other number writes no issuer
                // block.
                if (ClsParametros.Emp_Plantilla==1)
                {
                    myRange = Rango.get_Range("A5", "G5");
                    myRange.Merge(Nulo);
                    Rango.Cells[5, 1] = ClsParametros.Emp_Razon.ToUpper();
                    Rango.Cells[6, 1] = ClsParametros.Emp_Direccion.Trim();
                    Rango.Cells[7, 1] = ClsParametros.Emp_Ubicacion.Trim();
                }
                if (ClsParametros.Emp_Plantilla==2)
                {
                    myRange = Rango.get_Range("D5", "G5");
                    myRange.Merge(Nulo);
                    Rango.Cells[1, 4] = ClsParametros.Emp_Razon.ToUpper();
                    Rango.Cells[2, 4] = ClsParametros.Emp_Direccion.Trim();
                    Rango.Cells[4, 4] = ClsParametros.Emp_Ubicacion.Trim();
                    Rango.Cells[5, 4] = ClsParametros.Emp_Telefono.Trim();
                }
                Rango.Cells[1, 9] = "RUC : " + ClsParametros.Emp_Ruc.ToUpper().Trim();
                Rango.Cells[5, 9] = "Nro : " + serie.Trim() + "-" + correlativo.Trim();
                Rango.Cells[12, 2] = "RUC : " + eFactura.Ruc.Trim();
                Rango.Cells[13, 2] = eFactura.Cliente.Trim();
                Rango.Cells[14, 2] = eFactura.Direccion.Trim();
                Rango.Cells[11, 16] = eFactura.Emision.Trim();
                Rango.Cells[12, 16] = eFactura.Vencimiento.Trim();
                // Unknown currency codes keep this text and the "S/" symbol, since the switch has
                // no default case.
                Rango.Cells[13, 13] = "SOLES";
                switch (eFactura.Moneda.Trim().ToUpper())
                {
                    case "PEN":
                        Rango.Cells[13, 13] = "SOLES";
                        xSimbolo = "S/";
                        break;
                    case "EUR":
                        Rango.Cells[13, 13] = "EUROS";
                        xSimbolo = "€";
                        break;
                    case "USD":
                        Rango.Cells[13, 13] = "DOLARES AMERICANOS";
                        xSimbolo = "$";
                        break;
                }
                Rango.Cells[14, 13] = eFactura.Da_Numero.Trim();
                // Row 49 is the tax line: the percentage label goes here, and column Q gets the
                // amount computed as total minus subtotal.
                Rango.Cells[49, 13] = ClsParametros.Emp_Porcentaje + "%";
                // With Con_Numero set, the ISC amount is printed as zero; otherwise it is parsed
                // from eFactura.Isc. Each amount gets a leading apostrophe so Excel keeps the
                // formatted text instead of reading it as a number.
                if (eFactura.Con_Numero != "")
                {
                    Rango.Cells[15, 13] = eFactura.Servicio;
                    Rango.Cells[48, 17] = "'" + Convert.ToDecimal(eFactura.Subtotal.Trim()).ToString("#,##" + ClsParametros.Emp_Formato.Trim());
                    Rango.Cells[50, 17] = "'0.00";
                    Rango.Cells[51, 17] = "'" + Convert.ToDecimal(eFactura.Total.Trim()).ToString("#,##" + ClsParametros.Emp_Formato.Trim());
                    // Example: subtotal "100" and total "118" with Emp_Formato ".00" give
                    // "'18.00". The "#,##" part adds thousands separators, so 1234.5 becomes
                    // "1,234.50". An amount below one loses its leading zero, so 0.5 becomes
                    // ".50". Parsing and separators follow the current culture.
                    Rango.Cells[49, 17] = "'" + (Convert.ToDecimal(eFactura.Total.Trim()) - Convert.ToDecimal(eFactura.Subtotal.Trim())).ToString("#,##" + ClsParametros.Emp_Formato.Trim());
                }
                else
                {
                    Rango.Cells[15, 13] = eFactura.Servicio;
                    Rango.Cells[48, 17] = "'" + Convert.ToDecimal(eFactura.Subtotal.Trim()).ToString("#,##" + ClsParametros.Emp_Formato.Trim());
                    Rango.Cells[50, 17] = "'" + Convert.ToDecimal(eFactura.Isc.Trim()).ToString("#,##" + ClsParametros.Emp_Formato.Trim());
                    Rango.Cells[51, 17] = "'" + Convert.ToDecimal(eFactura.Total.Trim()).ToString("#,##" + ClsParametros.Emp_Formato.Trim());
                    Rango.Cells[49, 17] = "'" + (Convert.ToDecimal(eFactura.Total.Trim()) - Convert.ToDecimal(eFactura.Subtotal.Trim())).ToString("#,##" + ClsParametros.Emp_Formato.Trim());
                }
                Rango.Cells[48, 16] = xSimbolo;
                Rango.Cells[49, 16] = xSimbolo;
                Rango.Cells[50, 16] = xSimbolo;
                Rango.Cells[51, 16] = xSimbolo;
                Rango.Cells[53, 3] = eFactura.Letras.Trim();
                // Row 60 holds the detraction account below row 59; the checks further down may
                // blank both rows.
                Rango.Cells[60, 1] = "Banco de la Nación: " + ClsParametros.Emp_Detraccion;
                Rango.Cells[61, 1] = "Resumen: " + eFactura.Hash;
                if (eFactura.Hash.Trim() == "")
                {
                    Rango.Cells[61, 1] = "";
                }

                // Rows 55 to 57 hold the account list: a header, then up to two bank lines. Each
                // missing bank hides its own row, and opcion counts the missing ones so the header
                // row is hidden when both are absent.
                if (ClsParametros.Emp_Cuentas == 1)
                {
                    int opcion = 0;
                    Rango.Cells[55, 1] = "N° Ctas de " + ClsParametros.Emp_Razon.ToUpper().Trim();
                    int fila = 56;
                    if (ClsParametros.Emp_IdBanco01 != 0)
                    {
                        Rango.Cells[fila, 1] = ClsParametros.Emp_Banco01.ToString();
                        Rango.Cells[fila, 6] = ClsParametros.Emp_Moneda01.ToString();
                        Rango.Cells[fila, 7] = ClsParametros.Emp_Cuenta01.ToString();
                        // fila advances in both branches, so the second bank lands on row 57
                        // whether or not the first one was printed.
                        fila++;
                    }
                    else
                    {
                        opcion++;
                        fila++;
                        myRange = Rango.get_Range("A56", Type.Missing);
                        myRange.EntireRow.Hidden = true;
                    }
                    if (ClsParametros.Emp_IdBanco02 != 0)
                    {
                        Rango.Cells[fila, 1] = ClsParametros.Emp_Banco02.ToString();
                        Rango.Cells[fila, 6] = ClsParametros.Emp_Moneda02.ToString();
                        Rango.Cells[fila, 7] = ClsParametros.Emp_Cuenta02.ToString();
                    }
                    else
                    {
                        opcion++;
                        myRange = Rango.get_Range("A57", Type.Missing);
                        myRange.EntireRow.Hidden = true;
                    }
                    if (opcion == 2)
                    {
                        myRange = Rango.get_Range("A55", Type.Missing);
                        myRange.EntireRow.Hidden = true;
                    }
                }
                else
                {
                    // With accounts turned off, the whole block is hidden, header included.
                    myRange = Rango.get_Range("A55", "A57");
                    myRange.EntireRow.Hidden = true;
                }

                // NO DETRACCION

                if (Convert.ToDecimal(eFactura.Total.Trim()) <= ClsParametros.Gen_Limite && eFactura.Moneda.Trim().ToUpper() == "PEN")
                {
                    // PEN totals at or under Gen_Limite drop the detraction text.
                    Rango.Cells[59, 1] = "";
                    Rango.Cells[60, 1] = "";
                }
                // USD totals are converted with Gen_TC before the comparison: 200 at a rate of 3.5
                // gives 700, which is tested against Gen_Limite. EUR totals skip both limit checks
                // and keep the text unless a later check clears it.
                if ((Convert.ToDecimal(eFactura.Total.Trim()) * ClsParametros.Gen_TC) <= ClsParametros.Gen_Limite && eFactura.Moneda.Trim().ToUpper() == "USD")
                {
                    Rango.Cells[59, 1] = "";
                    Rango.Cells[60, 1] = "";
                }
                // The text is also cleared when no detraction account is configured, or when the
                // caller passes xDetraccion.
                if (ClsParametros.Emp_Detraccion.Trim() == "")
                {
                    Rango.Cells[59, 1] = "";
                    Rango.Cells[60, 1] = "";
                }
                if (xDetraccion)
                {
                    Rango.Cells[59, 1] = "";
                    Rango.Cells[60, 1] = "";
                }
                // Rows 73 and 74 show the Emp_Custodia text in lower case, or both are blanked
                // when it is empty.
                if (ClsParametros.Emp_Custodia.Trim() == "")
                {
                    Rango.Cells[73, 1] = "";
                    Rango.Cells[74, 1] = "";
                }
                else
                {
                    Rango.Cells[74, 1] = ClsParametros.Emp_Custodia.Trim().ToLower();
                }
                // DETALLE
                if (xDetalles >= 1)
                {
                    // Each item takes two rows, starting at row 18, so item i goes on row 18 +
                    // 2*i. The rows stop above the totals block that starts at row 48, so fifteen
                    // items fit and any more are left out. xDetalles must not exceed
                    // eDetalle.Count.
                    for (short i = 0; i < xDetalles && col < 48; i++)
                    {
                        Rango.Cells[col, 1] = eDetalle[i].Codigo;
                        Rango.Cells[col, 3] = eDetalle[i].Cantidad;
                        Rango.Cells[col, 4] = eDetalle[i].Descripcion;
                        Rango.Cells[col, 11] = xSimbolo;
                        Rango.Cells[col, 12] = "'" + Convert.ToDecimal(eDetalle[i].Precio).ToString("#,##" + ClsParametros.Emp_Formato.Trim());
                        Rango.Cells[col, 16] = xSimbolo;
                        // Cantidad is written to column C as given, while the line amount
                        // multiplies the parsed quantity and price. For example, 3 at 12.50 gives
                        // 37.50 in column Q.
                        Rango.Cells[col, 17] = "'" + (Convert.ToDecimal(eDetalle[i].Cantidad) * Convert.ToDecimal(eDetalle[i].Precio)).ToString("#,##" + ClsParametros.Emp_Formato.Trim());
                        col = col + 2;
                    }
                }
                // QR
                String strCodBarra;
                // The fields are pipe separated: issuer RUC, type 01, series, number, subtotal,
                // total, issue date without dots, document type 6, customer RUC and hash. Subtotal
                // and total are formatted with two decimals and a decimal point in any culture.
                strCodBarra = ClsParametros.Emp_Ruc.Trim() + "|01" + "|" + serie.Trim() + "|" + correlativo.Trim() + "|" + Convert.ToDouble(eFactura.Subtotal).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + "|" + Convert.ToDouble(eFactura.Total).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + "|" + eFactura.Emision.Replace(".", "").Trim() + "|6|" + eFactura.Ruc.Trim() + "|" + eFactura.Hash.Trim();
                // The next call reads Plantillas\hash.png, so that file must exist by then.
                GenerarCBB(strCodBarra, 200);
                // The picture is stretched to the position and size of G62:H70. Left, Top, Width
                // and Height come back as objects, so they pass through ToString and float.Parse
                // in the same culture.
                myRange = Rango.get_Range("G62", "H70");
                hoja.Shapes.AddPicture(Application.StartupPath + "\\Plantillas\\hash.png", Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoCTrue, float.Parse(myRange.Left.ToString()), float.Parse(myRange.Top.ToString()), float.Parse(myRange.Width.ToString()), float.Parse(myRange.Height.ToString()));
                // The logo is placed only when the image file exists. Its target range depends on
                // the template, and any other template number has no logo.
                if (File.Exists(ClsParametros.Loc_Imagen) && (ClsParametros.Emp_Plantilla == 1 || ClsParametros.Emp_Plantilla == 2))
                {
                    if (ClsParametros.Emp_Plantilla == 1)
                    {
                        myRange = Rango.get_Range("A1", "F4");
                    }
                    if (ClsParametros.Emp_Plantilla == 2)
                    {
                        myRange = Rango.get_Range("A1", "C7");
                    }
                    hoja.Shapes.AddPicture(ClsParametros.Loc_Imagen, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoCTrue, float.Parse(myRange.Left.ToString()), float.Parse(myRange.Top.ToString()), float.Parse(myRange.Width.ToString()), float.Parse(myRange.Height.ToString()));
                }

                // Example: xNumero "f001-123" gives Loc_Destino\FE<RUC>\F001-123.PDF. The next
                // line upper-cases the whole path, and the ".PDF" replacement in the export branch
                // depends on that.
                ClsParametros.Loc_ArchivoFinal = ClsParametros.Loc_Destino + "\\FE" + ClsParametros.Emp_Ruc + "\\" + xNumero.Trim().ToUpper() + ".pdf";
                ClsParametros.Loc_ArchivoFinal = ClsParametros.Loc_ArchivoFinal.ToUpper();

                // Color.FromArgb throws for any component outside 0 to 255, which ends in the
                // message box before any output. ColorTranslator.ToOle turns the colour into the
                // integer form that Excel's Color properties take.
                int db1 = ClsParametros.Emp_ColorR;
                int db2 = ClsParametros.Emp_ColorG;
                int db3 = ClsParametros.Emp_ColorB;
                myRange = null;
                myRange = Rango.get_Range("I3", "S4");
                myRange.Interior.Color = ColorTranslator.ToOle(Color.FromArgb(db1, db2, db3));

                myRange = Rango.get_Range("A64", "A64");
                myRange.Font.Color = ColorTranslator.ToOle(Color.FromArgb(db1, db2, db3));

                myRange = Rango.get_Range("I1", "T7");
                bordes = myRange.Borders;
                bordes.LineStyle = Type.Missing;
                // The outer edges get a medium line, while the inner borders get a hairline.
                bordes.Weight = Excel.XlBorderWeight.xlHairline;
                bordes.get_Item(Excel.XlBordersIndex.xlEdgeLeft).LineStyle = Excel.XlLineStyle.xlContinuous;
                bordes.get_Item(Excel.XlBordersIndex.xlEdgeLeft).Weight = Excel.XlBorderWeight.xlMedium;
                bordes.get_Item(Excel.XlBordersIndex.xlEdgeTop).LineStyle = Excel.XlLineStyle.xlContinuous;
                bordes.get_Item(Excel.XlBordersIndex.xlEdgeTop).Weight = Excel.XlBorderWeight.xlMedium;
                bordes.get_Item(Excel.XlBordersIndex.xlEdgeBottom).LineStyle = Excel.XlLineStyle.xlContinuous;
                bordes.get_Item(Excel.XlBordersIndex.xlEdgeBottom).Weight = Excel.XlBorderWeight.xlMedium;
                bordes.get_Item(Excel.XlBordersIndex.xlEdgeRight).LineStyle = Excel.XlLineStyle.xlContinuous;
                bordes.get_Item(Excel.XlBordersIndex.xlEdgeRight).Weight = Excel.XlBorderWeight.xlMedium;
                bordes.Color = ColorTranslator.ToOle(Color.FromArgb(db1, db2, db3));

                // Row 17 gets a top and bottom line in the company colour, framing the header
                // above the item rows. The totals rows A48:T51 below are framed the same way.
                myRange = Rango.get_Range("A17", "T17");
                bordes = myRange.Borders;
                bordes.get_Item(Excel.XlBordersIndex.xlEdgeTop).LineStyle = Excel.XlLineStyle.xlContinuous;
                bordes.get_Item(Excel.XlBordersIndex.xlEdgeTop).Weight = Excel.XlBorderWeight.xlMedium;
                bordes.get_Item(Excel.XlBordersIndex.xlEdgeTop).Color = ColorTranslator.ToOle(Color.FromArgb(db1, db2, db3));
                bordes.get_Item(Excel.XlBordersIndex.xlEdgeBottom).LineStyle = Excel.XlLineStyle.xlContinuous;
                bordes.get_Item(Excel.XlBordersIndex.xlEdgeBottom).Weight = Excel.XlBorderWeight.xlMedium;
                bordes.get_Item(Excel.XlBordersIndex.xlEdgeBottom).Color = ColorTranslator.ToOle(Color.FromArgb(db1, db2, db3));

                myRange = Rango.get_Range("A48", "T51");
                bordes = myRange.Borders;
                bordes.get_Item(Excel.XlBordersIndex.xlEdgeTop).LineStyle = Excel.XlLineStyle.xlContinuous;
                bordes.get_Item(Excel.XlBordersIndex.xlEdgeTop).Weight = Excel.XlBorderWeight.xlMedium;
                bordes.get_Item(Excel.XlBordersIndex.xlEdgeTop).Color = ColorTranslator.ToOle(Color.FromArgb(db1, db2, db3));
                bordes.get_Item(Excel.XlBordersIndex.xlEdgeBottom).LineStyle = Excel.XlLineStyle.xlContinuous;
                bordes.get_Item(Excel.XlBordersIndex.xlEdgeBottom).Weight = Excel.XlBorderWeight.xlMedium;
                bordes.get_Item(Excel.XlBordersIndex.xlEdgeBottom).Color = ColorTranslator.ToOle(Color.FromArgb(db1, db2, db3));

                myRange = Rango.get_Range("A55", "J57");
                bordes = myRange.Borders;
                bordes.Color = ColorTranslator.ToOle(Color.FromArgb(db1, db2, db3));

                switch (xImpresion)
                {
                    case 0:
                        // The preview leaves Excel visible, so finally releases the references
                        // without quitting, and the user closes Excel.
                        hoja.Visible = Excel.XlSheetVisibility.xlSheetVisible;
                        excel.Visible = true;
                        hoja.PrintPreview(Nulo);
                        break;
                    case 1:
                        // Alerts are off only around Close, so no save prompt appears. The hidden
                        // Excel is then quit in finally.
                        hoja.PrintOutEx(Nulo);
                        excel.DisplayAlerts = false;
                        wb.Close();
                        excel.DisplayAlerts = true;
                        break;
                    case 2:
                        // xDirecto prints a paper copy before the PDF export.
                        if (xDirecto)
                        {
                            hoja.PrintOutEx(Nulo);
                        }
                        // The XML is copied from the TEMP folder, under the name xNombre, to the
                        // same base name with ".xml". Then the old PDF is deleted before the export
                        // so the new one replaces it.
                        string xTemporal = ClsParametros.Loc_Destino + "\\FE" + ClsParametros.Emp_Ruc + "\\" + "TEMP" + "\\" + xNombre;
                        string xOriginal = ClsParametros.Loc_ArchivoFinal.Replace(".PDF", ".xml");
                        // Copy overwrites an existing XML. A missing temp file throws here, so no
                        // PDF is produced.
                        File.Copy(xTemporal, xOriginal, true);
                        // File.Delete does nothing when the PDF does not exist yet, but throws if
                        // the folder is missing.
                        File.Delete(ClsParametros.Loc_ArchivoFinal);
                        excel.DisplayAlerts = false;
                        // Alerts are off during the export so Excel does not stop with a dialog;
                        // the file gets the upper-cased Loc_ArchivoFinal name.
                        wb.ExportAsFixedFormat(Excel.XlFixedFormatType.xlTypePDF, ClsParametros.Loc_ArchivoFinal.Replace(".xls", ".pdf"));
                        // With xExcel, the workbook stays open on screen and finally does not quit
                        // Excel. Otherwise the workbook is closed here and Excel is quit in
                        // finally.
                        if (xExcel)
                        {
                            excel.Visible = true;
                        }
                        else
                        {
                            wb.Close();
                            excel.DisplayAlerts = true;
                        }
                        break;
                }
            }
            catch (Exception E)
            {
                // Only the message is shown, and the sheet may be partly filled. The finally block
                // still releases Excel and quits it when hidden.
                MessageBox.Show(E.Message);
            }
            finally
            {
                // Release order goes from the innermost object to the application: range, sheet,
                // workbook, collection, then Excel. Release every COM reference that is kept, or
                // the Excel process may not exit.
                if (bordes != null)
                {
                    // FinalReleaseComObject drops the wrapper's reference count to zero at once.
                    // The variable is nulled so nothing touches the released wrapper.
                    Marshal.FinalReleaseComObject(bordes);
                    bordes = null;
                }
                if (myRange != null)
                {
                    Marshal.FinalReleaseComObject(myRange);
                    myRange = null;
                }
                if (Rango != null)
                {
                    Marshal.FinalReleaseComObject(Rango);
                    Rango = null;
                }
                if (hoja != null)
                {
                    Marshal.FinalReleaseComObject(hoja);
                    hoja = null;
                }
                if (wb != null)
                {
                    Marshal.FinalReleaseComObject(wb);
                    wb = null;
                }
                if (workbooks != null)
                {
                    Marshal.FinalReleaseComObject(workbooks);
                    workbooks = null;
                }
                if (excel != null)
                {
                    // Excel is quit, with its workbook discarded unsaved, unless it is left shown
                    // to the user: the preview, or the export with xExcel set.
                    if (!excel.Visible)
                    {
                        excel.DisplayAlerts = false;
                        excel.Quit();
                    }
                    // Visible is read before this release because the wrapper cannot be used
                    // afterwards.
                    Marshal.FinalReleaseComObject(excel);
                    excel = null;
                }
            }
        }
    }
}
