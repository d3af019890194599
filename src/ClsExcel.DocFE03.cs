/*
 * Fills the Plantillas\03Boleta.xlt template in a hidden Excel instance and sends the result to
 * preview, to the printer, or to a PDF. The sheet gets company data, customer data, currency,
 * totals, bank accounts, up to ten item lines and a picture built from a pipe-separated summary.
 * It also gets an optional logo and borders and fills in the company colour. Every setting comes
 * from the static ClsParametros, and the method writes the output path back into
 * ClsParametros.Loc_ArchivoFinal. The steps run in a fixed order: set the printer, start Excel,
 * open the template, write cells, draw shapes, then output. The finally block always releases the
 * COM references and quits Excel unless Excel was left visible for the user.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Data;
using System.IO;
using System.Drawing;
using Color = System.Drawing.Color;
using Excel = Microsoft.Office.Interop.Excel;

namespace ObroTor
{
    partial class ClsExcel
    {
        /// <summary>
        /// xNumero names the PDF and xNombre names the XML file in the TEMP folder. xDetalles is
        /// how many entries of eDetalle to print. xImpresion picks the output mode. With xExcel
        /// set, Excel stays open after the export, and xDirecto also prints before exporting.
        /// </summary>
        public static void DocFE03(string xNumero, string xNombre, ClsEstructura.Factura eFactura, int xDetalles, List<ClsDetalles> eDetalle, int xImpresion, int xAbrir, bool xExcel, bool xDirecto)
        {
            // This runs before Excel is started. The PrintOutEx calls below pass no printer, so
            // they rely on this default.
            ClsAPIs.myPrinters.SetDefaultPrinter(ClsParametros.Loc_ImpNormal);
            object oMissing = System.Reflection.Missing.Value;
            String xArchivo = "";
            DateTime xFEmision;
            // xF is the sheet row of the next item line, and it starts at the first row below the
            // row-17 border.
            int xF = 18;
            // The symbol and the "SOLES" label are defaults that stay in place when the currency
            // code is not PEN, EUR or USD.
            string xSimbolo = "S/";

            Excel.Application xAplicacion = null;
            Excel.Workbook xLibro = null;
            Excel.Workbooks xLibros = null;
            Excel.Worksheet xHoja = null;
            Excel.Range xCeldas = null;
            Excel.Range xRango = null;
            Microsoft.Office.Interop.Excel.Range myRange = null;
            Microsoft.Office.Interop.Excel.Borders borders = null;

            try
            {
                // Starts a COM server from a fixed class ID and casts it to Excel.Application. It
                // stays hidden unless Loc_Excel is "1".
                xAplicacion = (Excel.Application)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("00024500-0000-0000-C000-000000000046")));
                xAplicacion.Visible = false;
                if (ClsParametros.Loc_Excel == "1")
                {
                    xAplicacion.Visible = true;   // Activa Excel para procesamiento de archivos.
                }
                xLibros = xAplicacion.Workbooks;
                xArchivo = Application.StartupPath + "\\Plantillas\\03Boleta.xlt";
                xLibro = xLibros.Open(xArchivo, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing);

                // Excel is hidden again after the template opens, whatever Loc_Excel says. Because
                // the finally block quits Excel only when it is invisible, only the preview and
                // export paths can leave it running.
                xAplicacion.Visible = false;
                xHoja = (Excel.Worksheet)xLibro.ActiveSheet;
                xCeldas = xHoja.Cells;
                xFEmision = System.Convert.ToDateTime(eFactura.Emision);

                // Numero must have the form serie-correlativo. For example, "B001-45" gives "B001"
                // and "00000045". A value without '-' throws at aNumero[1], and the catch shows
                // the message, so the sheet is never output.
                string[] aNumero = eFactura.Numero.Trim().Split('-');
                string xSerie = aNumero[0].ToString().Trim();
                string xCorrelativo = aNumero[1].ToString().Trim().PadLeft(8, '0');

                // Datos de la Empresa
                if (ClsParametros.Emp_Plantilla == 1)
                {
                    // In layout 1, the name sits in the merged A5:G5, followed by the address and
                    // location in A6 and A7.
                    xRango = xCeldas.get_Range("A5", "G5");
                    xRango.Merge(oMissing);
                    xCeldas[5, 1] = ClsParametros.Emp_Razon.ToUpper();
                    xCeldas[6, 1] = ClsParametros.Emp_Direccion.Trim();
                    xCeldas[7, 1] = ClsParametros.Emp_Ubicacion.Trim();
                }

                if (ClsParametros.Emp_Plantilla == 2)
                {
                    // In layout 2, the merged D5:G5 holds the phone, and the name, address and
                    // location go to D1, D2 and D4. For any other Emp_Plantilla value, these cells
                    // keep the template text.
                    xRango = xCeldas.get_Range("D5", "G5");
                    xRango.Merge(oMissing);
                    xCeldas[1, 4] = ClsParametros.Emp_Razon.ToUpper();
                    xCeldas[2, 4] = ClsParametros.Emp_Direccion.Trim();
                    xCeldas[4, 4] = ClsParametros.Emp_Ubicacion.Trim();
                    xCeldas[5, 4] = ClsParametros.Emp_Telefono.Trim();
                }

                // RUC and number go into column I, rows 1 and 5. That is inside the I1:T7 box that
                // gets its coloured double border further down.
                xCeldas[1, 9] = "RUC : " + ClsParametros.Emp_Ruc.ToUpper().Trim();
                xCeldas[5, 9] = "Nro : " + xSerie.Trim() + "-" + xCorrelativo.Trim();

                // Datos del Cliente y del Comprobante
                xCeldas[12, 2] = eFactura.Ruc.Trim();
                xCeldas[13, 2] = eFactura.Cliente.Trim();
                xCeldas[14, 2] = eFactura.Direccion.Trim();
                // Emission and due dates are written as the strings they arrive in, not as Excel
                // dates.
                xCeldas[11, 16] = eFactura.Emision.Trim();
                xCeldas[12, 16] = eFactura.Vencimiento.Trim();
                xCeldas[13, 16] = "SOLES";

                // The code is trimmed and uppercased before matching, so "usd " matches USD.
                switch (eFactura.Moneda.Trim().ToUpper())
                {
                    case "PEN":
                        xCeldas[13, 16] = "SOLES";
                        xSimbolo = "S/";
                        break;
                    case "EUR":
                        xCeldas[13, 16] = "EUROS";
                        xSimbolo = "€";
                        break;
                    case "USD":
                        xCeldas[13, 16] = "DOLARES AMERICANOS";
                        xSimbolo = "$";
                        break;
                }

                // Amounts are parsed with the current culture. The leading apostrophe makes Excel
                // keep the formatted text as is. If Emp_Formato were ".00", 1234.5 would show as
                // "1,234.50", and 0.5 would show as ".50" because "#" prints no leading zero.
                xCeldas[38, 17] = "'" + System.Convert.ToDecimal(eFactura.Subtotal.Trim()).ToString("#,##" + ClsParametros.Emp_Formato.Trim());
                xCeldas[40, 17] = "'" + System.Convert.ToDecimal(eFactura.Total.Trim()).ToString("#,##" + ClsParametros.Emp_Formato.Trim());
                xCeldas[38, 16] = xSimbolo;
                xCeldas[39, 16] = xSimbolo;
                xCeldas[40, 16] = xSimbolo;
                xCeldas[42, 3] = eFactura.Letras.Trim();

                // Datos Generales
                if (ClsParametros.Emp_Cuentas == 1)     // Muestra Cuentas
                {
                    // xBancos counts banks whose Id is 0. When both are 0, row 44 is hidden as
                    // well, so the result matches the branch for Emp_Cuentas not equal to 1.
                    int xBancos = 0;
                    xCeldas[44, 1] = "N° Ctas de " + ClsParametros.Emp_Razon.ToUpper().Trim();
                    // The bank rows are 45 and 46. A missing first bank still advances xFila, so
                    // the second bank always lands on row 46 and row 45 is hidden.
                    int xFila = 45;
                    if (ClsParametros.Emp_IdBanco01 != 0)
                    {
                        xCeldas[xFila, 1] = ClsParametros.Emp_Banco01.ToString();
                        xCeldas[xFila, 6] = ClsParametros.Emp_Moneda01.ToString();
                        xCeldas[xFila, 7] = ClsParametros.Emp_Cuenta01.ToString();
                        xFila++;
                    }
                    else
                    {
                        xBancos = xBancos + 1;
                        xFila = xFila + 1;
                        xRango = xCeldas.get_Range("A45");
                        xRango.EntireRow.Hidden = true;
                    }
                    if (ClsParametros.Emp_IdBanco02 != 0)
                    {
                        xCeldas[xFila, 1] = ClsParametros.Emp_Banco02.ToString();
                        xCeldas[xFila, 6] = ClsParametros.Emp_Moneda02.ToString();
                        xCeldas[xFila, 7] = ClsParametros.Emp_Cuenta02.ToString();
                    }
                    else
                    {
                        xBancos = xBancos + 1;
                        xRango = xCeldas.get_Range("A46");
                        xRango.EntireRow.Hidden = true;
                    }
                    if (xBancos == 2)
                    {
                        xRango = xCeldas.get_Range("A44");
                        xRango.EntireRow.Hidden = true;
                    }
                }
                else
                {
                    // When Emp_Cuentas is anything but 1, the heading and both bank rows are
                    // hidden.
                    xRango = xCeldas.get_Range("A44", "A46");
                    xRango.EntireRow.Hidden = true;
                }

                // Rows 48 and 49 keep their text only when the total is above 700 and
                // Emp_Detraccion is not blank. A total of 700.00 clears them, and 700.01 keeps
                // them.
                xCeldas[49, 1] = "Banco de la Nación: " + ClsParametros.Emp_Detraccion;

                if (System.Convert.ToDecimal(eFactura.Total.Trim()) <= 700)
                {
                    xCeldas[48, 1] = "";  // Azul
                    xCeldas[49, 1] = "";  // Constancia
                }

                if (ClsParametros.Emp_Detraccion.Trim() == "")
                {
                    xCeldas[48, 1] = "";  // Azul
                    xCeldas[49, 1] = "";  // Constancia
                }

                // Row 50 always shows the Hash value, whatever the total is.
                xCeldas[50, 1] = "Resumen: " + eFactura.Hash;   // Resumen

                if (System.Convert.ToDecimal(eFactura.Total) < 700)
                {
                    xCeldas[48, 1] = "";  // Azul
                    xCeldas[49, 1] = "";  // Constancia
                }

                // A blank Emp_Custodia clears both download lines. Otherwise, row 64 gets the
                // lower-cased value, and its font is coloured further down.
                if (ClsParametros.Emp_Custodia.Trim() == "")
                {
                    xCeldas[63, 1] = "";  // Descarga la Factura de...
                    xCeldas[64, 1] = "";
                }
                else
                {
                    xCeldas[64, 1] = ClsParametros.Emp_Custodia.Trim().ToLower();
                }

                // Datos del Detalle de Factura
                if (xDetalles >= 1)     // Existe Detalle
                {
                    // Each item takes two rows, starting at row 18 (18, 20, 22…); they stop above
                    // the totals at row 38, so ten items fit and any more are left out. eDetalle
                    // must hold at least xDetalles entries. With zero or fewer, no rows are
                    // written.
                    for (short k = 0; k < xDetalles && xF < 38; k++)
                    {
                        xCeldas[xF, 1] = eDetalle[k].Codigo;
                        // Cantidad is written unchanged, and it is also converted to decimal for
                        // the line amount two cells to the right.
                        xCeldas[xF, 3] = eDetalle[k].Cantidad;
                        xCeldas[xF, 4] = eDetalle[k].Descripcion;
                        xCeldas[xF, 11] = xSimbolo;
                        xCeldas[xF, 12] = "'" + System.Convert.ToDecimal(eDetalle[k].Precio).ToString("#,##" + ClsParametros.Emp_Formato.Trim());
                        xCeldas[xF, 16] = xSimbolo;
                        // The line amount is computed here as Cantidad × Precio, not read from the
                        // item. For example, 3 × 12.50 gives 37.50, shown with the same "#,##"
                        // pattern. A non-numeric Cantidad or Precio throws, and the catch shows
                        // the message.
                        xCeldas[xF, 17] = "'" + (System.Convert.ToDecimal(eDetalle[k].Cantidad) * System.Convert.ToDecimal(eDetalle[k].Precio)).ToString("#,##" + ClsParametros.Emp_Formato.Trim());
                        xF = xF + 2;
                    }
                }

                // Pipe-separated summary text that is encoded into the picture. The amounts have
                // two decimals and a decimal point in any culture. Dots are taken out of Emision,
                // so "25.03.2024" becomes "25032024".
                string xResumen = ClsParametros.Emp_Ruc.Trim() + "|03|" + xSerie.Trim() + "|" + xCorrelativo.Trim() + "|" + System.Convert.ToDouble(eFactura.Subtotal).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + "|" + System.Convert.ToDouble(eFactura.Total).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + "|" + eFactura.Emision.Replace(".", "").Trim() + "|" + 6 + "|" + eFactura.Ruc.Trim() + "|" + eFactura.Hash.Trim();
                // The summary text and the size 200 are passed on. The picture placed next is read
                // from Plantillas\hash.png.
                GenerarCBB(xResumen, 200);

                // The picture is stretched to the left, top, width and height of G52:H57. These
                // values are turned into text and parsed back with the current culture.
                xRango = xCeldas.get_Range("G52", "H57");

                // LinkToFile is false and SaveWithDocument is true, so the picture is embedded and
                // does not depend on the file later.
                xHoja.Shapes.AddPicture(Application.StartupPath + "\\Plantillas\\hash.png", Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoTrue, float.Parse(xRango.Left.ToString()), float.Parse(xRango.Top.ToString()), float.Parse(xRango.Width.ToString()), float.Parse(xRango.Height.ToString()));
                // Imagen de Logo
                // When Emp_Plantilla is neither 1 nor 2, there is no logo.
                if (File.Exists(ClsParametros.Loc_Imagen) && (ClsParametros.Emp_Plantilla == 1 || ClsParametros.Emp_Plantilla == 2))
                {
                    if (ClsParametros.Emp_Plantilla == 1)
                    {
                        // In layout 1, the logo fills A1:F4.
                        xRango = xCeldas.get_Range("A1", "F4");
                    }

                    if (ClsParametros.Emp_Plantilla == 2)
                    {
                        // In layout 2, the logo fills A1:C7, to the left of the company text at D1
                        // to D5.
                        xRango = xCeldas.get_Range("A1", "C7");
                    }

                    xHoja.Shapes.AddPicture(ClsParametros.Loc_Imagen, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoTrue, float.Parse(xRango.Left.ToString()), float.Parse(xRango.Top.ToString()), float.Parse(xRango.Width.ToString()), float.Parse(xRango.Height.ToString()));
                }

                // The path is Loc_Destino\FE<Ruc>\<xNumero>.pdf, and the whole path is then
                // uppercased. So "b001-45" ends as "...\B001-45.PDF", and the extension becomes
                // ".PDF".
                ClsParametros.Loc_ArchivoFinal = (ClsParametros.Loc_Destino) + "\\FE" + ClsParametros.Emp_Ruc + "\\" + xNumero.Trim().ToUpper() + ".pdf";
                ClsParametros.Loc_ArchivoFinal = ClsParametros.Loc_ArchivoFinal.ToUpper();

                // Color Empresa y Color Factura
                int eR = ClsParametros.Emp_ColorR;
                int eG = ClsParametros.Emp_ColorG;
                int eB = ClsParametros.Emp_ColorB;

                myRange = xCeldas.get_Range("I3", "S4");
                // ColorTranslator.ToOle turns the colour into the BGR integer that Excel's Color
                // properties take.
                myRange.Interior.Color = System.Drawing.ColorTranslator.ToOle(Color.FromArgb(eR, eG, eB));

                myRange = xCeldas.get_Range("A64", "A64");
                myRange.Font.Color = System.Drawing.ColorTranslator.ToOle(Color.FromArgb(eR, eG, eB));

                // All borders of I1:T7 get a double medium line, and then each outer edge is set
                // again explicitly. The final Color assignment recolours every border in the box.
                myRange = xCeldas.get_Range("I1", "T7");
                borders = myRange.Borders;
                borders.LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlDouble;
                borders.Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlMedium;
                borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeLeft].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlDouble;
                borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeLeft].Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlMedium;
                borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeTop].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlDouble;
                borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeTop].Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlMedium;
                borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeBottom].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlDouble;
                borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeBottom].Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlMedium;
                borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeRight].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlDouble;
                borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeRight].Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlMedium;
                borders.Color = System.Drawing.ColorTranslator.ToOle(Color.FromArgb(eR, eG, eB));

                // Row 17 gets coloured double lines on top and bottom, framing the header of the
                // item area. The item rows themselves start at 18.
                myRange = xCeldas.get_Range("A17", "T17");
                borders = myRange.Borders;
                borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeTop].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlDouble;
                borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeTop].Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlMedium;
                borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeTop].Color = System.Drawing.ColorTranslator.ToOle(Color.FromArgb(eR, eG, eB));
                borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeBottom].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlDouble;
                borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeBottom].Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlMedium;
                borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeBottom].Color = System.Drawing.ColorTranslator.ToOle(Color.FromArgb(eR, eG, eB));

                // Only the top and bottom edges of the totals block A38:T40 are drawn. The borders
                // between its rows stay as in the template.
                myRange = xCeldas.get_Range("A38", "T40");
                borders = myRange.Borders;
                borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeTop].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlDouble;
                borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeTop].Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlMedium;
                borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeTop].Color = System.Drawing.ColorTranslator.ToOle(Color.FromArgb(eR, eG, eB));
                borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeBottom].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlDouble;
                borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeBottom].Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlMedium;
                borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlEdgeBottom].Color = System.Drawing.ColorTranslator.ToOle(Color.FromArgb(eR, eG, eB));

                // The bank box only has its existing template borders recoloured. No line style is
                // set here.
                myRange = xCeldas.get_Range("A44", "J46");
                borders = myRange.Borders;
                borders.Color = System.Drawing.ColorTranslator.ToOle(Color.FromArgb(eR, eG, eB));

                // Values other than 0, 1 and 2 output nothing. Excel is still hidden then, so the
                // finally block quits it.
                switch (xImpresion)
                {
                    case 0:     // Vista Previa
                        xHoja.Visible = Microsoft.Office.Interop.Excel.XlSheetVisibility.xlSheetVisible;
                        // Excel is made visible for the preview. The finally block therefore
                        // leaves Excel running with the workbook open.
                        xAplicacion.Visible = true;
                        xHoja.PrintPreview(oMissing);
                        break;
                    case 1:     // Imprime
                        xHoja.PrintOutEx(oMissing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing);
                        // Alerts are switched off only around Close, so no prompt blocks the
                        // automation while the workbook closes.
                        xAplicacion.DisplayAlerts = false;
                        xLibro.Close(System.Type.Missing, System.Type.Missing, System.Type.Missing);  // Cierra
                        xAplicacion.DisplayAlerts = true;
                        break;
                    case 2:     // Envia

                        // With xDirecto, the sheet is printed to the default printer, and the
                        // export still follows.
                        if (xDirecto)
                        {
                            xHoja.PrintOutEx(oMissing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing);
                        }
                        // The XML's source is the TEMP subfolder next to the PDF, using the name
                        // passed in as xNombre.
                        string vRptOrigen = ClsParametros.Loc_Destino + "\\FE" + ClsParametros.Emp_Ruc + "\\TEMP\\" + xNombre;
                        // This works only because the path was uppercased. For example,
                        // "...\B001-45.PDF" becomes "...\B001-45.xml".
                        string vRptDestino = ClsParametros.Loc_ArchivoFinal.Replace(".PDF", ".xml");
                        // The XML is copied from the TEMP folder next to the PDF under the same
                        // name, overwriting any earlier copy. A missing source file throws, and
                        // the catch skips the export and keeps the old PDF.
                        System.IO.File.Copy(vRptOrigen, vRptDestino, true);   // Mueve de TEMP a Factura Destino XML
                        // The old PDF is removed before the new one is written. File.Delete does
                        // not throw when the file is absent.
                        File.Delete(ClsParametros.Loc_ArchivoFinal);

                        xAplicacion.DisplayAlerts = false;

                        // The path is already uppercase, so ".xls" never matches, and the PDF is
                        // written to Loc_ArchivoFinal unchanged.
                        xLibro.ExportAsFixedFormat(Excel.XlFixedFormatType.xlTypePDF, ClsParametros.Loc_ArchivoFinal.Replace(".xls", ".pdf"), oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing);

                        if (xExcel)
                        {
                            // Excel is left visible with the workbook open, and DisplayAlerts
                            // stays false in that instance.
                            xAplicacion.Visible = true;
                        }
                        else
                        {
                            xLibro.Close(System.Type.Missing, System.Type.Missing, System.Type.Missing);  // Cierra
                            xAplicacion.DisplayAlerts = true;
                        }
                        break;
                }
            }
            catch (Exception x)
            {
                // Any failure from parsing, file copy or Excel is shown only as a message box. The
                // method returns normally after that, and the finally block still runs.
                MessageBox.Show(x.Message);
            }
            finally
            {
                // Release COM objects to ensure Excel closes
                if (borders != null)
                {
                    System.Runtime.InteropServices.Marshal.FinalReleaseComObject(borders);
                    borders = null;
                }
                if (myRange != null)
                {
                    System.Runtime.InteropServices.Marshal.FinalReleaseComObject(myRange);
                    myRange = null;
                }
                if (xRango != null)
                {
                    System.Runtime.InteropServices.Marshal.FinalReleaseComObject(xRango);
                    xRango = null;
                }
                if (xCeldas != null)
                {
                    System.Runtime.InteropServices.Marshal.FinalReleaseComObject(xCeldas);
                    xCeldas = null;
                }
                if (xHoja != null)
                {
                    System.Runtime.InteropServices.Marshal.FinalReleaseComObject(xHoja);
                    xHoja = null;
                }
                if (xLibro != null)
                {
                    System.Runtime.InteropServices.Marshal.FinalReleaseComObject(xLibro);
                    xLibro = null;
                }
                if (xLibros != null)
                {
                    System.Runtime.InteropServices.Marshal.FinalReleaseComObject(xLibros);
                    xLibros = null;
                }
                if (xAplicacion != null)
                {
                    // Excel is quit, with its workbook discarded unsaved, unless it is left shown
                    // to the user: the preview, or the export with xExcel set.
                    if (!xAplicacion.Visible)
                    {
                        xAplicacion.DisplayAlerts = false;
                        xAplicacion.Quit();
                    }
                    // The application reference is released after any Quit, whether or not Excel
                    // was left open.
                    System.Runtime.InteropServices.Marshal.FinalReleaseComObject(xAplicacion);
                    xAplicacion = null;
                }
            }
        }
    }
}
