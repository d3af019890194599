/*
 * Runs the invoice, credit note, despatch guide, colour and reference documents against Excel
 * classes that write a text listing of the sheet, and checks the cells, hidden rows, colours and
 * QR picture in it. Vista captures what the documents send to standard output, and exported
 * documents are read back from the listing file written in place of the PDF. xUnit builds the
 * class anew for each test, so the constructor resets the shared static settings every time and a
 * test that changes them affects only itself. The xml a document copies must be put in the TEMP
 * folder first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace ObroTor.Tests
{
    /// <summary>
    /// The documents run through Excel's stand-in, which writes a listing of the sheet (one
    /// "A1\tvalue" line a cell, then hidden rows, colours and pictures) where Excel would show,
    /// print or export it.
    /// </summary>
    public class DocumentosTests
    {
        private const string Ruc = "20000000001";
        /// <summary>
        /// The folder the documents write to is Loc_Destino, then FE and the company RUC, and
        /// exported PDFs and copied xml land here.
        /// </summary>
        private static readonly string Carpeta = Path.Combine("SALIDA", "FE" + Ruc);
        // What Excel's stand-in writes when the document quits it.
        private const string ExcelCerrado = "== Excel cerrado ==";

        public DocumentosTests()
        {
            // Invariant culture fixes the number format the tests expect, such as 1,200.00 with
            // comma grouping and a dot for decimals.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            // As Pl_Iniciar leaves them after a licence row, and the local settings.
            ClsParametros.Emp_Ruc = Ruc;
            ClsParametros.Emp_Razon = "Empresa Demo S.A.";
            ClsParametros.Emp_Direccion = "AV. PRINCIPAL 100";
            ClsParametros.Emp_Ubicacion = "LIMA - LIMA - MIRAFLORES";
            ClsParametros.Emp_Telefono = "01-4445555";
            ClsParametros.Emp_Plantilla = 2;
            ClsParametros.Emp_Cuentas = 1;
            ClsParametros.Emp_IdBanco01 = 2;
            ClsParametros.Emp_Banco01 = "BANCO DEMO";
            ClsParametros.Emp_Moneda01 = "SOLES";
            ClsParametros.Emp_Cuenta01 = "191-0000000-0-01";
            // With no second bank, the invoice is expected to hide row 57.
            ClsParametros.Emp_IdBanco02 = 0;
            ClsParametros.Emp_Detraccion = "00-000-123456";
            ClsParametros.Emp_Custodia = "";
            ClsParametros.Emp_Porcentaje = "18";
            ClsParametros.Emp_Formato = ".00";
            ClsParametros.Emp_Tipo = 1;
            ClsParametros.Emp_ColorR = 20;
            ClsParametros.Emp_ColorG = 60;
            ClsParametros.Emp_ColorB = 140;
            ClsParametros.Gen_TC = 3.5m;
            ClsParametros.Gen_Limite = 700;
            ClsParametros.Loc_Destino = "SALIDA";
            ClsParametros.Loc_Excel = "0";
            ClsParametros.Loc_Imagen = "";
            ClsParametros.Loc_ImpNormal = "Impresora";
            // The documents take the xml to copy from TEMP, so the tests write it there before
            // running.
            Directory.CreateDirectory(Path.Combine(Carpeta, "TEMP"));
        }

        [Fact]
        public void DocFE01_exporta_la_factura_y_copia_el_xml()
        {
            File.WriteAllText(Path.Combine(Carpeta, "TEMP", "F01.xml"), "<Invoice>F001-123</Invoice>");

            // Mode 2 exports, and the PDF's listing is read from Carpeta under the number
            // argument. Lines take two rows each, so 2 × 600.00 lands in Q18 and 1 × 150.00 in
            // Q20. 1350.00 at Emp_Porcentaje 18 gives 243.00, and 1593.00 in all. Numbers are
            // padded to eight digits, so 123 becomes 00000123.
            string xSalida = Vista(() => ClsExcel.DocFE01(false, "F001-123", "F01.xml", Factura("20123456789", "1593.00", "qr+hash="), 2, Detalles("2", "600.00"), 2, 0, false, false));

            Assert.Contains(ExcelCerrado, xSalida);
            string xListado = File.ReadAllText(Path.Combine(Carpeta, "F001-123.PDF"));
            Assert.Contains("I1\tRUC : " + Ruc + "\n", xListado);
            Assert.Contains("I5\tNro : F001-00000123\n", xListado);
            Assert.Contains("B12\tRUC : 20123456789\n", xListado);
            Assert.Contains("B13\tCLIENTE PRUEBA S.A.C.\n", xListado);
            Assert.Contains("Q18\t1,200.00\n", xListado);
            Assert.Contains("Q20\t150.00\n", xListado);
            Assert.Contains("Q48\t1,350.00\n", xListado);
            Assert.Contains("Q49\t243.00\n", xListado);
            Assert.Contains("Q51\t1,593.00\n", xListado);
            Assert.Contains("P51\tS/\n", xListado);
            Assert.Contains("A56\tBANCO DEMO\n", xListado);
            Assert.Contains("filas ocultas: 57\n", xListado);
            Assert.Contains("A60\tBanco de la Nación: 00-000-123456\n", xListado);
            Assert.Contains("A61\tResumen: qr+hash=\n", xListado);
            Assert.Equal("<Invoice>F001-123</Invoice>", File.ReadAllText(Path.Combine(Carpeta, "F001-123.xml")));
            AssertCodigoQR(xListado, "G62:H70", Ruc + "|01|F001|00000123|1350.00|1593.00|2026-12-14|6|20123456789|qr+hash=");
        }

        [Fact]
        public void DocFE01_en_vista_previa_deja_en_blanco_detraccion_resumen_y_bancos_que_faltan()
        {
            ClsParametros.Emp_IdBanco01 = 0;
            ClsEstructura.Factura xFactura = Factura("20123456789", "600.00", "");
            xFactura.Moneda = "USD";

            // Mode 0 previews, and a preview leaves Excel open. With no first bank either, rows 55
            // to 57 are expected hidden, and an empty hash leaves A61 unwritten.
            string xListado = Vista(() => ClsExcel.DocFE01(false, "F001-123", "F01.xml", xFactura, 2, Detalles("2", "600.00"), 0, 0, false, false));

            Assert.Contains("== Vista previa: 01Factura.xlt ==", xListado);
            Assert.DoesNotContain(ExcelCerrado, xListado);
            Assert.Contains("M13\tDOLARES AMERICANOS\n", xListado);
            Assert.Contains("P51\t$\n", xListado);
            Assert.Contains("filas ocultas: 55,56,57\n", xListado);
            // 600.00 USD at 3.5 is over the limit of 700, so the detraction stays.
            Assert.Contains("A60\tBanco de la Nación: ", xListado);
            Assert.DoesNotContain("A61\t", xListado);
        }

        [Fact]
        public void DocFE01_bajo_el_limite_en_soles_borra_la_detraccion()
        {
            // 650.00 soles is under the Gen_Limite of 700, so A60 is expected empty while the hash
            // is still written.
            string xListado = Vista(() => ClsExcel.DocFE01(false, "F001-123", "F01.xml", Factura("20123456789", "650.00", "h"), 2, Detalles("2", "600.00"), 0, 0, false, false));

            Assert.DoesNotContain("A60\t", xListado);
            Assert.Contains("A61\tResumen: h\n", xListado);
        }

        [Fact]
        public void DocFE01_impresa_con_dieciseis_detalles_deja_los_totales_y_cierra_Excel()
        {
            // Mode 1 prints, and Excel's closing line is expected last. The sixteenth line has no
            // row left and is expected dropped, with the totals still in Q48.
            string xListado = Vista(() => ClsExcel.DocFE01(false, "F001-123", "F01.xml", Factura("20123456789", "1593.00", "h"), 16, Lineas(16), 1, 0, false, false));

            Assert.Contains("== Impresion: 01Factura.xlt ==", xListado);
            // The template holds fifteen lines, rows 18 to 46, above the totals.
            Assert.Contains("D46\tPRODUCTO 15\n", xListado);
            Assert.Contains("Q48\t1,350.00\n", xListado);
            Assert.DoesNotContain("PRODUCTO 16", xListado);
            Assert.EndsWith(ExcelCerrado + "\n", xListado);
        }

        [Fact]
        public void DocFE01_exportada_con_xExcel_deja_Excel_abierto()
        {
            File.WriteAllText(Path.Combine(Carpeta, "TEMP", "F01.xml"), "<Invoice/>");

            // A true xExcel keeps Excel running after the export. The PDF is named F001-124 after
            // the number argument, not after the invoice's own number.
            string xSalida = Vista(() => ClsExcel.DocFE01(false, "F001-124", "F01.xml", Factura("20123456789", "1593.00", "h"), 2, Detalles("2", "600.00"), 2, 0, true, false));

            Assert.True(File.Exists(Path.Combine(Carpeta, "F001-124.PDF")));
            Assert.DoesNotContain(ExcelCerrado, xSalida);
        }

        [Fact]
        public void DocFE07_exporta_la_nota_de_credito_y_copia_el_xml()
        {
            File.WriteAllText(Path.Combine(Carpeta, "TEMP", "F07.xml"), "<CreditNote/>");
            // Numero matches the number argument FC01-7, which the listing is expected to show
            // padded to FC01-00000007. The referenced document and reason are expected in D17 and
            // D18, and the amounts without thousands separators, as 1200.00.
            ClsEstructura.Factura xFactura = Factura("20123456789", "1593.00", "h07");
            xFactura.Numero = "FC01-7";

            string xSalida = Vista(() => ClsExcel.DocFE07("FC01-7", "F07.xml", xFactura, 2, Detalles("2", "600.00"), 2, 0, false, false));

            Assert.Contains(ExcelCerrado, xSalida);
            string xListado = File.ReadAllText(Path.Combine(Carpeta, "FC01-7.PDF"));
            Assert.Contains("I5\tNro : FC01-00000007\n", xListado);
            Assert.Contains("B12\tRUC : 20123456789\n", xListado);
            Assert.Contains("D17\tF001-99\n", xListado);
            Assert.Contains("D18\tANULACION\n", xListado);
            Assert.Contains("P21\t1200.00\n", xListado);
            Assert.Contains("P42\t243.00\n", xListado);
            Assert.Contains("O43\tS/\n", xListado);
            Assert.Contains("A52\tResumen: h07\n", xListado);
            Assert.Equal("<CreditNote/>", File.ReadAllText(Path.Combine(Carpeta, "FC01-7.xml")));
            AssertCodigoQR(xListado, "G54:H59", Ruc + "|07|FC01|00000007|1350.00|1593.00|2026-12-14|6|20123456789|h07");
        }

        [Fact]
        public void DocFE07_sin_ruc_de_once_digitos_no_pone_el_prefijo()
        {
            // An eight-digit client number is expected in B12 as it stands, without the RUC prefix
            // an eleven-digit one gets.
            string xListado = Vista(() => ClsExcel.DocFE07("F001-123", "F07.xml", Factura("45678912", "300.00", "h"), 2, Detalles("2", "100.00"), 0, 0, false, false));

            Assert.Contains("B12\t45678912\n", xListado);
        }

        [Fact]
        public void DocFE07_con_once_detalles_deja_los_totales()
        {
            string xListado = Vista(() => ClsExcel.DocFE07("F001-123", "F07.xml", Factura("20123456789", "1593.00", "h"), 11, Lineas(11), 0, 0, false, false));

            // The template holds ten lines, rows 21 to 39, above the totals.
            Assert.Contains("D39\tPRODUCTO 10\n", xListado);
            Assert.Contains("P41\t1350.00\n", xListado);
            Assert.DoesNotContain("PRODUCTO 11", xListado);
        }

        [Fact]
        public void DocFE09_exporta_la_guia_con_cantidad_NaN_como_1_y_copia_el_xml()
        {
            // The guide copies its xml with an upper-case .XML extension, which matters where file
            // names are case-sensitive. A NaN quantity is expected to be written as 1, and item
            // numbers 1 and 2 fall two rows apart in column A. A Total of 0 appears as 0.00 in the
            // QR text.
            File.WriteAllText(Path.Combine(Carpeta, "TEMP", "G09.xml"), "<DespatchAdvice/>");
            ClsEstructura.Factura xFactura = Factura("20123456789", "0", "h09");
            xFactura.Numero = "T001-45";

            string xSalida = Vista(() => ClsExcel.DocFE09("T001-45", "G09.xml", xFactura, 2, Detalles("NaN", "600.00"), 2, 0, false, false));

            Assert.Contains(ExcelCerrado, xSalida);
            string xListado = File.ReadAllText(Path.Combine(Carpeta, "T001-45.PDF"));
            Assert.Contains("J1\tRUC : " + Ruc + "\n", xListado);
            Assert.Contains("J5\tNro : T001-00000045\n", xListado);
            Assert.Contains("B12\tRUC : 20123456789\n", xListado);
            Assert.Contains("L14\tTRASLADO\n", xListado);
            Assert.Contains("D48\tABC-123\n", xListado);
            Assert.Contains("A21\t1\n", xListado);
            Assert.Contains("C21\tP01\n", xListado);
            Assert.Contains("O21\t1\n", xListado);
            Assert.Contains("A23\t2\n", xListado);
            Assert.Contains("O23\t1\n", xListado);
            Assert.Equal("<DespatchAdvice/>", File.ReadAllText(Path.Combine(Carpeta, "T001-45.XML")));
            AssertCodigoQR(xListado, "G59:J64", Ruc + "|09|T001|00000045|1350.00|0.00|2026-12-14|6|20123456789|h09");
        }

        [Fact]
        public void DocColor_pinta_la_plantilla()
        {
            // DocColor previews Factura.xlt, not 01Factura.xlt, and the test checks one interior
            // colour, listed as red, green and blue after the BGR value is split.
            string xListado = Vista(() => ClsExcel.DocColor());

            Assert.Contains("== Vista previa: Factura.xlt ==", xListado);
            Assert.Contains("I3:R4 interior RGB(200,50,198)\n", xListado);
        }

        [Fact]
        public void DocRefer_muestra_los_datos_de_la_empresa()
        {
            // DocRefer is expected to write the company name upper-cased, since Emp_Razon is set
            // in mixed case.
            string xListado = Vista(() => ClsExcelBasico.DocRefer("F001-1"));

            Assert.Contains("== Vista previa: 01Factura.xlt ==", xListado);
            Assert.Contains("D1\tEMPRESA DEMO S.A.\n", xListado);
            Assert.Contains("D2\tAV. PRINCIPAL 100\n", xListado);
            Assert.Contains("D4\tLIMA - LIMA - MIRAFLORES\n", xListado);
            Assert.Contains("D5\t01-4445555\n", xListado);
        }

        private static ClsEstructura.Factura Factura(string xRucCliente, string xTotal, string xHash)
        {
            // One set of values serves every document: the invoice fields, the credit note's
            // reference, and the guide's service and plate. The total and hash vary per test,
            // since the detraction and QR checks depend on them.
            ClsEstructura.Factura xFactura = new ClsEstructura.Factura("F001-123", xRucCliente, "CLIENTE PRUEBA S.A.C.", "AV. LOS OLIVOS 123", "SON MIL QUINIENTOS NOVENTA Y TRES");
            xFactura.Emision = "2026-12-14";
            xFactura.Vencimiento = "2026-12-31";
            xFactura.Moneda = "PEN";
            xFactura.Subtotal = "1350.00";
            xFactura.Total = xTotal;
            xFactura.Isc = "0";
            xFactura.Con_Numero = "";
            xFactura.Hash = xHash;
            xFactura.Servicio = "";
            xFactura.Da_Numero = "";
            xFactura.NC_Documento = "F001-99";
            xFactura.NC_Motivo = "ANULACION";
            xFactura.NC_Referencia = "01";
            xFactura.NC_Fecha = "2026-12-01";
            xFactura.Gr_Servicio = "TRASLADO";
            xFactura.Gr_Placa = "ABC-123";
            return xFactura;
        }

        // Two lines; the amounts given are wrong on purpose, the documents work them out.
        private static List<ClsDetalles> Detalles(string xCantidad, string xPrecio)
        {
            // The second line's quantity follows the first only for NaN, so the guide test gets
            // NaN on both lines.
            return new List<ClsDetalles>
            {
                new ClsDetalles("P01", xCantidad, "", "PRODUCTO UNO", xPrecio, "0"),
                new ClsDetalles("P02", xCantidad == "NaN" ? "NaN" : "1", "", "PRODUCTO DOS", "150.00", "0")
            };
        }

        private static List<ClsDetalles> Lineas(int xCuantas)
        {
            List<ClsDetalles> xDetalles = new List<ClsDetalles>();
            for (int i = 1; i <= xCuantas; i++)
            {
                // Distinct names let the overflow tests find the last line that fits and check
                // that the next one is absent.
                xDetalles.Add(new ClsDetalles("P" + i, "1", "", "PRODUCTO " + i, "10.00", "0"));
            }
            return xDetalles;
        }

        private static string Vista(Action xDocumento)
        {
            // Console.Out is swapped for a StringWriter and restored in finally, so a document
            // that throws doesn't leave later tests writing into this one's buffer.
            TextWriter xAnterior = Console.Out;
            StringWriter xSalida = new StringWriter();
            Console.SetOut(xSalida);
            try
            {
                xDocumento();
            }
            finally
            {
                Console.SetOut(xAnterior);
            }
            // CRLF becomes LF so the assertions' \n endings hold whichever newline the platform
            // uses.
            return xSalida.ToString().Replace("\r\n", "\n");
        }

        private static void AssertCodigoQR(string xListado, string xRango, string xTexto)
        {
            // The path is expected exactly as the document hands it to AddPicture, which fails on
            // a missing file.
            string xImagen = Application.StartupPath + "\\Plantillas\\hash.png";
            // The range comes from the picture's position and size in points, over 48-point
            // columns and 15-point rows.
            Assert.Contains("imagen " + xRango + " " + xImagen + "\n", xListado);
            // Loading from a copy of the bytes keeps the Bitmap from holding hash.png open after
            // the check.
            using (Bitmap xCodigo = new Bitmap(new MemoryStream(File.ReadAllBytes(xImagen))))
            {
                // A white quiet zone around a code that reads back as the document's text.
                Assert.Equal(200, xCodigo.Width);
                Assert.Equal(Color.White.ToArgb(), xCodigo.GetPixel(0, 0).ToArgb());
                // ZXing's BarcodeReader reads the code back from the picture, so the test checks
                // what it encodes, not how it is drawn.
                Assert.Equal(xTexto, new ZXing.BarcodeReader().Decode(xCodigo).Text);
            }
        }
    }
}
