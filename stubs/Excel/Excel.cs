// Stand-in for Microsoft Excel and its interop assembly Microsoft.Office.Interop.Excel: Excel is
// the host program that ObroTor's documents automate, and it is not on this machine. Not Excel:
// it holds what the documents write in memory, and where Excel would preview, print or export the
// sheet it writes a text listing of it instead (standard output, or the file that
// ExportAsFixedFormat names in place of the PDF). Only the types and members that src/ uses.
// Every class derives from ObjetoCom, a [ComImport] class, so that the runtime treats the objects
// as COM objects and Marshal.FinalReleaseComObject releases them as it does Excel's; that needs
// the ole32 stand-in of stubs/win32 on LD_LIBRARY_PATH.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Microsoft.Office.Core
{
    public enum MsoTriState
    {
        msoTrue = -1,
        msoFalse = 0,
        msoCTrue = 1
    }
}

namespace Microsoft.Office.Interop.Excel
{
    public enum XlBordersIndex
    {
        xlEdgeLeft = 7,
        xlEdgeTop = 8,
        xlEdgeBottom = 9,
        xlEdgeRight = 10
    }

    public enum XlSheetVisibility
    {
        xlSheetVisible = -1
    }

    public enum XlFixedFormatType
    {
        xlTypePDF = 0
    }

    public enum XlLineStyle
    {
        xlContinuous = 1,
        xlDouble = -4119
    }

    public enum XlBorderWeight
    {
        xlHairline = 1,
        xlThin = 2,
        xlMedium = -4138,
        xlThick = 4
    }

    /// <summary>
    /// The COM class every object of the stand-in derives from. The runtime creates it through
    /// ole32's CoCreateInstance.
    /// </summary>
    [ComImport, Guid("5B0E3C8A-2F47-4E1D-9C6B-7A1D3E2F4B10")]
    public class ObjetoCom
    {
    }

    public class _Application : ObjetoCom
    {
        private Workbooks workbooks;

        public _Application()
        {
            workbooks = new Workbooks();
        }

        public bool Visible { get; set; }
        public bool DisplayAlerts { get; set; }
        public Workbooks Workbooks
        {
            get { return workbooks; }
        }

        /// <summary>
        /// Ends Excel: writes a line saying so to standard output, after any listing.
        /// </summary>
        public void Quit()
        {
            Console.Out.WriteLine("== Excel cerrado ==");
        }
    }

    public class Application : _Application
    {
    }

    public class Workbooks : ObjetoCom
    {
        /// <summary>
        /// Fails as Excel does when the file is missing; otherwise opens a workbook with one empty
        /// sheet named after the file.
        /// </summary>
        public Workbook Open(string Filename, object UpdateLinks = null, object ReadOnly = null, object Format = null,
                             object Password = null, object WriteResPassword = null, object IgnoreReadOnlyRecommended = null,
                             object Origin = null, object Delimiter = null, object Editable = null, object Notify = null,
                             object Converter = null, object AddToMru = null, object Local = null, object CorruptLoad = null)
        {
            if (!File.Exists(Filename))
            {
                throw new COMException("No se encuentra '" + Filename + "'.", unchecked((int)0x800A03EC));
            }
            return new Workbook(Path.GetFileName(Filename.Replace('\\', '/')));
        }
    }

    public class _Workbook : ObjetoCom
    {
        private Worksheet hoja;

        public _Workbook(string xNombre)
        {
            hoja = new Worksheet(xNombre);
        }

        public Worksheet ActiveSheet
        {
            get { return hoja; }
        }

        /// <summary>
        /// Discards the workbook unsaved, as the documents close it with alerts off: nothing is
        /// kept of it.
        /// </summary>
        public void Close(object SaveChanges = null, object Filename = null, object RouteWorkbook = null)
        {
        }

        /// <summary>
        /// Writes the sheet's listing to Filename, where Excel would write the PDF.
        /// </summary>
        public void ExportAsFixedFormat(XlFixedFormatType Type, object Filename = null, object Quality = null,
                                        object IncludeDocProperties = null, object IgnorePrintAreas = null, object From = null,
                                        object To = null, object OpenAfterPublish = null, object FixedFormatExtClassPtr = null)
        {
            File.WriteAllText(Convert.ToString(Filename), hoja.Listado("PDF"));
        }
    }

    public class Workbook : _Workbook
    {
        public Workbook(string xNombre) : base(xNombre)
        {
        }
    }

    public class _Worksheet : ObjetoCom
    {
        // Excel's default column width and row height, in points.
        internal const double AnchoColumna = 48;
        internal const double AltoFila = 15;

        private string nombre;
        private Dictionary<long, string> celdas = new Dictionary<long, string>();
        private SortedSet<int> ocultas = new SortedSet<int>();
        private List<string> combinadas = new List<string>();
        private List<string> colores = new List<string>();
        private List<string> imagenes = new List<string>();
        private Shapes shapes;

        public _Worksheet(string xNombre)
        {
            nombre = xNombre;
            shapes = new Shapes(this);
        }

        public XlSheetVisibility Visible { get; set; }

