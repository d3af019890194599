/*
 * Reads and writes configuration values in two forms: standard INI files through the Windows
 * profile-string functions, and a key=value file named local.bsac in the executable's folder. The
 * static pair wraps the kernel32 calls with the file path as the first argument; the instance pair
 * reads the local file, writing a default version first when it does not exist.
 */
using System;

using System.Runtime.InteropServices;
using System.Text;
using System.IO;
using System.Windows.Forms;


namespace ObroTor
{
    public class ClsINI
    {

        #region INI

        [DllImport("kernel32", EntryPoint = "WritePrivateProfileString")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        public static void Escritura(string xArchivo, string xSeccion, string xClave, string xValor)
        {
            // The wrapper's arguments are passed on in the API's order, with the file path moved
            // from first to last.
            WritePrivateProfileString(xSeccion, xClave, xValor, xArchivo);
        }

        /// <summary>
        /// The buffer holds 255 characters, so a longer value comes back truncated; a missing key
        /// yields the empty default, and the result is trimmed of surrounding spaces.
        /// </summary>
        public static string Lectura(string xArchivo, string xSeccion, string xClave)
        {
            // Variable para almacenar el texto
            StringBuilder sTemp = new StringBuilder(255);
            // Llamar a la función de lectura
            int i = GetPrivateProfileString(xSeccion, xClave, "", sTemp, 255, xArchivo);
            // Devolver lo leído
            return sTemp.ToString ().Trim ();
        }

        #endregion

        #region BDSAC


        public string LecturaBSAC(string xSeccion, string xClave)
        {

            string cLinea;
            string[] cNom;
            string strResultado = "";
            string cRuta = System.Windows.Forms.Application.StartupPath + @"\" +"local.bsac";
          // When local.bsac is missing, a default file is written first, so the read below finds a
          // file unless that write fails.
          if (System.IO.File.Exists(cRuta.ToString().Trim()) == false)
            {
                EscrituraBSAC ();
            }

            try
            {
                using (StreamReader objReader = new StreamReader(cRuta.ToString().Trim(), false))
                {
                    while ((cLinea = objReader.ReadLine()) != null)
                    {
                        // Only lines splitting into exactly two parts count, so section headers
                        // such as [Acceso] and values containing '=' are skipped. Keys are
                        // compared after trimming and case-sensitively; for the line "  ws=" and
                        // key "ws" the result is the empty string, the same as for a key not
                        // found, and if a key matches on several lines the last one wins.
                        cNom = cLinea.Split('=');

                        int nCont = 0;
                        foreach (string nNom in cNom)
                        {
                            nCont += 1;
                        }
                        if (nCont == 2)
                        {
                            if (cNom[0].ToString().Trim() == xClave)
                            {
                                strResultado = cNom[1].ToString().Trim();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A read error is shown to the user and whatever was matched before it is
                // returned.
                MessageBox.Show(ex.Message.ToString());
            }
            return strResultado;
        }

        public void EscrituraBSAC()
        {
            //FACTURACION
            string path = System.Windows.Forms.Application.StartupPath  + @"\" + "local.bsac";

            // The false argument overwrites any existing file; the spaces before each key are
            // removed by the trim in the reader.
            using (StreamWriter outputFile = new StreamWriter(path, false))
            {
                outputFile.WriteLine("[Acceso]");
                outputFile.WriteLine("  Ruc=20000000001");
                outputFile.WriteLine("  Razon=EMPRESA DEMO S.A.");
                outputFile.WriteLine("  Correo=usuario@empresa.example");
                outputFile.WriteLine("  Origen=D:\\");
                outputFile.WriteLine("  Destino=D:\\");
                outputFile.WriteLine("  Key=YOUR_KEY_HERE");
                outputFile.WriteLine("  ws=");
                outputFile.WriteLine("  Factura=");
                outputFile.WriteLine("  Boleta=");
                outputFile.WriteLine("[Mensajero]");
                outputFile.WriteLine("  Emisor=");
                outputFile.WriteLine("  Pwd=");
                outputFile.WriteLine("  Puerto=");
                outputFile.WriteLine("  Servidor=");
            }
        }

        #endregion
    }
}
