/*
 * Checks that local.bsac beside the executable is created with defaults and then read, and that
 * the INI helpers write, replace and clear keys. The assembly-wide collection runs every test
 * class one at a time, since they share local.bsac, the static settings and Console.Out.
 */
using System.IO;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(CollectionBehavior.CollectionPerAssembly)]

namespace ObroTor.Tests
{
    public class AjustesTests
    {
        private static readonly string Bsac = Path.Combine(Application.StartupPath, "local.bsac");

        [Fact]
        public void LecturaBSAC_crea_local_bsac_con_sus_valores_y_los_lee()
        {
            // Without the file, LecturaBSAC is expected to write one holding defaults, ws among
            // them empty.
            File.Delete(Bsac);

            string xRuc = new ClsINI().LecturaBSAC("Acceso", "Ruc");

            Assert.True(File.Exists(Bsac));
            Assert.Equal("20000000001", xRuc);
            Assert.Equal("YOUR_KEY_HERE", new ClsINI().LecturaBSAC("Acceso", "Key"));
            Assert.Equal("", new ClsINI().LecturaBSAC("Acceso", "ws"));
        }

        [Fact]
        public void LecturaBSAC_toma_la_ultima_clave_repetida_y_salta_la_linea_con_dos_iguales()
        {
            // A repeated key should give its last value, and the line with two equals signs is
            // expected to be skipped, so Key stays ABC.
            File.WriteAllLines(Bsac, new[] { "[Acceso]", "  ws=http://uno", "  ws=http://dos", "  Key=ABC", "  Key=X=Y" });

            Assert.Equal("http://dos", new ClsINI().LecturaBSAC("Acceso", "ws"));
            Assert.Equal("ABC", new ClsINI().LecturaBSAC("Acceso", "Key"));
            File.Delete(Bsac);
        }

        [Fact]
        public void Escritura_y_Lectura_de_un_archivo_INI()
        {
            string xArchivo = Path.Combine(Path.GetTempPath(), "obrotor-prueba.ini");
            File.Delete(xArchivo);

            ClsINI.Escritura(xArchivo, "Acceso", "Ruc", "20100066603");
            ClsINI.Escritura(xArchivo, "Mensajero", "Puerto", "25");
            ClsINI.Escritura(xArchivo, "Acceso", "Ruc", "20999999991");

            Assert.Equal("20999999991", ClsINI.Lectura(xArchivo, "Acceso", "Ruc"));
            Assert.Equal("25", ClsINI.Lectura(xArchivo, "Mensajero", "Puerto"));
            Assert.Equal("", ClsINI.Lectura(xArchivo, "Acceso", "Clave"));

            // Writing null should leave the key reading empty, as an unwritten key does.
            ClsINI.Escritura(xArchivo, "Acceso", "Ruc", null);
            Assert.Equal("", ClsINI.Lectura(xArchivo, "Acceso", "Ruc"));
            File.Delete(xArchivo);
        }
    }
}