        public Range Cells
        {
            get { return new Range(this, 1, 1, 1048576, 16384); }
        }

        public Shapes Shapes
        {
            get { return shapes; }
        }

        public Range get_Range(object Cell1, object Cell2 = null)
        {
            return Cells.get_Range(Cell1, Cell2);
        }

        public void PrintPreview(object EnableChanges = null)
        {
            Console.Out.Write(Listado("Vista previa"));
        }

        public void PrintOutEx(object From = null, object To = null, object Copies = null, object Preview = null,
                               object ActivePrinter = null, object PrintToFile = null, object Collate = null,
                               object PrToFileName = null, object IgnorePrintAreas = null)
        {
            Console.Out.Write(Listado("Impresion"));
        }

        internal void Escribir(int xFila, int xColumna, object xValor)
        {
            string xTexto = Convert.ToString(xValor);
            // A leading apostrophe keeps the rest as text, as in Excel.
            if (xTexto.StartsWith("'"))
            {
                xTexto = xTexto.Substring(1);
            }
            long xClave = (long)xFila * 16384 + xColumna - 1;
            if (xTexto == "")
            {
                celdas.Remove(xClave);
            }
            else
            {
                celdas[xClave] = xTexto;
            }
        }

        internal void Ocultar(int xFila1, int xFila2, bool xOculta)
        {
            for (int xFila = xFila1; xFila <= xFila2; xFila++)
            {
                if (xOculta)
                {
                    ocultas.Add(xFila);
                }
                else
                {
                    ocultas.Remove(xFila);
                }
            }
        }

        internal void Combinar(string xDireccion)
        {
            combinadas.Add(xDireccion);
        }

        /// <summary>
        /// Keeps the last colour given to each part of a range; xColor is Excel's BGR value.
        /// </summary>
        internal void Colorear(string xParte, object xColor)
        {
            int xBgr = Convert.ToInt32(xColor);
            string xLinea = xParte + " RGB(" + (xBgr & 0xFF) + "," + ((xBgr >> 8) & 0xFF) + "," + ((xBgr >> 16) & 0xFF) + ")";
            int xPos = colores.FindIndex(c => c.StartsWith(xParte + " RGB("));
            if (xPos >= 0)
            {
                colores[xPos] = xLinea;
            }
            else
            {
                colores.Add(xLinea);
            }
        }

        internal void AgregarImagen(string xArchivo, float xLeft, float xTop, float xWidth, float xHeight)
        {
            int xColumna1 = (int)Math.Round(xLeft / AnchoColumna) + 1;
            int xFila1 = (int)Math.Round(xTop / AltoFila) + 1;
            int xColumna2 = (int)Math.Round((xLeft + xWidth) / AnchoColumna);
            int xFila2 = (int)Math.Round((xTop + xHeight) / AltoFila);
            imagenes.Add("imagen " + Range.Direccion(xFila1, xColumna1, xFila2, xColumna2) + " " + xArchivo);
        }

        /// <summary>
        /// The sheet as text: each non-empty cell by row, then the hidden rows, the merged ranges,
        /// the colours and the pictures.
        /// </summary>
        internal string Listado(string xSalida)
        {
            StringBuilder xTexto = new StringBuilder();
            xTexto.AppendLine("== " + xSalida + ": " + nombre + " ==");
            List<long> xClaves = new List<long>(celdas.Keys);
            xClaves.Sort();
            foreach (long xClave in xClaves)
            {
                xTexto.AppendLine(Range.Direccion((int)(xClave / 16384), (int)(xClave % 16384) + 1) + "\t" + celdas[xClave]);
            }
            if (ocultas.Count > 0)
            {
                xTexto.AppendLine("filas ocultas: " + string.Join(",", ocultas));
            }
            foreach (string xLinea in combinadas)
            {
                xTexto.AppendLine("combinada " + xLinea);
            }
            foreach (string xLinea in colores)
            {
                xTexto.AppendLine(xLinea);
            }
            foreach (string xLinea in imagenes)
            {
                xTexto.AppendLine(xLinea);
            }
            return xTexto.ToString();
        }
    }

    public class Worksheet : _Worksheet
    {
        public Worksheet(string xNombre) : base(xNombre)
        {
        }
    }

    public class Range : ObjetoCom
    {
        private _Worksheet hoja;
        private int fila1, columna1, fila2, columna2;

        public Range(_Worksheet xHoja, int xFila1, int xColumna1, int xFila2, int xColumna2)
        {
            hoja = xHoja;
            fila1 = xFila1;
            columna1 = xColumna1;
            fila2 = xFila2;
            columna2 = xColumna2;
        }

        /// <summary>
        /// Cells[row, column], counted from the range's top-left cell, written as the documents do.
        /// </summary>
        public object this[object RowIndex, object ColumnIndex]
        {
            set { hoja.Escribir(fila1 + Convert.ToInt32(RowIndex) - 1, columna1 + Convert.ToInt32(ColumnIndex) - 1, value); }
        }

        public Range Cells
        {
            get { return this; }
        }

