/*
 * Fills the shared ClsParametros settings from two lookups made through ClsJson. The first lookup
 * returns general parameters (mail settings, Gen_TC and Gen_Limite). The second returns the
 * licence row for xRuc and xClave, which supplies company data and can override the mail settings.
 * Nothing runs unless Emp_Ruc already holds non-blank text, and each result is applied only when
 * its table has exactly one row. Callers can check Emp_Ruc afterwards, because it is cleared when
 * the licence row carries membership id -81.
 */
using System;
 
namespace ObroTor
{
    class ClsAsignar
    {
        public static void Pl_Iniciar(string xRuc, string xClave)
        {
            string xUrl = ClsParametros.Ws;
            // A blank Emp_Ruc leaves every setting untouched and sends no request.
            if (ClsParametros.Emp_Ruc.ToString().Trim() == "")
            {
            }
            else
            {
                // Fallback values, kept when the parameter lookup does not return exactly one row.
                ClsParametros.Gen_TC = 3;
                ClsParametros.Gen_Limite = 567;
                var xTable = new ClsJson().Parametros(xUrl);
                if (xTable.Rows.Count==1)
                { 
                    ClsParametros.Cor_Servidor = xTable.Rows[0]["Servidor_Par"].ToString();
                    // Convert.ToInt16 throws on a non-numeric port or one above 32767, which stops
                    // the rest of the method.
                    ClsParametros.Cor_Puerto = Convert.ToInt16(xTable.Rows[0]["Puerto_Par"].ToString());
                    ClsParametros.Cor_Emisor = xTable.Rows[0]["Cuenta_Par"].ToString();
                    ClsParametros.Cor_Pwd = xTable.Rows[0]["Pwd_Par"].ToString();
                    ClsParametros.Gen_TC = Convert.ToDecimal(xTable.Rows[0]["TC_Par"].ToString());
                    ClsParametros.Gen_Limite = Convert.ToDecimal(xTable.Rows[0]["Limite_Par"].ToString());
                }
                // The licence lookup runs even when the parameter lookup returned no usable row.
                // Its mail fields win when present, because they are written later.
                var dt = new ClsJson().Licencia(xUrl, xRuc, xClave);
                if (dt.Rows.Count == 1)
                {
                    //Membresia
                    if (dt.Rows[0]["IdMembresia"].ToString().Trim() != "-81")
                        {
                            //Empresa
                            ClsParametros.Emp_Ruc = dt.Rows[0]["Ruc_Men"].ToString();
                            // Upper-casing comes before the replacements, so lowercase pairs are
                            // replaced too: "casa yy hogar" becomes "CASA & HOGAR", and every "NN"
                            // pair becomes "Ñ".
                            ClsParametros.Emp_Razon = dt.Rows[0]["Nombre_Men"].ToString().ToUpper().Replace("NN", "Ñ").Replace("YY", "&");
                            ClsParametros.Emp_Direccion = dt.Rows[0]["Direccion_Men"].ToString().ToUpper().Replace("NN", "Ñ").Replace("YY", "&");
                            ClsParametros.Emp_Ubicacion = dt.Rows[0]["Ubicacion_Men"].ToString().ToUpper().Replace("NN", "Ñ").Replace("YY", "&");
                            ClsParametros.Emp_Correo = dt.Rows[0]["Correo_Men"].ToString();
                            ClsParametros.Emp_Custodia = dt.Rows[0]["Custodia_Men"].ToString();
                            // Builds a day/month/period string from separate numeric columns. Day
                            // and month are padded to two digits and the period to four, so day 5
                            // and month 3 give a string starting "05/03/".
                            ClsParametros.Emp_FecRegistro = Convert.ToInt16(dt.Rows[0]["DiaR"].ToString()).ToString("00") + "/" + Convert.ToInt16(dt.Rows[0]["MesR"].ToString()).ToString("00") + "/" + Convert.ToInt16(dt.Rows[0]["PeriodoR"].ToString()).ToString("0000");
                            ClsParametros.Emp_FecVencimiento = Convert.ToInt16(dt.Rows[0]["DiaV"].ToString()).ToString("00") + "/" + Convert.ToInt16(dt.Rows[0]["MesV"].ToString()).ToString("00") + "/" + Convert.ToInt16(dt.Rows[0]["PeriodoV"].ToString()).ToString("0000");
                            // Remaining documents are the type's limit minus the documents already
                            // used: 100 and 30 give 70. The result is negative when usage exceeds
                            // the limit.
                            ClsParametros.Emp_Documentos = Convert.ToInt16(dt.Rows[0]["Limite_Tip"].ToString()) - Convert.ToInt16(dt.Rows[0]["Documentos_Men"].ToString());
                            ClsParametros.Emp_Tipo = Convert.ToInt16(dt.Rows[0]["IdTipo"].ToString());
                            ClsParametros.Emp_Detraccion = dt.Rows[0]["Detraccion_Men"].ToString();
                            ClsParametros.Emp_Cuentas = Convert.ToInt16(dt.Rows[0]["Cuentas_Men"].ToString());
                            ClsParametros.Emp_IdBanco01 = Convert.ToInt16(dt.Rows[0]["IdBanco1"].ToString());
                            ClsParametros.Emp_IdBanco02 = Convert.ToInt16(dt.Rows[0]["IdBanco2"].ToString());
                            ClsParametros.Emp_IdMoneda01 = Convert.ToInt16(dt.Rows[0]["IdMoneda1"].ToString());
                            ClsParametros.Emp_IdMoneda02 = Convert.ToInt16(dt.Rows[0]["IdMoneda2"].ToString());
                            ClsParametros.Emp_Banco01 = dt.Rows[0]["Banco1"].ToString();
                            ClsParametros.Emp_Banco02 = dt.Rows[0]["Banco2"].ToString();
                            ClsParametros.Emp_Moneda01 = dt.Rows[0]["Moneda1"].ToString();
                            ClsParametros.Emp_Moneda02 = dt.Rows[0]["Moneda2"].ToString();
                            ClsParametros.Emp_Cuenta01 = dt.Rows[0]["Cuenta1_Men"].ToString();
                            ClsParametros.Emp_Cuenta02 = dt.Rows[0]["Cuenta2_Men"].ToString();
                            ClsParametros.Emp_Telefono = dt.Rows[0]["Telefono_Men"].ToString();
                            ClsParametros.Emp_Plantilla = Convert.ToInt16(dt.Rows[0]["Plantilla_Men"].ToString());
                            ClsParametros.Emp_ColorR = Convert.ToInt16(dt.Rows[0]["ColorR_Men"].ToString());
                            ClsParametros.Emp_ColorG = Convert.ToInt16(dt.Rows[0]["ColorG_Men"].ToString());
                            ClsParametros.Emp_ColorB = Convert.ToInt16(dt.Rows[0]["ColorB_Men"].ToString());
                            ClsParametros.Emp_Imagen = dt.Rows[0]["Imagen_Men"].ToString();
                            ClsParametros.Emp_Porcentaje = dt.Rows[0]["Porcentaje_Men"].ToString();
                            // Web and format values are lower-cased and trimmed, unlike the other
                            // text fields.
                            ClsParametros.Emp_Web = dt.Rows[0]["Web_Men"].ToString().ToLower().Trim();
                            ClsParametros.Emp_Formato = dt.Rows[0]["Formato_Men"].ToString().ToLower().Trim();
                            // A non-blank Cuenta_Men replaces all four mail settings taken from
                            // the parameter lookup, while a blank one keeps them.
                            if (dt.Rows[0]["Cuenta_Men"].ToString().ToLower().Trim() != "")
                            {
                                ClsParametros.Cor_Servidor = dt.Rows[0]["Servidor_Men"].ToString();
                                ClsParametros.Cor_Puerto = Convert.ToInt16(dt.Rows[0]["Puerto_Men"].ToString());
                                ClsParametros.Cor_Emisor = dt.Rows[0]["Cuenta_Men"].ToString();
                                ClsParametros.Cor_Pwd = dt.Rows[0]["PWD_Men"].ToString();
                            }

                        }
                        else {
                            // Blanking Emp_Ruc marks the licence as rejected. The other company
                            // fields keep whatever they held before.
                            ClsParametros.Emp_Ruc = "";
                        }
                }

            }
 
 
        }
    }
}
