// Stand-in for the QrCode.Net library (assembly Gma.QrCodeNet.Encoding), which no package registry
// here serves. Only the members that ClsExcel.GenerarCBB calls: the encoding is handed on to the
// QRCoder package, and the modules are drawn with System.Drawing.
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using QRCoder;

namespace Gma.QrCodeNet.Encoding
{
    public enum ErrorCorrectionLevel
    {
        L,
        M,
        Q,
        H
    }

    public class QrEncoder
    {
        private ErrorCorrectionLevel nivel;

        public QrEncoder(ErrorCorrectionLevel xNivel)
        {
            nivel = xNivel;
        }

        public QrCode Encode(string xTexto)
        {
            QRCodeData xDatos = QRCodeGenerator.GenerateQrCode(xTexto, (QRCodeGenerator.ECCLevel)(int)nivel);
            return new QrCode(new BitMatrix(xDatos.ModuleMatrix));
        }
    }

    public class QrCode
    {
        public QrCode(BitMatrix xMatriz)
        {
            Matrix = xMatriz;
        }

        public BitMatrix Matrix { get; private set; }
    }

    /// <summary>
    /// The code's dark (true) and light modules, without a quiet zone.
    /// </summary>
    public class BitMatrix
    {
        // QRCoder's matrix carries a quiet zone of four modules on each side.
        private const int Margen = 4;
        private List<BitArray> filas;

        internal BitMatrix(List<BitArray> xFilas)
        {
            filas = xFilas;
        }

        public int Width
        {
            get { return filas.Count - 2 * Margen; }
        }

        public bool this[int i, int j]
        {
            get { return filas[j + Margen][i + Margen]; }
        }
    }
}

namespace Gma.QrCodeNet.Encoding.Windows.Render
{
    public enum QuietZoneModules
    {
        Zero = 0,
        Two = 2,
        Four = 4
    }

    /// <summary>
    /// A square image of a fixed side in pixels, quiet zone included.
    /// </summary>
    public class FixedCodeSize
    {
        public FixedCodeSize(int QrCodeWidth, QuietZoneModules QuietZoneModules)
        {
            Lado = QrCodeWidth;
            Margen = (int)QuietZoneModules;
        }

        internal int Lado { get; private set; }
        internal int Margen { get; private set; }
    }

    public class GraphicsRenderer
    {
        private FixedCodeSize tamano;
        private Brush oscuro;
        private Brush claro;

        public GraphicsRenderer(FixedCodeSize xTamano, Brush xOscuro, Brush xClaro)
        {
            tamano = xTamano;
            oscuro = xOscuro;
            claro = xClaro;
        }

        public void WriteToStream(BitMatrix xMatriz, ImageFormat xFormato, Stream xSalida)
        {
            int xModulos = xMatriz.Width + 2 * tamano.Margen;
            float xModulo = (float)tamano.Lado / xModulos;
            using (Bitmap xImagen = new Bitmap(tamano.Lado, tamano.Lado))
            {
                using (Graphics xDibujo = Graphics.FromImage(xImagen))
                {
                    xDibujo.FillRectangle(claro, 0, 0, tamano.Lado, tamano.Lado);
                    for (int j = 0; j < xMatriz.Width; j++)
                    {
                        for (int i = 0; i < xMatriz.Width; i++)
                        {
                            if (xMatriz[i, j])
                            {
                                xDibujo.FillRectangle(oscuro, (i + tamano.Margen) * xModulo, (j + tamano.Margen) * xModulo, xModulo, xModulo);
                            }
                        }
                    }
                }
                xImagen.Save(xSalida, xFormato);
            }
        }
    }
}