        /// <summary>
        /// A1 references, "A1", "A1:B2" or a pair of corners; Cell2 may be left out.
        /// </summary>
        public Range get_Range(object Cell1, object Cell2 = null)
        {
            string xTexto = Convert.ToString(Cell1);
            if (Cell2 != null && !(Cell2 is System.Reflection.Missing))
            {
                xTexto = xTexto + ":" + Convert.ToString(Cell2);
            }
            string[] xPartes = xTexto.Split(':');
            int[] xInicio = Leer(xPartes[0]);
            int[] xFin = Leer(xPartes[xPartes.Length - 1]);
            return new Range(hoja, xInicio[0], xInicio[1], xFin[0], xFin[1]);
        }

        public Range EntireRow
        {
            get { return new Range(hoja, fila1, 1, fila2, 16384); }
        }

        public object Hidden
        {
            set { hoja.Ocultar(fila1, fila2, Convert.ToBoolean(value)); }
        }

        public void Merge(object Across = null)
        {
            hoja.Combinar(Direccion(fila1, columna1, fila2, columna2));
        }

        public object Left
        {
            get { return (columna1 - 1) * _Worksheet.AnchoColumna; }
        }

        public object Top
        {
            get { return (fila1 - 1) * _Worksheet.AltoFila; }
        }

        public object Width
        {
            get { return (columna2 - columna1 + 1) * _Worksheet.AnchoColumna; }
        }

        public object Height
        {
            get { return (fila2 - fila1 + 1) * _Worksheet.AltoFila; }
        }

        public Interior Interior
        {
            get { return new Interior(hoja, Direccion(fila1, columna1, fila2, columna2)); }
        }

        public Font Font
        {
            get { return new Font(hoja, Direccion(fila1, columna1, fila2, columna2)); }
        }

        public Borders Borders
        {
            get { return new Borders(hoja, Direccion(fila1, columna1, fila2, columna2)); }
        }

        private static int[] Leer(string xCelda)
        {
            int xColumna = 0;
            int xPos = 0;
            xCelda = xCelda.Trim().ToUpper().Replace("$", "");
            while (xPos < xCelda.Length && char.IsLetter(xCelda[xPos]))
            {
                xColumna = xColumna * 26 + (xCelda[xPos] - 'A' + 1);
                xPos++;
            }
            return new int[] { int.Parse(xCelda.Substring(xPos)), xColumna };
        }

        internal static string Direccion(int xFila, int xColumna)
        {
            string xLetras = "";
            for (int xResto = xColumna; xResto > 0; xResto = (xResto - 1) / 26)
            {
                xLetras = (char)('A' + (xResto - 1) % 26) + xLetras;
            }
            return xLetras + xFila;
        }

        internal static string Direccion(int xFila1, int xColumna1, int xFila2, int xColumna2)
        {
            return Direccion(xFila1, xColumna1) + ":" + Direccion(xFila2, xColumna2);
        }
    }

    /// <summary>
    /// A part of a range whose colour the sheet records: its interior, font or borders.
    /// </summary>
    public class ParteColoreada : ObjetoCom
    {
        protected _Worksheet hoja;
        protected string parte;

        public ParteColoreada(_Worksheet xHoja, string xParte)
        {
            hoja = xHoja;
            parte = xParte;
        }

        public object Color
        {
            set { hoja.Colorear(parte, value); }
        }
    }

    public class Interior : ParteColoreada
    {
        public Interior(_Worksheet xHoja, string xDireccion) : base(xHoja, xDireccion + " interior")
        {
        }
    }

    public class Font : ParteColoreada
    {
        public Font(_Worksheet xHoja, string xDireccion) : base(xHoja, xDireccion + " fuente")
        {
        }
    }

    public class Borders : ParteColoreada
    {
        private string direccion;

        public Borders(_Worksheet xHoja, string xDireccion) : base(xHoja, xDireccion + " bordes")
        {
            direccion = xDireccion;
        }

        public object LineStyle { get; set; }
        public object Weight { get; set; }

        [System.Runtime.CompilerServices.IndexerName("_Default")]
        public Border this[XlBordersIndex Index]
        {
            get { return get_Item(Index); }
        }

        public Border get_Item(XlBordersIndex Index)
        {
            return new Border(hoja, direccion + " " + Index);
        }
    }

    public class Border : ParteColoreada
    {
        public Border(_Worksheet xHoja, string xParte) : base(xHoja, xParte)
        {
        }

        public object LineStyle { get; set; }
        public object Weight { get; set; }
    }

    public class Shapes : ObjetoCom
    {
        private _Worksheet hoja;

        public Shapes(_Worksheet xHoja)
        {
            hoja = xHoja;
        }

        /// <summary>
        /// Places the picture file over the given area; a missing file fails as in Excel.
        /// </summary>
        public void AddPicture(string Filename, Microsoft.Office.Core.MsoTriState LinkToFile,
                               Microsoft.Office.Core.MsoTriState SaveWithDocument, float Left, float Top, float Width, float Height)
        {
            if (!File.Exists(Filename))
            {
                throw new FileNotFoundException("No se encuentra la imagen '" + Filename + "'.", Filename);
            }
            hoja.AgregarImagen(Filename, Left, Top, Width, Height);
        }
    }
}
