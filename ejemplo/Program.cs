using System;

namespace ObroTor.Ejemplo
{
    /// <summary>
    /// Does what the program does at its start: reads the local settings, loads the parameters and
    /// the licence from the web service, and previews the template with the company's data.
    /// </summary>
    static class Program
    {
        static void Main()
        {
            ClsINI xAjustes = new ClsINI();
            ClsParametros.Emp_Ruc = xAjustes.LecturaBSAC("Acceso", "Ruc");
            string xClave = xAjustes.LecturaBSAC("Acceso", "Key");
            ClsParametros.Ws = xAjustes.LecturaBSAC("Acceso", "ws");
            ClsParametros.Loc_Destino = xAjustes.LecturaBSAC("Acceso", "Destino");

            ClsAsignar.Pl_Iniciar(ClsParametros.Emp_Ruc, xClave);
            Console.WriteLine("Servidor de correo: " + ClsParametros.Cor_Servidor + ", puerto " + ClsParametros.Cor_Puerto);
            Console.WriteLine("Tipo de cambio: " + ClsParametros.Gen_TC + ", limite: " + ClsParametros.Gen_Limite);
            if (ClsParametros.Emp_Ruc.Trim() == "")
            {
                Console.WriteLine("La licencia fue rechazada.");
                return;
            }
            ClsExcelBasico.DocRefer("");
        }
    }
}
