namespace ObroTor
{
    /// <summary>
    /// Company, mail, general and local settings shared by the whole program. Pl_Iniciar loads
    /// the company and mail values from the web service; the local ones come from local.bsac.
    /// Texts start empty, since callers trim and upper-case them before anything is loaded.
    /// </summary>
    static class ClsParametros
    {
        //GENERAL
        public static string Ws = "";
        public static decimal Gen_TC;
        public static decimal Gen_Limite;

        //CORREO
        public static string Cor_Servidor = "";
        public static int Cor_Puerto;
        public static string Cor_Emisor = "";
        public static string Cor_Pwd = "";

        //EMPRESA
        public static string Emp_Ruc = "";
        public static string Emp_Razon = "";
        public static string Emp_Direccion = "";
        public static string Emp_Ubicacion = "";
        public static string Emp_Telefono = "";
        public static string Emp_Correo = "";
        public static string Emp_Custodia = "";
        public static string Emp_FecRegistro = "";
        public static string Emp_FecVencimiento = "";
        public static int Emp_Documentos;
        public static int Emp_Tipo;
        public static string Emp_Detraccion = "";
        public static int Emp_Cuentas;
        public static int Emp_IdBanco01;
        public static int Emp_IdBanco02;
        public static int Emp_IdMoneda01;
        public static int Emp_IdMoneda02;
        public static string Emp_Banco01 = "";
        public static string Emp_Banco02 = "";
        public static string Emp_Moneda01 = "";
        public static string Emp_Moneda02 = "";
        public static string Emp_Cuenta01 = "";
        public static string Emp_Cuenta02 = "";
        public static int Emp_Plantilla;
        public static int Emp_ColorR;
        public static int Emp_ColorG;
        public static int Emp_ColorB;
        public static int Emp_ColorBR;
        public static int Emp_ColorBG;
        public static int Emp_ColorBB;
        public static string Emp_Imagen = "";
        public static string Emp_Porcentaje = "";
        public static string Emp_Web = "";
        public static string Emp_Formato = "";

        //LOCAL
        public static string Loc_Destino = "";
        public static string Loc_ArchivoFinal = "";
        public static string Loc_Excel = "";
        public static string Loc_Imagen = "";
        public static string Loc_ImpNormal = "";
    }
}
