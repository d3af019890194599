using System;
using System.Data;
using System.Net;
using System.Text;
using Newtonsoft.Json;

namespace ObroTor
{
    /// <summary>
    /// Reads the web service's answers, each a JSON array of row objects, into a DataTable whose
    /// columns are the rows' fields.
    /// </summary>
    class ClsJson
    {
        public DataTable Parametros(string xUrl)
        {
            return Consultar(xUrl + "/parametros");
        }

        public DataTable Licencia(string xUrl, string xRuc, string xClave)
        {
            return Consultar(xUrl + "/licencia?ruc=" + Uri.EscapeDataString(xRuc) + "&clave=" + Uri.EscapeDataString(xClave));
        }

        private DataTable Consultar(string xDireccion)
        {
            using (WebClient xCliente = new WebClient())
            {
                xCliente.Encoding = Encoding.UTF8;
                return JsonConvert.DeserializeObject<DataTable>(xCliente.DownloadString(xDireccion));
            }
        }
    }
}
