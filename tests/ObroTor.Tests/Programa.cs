using System;
using System.Runtime.InteropServices;

namespace ObroTor.Tests
{
    /// <summary>
    /// The test run's entry point, in place of the one xunit generates. That one ends by queueing
    /// a watch on foreground threads to the thread pool, and Mono aborts with SIGABRT when the
    /// process shuts down while the watch starts; so once the result is known and printed, the
    /// process ends with it at once.
    /// </summary>
    static class Programa
    {
        [DllImport("libc", EntryPoint = "_exit")]
        private static extern void Salir(int xCodigo);

        static int Main(string[] args)
        {
            int xResultado = Xunit.Runner.InProc.SystemConsole.ConsoleRunner.Run(args).GetAwaiter().GetResult();
            Console.Out.Flush();
            Console.Error.Flush();
            Salir(xResultado);
            return xResultado;
        }
    }
}
