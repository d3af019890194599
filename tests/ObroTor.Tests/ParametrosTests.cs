/*
 * Each test gets its own Python server: the constructor starts it and stores the first line it
 * prints in ClsParametros.Ws, and Dispose kills it. xunit builds a new instance per test, so a
 * server never outlives its test. The tests call ClsAsignar.Pl_Iniciar and then read the static
 * ClsParametros fields it fills. The first test writes parametros.json into the server's folder
 * before the call.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace ObroTor.Tests
{
    /// <summary>
    /// Pl_Iniciar against the web service's stand-in (stubs/ws), started on a free loopback port.
    /// </summary>
    public class ParametrosTests : IDisposable
    {
        /// <summary>
        /// The server script and its data file sit in a "ws" folder beside the test binaries.
        /// </summary>
        private static readonly string Carpeta = Path.Combine(Application.StartupPath, "ws");
        private readonly Process servidor;

        public ParametrosTests()
        {
            // With the invariant culture, decimals such as 3.81 use "." in any formatting or
            // parsing done on this thread.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            // The script path is quoted so that a folder with spaces stays one argument.
            ProcessStartInfo xInicio = new ProcessStartInfo("python3", "\"" + Path.Combine(Carpeta, "servidor.py") + "\" 0");
            xInicio.UseShellExecute = false;
            xInicio.RedirectStandardOutput = true;
            xInicio.RedirectStandardError = true;
            servidor = Process.Start(xInicio);
            // Reading standard error asynchronously keeps the child from blocking on a full error
            // pipe.
            servidor.BeginErrorReadLine();
            // This blocks until the server prints its first line, which becomes the address the
            // code under test calls.
            ClsParametros.Ws = servidor.StandardOutput.ReadLine();
        }

        public void Dispose()
        {
            servidor.Kill();
            // Waiting for exit ensures the server has ended before the next test starts another.
            servidor.WaitForExit();
        }

        [Fact]
        public void Pl_Iniciar_carga_los_parametros_y_la_licencia_rechazada_borra_el_ruc()
        {
            File.WriteAllText(Path.Combine(Carpeta, "parametros.json"),
                "[{\"Servidor_Par\":\"smtp.prueba.example\",\"Puerto_Par\":2525,\"Cuenta_Par\":\"envios@prueba.example\"," +
                "\"Pwd_Par\":\"secreto\",\"TC_Par\":3.81,\"Limite_Par\":1500}]");
            // The RUC is set beforehand so that clearing it by the rejected license can be seen.
            ClsParametros.Emp_Ruc = "20000000001";

            ClsAsignar.Pl_Iniciar("20000000001", "CLAVE");

            Assert.Equal("smtp.prueba.example", ClsParametros.Cor_Servidor);
            Assert.Equal(2525, ClsParametros.Cor_Puerto);
            Assert.Equal("envios@prueba.example", ClsParametros.Cor_Emisor);
            Assert.Equal("secreto", ClsParametros.Cor_Pwd);
            Assert.Equal(3.81m, ClsParametros.Gen_TC);
            Assert.Equal(1500m, ClsParametros.Gen_Limite);
            Assert.Equal("", ClsParametros.Emp_Ruc);
        }

        [Fact]
        public void Pl_Iniciar_sin_ruc_no_carga_nada()
        {
            // The RUC is blank and the fields are preset to empty and zero, so any load would show
            // up as a change.
            ClsParametros.Emp_Ruc = " ";
            ClsParametros.Cor_Servidor = "";
            ClsParametros.Gen_TC = 0;

            ClsAsignar.Pl_Iniciar(" ", "CLAVE");

            Assert.Equal("", ClsParametros.Cor_Servidor);
            Assert.Equal(0m, ClsParametros.Gen_TC);
            Assert.Equal(" ", ClsParametros.Emp_Ruc);
        }
    }
}
