/*
 * Defines a plain data holder for a document header. Every value is a string behind a get/set
 * property with no checks or conversion, so totals, dates and codes carry whatever text callers
 * put in them. An instance can be built empty or with five values, and the remaining properties
 * are assigned one by one afterwards.
 */
namespace ObroTor
{
    class ClsEstructura
    {
 
 
 
        /// <summary>
        /// Nested in ClsEstructura, so outside code names it ClsEstructura.Factura.
        /// </summary>
        public class Factura
        {
            /// <summary>
            /// Sets only Numero, Ruc, Cliente, Direccion and Letras. Every other property stays
            /// null until it is assigned, so code reading Total or Emision must handle null.
            /// </summary>
            public Factura(string xNumero, string xRuc, string xCliente, string xDireccion, string xLetras)
            {
                Numero = xNumero;
                Ruc = xRuc;
                Cliente = xCliente;
                Direccion = xDireccion;
                Letras = xLetras;
            }
            /// <summary>
            /// Backing fields start as null, and no property trims or rejects empty strings, so an
            /// unset value and a blank one differ only as null versus empty.
            /// </summary>
            private string numero;
            private string emision;
            private string vencimiento;
            private string ruc;
            private string cliente;
            private string direccion;
            /// <summary>
            /// Subtotal, igv, total and isc are held as text, so any arithmetic on them needs the
            /// caller to parse them, minding the culture's decimal separator.
            /// </summary>
            private string subtotal;
            private string igv;
            private string total;
            private string hash;
            private string letras;
            private string porcentaje;
            private string moneda;
            private string servicio;
            /// <summary>
            /// Fields prefixed nc_ and gr_ are filled only when callers set them; the five-value
            /// constructor touches none of them.
            /// </summary>
            private string nc_referencia;
            private string nc_fecha;
            private string nc_documento;
            private string nc_motivo;
            private string gr_motivo;
            private string gr_servicio;
            private string gr_modalidad;
            private string gr_peso;
            private string gr_partida;
            private string gr_llegada;
            private string gr_placa;
            private string gr_tipo;
            private string gr_documento;

            /// <summary>
            /// These three fields follow the same pattern as the rest: plain storage behind get/set
            /// properties.
            /// </summary>
            private string da_numero;
            private string isc;
            private string con_numero;
            public string Numero
            {
                get { return numero; }
                set { numero = value; }
            }
            public string Emision
            {
                get { return emision; }
                set { emision = value; }
            }
            public string Vencimiento
            {
                get { return vencimiento; }
                set { vencimiento = value; }
            }
            public string Ruc
            {
                get { return ruc; }
                set { ruc = value; }
            }
            public string Cliente
            {
                get { return cliente; }
                set { cliente = value; }
            }
            public string Direccion
            {
                get { return direccion; }
                set { direccion = value; }
            }
            public string Subtotal
            {
                get { return subtotal; }
                set { subtotal = value; }
            }
            public string Igv
            {
                get { return igv; }
                set { igv = value; }
            }
            public string Total
            {
                get { return total; }
                set { total = value; }
            }
            public string Letras
            {
                get { return letras; }
                set { letras = value; }
            }
            /// <summary>
            /// Hash is stored as given; nothing here computes or checks it.
            /// </summary>
            public string Hash
            {
                get { return hash; }
                set { hash = value; }
            }
            public string Porcentaje
            {
                get { return porcentaje; }
                set { porcentaje = value; }
            }
            public string Moneda
            {
                get { return moneda; }
                set { moneda = value; }
            }

            public string NC_Referencia
            {
                get { return nc_referencia; }
                set { nc_referencia = value; }
            }
            public string NC_Fecha
            {
                get { return nc_fecha; }
                set { nc_fecha = value; }
            }
            public string NC_Motivo
            {
                get { return nc_motivo; }
                set { nc_motivo = value; }
            }
            public string NC_Documento
            {
                get { return nc_documento; }
                set { nc_documento = value; }
            }
            public string Gr_Motivo
            {
                get { return gr_motivo; }
                set { gr_motivo = value; }
            }
            public string Gr_Modalidad
            {
                get { return gr_modalidad; }
                set { gr_modalidad = value; }
            }

            public string Gr_Servicio
            {
                get { return gr_servicio; }
                set { gr_servicio = value; }
            }
            /// <summary>
            /// Servicio has its own field, separate from gr_servicio, so setting Servicio does not
            /// change Gr_Servicio and the reverse.
            /// </summary>
            public string Servicio
            {
                get { return servicio; }
                set { servicio = value; }
            }
            public string Gr_Peso
            {
                get { return gr_peso; }
                set { gr_peso = value; }
            }
            public string Gr_Partida
            {
                get { return gr_partida; }
                set { gr_partida = value; }
            }

            public string Gr_Llegada
            {
                get { return gr_llegada; }
                set { gr_llegada = value; }
            }

            public string Gr_Placa
            {
                get { return gr_placa; }
                set { gr_placa = value; }
            }
            public string Gr_Tipo
            {
                get { return gr_tipo; }
                set { gr_tipo = value; }
            }

            public string Gr_Documento
            {
                get { return gr_documento; }
                set { gr_documento = value; }
            }
            public string Da_Numero
            {
                get { return da_numero; }
                set { da_numero = value; }
            }
            public string Isc
            {
                get { return isc; }
                set { isc = value; }
            }
            public string Con_Numero
            {
                get { return con_numero; }
                set { con_numero = value; }
            }

            /// <summary>
            /// Leaves every field null, so callers fill the object through property assignments or
            /// an object initializer.
            /// </summary>
            public Factura()
            {

            }
        }
 
        public class Detalle
        {
 
 
            public Detalle()
            {
 
            }
 
            private string Codigo;
            private string Cantidad;
            private string Descripcion;
            private decimal Unitario;
            private decimal Importe;
        }
 
 
 
 
    }
}
